/*
 * Runs the game headlessly from text commands. Start must come first: it points Engine at Out,
 * resets it, registers the scenes, defines the achievements from the master data and loads
 * LogoScene. After that, Execute splits each line and dispatches it. Touch, Move, Release and Key
 * set the input state and advance exactly one frame with Engine.Step, while Wait advances as many
 * frames as the time needs. Click and Pointer resolve a component with Find and call it directly,
 * or by reflection, between frames. They refuse while the fade image would catch the tap.
 * ScreenLines reads back what is visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	// Unity's part of a run: the frames, the scenes and the player's input, driven by one command a line.
	public static class Host
	{
		/// <summary>
		/// Click adds DeclaredOnly to these flags and walks the base types itself, because
		/// GetMethods on a derived type does not return a base class's private methods.
		/// </summary>
		private const BindingFlags METHODS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Every message from the host goes here, and Start copies it into Engine.Output, so
		/// replace it before calling Start.
		/// </summary>
		public static TextWriter Out = Console.Out;

		// A new start of the player: PlayerPrefs under dataPath, then LogoScene.
		public static void Start(string dataPath)
		{
			Engine.Output = Out;
			Engine.Reset();
			// With a null path, persistentDataPath stays as it was; CreateDirectory does nothing
			// when the folder already exists.
			if (dataPath != null)
			{
				Directory.CreateDirectory(dataPath);
				Application.persistentDataPath = dataPath;
			}
			Scenes.Register();
			// The games console's part: a new player process finds the app's achievements (the Achievements master's keys).
			UnityEngine.SocialPlatforms.Local.Reset();
			new MasterData.Achievements();
			UnityEngine.SocialPlatforms.Local.DefineAchievements(MasterData.Achievements.ToArray().Select(a => a.android_key).ToArray());
			Engine.LoadScene("LogoScene");
		}

		public static int FrameRate
		{
			// A targetFrameRate of zero or below counts as 60 frames per second.
			get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; }
		}

		public static void Wait(float seconds)
		{
			// For example, 0.5 s at 60 fps gives 30 steps, and 0.001 s rounds to 0 and is raised
			// to 1. A wait therefore always runs at least one frame unless quit was already
			// requested.
			int frames = Math.Max(1, (int)Math.Round(seconds * FrameRate));
			for (int i = 0; i < frames && !Engine.QuitRequested; i++)
			{
				Engine.Step();
			}
		}

		#region Input

		// The board as the game's camera shows it: the top left corner of cell (0, 0) on the screen and a cell's size.
		private const float BOARD_LEFT = 11, BOARD_TOP = 1085, CELL_WIDTH = 138, CELL_HEIGHT = 210;
		/// <summary>
		/// Only components whose direct parent has exactly this path count as placed gimics.
		/// </summary>
		private const string BOARD_GIMICS = "ViewManager/m_ViewGame/MapGimicViewController";

		public static void Touch(float x, float y)
		{
			// The handler under the finger runs before the frame step, so both land within this
			// one command.
			Input.SetTouch(TouchPhase.Began, new Vector2(x, y));
			PressUnder(x, y);
			Engine.Step();
		}

		// A finger down also presses, as the EventSystem's raycast would, the active pointer-down handler under it:
		// a placed gimic in its board cell.
		private static void PressUnder(float x, float y)
		{
			if (FadeShown())
			{
				return;
			}
			// Screen y grows upward, so rows count down from BOARD_TOP. For example, (300, 700)
			// gives column floor(289/138)=2 and row floor(385/210)=1.
			int column = (int)Math.Floor((x - BOARD_LEFT) / CELL_WIDTH);
			int row = (int)Math.Floor((BOARD_TOP - y) / CELL_HEIGHT);
			// The list is copied first because a handler may add or remove components while the
			// loop runs.
			foreach (Component c in Engine.FindAll<Component>().ToArray())
			{
				Transform parent = c.transform.parent;
				if (!(c is IPointerDownHandler handler) || !c.gameObject.activeInHierarchy || parent == null
					|| Engine.PathOf(parent.gameObject) != BOARD_GIMICS)
				{
					continue;
				}
				Vector3 at = c.transform.localPosition;
				// A gimic at local (276, -210) rounds to cell (2, 1). Every gimic that matches the
				// cell is pressed, not just the first.
				if ((int)Math.Round(at.x / CELL_WIDTH) == column && (int)Math.Round(-at.y / CELL_HEIGHT) == row)
				{
					Invoke(() => handler.OnPointerDown(new PointerEventData()));
				}
			}
		}

		public static void Move(float x, float y)
		{
			Input.SetTouch(TouchPhase.Moved, new Vector2(x, y));
			Engine.Step();
		}

		public static void Release()
		{
			// The release happens where the last touch was, or at (0, 0) when no touch is
			// recorded.
			Vector2 at = Input.touchCount > 0 ? Input.GetTouch(0).position : Vector2.zero;
			Input.SetTouch(TouchPhase.Ended, at);
			Engine.Step();
		}

		public static void Key(KeyCode key)
		{
			Input.PressKey(key);
			Engine.Step();
		}

		public static void Focus(bool focus)
		{
			Engine.SetFocus(focus);
		}

		public static void Net(bool on)
		{
			Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}

		// Calls a component's handler as a Button's onClick would; false when there is no such target.
		public static bool Click(string target, string method, string arg = null)
		{
			Component c = TapTakenByFade() ? null : Find(target);
			if (c == null)
			{
				return false;
			}
			// The argument goes in as an int when it parses as one, otherwise as the string. For
			// one parameter it is then converted to that parameter's type, e.g. "3" to 3f for a
			// float.
			object[] args = arg == null ? new object[0] : new object[] { Parse(arg) };
			MethodInfo m = null;
			// The search stops at the most derived type that declares a method with this name and
			// parameter count.
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
			{
				m = t.GetMethods(METHODS | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			}
			if (m == null)
			{
				Out.WriteLine("no method " + method + " on " + target);
				return false;
			}
			if (args.Length == 1)
			{
				args[0] = Convert.ChangeType(args[0], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
			}
			Invoke(() => m.Invoke(c, args));
			return true;
		}

		public static bool Pointer(string target, bool down)
		{
			Component c = TapTakenByFade() ? null : Find(target);
			if (c == null)
			{
				return false;
			}
			PointerEventData data = new PointerEventData();
			// A component with both handlers takes the one that matches the requested direction.
			if (down && c is IPointerDownHandler downHandler)
			{
				Invoke(() => downHandler.OnPointerDown(data));
				return true;
			}
			if (!down && c is IPointerUpHandler upHandler)
			{
				Invoke(() => upHandler.OnPointerUp(data));
				return true;
			}
			Out.WriteLine(target + " takes no pointer " + (down ? "down" : "up"));
			return false;
		}

		// FadeManager's full-screen image takes every tap while it is shown as a raycast target.
		private static bool FadeShown()
		{
			GameObject fade = Engine.Find("FadeManager/m_Image");
			Image image = fade == null ? null : fade.GetComponent<Image>();
			// All three conditions must hold, so an inactive or non-raycast fade lets the tap
			// through.
			return image != null && image.isActiveAndEnabled && image.raycastTarget;
		}

		private static bool TapTakenByFade()
		{
			if (FadeShown())
			{
				Out.WriteLine("the fade is shown: the tap reaches nothing");
				return true;
			}
			return false;
		}

		/// <summary>
		/// For a reflected call, the game's own exception is printed instead of the reflection
		/// wrapper; other exceptions are printed whole. Either way the run goes on.
		/// </summary>
		private static void Invoke(Action action)
		{
			try
			{
				action();
			}
			catch (TargetInvocationException e)
			{
				Out.WriteLine("Exception: " + e.InnerException);
			}
			catch (Exception e)
			{
				Out.WriteLine("Exception: " + e);
			}
		}

		/// <summary>
		/// "12" and "-3" become ints, while "1.5" stays a string, because integer style allows no
		/// decimal point.
		/// </summary>
		private static object Parse(string arg)
		{
			int i;
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			{
				return i;
			}
			return arg;
		}

		// TYPE or TYPE#N (N counts every instance from 0 in the order they were made; without it, the first active one).
		public static Component Find(string target)
		{
			// "Button#2" takes the third Button ever made, even an inactive one, which is then
			// refused below. A non-numeric suffix falls back to the first active instance.
			// Matching uses the simple type name, without namespace.
			string[] parts = target.Split('#');
			Component[] all = Engine.FindAll<Component>().Where(c => c.GetType().Name == parts[0]).ToArray();
			Component found;
			int n;
			if (parts.Length > 1 && int.TryParse(parts[1], out n))
			{
				found = n >= 0 && n < all.Length ? all[n] : null;
			}
			else
			{
				// The inactive fallback exists only so the message can say "not active" instead of
				// "no ... in the scene".
				found = all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
			}
			if (found == null)
			{
				Out.WriteLine("no " + target + " in the scene");
				return null;
			}
			if (!found.gameObject.activeInHierarchy)
			{
				Out.WriteLine(target + " is not active");
				return null;
			}
			return found;
		}

		#endregion

		#region Screen

		// Every active Text with its text under its object path, then the dialogs being shown.
		public static List<string> ScreenLines()
		{
			List<string> lines = new List<string>();
			foreach (Text text in Engine.FindAll<Text>())
			{
				if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
				{
					// Newlines are escaped so each text stays on one output line.
					lines.Add(Engine.PathOf(text.gameObject) + ": " + text.text.Replace("\n", "\\n"));
				}
			}
			foreach (Component dialog in Engine.FindAll<Component>().Where(c => c.GetType().Name == "DialogComponent"))
			{
				if (dialog.gameObject.activeInHierarchy)
				{
					lines.Add("dialog: " + Engine.PathOf(dialog.gameObject));
				}
			}
			return lines;
		}

		public static string Screen()
		{
			return string.Join("\n", ScreenLines());
		}

		#endregion

		// One command; false on quit.
		public static bool Execute(string line)
		{
			// Splitting on null uses any whitespace, so repeated spaces make no empty words.
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped, and the run continues.
			if (w.Length == 0 || w[0].StartsWith("#"))
			{
				return true;
			}
			try
			{
				switch (w[0])
				{
					case "wait":
						Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
						// A quit requested by the game during the wait ends the command loop.
						return !Engine.QuitRequested;
					case "click":
						// Words after the method name are joined with single spaces, so "a  b"
						// arrives as "a b".
						Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
						return true;
					case "pointer":
						// Any word other than "down" means up.
						Pointer(w[1], w[2] == "down");
						return true;
					case "touch":
						Touch(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
						return true;
					case "move":
						Move(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
						return true;
					case "release":
						Release();
						return true;
					case "key":
						// Escape is the only key; any other falls through to "unknown command".
						if (w[1] != "escape")
						{
							break;
						}
						Key(KeyCode.Escape);
						return true;
					case "focus":
						Focus(w[1] == "on");
						return true;
					case "net":
						Net(w[1] == "on");
						return true;
					case "screen":
						Out.WriteLine("--- screen ---");
						Out.WriteLine(Screen());
						Out.WriteLine("--------------");
						return true;
					case "quit":
						// PlayerPrefs are saved before false stops Program's read loop.
						PlayerPrefs.Save();
						return false;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
			{
				Out.WriteLine("bad arguments: " + line);
				return true;
			}
			Out.WriteLine("unknown command: " + line);
			return true;
		}
	}
}
