using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;

namespace Tests
{
	// The game as the example host runs it: LogoScene, then MainScene, with its own saved data folder.
	public static class Game
	{
		public static StringWriter Log = new StringWriter();
		public static string DataPath;

		// A first start on new saved data, or a new start on the data of the last one.
		public static void Start(bool keepData = false)
		{
			// A fresh folder is also made when keepData finds no earlier start. Each folder is
			// new, so no start sees another run's saved data.
			if (!keepData || DataPath == null)
			{
				DataPath = Path.Combine(Path.GetTempPath(), "hsg-tests", Guid.NewGuid().ToString("N"));
			}
			Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			// Seeded on every start so that Random-driven play repeats from run to run.
			UnityEngine.Random.InitState(1);
			// A new log for each start, so Exception checks and timeout tails see only this start.
			Log = new StringWriter();
			Host.Out = Log;
			Host.Start(DataPath);
		}

		// Starts and waits for the top screen to take a game start.
		public static void StartToTop(bool keepData = false)
		{
			Start(keepData);
			Until(() => TopState() == TopView.STATE.AVAILABLE_GAME_START, 20);
		}

		// A user past the tutorial with the given plays and jewels, on the top screen of a new start.
		public static UserData StartPlayed(int plays, int jewels)
		{
			StartToTop();
			UserData user = GameSystem.Instance.GetUserData();
			user.IsFinisehdTutorial = true;
			user.Jewel = jewels;
			for (int i = 0; i < plays; i++)
			{
				GameSystem.Instance.GetUserRecordData().AddPlayCount();
			}
			// Saved, then read back by a new start on the same data.
			GameSystem.Instance.SaveData();
			StartToTop(keepData: true);
			return GameSystem.Instance.GetUserData();
		}

		// From the top screen (once its bonus boxes have landed) to the item-buy dialog of a new game.
		public static void StartToBuy()
		{
			Until(() => !Get<TopBonusBoxViewController>().IsPlayAnimation(), 10);
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Until(() => GameState() == GameView.STATE.BUY_GIMIC_LOOP, 10);
		}

		public static TopView.STATE TopState()
		{
			TopView top = Engine.FindAll<TopView>().FirstOrDefault();
			return top == null ? TopView.STATE.NONE : Field<TopView.STATE>(top, "m_State");
		}

		public static GameView.STATE GameState()
		{
			return Field<GameView.STATE>(Engine.FindAll<GameView>().First(), "m_State");
		}

		// Runs frames until the condition holds; throws with the log's end when it never does.
		public static void Until(Func<bool> condition, float seconds)
		{
			int frames = (int)(seconds * Host.FrameRate);
			for (int i = 0; i < frames; i++)
			{
				if (condition())
				{
					return;
				}
				Engine.Step();
			}
			// Checked once more after the last frame, so a condition reached on that frame still
			// passes.
			if (!condition())
			{
				string log = Log.ToString();
				throw new TimeoutException("not reached in " + seconds + " s; log ends:\n" + log.Substring(Math.Max(0, log.Length - 3000)));
			}
		}

		public static T Get<T>()
		{
			return Engine.FindAll<T>().First();
		}

		public static T Field<T>(object target, string name)
		{
			// Base types are walked because a private field declared in a base class isn't found
			// through the derived type.
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
				{
					return (T)f.GetValue(target);
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static string Screen()
		{
			return Host.Screen();
		}
	}
}
