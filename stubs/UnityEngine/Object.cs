// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and the MonoBehaviour life cycle.
// Only what the game calls, plus what the host needs to drive it (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name;
		internal bool m_IsDestroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
			{
				// In this stub, any object is kept through its root, unlike Unity, which acts only
				// on root objects and warns otherwise.
				Engine.KeepOnLoad(go.transform.root.gameObject);
			}
		}

		// A fresh copy with the same component types, blank-filled as a scene object is.
		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			return Engine.Instantiate(original, parent);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		private bool m_ActiveSelf = true;
		private readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			// Every new object gets a RectTransform in this stub, unlike Unity, where a GameObject
			// created in code gets a plain Transform.
			m_Transform = new RectTransform();
			m_Transform.Attach(this);
			m_Components.Add(m_Transform);
			Engine.AddRoot(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_IsDestroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
			{
				Engine.OnActiveChanged(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return m_Transform;
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.Attach(this);
			m_Components.Add(component);
			Engine.OnComponentAdded(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_IsDestroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_IsDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null)
		{
			Engine.SendMessage(this, methodName, value);
		}
	}

	public class Component : Object
	{
		private GameObject m_GameObject;

		internal void Attach(GameObject go)
		{
			m_GameObject = go;
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public void SendMessage(string methodName, object value = null)
		{
			m_GameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				Engine.OnEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && gameObject.activeInHierarchy; }
		}
	}

	public sealed class Coroutine
	{
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component
	{
		private Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Vector3 m_LocalScale = Vector3.one;
		private Quaternion m_LocalRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
			{
				return;
			}
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			else
			{
				Engine.RemoveRoot(gameObject);
			}
			m_Parent = parent;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Add(this);
			}
			else
			{
				Engine.AddRoot(gameObject);
			}
			if (worldPositionStays)
			{
				position = world;
			}
			if (was != gameObject.activeInHierarchy)
			{
				Engine.OnActiveChanged(gameObject, !was);
			}
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		// World space is the canvas: positions and scales add up along the parents (rotation is kept, not applied).
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 scale = lossyScale;
			Vector3 d = point - position;
			return new Vector3(scale.x == 0 ? 0 : d.x / scale.x, scale.y == 0 ? 0 : d.y / scale.y, scale.z == 0 ? 0 : d.z / scale.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers.x, eulers.y, eulers.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			// Here anchoredPosition is just the x and y of localPosition, unlike Unity, where it
			// is measured from the anchors and takes the pivot into account.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// These three are separate stored values in this stub; in Unity, changing offsetMin or
		/// offsetMax also changes sizeDelta and the position, and all three depend on the anchors.
		/// </summary>
		public Vector2 sizeDelta { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}
}
