// Stand-in for the Unity engine's services (UnityEngine): application, time, input, player prefs, resources, assets,
// audio, animator, canvas and log. Plain: no renderer, no sound, no device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public enum SystemLanguage
	{
		English, Japanese, Spanish, Thai, French, German, Russian, Korean, Portuguese, ChineseTraditional, ChineseSimplified, Unknown,
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork,
	}

	public enum ScreenOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft,
	}

	public static class Application
	{
		private static string s_PersistentDataPath = Environment.GetEnvironmentVariable("HSG_DATA") ?? Path.Combine(AppContext.BaseDirectory, "persistent");

		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The host may point it elsewhere (Unity's is fixed per device).
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
			set { s_PersistentDataPath = value; PlayerPrefs.Reload(); }
		}

		/// <summary>
		/// Comes from the process's UI culture. Any language missing from the switch gives English,
		/// where Unity reports that language or Unknown.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ja": return SystemLanguage.Japanese;
					case "es": return SystemLanguage.Spanish;
					case "th": return SystemLanguage.Thai;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "ru": return SystemLanguage.Russian;
					case "ko": return SystemLanguage.Korean;
					case "pt": return SystemLanguage.Portuguese;
					case "zh": return CultureInfo.CurrentUICulture.Name.Contains("Hant") || CultureInfo.CurrentUICulture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					default: return SystemLanguage.English;
				}
			}
		}

		/// <summary>
		/// Only logs. Unlike Unity, no browser opens.
		/// </summary>
		public static void OpenURL(string url)
		{
			Engine.Log("[Application] OpenURL " + url);
		}

		// The renderer is not rebuilt: the screenshot is a blank PNG.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, Texture2D.BlankPng);
			Engine.Log("[Application] CaptureScreenshot " + path);
		}

		/// <summary>
		/// The process goes on running: the host must read Engine.QuitRequested and stop calling
		/// Step, whereas Unity's player exits.
		/// </summary>
		public static void Quit()
		{
			Engine.Log("[Application] Quit");
			PlayerPrefs.Save();
			Engine.s_Quit = true;
		}
	}

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; }
		/// <summary>
		/// These are fixed whatever the orientation, unlike Unity, which reports the device's real
		/// size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// The frame time is simulated, not measured: Step sets 1/targetFrameRate, or 1/60 when
		/// that is 0 or less. At 30 it is about 0.033 s a frame, so realtimeSinceStartup counts
		/// frames rather than the wall clock.
		/// </summary>
		public static float deltaTime { get { return Engine.s_Delta * timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.s_Delta; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return Engine.s_Realtime; } }
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32,
	}

	public static class Input
	{
		private static Touch? s_Touch;
		private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		public static int touchCount { get { return s_Touch.HasValue ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !s_Touch.HasValue)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return s_Touch.Value;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		#region Host

		// The host's finger for the next frame: Began, Moved or Ended at a screen point (pixels, origin bottom left).
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			s_Touch = new Touch { fingerId = 0, phase = phase, position = position };
		}

		public static void PressKey(KeyCode key)
		{
			s_Keys.Add(key);
		}

		internal static void NextFrame()
		{
			s_Keys.Clear();
			if (!s_Touch.HasValue)
			{
				return;
			}
			Touch t = s_Touch.Value;
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				s_Touch = null;
			}
			else
			{
				t.phase = TouchPhase.Stationary;
				s_Touch = t;
			}
		}

		internal static void Clear()
		{
			s_Touch = null;
			s_Keys.Clear();
		}

		#endregion
	}

	// Kept in a JSON file under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		internal static void Reload()
		{
			s_Values = null;
		}

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		public Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The rect and pivot are ignored, unlike Unity.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture == null ? "sprite" : texture.name };
		}
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Camera : Behaviour { }

	public static class Resources
	{
		// Text assets are files under the resources folder (any extension); textures are blank.
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				string full = Path.Combine(Engine.ResourcesPath, path);
				string dir = Path.GetDirectoryName(full);
				if (!Directory.Exists(dir))
				{
					return null;
				}
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				{
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
				}
				return null;
			}
			// Any type other than TextAsset gives a new empty object even when no such resource
			// exists, whereas Unity returns null.
			T asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			// Newtonsoft reads properties and dictionaries too, which Unity's JsonUtility leaves
			// unfilled.
			return JsonConvert.DeserializeObject<T>(json);
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Log(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Engine.Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Engine.Log("Error: " + message);
		}
	}

	// Plays and stops; a source keeps playing (looping) until it is stopped. No sound comes out.
	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1;
		public AudioClip clip { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// No sound plays, and isPlaying does not change.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	// SetTrigger plays a one-second clip and sends the animation events the host lists for it (spread over the clip,
	// the last at its end) to the object that holds the animator.
	public class Animator : Behaviour, IEngineTick
	{
		private const float CLIP_LENGTH = 1.0f;

		private GameObject m_Receiver;
		private string[] m_Events = new string[0];
		private float m_Time = float.MaxValue;
		private int m_NextEvent;

		internal void SetEvents(GameObject receiver, string[] events)
		{
			m_Receiver = receiver;
			m_Events = events;
		}

		/// <summary>
		/// The trigger name is ignored, unlike Unity: every trigger restarts the same clip, and
		/// IsInTransition is always false.
		/// </summary>
		public void SetTrigger(string name)
		{
			m_Time = 0;
			m_NextEvent = 0;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = m_Time == float.MaxValue ? 0 : m_Time / CLIP_LENGTH };
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		void IEngineTick.Tick()
		{
			if (m_Time == float.MaxValue)
			{
				return;
			}
			m_Time += Time.deltaTime;
			while (m_NextEvent < m_Events.Length && m_Time >= CLIP_LENGTH * (m_NextEvent + 1) / m_Events.Length)
			{
				string e = m_Events[m_NextEvent++];
				(m_Receiver ?? gameObject).SendMessage(e);
			}
		}
	}

	// The canvas is centred on a 1920x1080 screen.
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the result is always true, whereas Unity returns false when
		/// the point does not reach the rectangle's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 canvasPoint = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0);
			localPoint = rect.InverseTransformPoint(canvasPoint);
			return true;
		}
	}
}
