/*
 * Plays stages through the host's pointer and button input and checks scores, lives, record counts
 * and the item bar. StartToPlay brings a player with three plays and 30 jewels through the top
 * screen and the item buy into a running stage 1. The other helpers list the acting NPCs, read a
 * board cell's state and drag from a bar slot onto a cell. Board touches use 80 + 138 x and 980 -
 * 210 y for cell (x, y). Several tests call controllers directly, such as UseUserGimicBomb or
 * DeployNpcObjectByCustom, to set up a situation without waiting for it.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Buying items, a stage's play, gimics and items from the bar, fast forward, item NPCs.
	public class PlayTests
	{
		/// <summary>
		/// The screen y of the item bar; a slot is picked by x: 180 for the ladder, 960 for the
		/// bought item in slot 4.
		/// </summary>
		private const float SLOT_Y = 125;

		// Stage 1 running; with buyFirst the item of slot 0 (401, the bomb) is bought with jewels first.
		private static void StartToPlay(bool buyFirst = false)
		{
			Game.StartPlayed(3, 30);
			Game.StartToBuy();
			if (buyFirst)
			{
				Host.Click("ItemBuyObject#0", "OnClickButton");
				Host.Click("ItemBuyDescriptionDialogViewController", "OnClickBuyButton");
			}
			Host.Click("ItemBuyDialogViewController", "OnClickGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
		}

		private static NpcObject[] Npcs()
		{
			NpcViewController view = Game.Get<NpcViewController>();
			// NPCs still acting, in the view's order; finished ones drop out, so indices shift as
			// NPCs die.
			return Enumerable.Range(0, view.GetNpcObjectLength()).Select(view.GetNpcObject).Where(n => !n.IsFinishedAllAction()).ToArray();
		}

		private static MapPieceStateData Cell(int x, int y)
		{
			return Game.Get<MapViewController>().GetMapPieceObject(x, y).GetStateData();
		}

		// Drags from a bar slot's x to the centre of board cell (x, y) and lets go.
		private static void Drag(float slotX, int x, int y)
		{
			// For cell (8, 1) the drop point is (1184, 770); the 0.1 s wait lets the drop take
			// effect before the cell is read.
			Host.Touch(slotX, SLOT_Y);
			Host.Move(80 + 138 * x, 980 - 210 * y);
			Host.Release();
			Host.Wait(0.1f);
		}

		[Fact]
		public void AnItemBoughtWithJewelsIsRefundedOnQuitAndLandsInTheBarOnStart()
		{
			Game.StartPlayed(3, 30);
			Game.Until(() => !Game.Get<TopBonusBoxViewController>().IsPlayAnimation(), 10);
			Host.Click("TopButtonViewController", "OnClickGameStart");
			Host.Wait(0.5f);
			// The fade takes a second tap: the game starts and charges once.
			Assert.False(Host.Click("TopButtonViewController", "OnClickGameStart"));
			Game.Until(() => Game.GameState() == GameView.STATE.BUY_GIMIC_LOOP, 10);
			// Starting charged 5 of the 30 jewels; buying item 401 charges 10 more, leaving 15.
			Assert.Equal(25, GameSystem.Instance.GetJewel());
			Assert.True(Host.Click("ItemBuyObject#0", "OnClickButton"));
			Assert.Contains("dialog: DialogManager/ItemBuyDescriptionDialog", Game.Screen());
			// The description dialog of an item bought with jewels shows no ad button text.
			Assert.DoesNotContain(MasterData.TextResources.GetByKey("GAME_SHOW_AD_DIALOG_BUTTON"), Game.Screen());
			Host.Click("ItemBuyDescriptionDialogViewController", "OnClickBuyButton");
			Assert.Equal(15, GameSystem.Instance.GetJewel());

			// Quitting the item buy refunds both the purchase and the start charge, back to 30.
			Host.Click("ItemBuyDialogViewController", "OnClickQuit");
			Game.Until(() => Game.TopState() == TopView.STATE.AVAILABLE_GAME_START, 10);
			Assert.Equal(30, GameSystem.Instance.GetJewel());

			// The two fixed items fill the bar's two free slots: the random one is an item that needs no slot.
			Assert.All(MasterData.Shops.GetListForGameStartRandom(), shop => Assert.Contains(shop.gimic_id, new[] { 201, 202, 203 }));
			Game.StartToBuy();
			Host.Click("ItemBuyObject#0", "OnClickButton");
			Host.Click("ItemBuyDescriptionDialogViewController", "OnClickBuyButton");
			Host.Click("ItemBuyDialogViewController", "OnClickGameStart");
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
			// The second start charges the same way, 30 - 5 - 10 = 15, and the bought 401 sits in
			// slot 4.
			Assert.Equal(15, GameSystem.Instance.GetJewel());
			Assert.Equal(401, Game.Get<GimicSelectViewController>().GetSelectObjectGimicId(4));
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void AStageSpawnsItsWavesAndClearsIntoTheNext()
		{
			StartToPlay();
			NpcViewController view = Game.Get<NpcViewController>();
			// The player bombs every NPC that walks onto the board.
			Game.Until(() =>
			{
				// The bomb is used through the view, so no bar item is spent; the 60 s limit
				// covers the whole of stage 1.
				if (Npcs().Any(n => n.GetPoint().x < 13))
				{
					view.UseUserGimicBomb(401, new IntVector2(5, 1));
				}
				return StageManager.Instance.GetStageNum() == 2;
			}, 60);
			
			// Stage 2 must reach its play loop before its number shows as 002; clearing stage 1
			// scored at least 700.
			Game.Until(() => Game.GameState() == GameView.STATE.GAME_PLAY_LOOP, 10);
			Assert.Contains("m_StageText: 002", Game.Screen());
			Assert.True(Game.Get<ScoreViewController>().GetScore() >= 700);
			Assert.DoesNotContain("Exception", Game.Log.ToString());
		}

		[Fact]
		public void AfterTheLastNormalStageTheGameGoesOnEndlessly()
		{
			Game.StartPlayed(3, 30);
			Game.StartToBuy();
			// Init(7) before the game starts puts play on stage 7, so the next clear leads into
			// endless play.
			StageManager.Instance.Init(7);
			Host.Click("ItemBuyDialogViewController", "OnClickGameStart");
			NpcViewController view = Game.Get<NpcViewController>();
			ShowAdDialogViewController itemBox = Game.Get<ShowAdDialogViewController>();
			// The player bombs the board now and then and declines the item NPCs' boxes.
			int frame = 0;
			Func<int, Func<bool>> playUntilStage = total => () =>
			{
				// The check runs each frame, but the board is bombed only on every 15th; any item
				// box that is shown is declined so its dialog does not stay open.
				if (frame++ % 15 == 0 && Npcs().Any(n => n.GetPoint().x < 13))
				{
					view.UseUserGimicBomb(401, new IntVector2(5, 1));
				}
				if (itemBox.IsShow())
				{
					itemBox.OnClickButtonNo();
				}
				// Waits on the total stage count, which keeps rising in endless play, and on the
				// play loop, so the new stage has begun.
				return StageManager.Instance.GetCurrentTotalStageNum() == total && Game.GameState() == GameView.STATE.GAME_PLAY_LOOP;
			};

			Game.Until(playUntilStage(8), 120);
			Assert.True(GameSystem.Instance.IsEndlessMode);
			Assert.Equal(8, StageManager.Instance.GetStageNum());

			Game.Until(playUntilStage(9), 120);
			Assert.Contains("m_StageText: 009", Game.Screen());
			// At total stage 9, endless play uses a stage numbered 6 to 8, while the screen shows
			// the total.
			Assert.InRange(StageManager.Instance.GetStageNum(), 6, 8);
		}

		[Fact]
		public void AnNpcAtTheGoalCostsALifeAndComesBack()
		{
			StartToPlay();
			// One NPC at the goal takes the lives from 3 to 2. The left count stays 7, as before
			// any kill (two kills leave 5 in the tests below), and an NPC is back at column 14.
			Game.Until(() => GameSystem.Instance.GetLifeCount() == 2, 20);
			Assert.Equal(7, StageManager.Instance.GetLeftNpcCount());
			Assert.Contains(Npcs(), n => n.GetPoint().x == 14);
		}

		[Fact]
		public void TrapKillsScoreTimesTheCombo()
		{
			StartToPlay();
			Game.Until(() => Npcs().Length == 2 && Npcs()[1].GetPoint().x == 13, 10);
			// Two time bombs two cells ahead of the two NPCs (rows 1 and 2): both die within the combo time.
			MapGimicBeatViewController beats = Game.Get<MapGimicBeatViewController>();
			// A beat of id 2 goes two columns ahead of each NPC, on rows 1 and 2; the second NPC
			// is at 13, so its beat is on 11.
			beats.SetBeat(2, new IntVector2(Npcs()[0].GetPoint().x - 2, 1), false);
			beats.SetBeat(2, new IntVector2(11, 2), false);
			Game.Until(() => StageManager.Instance.GetLeftNpcCount() == 5, 10);
			// The first kill scores 100 × 1 and the second, within the combo time, 100 × 2, which
			// makes 300.
			Assert.Equal(100 * 1 + 100 * 2, Game.Get<ScoreViewController>().GetScore());
			Assert.Equal(2, GameSystem.Instance.GetGameRecordData().GetDeadNpcByBeat(2));
		}

		[Fact]
		public void ALadderDraggedOntoTheRowTurnsTheNpcAndADoubleTapDeletesIt()
		{
			StartToPlay();
			// Dragging from x 180 to cell (8, 1) places the ladder, gimic 101, and counts it both
			// for stage 1 and in the user's total.
			Drag(180, 8, 1);
			Assert.Equal(101, Cell(8, 1).GimicId);
			Assert.Equal(1, GameSystem.Instance.GetGameRecordData().GetUseGimicCountPerStage(1, 101));
			Assert.Equal(1, GameSystem.Instance.GetUserRecordData().TotalSetLadderCount);
			NpcObject npc = Npcs()[0];
			Assert.Equal(1, npc.GetPoint().y);
			// The NPC on row 1 leaves the row while still at column 7 or beyond, near the ladder
			// at 8.
			Game.Until(() => npc.GetPoint().y != 1, 15);
			Assert.True(npc.GetPoint().x >= 7);

			Drag(180, 6, 3);
			// Two taps in a row on the ladder at (6, 3) delete it; the 0.5 s wait lets the
			// deletion finish.
			for (int tap = 0; tap < 2; tap++)
			{
				Host.Touch(80 + 138 * 6, 980 - 210 * 3);
				Host.Release();
			}
			Host.Wait(0.5f);
			Assert.Equal(0, Cell(6, 3).GimicId);
		}

		[Fact]
		public void ADropWhereTheCursorForbidsItPlacesNothing()
		{
			StartToPlay();
			// Scans rows 0 to 3 of 15 columns (i = 17 gives cell (2, 1)) for the first cell that
			// holds a beat gimic.
			IntVector2 beat = Enumerable.Range(0, 60).Select(i => new IntVector2(i % 15, i / 15)).First(p => Cell(p.x, p.y).GimicBeatId != 0);
			Drag(180, beat.x, beat.y);
			// A ladder dropped on that cell or on (0, 1) is refused: neither cell gets a gimic and
			// no use is counted.
			Drag(180, 0, 1);
			Assert.Equal(0, Cell(beat.x, beat.y).GimicId);
			Assert.Equal(0, Cell(0, 1).GimicId);
			Assert.Equal(0, GameSystem.Instance.GetGameRecordData().GetUseGimicCountPerStage(1, 101));
		}

		[Fact]
		public void ABombItemKillsTheNpcsOnTheBoardAndLeavesItsSlot()
		{
			StartToPlay(buyFirst: true);
			Game.Until(() => Npcs().Length == 2 && Npcs()[1].GetPoint().x == 13, 10);
			// The bought bomb in slot 4 (x 960), dropped on (5, 1), kills both NPCs and leaves 5
			// of 7; the slot empties and the use counts as a free gimic.
			Drag(960, 5, 1);
			Game.Until(() => StageManager.Instance.GetLeftNpcCount() == 5, 5);
			Assert.Equal(0, Game.Get<GimicSelectViewController>().GetSelectObjectGimicId(4));
			Assert.Equal(1, GameSystem.Instance.GetGameRecordData().GetUseFreeGimicCount());
		}

		[Fact]
		public void HoldingATouchOnTheBoardFastForwards()
		{
			StartToPlay();
			// A held touch on cell (5, 2) runs time at 2.5. Release restores 1 and records one
			// fast forward of about the second held.
			Host.Touch(80 + 138 * 5, 980 - 210 * 2);
			Assert.Equal(2.5f, Time.timeScale);
			Host.Wait(1);
			Host.Release();
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, GameSystem.Instance.GetGameRecordData().m_FastForwardCount);
			float held = GameSystem.Instance.GetGameRecordData().GetFastForwardTime();
			Assert.InRange(held, 0.9f, 1.1f);
			// A touch on the bar starts no fast forward and adds no time to it.
			Host.Touch(180, SLOT_Y);
			Host.Wait(1);
			Host.Release();
			Assert.Equal(held, GameSystem.Instance.GetGameRecordData().GetFastForwardTime());
		}

		[Fact]
		public void AnItemNpcKilledDropsItsItemIntoAFreeSlot()
		{
			StartToPlay();
			// Places item NPC 1001 on cell (10, 0) and kills it by bomb. The ad confirm dialog
			// appears and the left count stays 7, so this NPC is not among those counted.
			NpcObject item = Game.Get<NpcViewController>().DeployNpcObjectByCustom(1001, 0, 0, new IntVector2(10, 0));
			Host.Wait(1);
			item.StartDeadAnimation(NpcObject.NPC_DEAD_REASON.BOMB);
			Game.Until(() => Game.Screen().Contains("dialog: DialogManager/ConfirmShowAdDialog"), 5);
			Assert.Equal(7, StageManager.Instance.GetLeftNpcCount());
			// Accepting puts an item in the free slot 4.
			Host.Click("ShowAdDialogViewController", "OnClickButtonYes");
			Game.Until(() => Game.Get<GimicSelectViewController>().GetSelectObjectGimicId(4) != 0, 5);
			Assert.DoesNotContain("Exception", Game.Log.ToString());
			// Wind comes only from an item NPC, with the ad.
			Assert.Contains(404, MasterData.Shops.GetListForNpcWithAd().Select(shop => shop.gimic_id));
		}

		[Fact]
		public void AnElectroShockDestroysOnlyTheCarAndItsDriverJumpsAside()
		{
			StartToPlay();
			// A car NPC on cell (10, 1) is killed by electro shock; 0.1 s later its driver, a
			// separate NPC on the same column, is jumping with offset (1, -1).
			NpcObject car = Game.Get<NpcViewController>().DeployNpcObjectByCustom(1, 2, 0, new IntVector2(10, 1));
			Host.Wait(0.5f);
			car.StartDeadAnimation(NpcObject.NPC_DEAD_REASON.ELECTRO);
			Host.Wait(0.1f);
			NpcObject driver = Npcs().Single(n => n.GetPoint().x == 10 && n != car);
			Assert.Equal(NpcObject.STATE.JUMP, Game.Field<NpcObject.STATE>(driver, "m_State"));
			Assert.Equal(new IntVector2(1, -1), Game.Field<IntVector2>(driver, "m_AddJumpPoint"));
		}
	}
}
