/*
 * Switches between the top view and the game view, initializing the chosen one before activating
 * it; both start inactive after Init.
 */
using UnityEngine;

public class ViewManager : Singleton<ViewManager>
{
  public enum VIEW
  {
    TOP,
    GAME,
  }

  [SerializeField]
  private TopView m_ViewTop = null;

  [SerializeField]
  private GameView m_ViewGame = null;

  public void Init()
  {
    m_ViewTop.gameObject.SetActive(false);
    m_ViewGame.gameObject.SetActive(false);
  }

  public bool IsActiveTopView()
  {
    return m_ViewTop.gameObject.activeSelf;
  }

  public void ChangeView(VIEW view)
  {
    switch (view)
    {
    case VIEW.TOP:
      {
        m_ViewTop.Init();
      }
      break;

    case VIEW.GAME:
      {
        m_ViewGame.Init();
      }
      break;
    }

    m_ViewTop.gameObject.SetActive(view == VIEW.TOP);
    m_ViewGame.gameObject.SetActive(view == VIEW.GAME);

    // Unloads unused assets and forces a garbage collection after each switch, so the assets of
    // the hidden view can be released.
    Resources.UnloadUnusedAssets();
    System.GC.Collect();
  }

  public bool IsFinishViewTop()
  {
    return m_ViewTop.IsFinish();
  }

  public bool IsFinishViewGame()
  {
    return m_ViewGame.IsFinish();
  }
}
