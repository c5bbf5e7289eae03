// Stand-in for Unity's events, event systems and scene manager (UnityEngine.Events, .EventSystems, .SceneManagement).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0, T1>
	{
		private readonly List<UnityAction<T0, T1>> m_Listeners = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in m_Listeners.ToArray())
			{
				call(arg0, arg1);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public class PointerEventData
	{
		public Vector2 position { get; set; }
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene is laid out at the end of this frame, through the layout the host registered for its name.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(sceneName, op);
			return op;
		}
	}
}
