/*
 * Drives the slot bar under the board as a per-frame state machine. Update waits for a touch that
 * begins on an enabled, non-empty slot. It then starts a drag that moves the map cursor and an
 * icon with the finger. On release it places or uses the gimmick on the touched cell, empties a
 * used free slot and records the use. Slot contents (0 = empty) and enabled flags are parallel
 * arrays indexed by slot. Init fills them, stores the quit callback and starts the machine, so it
 * must run first. Touch stays off until SetEnableTouch(true).
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MasterData;

/// <summary>
/// 盤面の下のギミック選択バー.
/// スロット0..3: ステージの標準ギミック(何度でも置ける), スロット4..6: フリーアイテム枠(1個ずつ、使うと空く).
/// フリーアイテム枠は通常2つ(4,5)、ボーナスアイテム(202)で3つ目(6)が開く.
/// スロットからドラッグして盤面に離すとギミックを設置、アイテムを使用する.
/// </summary>
public class GimicSelectViewController : MonoBehaviour
{
	#region Enum

	/// <summary>
	/// NONE means the machine has not been started, and Reset leaves it so. Each INIT state runs
	/// for one frame and moves on to its LOOP state. SELECT_LOOP falls straight into DRAG_INIT on
	/// the frame a touch starts.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		SELECT_INIT,
		SELECT_LOOP,
		DRAG_INIT,
		DRAG_LOOP,
	}

	#endregion

	#region Constants

	/// <summary>スロットの総数.</summary>
	public const int SELECT_OBJECT_COUNT = 7;

	/// <summary>標準ギミックのスロット数(0..3).</summary>
	public const int STANDARD_SELECT_COUNT = 4;

	/// <summary>フリーアイテム枠の先頭スロット.</summary>
	public const int FREE_SELECT_START_INDEX = 4;

	/// <summary>フリーアイテム枠の最大数(4..6).</summary>
	public const int FREE_SELECT_MAX_COUNT = 3;

	/// <summary>フリーアイテム枠の通常の数.</summary>
	public const int DEFAULT_FREE_ITEM_BOX_COUNT = 2;

	/// <summary>ボーナスアイテムで開くフリーアイテム枠の数.</summary>
	public const int BONUS_FREE_ITEM_BOX_COUNT = 3;

	/// <summary>スロットの当たり判定の半分の大きさ(キャンバス座標).</summary>
	public const float SELECT_OBJECT_HALF_SIZE = 80.0f;

	/// <summary>バーの中心の高さ(キャンバス座標、キャンバスの中心が原点). 盤面(4段目の下端はy = -295)の下.</summary>
	public const float SELECT_OBJECT_POSITION_Y = -415.0f;

	/// <summary>盤面のキャンバス座標からのずれ(MapViewController.SetPositionMapEnableObjectと同じ).</summary>
	private const float MAP_OFFSET_X = 949.0f;
	private const float MAP_OFFSET_Y = -545.0f;

	/// <summary>スロットの中心(キャンバス座標). 画面(1920x1080, 左下原点)では x + 960, y + 540.</summary>
	private static readonly Vector2[] SELECT_OBJECT_POSITIONS =
	{
		new Vector2(-780.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(-600.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(-420.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(-240.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(0.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(180.0f, SELECT_OBJECT_POSITION_Y),
		new Vector2(360.0f, SELECT_OBJECT_POSITION_Y),
	};

	/// <summary>StageSetGimicsにステージの行がないときの標準ギミック(はしご, 犬小屋, バネ, バナナ).</summary>
	private static readonly int[] DEFAULT_STANDARD_GIMIC_IDS = { 101, 102, 103, 104 };

	/// <summary>チュートリアルでフリー枠(スロット6)に入れる全体爆弾.</summary>
	private const int TUTORIAL_FREE_GIMIC_ID = 401;
	/// <summary>
	/// Slot 6 only opens with three free slots, so Init opens three in the tutorial to show this
	/// item.
	/// </summary>
	private const int TUTORIAL_FREE_GIMIC_INDEX = 6;

	private const int GIMIC_ID_LADDER = 101;
	private const int GIMIC_ID_DOG_HOUSE = 102;
	/// <summary>
	/// 303 and 404 share switch statements with MapData.MP_GIMIC_TYPE values, so they must differ
	/// from those values or the case labels collide.
	/// </summary>
	private const int GIMIC_ID_CHAIN_BOMB = 303;
	private const int GIMIC_ID_WIND = 404;

	#endregion

	#region Serialize Properties

	/// <summary>スロット(7つ: 0..3標準, 4..6フリー枠).</summary>
	[SerializeField]
	private GameObject[] m_SelectObjects;

	/// <summary>スロットのギミックアイコン(7つ).</summary>
	[SerializeField]
	private Image[] m_SelectIconImages;

	/// <summary>ボーナスアイテムで開く3つ目のフリー枠の飾り.</summary>
	[SerializeField]
	private GameObject m_BonusObject;

	/// <summary>ドラッグ中に指についていくアイコン.</summary>
	[SerializeField]
	private Image m_DragIconImage;

	/// <summary>メニューボタン(ゲーム中).</summary>
	[SerializeField]
	private GameObject m_MenuButton;

	/// <summary>ギブアップボタン(ゲーム中).</summary>
	[SerializeField]
	private GameObject m_QuitButton;

	/// <summary>チュートリアルスキップボタン(チュートリアル中).</summary>
	[SerializeField]
	private GameObject m_TutorialSkipButton;

	/// <summary>録画開始ボタン.</summary>
	[SerializeField]
	private GameObject m_StartRecordingButton;

	/// <summary>録画停止ボタン.</summary>
	[SerializeField]
	private GameObject m_StopRecordingButton;

	#endregion

	#region Properties

	private STATE m_State = STATE.NONE;
	private Action m_CallbackQuit;
	/// <summary>
	/// Set by CallQuit so repeated skip or give-up taps invoke the callback once;
	/// SetEnableTouch(true) clears it.
	/// </summary>
	private bool m_IsQuit;

	/// <summary>
	/// Checked first by IsPossibleTouch; Init leaves it false.
	/// </summary>
	private bool m_IsEnableTouch;
	private readonly int[] m_GimicIds = new int[SELECT_OBJECT_COUNT];
	/// <summary>
	/// A disabled slot shows its off icon and cannot start a drag.
	/// </summary>
	private readonly bool[] m_IsEnableSelects = new bool[SELECT_OBJECT_COUNT];
	/// <summary>
	/// Every assignment keeps this at 2 or 3, so open free slots run from 4 to 4 + count - 1 and
	/// never past slot 6.
	/// </summary>
	private int m_FreeItemBoxCount = DEFAULT_FREE_ITEM_BOX_COUNT;
	private bool m_IsActiveBonus;

	/// <summary>入手演出の行き先に予約したフリー枠(-1: なし).</summary>
	private int m_InputSelectIndex = -1;

	/// <summary>ドラッグ中のスロット(-1: なし).</summary>
	private int m_SelectIndex = -1;
	/// <summary>
	/// Set from Gimics.Get when a drag starts; null whenever no drag is active.
	/// </summary>
	private GimicData m_SelectGimicData;
	private Vector2 m_TouchPosition;

	#endregion

	#region Init

	public void Init(Action onQuit)
	{
		m_CallbackQuit = onQuit;
		m_IsQuit = false;
		m_IsEnableTouch = false;
		m_InputSelectIndex = -1;

		for (int i = 0; i < SELECT_OBJECT_COUNT; i++)
		{
			// Clearing every slot before the tutorial writes slot 6 drops any free item left from
			// an earlier game.
			m_GimicIds[i] = 0;
			m_IsEnableSelects[i] = false;
		}

		m_FreeItemBoxCount = DEFAULT_FREE_ITEM_BOX_COUNT;
		m_IsActiveBonus = false;

		bool isTutorial = Singleton<GameSystem>.Instance.IsTutorial;
		if (isTutorial)
		{
			// チュートリアルは3枠、最後の枠に全体爆弾. 枠はTutorialManagerが順に有効にする.
			m_FreeItemBoxCount = BONUS_FREE_ITEM_BOX_COUNT;
			m_GimicIds[TUTORIAL_FREE_GIMIC_INDEX] = TUTORIAL_FREE_GIMIC_ID;
		}

		DeploySelectObjects();
		SetStandardGimics();

		// Runs after SetStandardGimics, which leaves the flags alone; in the tutorial every slot
		// starts disabled.
		for (int i = 0; i < SELECT_OBJECT_COUNT; i++)
		{
			m_IsEnableSelects[i] = !isTutorial;
		}

		m_MenuButton.SetActive(!isTutorial);
		m_QuitButton.SetActive(!isTutorial);
		m_TutorialSkipButton.SetActive(isTutorial);
		m_StartRecordingButton.SetActive(!isTutorial);
		m_StopRecordingButton.SetActive(false);

		// Hides the drag icon and resets the map cursor in case a drag was left over.
		CancelDrag();
		UpdateSelectObjects();

		gameObject.SetActive(true);
		ChangeState(STATE.SELECT_INIT);
	}

	/// <summary>
	/// 保存したゲームから再開: フリー枠の数と中身を戻す.
	/// </summary>
	public void InitLoadGameData()
	{
		GameRecordData recordData = Singleton<GameSystem>.Instance.GetGameRecordData();

		// Clamped to 2..3: a saved 0 becomes 2, a saved 5 becomes 3.
		m_FreeItemBoxCount = Math.Min(Math.Max(recordData.m_FreeItemBoxCount, DEFAULT_FREE_ITEM_BOX_COUNT), BONUS_FREE_ITEM_BOX_COUNT);
		m_IsActiveBonus = (m_FreeItemBoxCount >= BONUS_FREE_ITEM_BOX_COUNT);

		for (int i = 0; i < FREE_SELECT_MAX_COUNT; i++)
		{
			int index = FREE_SELECT_START_INDEX + i;
			int gimicId = 0;
			// A closed slot gets 0 whatever the record holds. With 2 open slots, slot 6 is emptied
			// and m_FreeItemGimicIds[2] is not read.
			if (IsAvailableFreeIndex(index))
			{
				gimicId = recordData.m_FreeItemGimicIds[i];
			}
			m_GimicIds[index] = gimicId;
			m_IsEnableSelects[index] = !Singleton<GameSystem>.Instance.IsTutorial;
		}

		UpdateSelectObjects();
	}

	/// <summary>
	/// 新しいステージの標準ギミックにする(フリー枠はそのまま).
	/// </summary>
	public void SetSelectObjects()
	{
		// Cancelled first because the slot being dragged may receive a different gimmick.
		CancelDrag();
		SetStandardGimics();
		UpdateSelectObjects();
	}

	/// <summary>
	/// ドラッグを取り消す.
	/// </summary>
	public void Reset()
	{
		// Stays in NONE when the machine was never started, so an early Reset does not start it.
		CancelDrag();
		if (m_State != STATE.NONE)
		{
			ChangeState(STATE.SELECT_INIT);
		}
	}

	#endregion

	#region Update

	private void Update()
	{
		// While touch is blocked (disabled, paused or game over), any drag is dropped. The machine
		// returns to SELECT_INIT so a drag never resumes afterwards.
		if (!IsPossibleTouch())
		{
			if (m_SelectIndex >= 0)
			{
				CancelDrag();
			}
			if (m_State == STATE.DRAG_INIT || m_State == STATE.DRAG_LOOP)
			{
				ChangeState(STATE.SELECT_INIT);
			}
			return;
		}

		switch (m_State)
		{
			case STATE.SELECT_INIT:
				CancelDrag();
				ChangeState(STATE.SELECT_LOOP);
				break;

			case STATE.SELECT_LOOP:
				if (!CheckSelectTouch())
				{
					break;
				}
				ChangeState(STATE.DRAG_INIT);
				// Falls through so the cursor and drag icon appear on the same frame the touch
				// begins.
				goto case STATE.DRAG_INIT;

			case STATE.DRAG_INIT:
				StartDrag();
				ChangeState(STATE.DRAG_LOOP);
				break;

			case STATE.DRAG_LOOP:
				UpdateDrag();
				break;
		}
	}

	private bool IsPossibleTouch()
	{
		if (!m_IsEnableTouch)
		{
			return false;
		}

		GameSystem gameSystem = Singleton<GameSystem>.Instance;

		// チュートリアルは止めたまま置かせる(TutorialManagerがPauseしてからSetEnableTouch(true)する).
		if (gameSystem.IsPause() && !gameSystem.IsTutorial)
		{
			return false;
		}

		if (gameSystem.IsGameOver())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 有効なスロットの上でタッチが始まったか.
	/// </summary>
	private bool CheckSelectTouch()
	{
		// Only the first touch is read.
		if (Input.touchCount == 0)
		{
			return false;
		}

		Touch touch = Input.GetTouch(0);
		// Only a touch that begins on a slot counts, so a finger sliding onto a slot does not
		// start a drag.
		if (touch.phase != TouchPhase.Began)
		{
			return false;
		}

		int index = GetTouchSelectIndex(touch.position);
		if (index < 0)
		{
			return false;
		}

		if (!m_IsEnableSelects[index])
		{
			return false;
		}

		int gimicId = m_GimicIds[index];
		if (gimicId == 0)
		{
			return false;
		}

		m_SelectIndex = index;
		m_SelectGimicData = Gimics.Get(gimicId);
		m_TouchPosition = touch.position;
		return true;
	}

	private void StartDrag()
	{
		MapCursorObject cursor = GetMapCursorObject();
		cursor.ResetCursor();
		// The cursor is reset before being set up for the dragged gimmick.
		cursor.SetCursorSelectInit(m_SelectGimicData.id);

		m_DragIconImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(m_SelectGimicData.id);
		m_DragIconImage.transform.position = Singleton<CanvasManager>.Instance.GetTouchPosition(m_TouchPosition);
		m_DragIconImage.gameObject.SetActive(true);

		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
	}

	private void UpdateDrag()
	{
		if (m_SelectIndex < 0 || m_SelectGimicData == null)
		{
			ChangeState(STATE.SELECT_INIT);
			return;
		}

		// Zero touches mid-drag means the release was never seen, so the drag is dropped without
		// placing anything.
		if (Input.touchCount == 0)
		{
			// 指が離れたのを見逃した場合は取り消す.
			CancelDrag();
			ChangeState(STATE.SELECT_INIT);
			return;
		}

		Touch touch = Input.GetTouch(0);
		// A Began phase has no case here and leaves the drag unchanged for that frame.
		switch (touch.phase)
		{
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				MoveDrag(touch.position);
				break;

			case TouchPhase.Ended:
				// Moves the cursor to the final position first, because Release checks the
				// cursor's IsPossibleSetup. The drag is cancelled whether or not Release placed
				// anything.
				MoveDrag(touch.position);
				Release(touch.position);
				CancelDrag();
				ChangeState(STATE.SELECT_INIT);
				break;

			case TouchPhase.Canceled:
				CancelDrag();
				ChangeState(STATE.SELECT_INIT);
				break;
		}
	}

	private void MoveDrag(Vector2 touchPosition)
	{
		m_TouchPosition = touchPosition;

		// MapViewController positions the cursor for this touch and gimmick; Release later reads
		// its setup state.
		Singleton<ViewControllerManager>.Instance.MapViewController.SetPositionMapEnableObject(touchPosition, m_SelectGimicData);

		m_DragIconImage.transform.position = Singleton<CanvasManager>.Instance.GetTouchPosition(touchPosition);
	}

	/// <summary>
	/// 指を離した: カーソルが置けるなら設置/使用する.
	/// </summary>
	private void Release(Vector2 touchPosition)
	{
		if (!GetMapCursorObject().IsPossibleSetup())
		{
			return;
		}

		IntVector2 pt = GetTouchMapPoint(touchPosition);
		MapViewController mapViewController = Singleton<ViewControllerManager>.Instance.MapViewController;
		// A cell outside the map array is refused, and so is any cell whose x is 0.
		if (mapViewController.IsOutOfRangeArray(pt) || pt.x == 0)
		{
			return;
		}

		int index = m_SelectIndex;
		int gimicId = m_SelectGimicData.id;

		if (!UseGimic(gimicId, pt))
		{
			return;
		}

		// 使ったフリーアイテムは枠から消える.
		bool isFree = IsFreeIndex(index);
		// Only free slots empty on use; standard slots can be used again.
		if (isFree)
		{
			m_GimicIds[index] = 0;
			UpdateSelectObject(index);
		}

		RecordUseGimic(gimicId, isFree);
		NotifyTutorial(gimicId);
	}

	/// <summary>
	/// ギミックを盤面に置く、またはアイテムを使う.
	/// </summary>
	private bool UseGimic(int gimicId, IntVector2 pt)
	{
		ViewControllerManager viewControllerManager = Singleton<ViewControllerManager>.Instance;
		NpcViewController npcViewController = viewControllerManager.NpcViewController;
		GameEffectViewController effectViewController = viewControllerManager.GameEffectViewController;

		// Bombs, ice and wind trigger NPC actions and screen effects. Wind ignores pt. The cross
		// bomb plays both the row and the column effect at the cell. Every other id is placed on
		// the board by MapGimicViewController.
		switch (gimicId)
		{
			// 全体爆弾.
			case MapData.MP_GIMIC_TYPE.BOMB:
				npcViewController.UseUserGimicBomb(gimicId, pt);
				effectViewController.StartBombEffect();
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_21_BOMB, 0.5f);
				return true;

			// 横一列爆弾.
			case MapData.MP_GIMIC_TYPE.BOMB_HORIZONTAL:
				npcViewController.UseUserGimicBomb(gimicId, pt);
				effectViewController.StartRowBombEffect(pt.x, pt.y);
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_21_BOMB, 0.5f);
				return true;

			// 縦一列爆弾.
			case MapData.MP_GIMIC_TYPE.BOMB_VERTICAL:
				npcViewController.UseUserGimicBomb(gimicId, pt);
				effectViewController.StartColumnBombEffect(pt.x, pt.y);
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_21_BOMB, 0.5f);
				return true;

			// 十字爆弾(NPCドロップ).
			case GIMIC_ID_CHAIN_BOMB:
				npcViewController.UseChainBomb(pt);
				effectViewController.StartRowBombEffect(pt.x, pt.y);
				effectViewController.StartColumnBombEffect(pt.x, pt.y);
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_21_BOMB, 0.5f);
				return true;

			// 風: NPCを吹き飛ばして出し直す.
			case GIMIC_ID_WIND:
				npcViewController.NpcResetForItem();
				effectViewController.StartWindEffect();
				return true;

			// 氷: 全NPC停止.
			case MapData.MP_GIMIC_TYPE.ICE:
				npcViewController.UseUserIce(gimicId, pt);
				effectViewController.StartFreezeEffect();
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_36_ICE_HIT, 0.5f);
				return true;

			// 盤面ギミック(はしご, 犬小屋, バネ, バナナ, 二股, スーパー犬小屋...).
			default:
				viewControllerManager.MapGimicViewController.SetMapGimicObject(pt, gimicId);
				return true;
		}
	}

	private void RecordUseGimic(int gimicId, bool isFree)
	{
		GameSystem gameSystem = Singleton<GameSystem>.Instance;
		// Tutorial uses are not recorded.
		if (gameSystem.IsTutorial)
		{
			return;
		}

		GameRecordData recordData = gameSystem.GetGameRecordData();
		// The per-stage count is keyed by the current stage number. Free-slot uses and ladder
		// placements also feed running totals sent to GameCenterManager.
		recordData.AddUseGimicCount(Singleton<StageManager>.Instance.GetStageNum(), gimicId);
		recordData.SetUsedGimic();

		if (isFree)
		{
			recordData.AddUseFreeGimicCount();
			Singleton<GameCenterManager>.Instance.SendUseBuyGimicAchievement(recordData.GetUseFreeGimicCount());
		}

		if (gimicId == GIMIC_ID_LADDER)
		{
			UserRecordData userRecordData = gameSystem.GetUserRecordData();
			userRecordData.AddUseLadderCount();
			Singleton<GameCenterManager>.Instance.SendUseLadderCountAchievement(userRecordData.TotalSetLadderCount);
		}
	}

	private void NotifyTutorial(int gimicId)
	{
		if (!Singleton<GameSystem>.Instance.IsTutorial)
		{
			return;
		}

		// Advances the tutorial by gimmick type; other ids (springs, bananas and so on) send
		// nothing.
		switch (gimicId)
		{
			case GIMIC_ID_LADDER:
				Singleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.STATE.AFTER_SET_LADDER_INIT);
				break;

			case GIMIC_ID_DOG_HOUSE:
				Singleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.STATE.AFTER_SET_DOG_INIT);
				break;

			case MapData.MP_GIMIC_TYPE.BOMB:
			case MapData.MP_GIMIC_TYPE.BOMB_HORIZONTAL:
			case MapData.MP_GIMIC_TYPE.BOMB_VERTICAL:
			case MapData.MP_GIMIC_TYPE.ICE:
			case GIMIC_ID_WIND:
			case GIMIC_ID_CHAIN_BOMB:
				Singleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.STATE.AFTER_ALL_BOMB_INIT);
				break;
		}
	}

	private void CancelDrag()
	{
		// Safe to repeat; many paths call it after the drag may already have ended.
		m_SelectIndex = -1;
		m_SelectGimicData = null;

		GetMapCursorObject().ResetCursor();
		m_DragIconImage.gameObject.SetActive(false);
	}

	#endregion

	#region Touch / Geometry

	/// <summary>
	/// タッチ(画面座標)のスロット. なければ-1.
	/// </summary>
	private int GetTouchSelectIndex(Vector2 touchPosition)
	{
		Vector2 canvasPosition = Singleton<CanvasManager>.Instance.GetConvertTouchPosition(touchPosition);
		// Hidden slots are skipped and the first match wins. The square is 160 wide while standard
		// slots sit 180 apart, so hit areas never overlap. Example: canvas (-590, -400) is 10 and
		// 15 from slot 1's centre and returns 1.
		for (int i = 0; i < SELECT_OBJECT_COUNT; i++)
		{
			if (!IsShowSelectIndex(i))
			{
				continue;
			}

			Vector2 center = SELECT_OBJECT_POSITIONS[i];
			if (Mathf.Abs(canvasPosition.x - center.x) <= SELECT_OBJECT_HALF_SIZE &&
				Mathf.Abs(canvasPosition.y - center.y) <= SELECT_OBJECT_HALF_SIZE)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// タッチ(画面座標)の盤面のマス(MapViewController.SetPositionMapEnableObjectと同じ計算).
	/// </summary>
	private IntVector2 GetTouchMapPoint(Vector2 touchPosition)
	{
		Vector2 touchScreenPosition = Singleton<CanvasManager>.Instance.GetConvertTouchPosition(touchPosition);
		// The offsets shift canvas coordinates into the map's frame before GetMapPoint converts
		// them to a cell.
		touchScreenPosition.x += MAP_OFFSET_X;
		touchScreenPosition.y += MAP_OFFSET_Y;
		return Singleton<ViewControllerManager>.Instance.MapViewController.GetMapPoint(touchScreenPosition);
	}

	private MapCursorObject GetMapCursorObject()
	{
		return Singleton<ViewControllerManager>.Instance.MapCursorViewController.GetMapCursorObject();
	}

	/// <summary>
	/// スロットを定位置に置く(MapViewController.DeployMapPieceObjectsと同じくlocalPosition).
	/// </summary>
	private void DeploySelectObjects()
	{
		for (int i = 0; i < SELECT_OBJECT_COUNT; i++)
		{
			m_SelectObjects[i].transform.localPosition = SELECT_OBJECT_POSITIONS[i];
			m_SelectIconImages[i].transform.localPosition = SELECT_OBJECT_POSITIONS[i];
		}

		// Index 4 + 3 - 1 = 6, the third free slot.
		m_BonusObject.transform.localPosition = SELECT_OBJECT_POSITIONS[FREE_SELECT_START_INDEX + BONUS_FREE_ITEM_BOX_COUNT - 1];
	}

	#endregion

	#region Slots

	/// <summary>
	/// ステージの標準ギミック(StageSetGimics、なければはしご・犬小屋・バネ・バナナ)をスロット0..3に入れる.
	/// </summary>
	private void SetStandardGimics()
	{
		int stageId = Singleton<StageManager>.Instance.GetStageNum();
		StageSetGimicData[] setGimics = StageSetGimics.GetsByStageId(stageId);

		for (int i = 0; i < STANDARD_SELECT_COUNT; i++)
		{
			// When the stage has rows, the first four are used and missing ones become 0. Empty
			// standard slots are hidden by IsShowSelectIndex, and rows past the fourth are
			// ignored. Example: 2 rows fill slots 0 and 1, and slots 2 and 3 become 0.
			if (setGimics.Length > 0)
			{
				m_GimicIds[i] = (i < setGimics.Length) ? setGimics[i].gimic_id : 0;
			}
			else
			{
				m_GimicIds[i] = DEFAULT_STANDARD_GIMIC_IDS[i];
			}
		}
	}

	private bool IsFreeIndex(int index)
	{
		return index >= FREE_SELECT_START_INDEX && index < FREE_SELECT_START_INDEX + FREE_SELECT_MAX_COUNT;
	}

	/// <summary>
	/// 開いているフリー枠か.
	/// </summary>
	private bool IsAvailableFreeIndex(int index)
	{
		return IsFreeIndex(index) && index < FREE_SELECT_START_INDEX + m_FreeItemBoxCount;
	}

	private bool IsShowSelectIndex(int index)
	{
		if (index < 0 || index >= SELECT_OBJECT_COUNT)
		{
			return false;
		}
		// An open free slot shows even when empty, as an empty frame; a standard slot shows only
		// with a gimmick.
		if (IsFreeIndex(index))
		{
			return IsAvailableFreeIndex(index);
		}
		return m_GimicIds[index] != 0;
	}

	/// <summary>
	/// 空いているフリー枠(予約済みを除く). なければ-1.
	/// </summary>
	private int GetEmptyFreeIndex()
	{
		for (int i = FREE_SELECT_START_INDEX; i < FREE_SELECT_START_INDEX + m_FreeItemBoxCount; i++)
		{
			// Skips the reserved slot so a pickup still flying to it cannot be given to another
			// item. Returns the lowest other empty open slot.
			if (m_GimicIds[i] == 0 && i != m_InputSelectIndex)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// フリー枠にアイテムを入れる(1枠1個、空いている枠だけ).
	/// </summary>
	private void AddFreeGimic(int gimicId, int count, int preferredIndex)
	{
		bool isEnable = !Singleton<GameSystem>.Instance.IsTutorial;
		// A count of 0 or less still adds one item.
		int left = Math.Max(count, 1);

		if (preferredIndex >= 0 && IsAvailableFreeIndex(preferredIndex) && m_GimicIds[preferredIndex] == 0)
		{
			m_GimicIds[preferredIndex] = gimicId;
			m_IsEnableSelects[preferredIndex] = isEnable;
			UpdateSelectObject(preferredIndex);
			left--;
		}

		// Items beyond the empty open slots are dropped: a count of 3 with two empty slots places
		// two.
		while (left > 0)
		{
			int index = GetEmptyFreeIndex();
			if (index < 0)
			{
				break;
			}
			m_GimicIds[index] = gimicId;
			m_IsEnableSelects[index] = isEnable;
			UpdateSelectObject(index);
			left--;
		}
	}

	private void UpdateSelectObjects()
	{
		for (int i = 0; i < SELECT_OBJECT_COUNT; i++)
		{
			UpdateSelectObject(i);
		}

		m_BonusObject.SetActive(m_IsActiveBonus);
	}

	private void UpdateSelectObject(int index)
	{
		Image iconImage = m_SelectIconImages[index];
		int gimicId = m_GimicIds[index];

		bool isShow = IsShowSelectIndex(index);
		m_SelectObjects[index].SetActive(isShow);

		if (!isShow || gimicId == 0)
		{
			iconImage.gameObject.SetActive(false);
			return;
		}

		ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
		// Enabled slots get the normal icon, disabled ones the off icon.
		iconImage.sprite = m_IsEnableSelects[index]
			? resourceManager.GetGimicIconSprite(gimicId)
			: resourceManager.GetGimicIconOffSprite(gimicId);
		iconImage.gameObject.SetActive(true);
	}

	#endregion

	#region Public

	public void SetEnableTouch(bool enable)
	{
		m_IsEnableTouch = enable;
		if (enable)
		{
			// Clearing m_IsQuit lets the quit callback fire again after touch is re-enabled.
			m_IsQuit = false;
			if (m_State == STATE.NONE)
			{
				ChangeState(STATE.SELECT_INIT);
			}
		}
		else
		{
			Reset();
		}
	}

	public void SetEnableSelectObject(int index, bool enable)
	{
		if (index < 0 || index >= SELECT_OBJECT_COUNT)
		{
			return;
		}

		m_IsEnableSelects[index] = enable;
		// Disabling the slot being dragged cancels that drag.
		if (!enable && m_SelectIndex == index)
		{
			Reset();
		}
		UpdateSelectObject(index);
	}

	/// <summary>
	/// ボーナスアイテム(202): 3つ目のフリー枠を開く.
	/// </summary>
	public void SetActiveBonusObject(bool active)
	{
		m_IsActiveBonus = active;
		m_FreeItemBoxCount = active ? BONUS_FREE_ITEM_BOX_COUNT : DEFAULT_FREE_ITEM_BOX_COUNT;

		if (!active)
		{
			// Closing the bonus slot empties slot 6. Reopening it later does not bring the item
			// back.
			for (int i = FREE_SELECT_START_INDEX + m_FreeItemBoxCount; i < FREE_SELECT_START_INDEX + FREE_SELECT_MAX_COUNT; i++)
			{
				m_GimicIds[i] = 0;
			}
		}

		UpdateSelectObjects();
	}

	/// <summary>
	/// ゲーム開始前に買ったアイテムをフリー枠に入れる(1枠1個、count個).
	/// </summary>
	public void SetBuyGimicObject(int gimicId, int count)
	{
		AddFreeGimic(gimicId, count, -1);
	}

	/// <summary>
	/// アイテムNPCから得たアイテムを予約した枠(なければ空き枠)に入れる.
	/// </summary>
	public void SetGetFromAdGimicObject(int gimicId, int count)
	{
		int preferredIndex = m_InputSelectIndex;
		// The reservation is used up here. Clearing it first lets GetEmptyFreeIndex fall back to
		// that slot if it was filled meanwhile.
		m_InputSelectIndex = -1;
		AddFreeGimic(gimicId, count, preferredIndex);
	}

	/// <summary>
	/// 入手演出の行き先になる空きフリー枠を予約する.
	/// </summary>
	public void SetInputSelectIndex()
	{
		// Cleared before the search so the old reservation is not skipped and can be chosen again.
		// The result is -1 when every open slot is full.
		m_InputSelectIndex = -1;
		m_InputSelectIndex = GetEmptyFreeIndex();
	}

	public bool IsFullFreeGimics()
	{
		return GetEmptyFreeIndex() < 0;
	}

	/// <summary>
	/// 入手演出の行き先(予約した枠、なければ最後の開いている枠)の位置.
	/// </summary>
	public Vector3 GetPositionNewGimicObject()
	{
		int index = m_InputSelectIndex;
		if (index < 0)
		{
			// Without a reservation, the last open slot is used: slot 5 with two open slots, slot
			// 6 with three.
			index = FREE_SELECT_START_INDEX + m_FreeItemBoxCount - 1;
		}
		return GetPositionSelectObject(index);
	}

	public Vector3 GetPositionSelectObject(int index)
	{
		// Out-of-range indexes are clamped to 0..6 instead of failing.
		index = Math.Min(Math.Max(index, 0), SELECT_OBJECT_COUNT - 1);

		return m_SelectObjects[index].transform.position;
	}

	public int GetFreeItemBoxCount()
	{
		return m_FreeItemBoxCount;
	}

	public int GetSelectObjectGimicId(int index)
	{
		if (index < 0 || index >= SELECT_OBJECT_COUNT)
		{
			return 0;
		}
		return m_GimicIds[index];
	}

	#endregion

	#region Button

	/// <summary>
	/// メニュー: ゲームを止めてポーズダイアログを出す.
	/// </summary>
	public void OnClickMenu()
	{
		GameSystem gameSystem = Singleton<GameSystem>.Instance;
		if (gameSystem.IsTutorial || gameSystem.IsPause() || gameSystem.IsGameOver())
		{
			return;
		}

		PauseDialogViewController pauseDialog = Singleton<DialogManager>.Instance.PauseDialog;
		if (pauseDialog.IsShow())
		{
			return;
		}

		// The drag is dropped before pausing so no cursor stays on the board under the dialog.
		Reset();
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<SoundManager>.Instance.StopBGM();
		gameSystem.Pause();
		pauseDialog.Show();
	}

	/// <summary>
	/// チュートリアルをやめる(終了コールバック).
	/// </summary>
	public void OnClickTutorialSkip()
	{
		CallQuit();
	}

	/// <summary>
	/// ギブアップ(終了コールバック).
	/// </summary>
	public void OnClickQuit()
	{
		GameSystem gameSystem = Singleton<GameSystem>.Instance;
		// Same gate as IsPossibleTouch, except that it does not depend on whether touch is
		// enabled.
		if (gameSystem.IsPause() && !gameSystem.IsTutorial)
		{
			return;
		}
		if (gameSystem.IsGameOver())
		{
			return;
		}

		CallQuit();
	}

	public void OnClickStartRecording()
	{
		if (Singleton<GameSystem>.Instance.IsTutorial)
		{
			return;
		}

		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		Singleton<ViewControllerManager>.Instance.RecordingViewController.StartRecording();
		m_StartRecordingButton.SetActive(false);
		m_StopRecordingButton.SetActive(true);
	}

	public void OnClickStopRecording()
	{
		Singleton<ViewControllerManager>.Instance.RecordingViewController.StopRecording();
		m_StopRecordingButton.SetActive(false);
		// The start button comes back only outside the tutorial, matching Init.
		m_StartRecordingButton.SetActive(!Singleton<GameSystem>.Instance.IsTutorial);
	}

	private void CallQuit()
	{
		if (m_IsQuit)
		{
			return;
		}

		m_IsQuit = true;
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_1_CLICK_BUTTON, 0.5f);
		// Touch is disabled and the drag cleared before the callback, so nothing can be placed
		// while quitting. Init must have set m_CallbackQuit.
		m_IsEnableTouch = false;
		Reset();
		m_CallbackQuit.Invoke();
	}

	#endregion

	/// <summary>
	/// Every state write goes through here.
	/// </summary>
	private void ChangeState(STATE state)
	{
		m_State = state;
	}
}
