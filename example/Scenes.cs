/*
 * Builds the scene tables that Engine reads, then registers the two scene builders. The tables are
 * keyed by "Type.field", or by an object path with slashes. They hold serialized array lengths,
 * extra components, objects laid inactive, alternate parents and animation event names. Register
 * clears all five before filling them, so each Start rebuilds them from nothing. LogoScene lays
 * its own root plus the managers, each with DontDestroyObject. MainScene lays the main roots and
 * shrinks ViewManager to world scale. Script names resolve through Find and Types, which throw
 * when a name matches no type.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	// The two scenes of the game as the host lays them out: root objects and their components, the serialized array
	// lengths, the extra components the code asks for, the objects the scene holds inactive and the animation events.
	// Everything else is the engine's blank scene fill.
	public static class Scenes
	{
		// The managers LogoScene uses; they live on into MainScene (DontDestroyObject).
		private static readonly string[] LOGO_MANAGERS =
		{
			"GameSystem", "PlayerPrefsManager", "TouchManager", "FadeManager", "LoadingManager", "TapjoyManager",
			"GoogleAnalyticsManager", "EveryplayManager", "FacebookManager",
		};

		/// <summary>
		/// Each name is laid as a root object carrying the script of that name, in this order.
		/// </summary>
		private static readonly string[] MAIN_ROOTS =
		{
			"MainScene", "ViewManager", "ViewControllerManager", "DialogManager", "SoundManager", "ResourceManager",
			"CanvasManager", "GameCenterManager", "TutorialManager", "StageManager", "WebViewManager", "ShareManager", "S3Manager",
		};

		// Dialogs that carry their DialogComponent on their own object and start hidden.
		private static readonly string[] DIALOGS =
		{
			"PauseDialog", "ItemBuyDialog", "ItemBuyDescriptionDialog", "ContinueDialog", "ConfirmShowAdDialog",
			"StageSelectDialog", "ChangeLanguageDialog", "CreditDialog", "LoginBonusBoxDialog", "FreeJewelBoxDialog",
			"AchievementBonusBoxDialog", "HelpDialogViewController", "ReviewDialogViewController", "TipDialog", "DebugDialog",
		};

		/// <summary>
		/// Scene builders run only when a scene loads, but the tables are filled now, before any
		/// load.
		/// </summary>
		public static void Register()
		{
			Engine.ArrayLengths.Clear();
			Engine.ExtraComponents.Clear();
			Engine.AnimationEvents.Clear();
			Engine.Inactive.Clear();
			Engine.Parents.Clear();

			// Sets the size of the serialized array field named by the key, e.g. 60 entries for
			// MapViewController.m_MapPieceObjects.
			Lengths("MapViewController.m_MapPieceObjects", 60);
			Lengths("LifeViewController.m_LifeObjects", 4);
			Lengths("NpcViewController.m_NpcObject", 40);
			Lengths("MapGimicViewController.m_MapGimicObjects", 40);
			Lengths("MapGimicBeatViewController.m_BeatObjects", 20);
			Lengths("LineBombEffectObject.m_EffectObjects", 15);
			Lengths("ChangeLanguageDialogViewController.m_ButtonImages", 12);
			Lengths("ChangeLanguageDialogViewController.m_ButtonSprites", 2);
			Lengths("FreeJewelBonusBoxDialogViewController.m_BoxButtons", 3);
			Lengths("FreeJewelBonusBoxDialogViewController.m_BoxImages", 3);
			Lengths("FreeJewelBonusBoxDialogViewController.m_BoxTexts", 3);
			Lengths("FreeJewelBonusBoxDialogViewController.m_BoxSprites", 2);
			Lengths("FreeJewelBonusBoxDialogViewController.m_BackGroundSprites", 2);
			Lengths("TopBonusBoxViewController.m_BonusBoxObjects", 5);
			Lengths("TopBonusBoxViewController.m_FreeJewelBonusBoxSprites", 2);
			Lengths("TopBonusBoxViewController.m_LoginBonusBoxSprites", 2);
			Lengths("TopBonusBoxViewController.m_AchieveBonusBoxSprites", 2);
			Lengths("ItemBuyDialogViewController.m_ItemBuyObjects", 3);
			Lengths("ResultViewController.m_ResultUsedGimicObjects", 4);
			Lengths("ResultRankObject.m_RankSprites", 6);
			Lengths("SoundManager.m_BGMList", 7);
			Lengths("SoundManager.m_SEList", 34);
			Lengths("ResultListObject.m_NewRecordSprites", 2);
			Lengths("ContinueDialogViewController.m_NewRecordSprites", 2);
			Lengths("ShowAdDialogViewController.m_BackGroundSprites", 2);
			Lengths("ShowAdDialogViewController.m_TitleSprites", 2);
			Lengths("ShowAdDialogViewController.m_NpcSprites", 2);
			Lengths("MissEffectViewController.m_MissEffectObject", 10);
			Lengths("ScoreEffectViewController.m_ScoreEffectObject", 10);
			Lengths("TopBackGroundViewController.m_NpcObjects", 3);
			Lengths("NpcResetEffectObject.m_FanSprites", 2);
			Lengths("GimicSelectViewController.m_SelectObjects", 7);
			Lengths("GimicSelectViewController.m_SelectIconImages", 7);
			Lengths("ClockEffectObject.m_HandSprites", 4);
			Lengths("BombEffectObject.m_BombSprites", 2);
			Lengths("GimicGetEffectObject.m_BoxSprites", 2);
			Lengths("ComboViewController.m_ComboEffectObject", 10);

			// The object behind the field also gets these components, e.g. m_Canvas gains a
			// CanvasScaler.
			Extra("CanvasManager.m_Canvas", "UnityEngine.UI.CanvasScaler");
			Extra("NpcViewController.m_NpcObject", "NpcChecker");
			// This key is an object path, not a Type.field pair.
			Extra("DialogManager/HelpDialogViewController/m_InfiniteScroll/itemBase", "HelpObject");
			foreach (string text in new[] { "m_TextGameStart", "m_TextGameStartJewelCount", "m_TextLoadStart", "m_TextLoadStartJewelCount" })
			{
				Extra("TopButtonViewController." + text, "UnityEngine.UI.Outline");
			}
			// Each dialog gets a DialogComponent and starts inactive. The "screen" command
			// therefore lists it only once the game activates it.
			foreach (string dialog in DIALOGS)
			{
				Extra("DialogManager." + dialog, "DialogComponent");
				Engine.Inactive.Add("DialogManager." + dialog);
			}
			Engine.Inactive.Add("MessageDialogViewController.m_Dialog");
			Engine.Inactive.Add("MessageDialogViewController.m_SimpleDialog");
			Engine.Inactive.Add("TopBackGroundViewController.m_DescriptionObject");
			// The top screen's panels, opened by their Show().
			Engine.Inactive.Add("ViewControllerManager.TopOptionViewController");
			Engine.Inactive.Add("ViewControllerManager.TopPlayerRecordViewController");
			// Texts and buttons that the scene holds inside the object they show with.
			foreach (string field in new[] { "m_Message", "m_Button1", "m_Button2", "m_ShowAdButton", "m_ButtonClose" })
			{
				// These five sit under m_Dialog, which is itself laid inactive, so they appear
				// only when it does.
				Engine.Parents["MessageDialogViewController." + field] = "DialogManager/MessageDialogViewController/m_Dialog";
			}
			// Button labels inside the buttons that the code shows and hides.
			Engine.Parents["MessageDialogViewController.m_TextButton1"] = "DialogManager/MessageDialogViewController/m_Dialog/m_Button1";
			Engine.Parents["MessageDialogViewController.m_TextButton2"] = "DialogManager/MessageDialogViewController/m_Dialog/m_Button2";
			Engine.Parents["ItemBuyDescriptionDialogViewController.m_ShowAdButtonText"] = "DialogManager/ItemBuyDescriptionDialog/m_ShowAdButtonObject";
			Engine.Parents["ShowAdDialogViewController.m_ShowAdButtonText"] = "DialogManager/ConfirmShowAdDialog/m_ShowAdButton";
			Engine.Parents["ShowAdDialogViewController.m_NotShowAdButtonText"] = "DialogManager/ConfirmShowAdDialog/m_CloseButton";
			Engine.Parents["FreeJewelBonusBoxDialogViewController.m_OkButtonText"] = "DialogManager/FreeJewelBoxDialog/m_OkButtonParent";
			Engine.Parents["MessageDialogViewController.m_SimpleDialogMessage"] = "DialogManager/MessageDialogViewController/m_SimpleDialog";
			Engine.Parents["TopBackGroundViewController.m_Description"] = "ViewManager/m_ViewTop/TopBackGroundViewController/m_DescriptionObject";
			Engine.Parents["TutorialManager.m_DescriptionText"] = "TutorialManager/m_DescriptionParent";
			// The arrow shares its parent with the description text, so both show and hide
			// together.
			Engine.Parents["TutorialManager.m_Arrow"] = "TutorialManager/m_DescriptionParent";
			Engine.Parents["ContinueDialogViewController.m_FreeButtonText"] = "DialogManager/ContinueDialog/m_AdButton";
			Engine.Parents["TopButtonViewController.m_TextLoadStart"] = "ViewManager/m_ViewTop/TopButtonViewController/m_LoadGameStartButton";
			Engine.Parents["TopButtonViewController.m_TextLoadStartJewelCount"] = "ViewManager/m_ViewTop/TopButtonViewController/m_LoadGameStartButton";

			// The view controllers live in their view: the top screen's under TopView, the rest under GameView.
			foreach (System.Reflection.FieldInfo field in Find("ViewControllerManager").GetFields())
			{
				// This is a case-sensitive prefix test on each public field, e.g.
				// TopOptionViewController goes under m_ViewTop and ComboViewController under
				// m_ViewGame. It also places the two Top panels marked inactive above.
				Engine.Parents["ViewControllerManager." + field.Name] = field.Name.StartsWith("Top") ? "ViewManager/m_ViewTop" : "ViewManager/m_ViewGame";
			}

			// Event names per Animator field, e.g. GameStartViewController's animator has three
			// and GameOverViewController's two.
			Engine.AnimationEvents["GameStartViewController.m_Animator"] = new[] { "OnEventStartIn", "OnEventStartOut", "OnEventFinish" };
			Engine.AnimationEvents["GameOverViewController.m_Animator"] = new[] { "OnEventStart", "OnEventFinish" };

			Engine.RegisterScene("LogoScene", () =>
			{
				Engine.Lay("LogoScene", Types("LogoScene"));
				foreach (string manager in LOGO_MANAGERS)
				{
					// Each manager gets its own script plus DontDestroyObject, which is what
					// carries it into MainScene.
					Engine.Lay(manager, Types(manager, "DontDestroyObject"));
				}
			});
			Engine.RegisterScene("MainScene", () =>
			{
				foreach (string root in MAIN_ROOTS)
				{
					Engine.Lay(root, Types(root));
				}
				// The views sit in a camera canvas, 108 canvas pixels to a world unit: the game's moves in world space count on it.
				Engine.Find("ViewManager").transform.localScale = Vector3.one / 108f;
			});
		}

		private static void Lengths(string key, int length)
		{
			Engine.ArrayLengths[key] = length;
		}

		/// <summary>
		/// Types resolves the names here, so a missing script fails during Register, not at scene
		/// load.
		/// </summary>
		private static void Extra(string key, params string[] types)
		{
			Engine.ExtraComponents[key] = Types(types);
		}

		// The scene names its scripts; they are looked up in the game and the stand-ins.
		public static Type Find(string name)
		{
			// Names must be full type names, e.g. "UnityEngine.UI.CanvasScaler", while the game's
			// scripts have none. Lookup tries Engine's assembly, then this one, then every loaded
			// assembly, and finally loads Assembly-CSharp.
			Type type = typeof(Engine).Assembly.GetType(name) ?? typeof(Scenes).Assembly.GetType(name);
			if (type != null)
			{
				return type;
			}
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? System.Reflection.Assembly.Load("Assembly-CSharp").GetType(name);
		}

		private static Type[] Types(params string[] names)
		{
			// The exception names the first name that matched no type.
			return names.Select(n => Find(n) ?? throw new InvalidOperationException("The scene names a missing script: " + n)).ToArray();
		}
	}
}
