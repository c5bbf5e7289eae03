/*
 * Exposes one component of type T through the static Instance, which is set in Awake from this
 * GameObject and stays null until then.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
  protected static T m_Instance = null;

  public static T Instance
  {
    get
    {
      return m_Instance;
    }
  }

  private void Awake()
  {
    m_Instance = GetComponent<T>();
  }

  public void OnDestroy()
  {
    if (m_Instance != null)
    {
      Destroy(gameObject);
      Debug.Log("Destroy Singleton : " + typeof(T).Name);
    }
  }
}
