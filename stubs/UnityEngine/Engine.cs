// Stand-in for the Unity engine's player loop and scene loading: what Unity does between the game's scripts.
// The host registers scene layouts, loads the first scene and calls Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal interface IEngineTick
	{
		void Tick();
	}

	public static class Engine
	{
		private const BindingFlags INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly List<GameObject> s_Roots = new List<GameObject>();
		private static readonly HashSet<GameObject> s_Kept = new HashSet<GameObject>();
		private static readonly List<Component> s_Components = new List<Component>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		private static int s_Loading;
		private static string s_PendingScene;
		private static AsyncOperation s_PendingOperation;
		private static readonly HashSet<string> s_Errors = new HashSet<string>();
		private static readonly List<Action> s_NextFrame = new List<Action>();

		// Serialized array lengths, extra components and animation events of the scene fill, keyed by "OwnerType.field"
		// (the extra components may also be keyed by the filled object's path).
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		public static readonly Dictionary<string, Type[]> ExtraComponents = new Dictionary<string, Type[]>();
		public static readonly Dictionary<string, string[]> AnimationEvents = new Dictionary<string, string[]>();
		// Filled objects that the scene holds inactive, by the same keys.
		public static readonly HashSet<string> Inactive = new HashSet<string>();
		// Filled objects that the scene holds under another object (by its path) than their owner, by the same keys.
		public static readonly Dictionary<string, string> Parents = new Dictionary<string, string>();

		public static TextWriter Output = Console.Out;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static float s_Delta;
		internal static float s_Realtime;
		internal static bool s_Quit;

		public static string ActiveScene { get; private set; }
		public static bool QuitRequested { get { return s_Quit; } }

		#region Host

		public static void RegisterScene(string name, Action layout)
		{
			s_Scenes[name] = layout;
		}

		// Loads a scene at once (the host's first scene); the game's own loads happen at the end of a frame.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_Roots.ToArray())
			{
				if (!s_Kept.Contains(go))
				{
					Destroy(go);
				}
			}
			Action layout;
			if (!s_Scenes.TryGetValue(name, out layout))
			{
				Log("Error: Scene '" + name + "' couldn't be loaded: it has no layout");
				return;
			}
			ActiveScene = name;
			BeginLoad();
			layout();
			EndLoad();
		}

		// A root object of the scene being laid out, with its components; its fields are filled when the layout ends.
		public static GameObject Lay(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
			return go;
		}

		// Destroys every object and forgets the loaded scene (a new start of the player).
		public static void Reset()
		{
			foreach (GameObject go in s_Roots.ToArray())
			{
				Destroy(go);
			}
			s_Roots.Clear();
			s_Kept.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_PendingAwake.Clear();
			s_Errors.Clear();
			s_NextFrame.Clear();
			s_PendingScene = null;
			s_Loading = 0;
			s_Quit = false;
			s_Realtime = 0;
			Time.timeScale = 1;
			Application.targetFrameRate = -1;
			Input.Clear();
			PlayerPrefs.Reload();
		}

		// One frame: Start, Update, animators, coroutines, then a pending scene load.
		public static void Step()
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			s_Delta = 1.0f / rate;
			s_Realtime += s_Delta;

			Component[] all = s_Components.ToArray();
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Started && mb.m_Awoken && IsRunning(mb))
				{
					mb.m_Started = true;
					object r = Call(mb, "Start", null);
					if (r is IEnumerator routine)
					{
						StartCoroutine(mb, routine);
					}
				}
			}
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Started && IsRunning(mb))
				{
					Call(mb, "Update", null);
				}
			}
			foreach (Component c in all)
			{
				IEngineTick tick = c as IEngineTick;
				if (tick != null && IsRunning((Behaviour)c))
				{
					Guard(tick.Tick);
				}
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Owner.m_IsDestroyed || !co.m_Owner.gameObject.activeInHierarchy)
				{
					s_Coroutines.Remove(co);
					continue;
				}
				Advance(co);
				if (co.m_Done)
				{
					s_Coroutines.Remove(co);
				}
			}
			Action[] later = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action action in later)
			{
				Guard(action);
			}
			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				AsyncOperation op = s_PendingOperation;
				s_PendingScene = null;
				LoadScene(scene);
				op.isDone = true;
			}
			Input.NextFrame();
		}

		public static void SetFocus(bool focus)
		{
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && IsRunning(mb))
				{
					Call(mb, "OnApplicationFocus", new object[] { focus });
				}
			}
		}

		public static IEnumerable<T> FindAll<T>()
		{
			return s_Components.OfType<T>().ToArray();
		}

		// The object at a path of names from a root ("ViewManager/m_ViewTop"), or null.
		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			Transform t = s_Roots.Where(r => !r.m_IsDestroyed && r.name == names[0]).Select(r => r.transform).FirstOrDefault();
			for (int i = 1; i < names.Length && t != null; i++)
			{
				t = t.m_Children.FirstOrDefault(c => c.name == names[i]);
			}
			return t == null ? null : t.gameObject;
		}

		public static string PathOf(GameObject go)
		{
			Transform p = go.transform.parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}

		public static void Log(string message)
		{
			Output.WriteLine(message);
		}

		#endregion

		#region Objects

		// A service's answer that arrives on a later frame, as the SDKs' callbacks do.
		internal static void RunNextFrame(Action action)
		{
			s_NextFrame.Add(action);
		}

		internal static void AddRoot(GameObject go)
		{
			s_Roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			s_Roots.Remove(go);
		}

		internal static void KeepOnLoad(GameObject root)
		{
			s_Kept.Add(root);
		}

		internal static void OnComponentAdded(Component c)
		{
			s_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			if (s_Loading > 0)
			{
				s_PendingAwake.Add(mb);
			}
			else if (c.gameObject.activeInHierarchy)
			{
				Wake(mb);
			}
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.m_IsDestroyed)
			{
				Call(mb, "OnEnable", null);
			}
		}

		internal static void OnActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_IsDestroyed || s_PendingAwake.Contains(mb))
				{
					continue;
				}
				if (active)
				{
					Wake(mb);
				}
				else if (mb.enabled && mb.m_Awoken)
				{
					Call(mb, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					OnActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_Awoken || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>
		/// Destruction happens at once: children first, then the object's own components, with
		/// OnDisable and OnDestroy called inside this call. Unity's Destroy waits until the end of
		/// the frame.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (obj == null || obj.m_IsDestroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				go.m_IsDestroyed = true;
				foreach (Transform child in go.transform.m_Children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					DestroyComponent(c, active);
				}
				if (go.transform.parent != null)
				{
					go.transform.parent.m_Children.Remove(go.transform);
				}
				s_Roots.Remove(go);
				s_Kept.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform))
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.m_Components.Remove(comp);
			}
			else
			{
				obj.m_IsDestroyed = true;
			}
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (c.m_IsDestroyed)
			{
				return;
			}
			c.m_IsDestroyed = true;
			s_Components.Remove(c);
			s_PendingAwake.Remove(c as MonoBehaviour);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_Awoken)
			{
				if (active && mb.enabled)
				{
					Call(mb, "OnDisable", null);
				}
				Call(mb, "OnDestroy", null);
			}
		}

		private static bool IsRunning(Behaviour b)
		{
			return !b.m_IsDestroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Only the original's component types are copied, not its field values or its children.
		/// The copy's serialized fields are then filled by EndLoad with new objects, whereas Unity
		/// clones the whole hierarchy with its values.
		/// </summary>
		internal static GameObject Instantiate(GameObject original, Transform parent)
		{
			BeginLoad();
			GameObject copy = new GameObject(original.name + "(Clone)");
			if (parent != null)
			{
				copy.transform.SetParent(parent, false);
			}
			foreach (Component c in original.m_Components)
			{
				if (!(c is Transform) && !c.m_IsDestroyed)
				{
					copy.AddComponent(c.GetType());
				}
			}
			EndLoad();
			copy.SetActive(original.activeSelf);
			return copy;
		}

		#endregion

		#region Scene fill

		private static void BeginLoad()
		{
			if (s_Loading++ == 0)
			{
				s_Laid.Clear();
			}
		}

		private static readonly List<GameObject> s_Laid = new List<GameObject>();
		// Filled objects whose scene parent is filled after them: they move under it once the fill ends.
		private static readonly List<KeyValuePair<GameObject, string>> s_LaterParents = new List<KeyValuePair<GameObject, string>>();

		/// <summary>
		/// Loads nest, so only the outermost EndLoad fills and wakes. Awake of every component
		/// added during the load therefore runs after all serialized fields are filled, and only
		/// for components still alive on active objects.
		/// </summary>
		private static void EndLoad()
		{
			if (--s_Loading > 0)
			{
				return;
			}
			// Fill each laid object's serialized fields, as the scene file would have, then wake everything.
			List<Component> path = new List<Component>();
			foreach (MonoBehaviour mb in s_PendingAwake.ToArray())
			{
				if (!s_Filled.Contains(mb))
				{
					Fill(mb, path);
				}
			}
			foreach (KeyValuePair<GameObject, string> later in s_LaterParents)
			{
				later.Key.transform.SetParent(Find(later.Value).transform, false);
			}
			s_LaterParents.Clear();
			MonoBehaviour[] pending = s_PendingAwake.ToArray();
			s_PendingAwake.Clear();
			s_Filled.Clear();
			foreach (MonoBehaviour mb in pending)
			{
				if (!mb.m_IsDestroyed && mb.gameObject.activeInHierarchy)
				{
					Wake(mb);
				}
			}
		}

		private static readonly HashSet<Component> s_Filled = new HashSet<Component>();

		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(INSTANCE | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
					{
						yield return f;
					}
				}
			}
		}

		private static bool IsFillable(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract;
		}

		private static void Fill(Component c, List<Component> path)
		{
			if (!s_Filled.Add(c))
			{
				return;
			}
			path.Add(c);
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				Type ft = f.FieldType;
				string key = c.GetType().Name + "." + f.Name;
				object value = f.GetValue(c);
				// An empty array of engine objects is sized from ArrayLengths[key], or given
				// length 0 when the key is absent. For example, "Owner.items" with 3 gives
				// items[0], items[1] and items[2], each made by Make as a new child object of that
				// name.
				if (ft.IsArray && IsFillable(ft.GetElementType()))
				{
					Array array = (Array)value;
					if (array == null || array.Length == 0)
					{
						int length;
						ArrayLengths.TryGetValue(key, out length);
						array = Array.CreateInstance(ft.GetElementType(), length);
						f.SetValue(c, array);
					}
					for (int i = 0; i < array.Length; i++)
					{
						if (array.GetValue(i) == null)
						{
							array.SetValue(Make(c, ft.GetElementType(), f.Name + "[" + i + "]", key, path), i);
						}
					}
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null)
					{
						f.SetValue(c, Activator.CreateInstance(ft));
					}
				}
				else if (IsFillable(ft) && value == null)
				{
					f.SetValue(c, Make(c, ft, f.Name, key, path));
				}
			}
			path.RemoveAt(path.Count - 1);
		}

		private static object Make(Component owner, Type type, string name, string key, List<Component> path)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			// A component of the owner's own object, or of an enclosing object on the path, is pointed at, not made again.
			Component same = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type) ? null : owner.GetComponent(type);
			if (same != null && same != owner)
			{
				return same;
			}
			foreach (Component enclosing in path)
			{
				if (type.IsInstanceOfType(enclosing))
				{
					return enclosing;
				}
			}
			GameObject go = new GameObject(name);
			string parentPath;
			GameObject parent = Parents.TryGetValue(key, out parentPath) ? Find(parentPath) : null;
			go.transform.SetParent((parent ?? owner.gameObject).transform, false);
			if (parentPath != null && parent == null)
			{
				s_LaterParents.Add(new KeyValuePair<GameObject, string>(go, parentPath));
			}
			Component made = null;
			if (typeof(Component).IsAssignableFrom(type))
			{
				made = go.AddComponent(type);
			}
			Type[] extras;
			if (ExtraComponents.TryGetValue(key, out extras) || ExtraComponents.TryGetValue(PathOf(go), out extras))
			{
				foreach (Type t in extras)
				{
					if (go.GetComponent(t) == null)
					{
						go.AddComponent(t);
					}
				}
			}
			Animator animator = made as Animator;
			string[] events;
			if (animator != null && AnimationEvents.TryGetValue(key, out events))
			{
				animator.SetEvents(owner.gameObject, events);
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Transform))
				{
					Fill(c, path);
				}
			}
			if (Inactive.Contains(key))
			{
				go.SetActive(false);
			}
			return type == typeof(GameObject) ? (object)go : made;
		}

		#endregion

		#region Messages and coroutines

		internal static void SendMessage(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_IsDestroyed)
				{
					continue;
				}
				MethodInfo m = Find(c.GetType(), methodName);
				if (m == null)
				{
					continue;
				}
				received = true;
				Call(c, methodName, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received)
			{
				Log("Error: SendMessage " + methodName + " has no receiver!");
			}
		}

		private static MethodInfo Find(Type type, string method)
		{
			MethodInfo m;
			if (s_Methods.TryGetValue((type, method), out m))
			{
				return m;
			}
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				m = t.GetMethods(INSTANCE | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
			}
			s_Methods[(type, method)] = m;
			return m;
		}

		private static object Call(Component c, string method, object[] args)
		{
			MethodInfo m = Find(c.GetType(), method);
			if (m == null)
			{
				return null;
			}
			if (m.GetParameters().Length != (args == null ? 0 : args.Length))
			{
				return null;
			}
			object result = null;
			Guard(() => result = m.Invoke(c, args));
			return result;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				ReportException(e);
			}
		}

		// Unity logs an exception thrown by a script and goes on with the next one (here each distinct one is logged once).
		private static void ReportException(Exception e)
		{
			string frame = (e.StackTrace ?? string.Empty).Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? string.Empty;
			string text = e.GetType().Name + ": " + e.Message + " " + frame;
			if (s_Errors.Add(text))
			{
				Log("Exception: " + text);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Stack.Push(routine);
			Advance(co);
			if (!co.m_Done)
			{
				s_Coroutines.Add(co);
			}
			return co;
		}

		private static void Advance(Coroutine co)
		{
			while (co.m_Stack.Count > 0)
			{
				IEnumerator top = co.m_Stack.Peek();
				Coroutine waiting = top.Current as Coroutine;
				if (waiting != null && !waiting.m_Done)
				{
					return;
				}
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (!more)
				{
					co.m_Stack.Pop();
					continue;
				}
				// A yielded IEnumerator runs nested, and a yielded Coroutine is waited on until
				// done. Any other value, whatever it is, resumes on the next frame, whereas Unity
				// waits out a YieldInstruction such as WaitForSeconds.
				IEnumerator nested = top.Current as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				return;
			}
			co.m_Done = true;
		}

		internal static void RequestScene(string name, AsyncOperation op)
		{
			s_PendingScene = name;
			s_PendingOperation = op;
		}

		#endregion
	}
}
