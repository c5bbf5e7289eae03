/*
 * Drives one NPC on the grid board through a per-frame state machine. Init loads stats from master
 * data and leaves the object inactive, StartNpc activates it in STAY, and Update sends each frame
 * to the Proc method for m_State, which steps through its m_Step sub-phases. The public Start*
 * methods are what other controllers call, and each goes through ChangeState, which resets m_Step
 * to 0 so the next Proc call runs its setup branch. Movement adds up per-frame deltas in
 * m_MoveAmountVector until a cell threshold is crossed, then snaps to the new cell, updates
 * m_CurrentMapPoint and asks the checker what to do next. Hits, vehicle destruction and death go
 * through StartDeadAnimation, ProcDead and ProcDestroyVehicle, which end in a FinishAllAction
 * variant that hides the object and notifies the map and NPC view controllers.
 */
using UnityEngine;

/**
 * NPCオブジェクト制御
 */
public class NpcObject : MonoBehaviour
{
	//チェッカー
	[SerializeField]
	private NpcChecker m_Checker;
	//キャラクターオブジェクト
	[SerializeField]
	private NpcCharacterObject m_CharacterObject;
	//乗り物オブジェクト
	[SerializeField]
	private NpcVehicleObject m_VehicleObject;
	//ギミックオブジェクト
	[SerializeField]
	private NpcGimicObject m_GimicObject;
	//代替アニメーション
	[SerializeField]
	private SpriteAnimation m_HelpAnimation;
	//盤面制御
	private MapViewController m_MapViewController;
	//NPC画面表示制御
	private NpcViewController m_NpcViewController;
	//NPC番号
	private int m_NpcId;
	//乗り物番号
	private int m_NpcVehicleId;
	//ギミック番号
	private int m_NpcGimicId;
	//耐久力（BEATギミックの数値）
	private int m_Endurance;
	//死亡時のギミック番号
	private int m_DefeatGimicId;
	//死亡時のBEATギミックの番号
	private int m_DefeatBeatGimicId;
	//NPC状態
	private STATE m_State = STATE.NONE;
	//保存NPC状態
	private STATE m_PrevState = STATE.NONE;
	//サブ状態
	private int m_Step = 0;
	//保存サブ状態
	private int m_PrevStep = 0;
	//保存キャラクターアニメーション
	private int m_PrevCharacterAnimation;
	//保存乗り物アニメーション
	private int m_PrevVehicleAnimation;
	//座標
	private Transform m_CacheTransform;
	//進行方向
	private int m_MoveDirection;
	//移動速度
	private float m_MoveVelocity;
	//移動デルタベクター
	private Vector3 m_MoveDeltaVector;
	//移動量ベクター
	private Vector3 m_MoveAmountVector;
	//進行方向ベクター
	private Vector3 m_MoveDirectionVector;
	//現在の番号
	private IntVector2 m_CurrentMapPoint;
	//最後に使用したギミックの番号
	private IntVector2 m_UsedGimicMapPoint;
	//前回に使用したギミックの番号
	private int m_PreviousUseGimicId;
	//比率
	private float m_Ratio;
	//保存比率
	private float m_PrevRatio;
	//静止時間
	private float m_StayTime;
	//開始位置
	private Vector3 m_StartPosition;
	//終了位置
	private Vector3 m_EndPosition;
	//ベジエ位置
	private Vector3 m_BezierPosition;
	//ジャンプナンバー
	private IntVector2 m_AddJumpPoint;
	//犬エフェクトカウント
	private int m_DogElapseCount;
	//犬エフェクト判定
	private bool m_IsDog;
	//開始エフェクトカウント
	private int m_StartEffectCount;
	//発動するエフェクト判定
	private bool m_IsNpcEffect;
	//発動するエフェクト数値
	private int m_NpcEffectValue;
	//発動するエフェクト数値
	private int m_NpcEffectValueMax;
	//水オブジェクト
	private GameObject m_WaterObject;
	//エフェクト座標
	private Vector3 m_PrevEffectPosition;
	//死亡判定待ち
	private bool m_IsGetDamageVehicle;
	//初回登場判定
	private bool m_IsFirstAppeared;
	//目的地ガード継続フラグ
	private bool m_IsFlyContinue;

    /// <summary>
    /// Top-level states that Update dispatches on. NONE has no handler, so an NPC in NONE does
    /// nothing per frame. FLOW_INIT and FLOW_LOOP are handled inline in Update rather than in a
    /// Proc method.
    /// </summary>
    public enum STATE {
        NONE,
		MOVE,
		STAY,
		SKILL,
		FLY,
		SIT_DOWN,
		FALL,
		DEAD,
		JUMP,
		SLIDE,
		EFFECT_GIMIC,
		DESTROY_VEHICLE,
		FLOW_INIT,
		FLOW_LOOP,
    };

	//死亡理由（StartDeadAnimationに渡すギミックid）
	public static class NPC_DEAD_REASON
	{
		/// <summary>
		/// These values arrive as mapGimicId in StartDeadAnimation and are kept in
		/// m_DefeatBeatGimicId. ProcDead picks the death animation and sound from them, and both
		/// vehicle routines test ELECTRO to decide how the rider leaves the vehicle.
		/// </summary>
		public const int ELECTRO = 4;
		public const int BOMB = 401;
		public const int BOMB_HORIZONTAL = 402;
		public const int BOMB_VERTICAL = 403;
	}

	//初期化
	public void Init(int npcId, int vehicleId, int npcGimicId) 
	{
		// State and direction are reset before the npcId check, so a slot initialised with 0 still
		// ends inactive in NONE, which IsFinishedAllAction reports as finished.
		ChangeState(STATE.NONE);
		ChangeMoveDirection(0);

		// The transform is cached before anything moves it. SetPoint, CopyNpcObject and every
		// position helper use m_CacheTransform, so Init must run before any of them.
		this.m_CacheTransform = this.transform;

		SetActiveObject(false);

		// npcId 0 marks an empty slot. It returns with the object hidden and with all other fields
		// left as the previous use set them.
		if (npcId == 0) {
			return;
		}

		// InitParam sets m_CurrentMapPoint to (-1,-1), so the SetPoint call below places the NPC
		// at the position the map returns for (-1,-1). Callers that respawn, such as
		// StartDestination and ProcFly, call SetPoint again with a real spawn point right after
		// Init.
		InitParam();

		m_NpcId = npcId;
		m_NpcGimicId = npcGimicId;
		m_NpcVehicleId = vehicleId;

		// The help animation object is shown and started only for the ally NPC and is hidden for
		// all others.
		m_HelpAnimation.gameObject.SetActive(m_NpcId == NpcData.NPC_ID.ALLY);
		if (m_NpcId == NpcData.NPC_ID.ALLY) {
			m_HelpAnimation.StartAnimation(true);
		}

		//耐久値を反映する
		m_Endurance = MasterData.Npcs.Get(m_NpcId).endurance;

		//エリアチェッカー
		m_Checker.Init();
		//キャラクター
		m_CharacterObject.Init(m_NpcId);
		//乗り物
		m_VehicleObject.Init(m_NpcVehicleId);
		//ギミック
		m_GimicObject.Init(m_NpcGimicId);

		//移動速度をそのまま反映する
		SetSpeed();

		//座標制御クラスを取得する
		m_MapViewController = ViewControllerManager.Instance.MapViewController;
		// The controllers are fetched after SetSpeed has already run. On the very first Init,
		// SetSpeed therefore sees a null map controller and returns without setting
		// m_MoveVelocity. The step-0 SetSpeed calls in ProcMove, ProcStay, ProcSkill and ProcFall
		// set it later.
		m_NpcViewController = ViewControllerManager.Instance.NpcViewController;
		// The rotation is reset because ProcFly spins the transform 20 degrees every frame. A
		// respawn through Init after a flight brings the sprite back upright.
		m_CacheTransform.transform.localRotation = Quaternion.identity;

		SetPoint(this.m_CurrentMapPoint);

		// The first-appearance flag comes from user data for this NPC and vehicle pair and is
		// consumed by ShowNpcDescription.
		m_IsFirstAppeared = GameSystem.Instance.GetUserData().IsFirstAppeared(m_NpcId, m_NpcVehicleId);
	}

	/// <summary>
	/// Clears the effect counters, movement vectors and gimic tracking. (-1,-1) is the "no cell"
	/// value that SetDisappearGimicItem checks before it touches the map.
	/// </summary>
	private void InitParam()
	{
		m_IsNpcEffect = false;
		m_StartEffectCount = 0;
		m_NpcEffectValue = 0;
		m_MoveDeltaVector = Vector3.zero;
		m_MoveAmountVector = Vector3.zero;
		m_MoveDirectionVector = Vector3.zero;
		m_MoveDirection = 0;
		m_CurrentMapPoint = new IntVector2(-1 ,-1);
		m_UsedGimicMapPoint = new IntVector2(-1, -1);
		m_PreviousUseGimicId = 0;
		m_DogElapseCount = 0;
		m_DefeatGimicId = 0;
		m_DefeatBeatGimicId = 0;
		m_IsDog = false;
		m_IsGetDamageVehicle = false;
		m_IsFlyContinue = false;
	}

	//Npc情報のコピー
	//乗り物とギミック以外
	public void CopyNpcObject(NpcObject npcObject)
	{
		// Used when a destroyed vehicle spawns its rider as a separate NpcObject. The rider takes
		// over position, sub-cell progress, direction and defeat ids, so it continues from the
		// same spot. The NPC, vehicle and gimic ids are not copied, because the new object was
		// deployed with its own.
		m_CurrentMapPoint = npcObject.GetPoint();
		m_CacheTransform.localPosition = npcObject.GetPosition();
		m_MoveAmountVector = npcObject.GetMoveAmountVector();
		m_MoveDirectionVector = npcObject.GetMoveDirectionVector();
		m_MoveDirection = npcObject.GetMoveDirection();
		m_PreviousUseGimicId = npcObject.GetPreviousUseGimicId();
		m_UsedGimicMapPoint = npcObject.GetUsedGimicMapPoint();
		m_DefeatGimicId = npcObject.GetDefeatGimicId();
		m_DefeatBeatGimicId = npcObject.GetDefeatBeatGimicId();
	}

	//撃破時のBEATギミック番号を取得する
	public int GetDefeatBeatGimicId()
	{
		return m_DefeatBeatGimicId;
	}

	//撃破時のギミックを取得する
	public int GetDefeatGimicId()
	{
		return m_DefeatGimicId;
	}

	public IntVector2 GetUsedGimicMapPoint()
	{
		return m_UsedGimicMapPoint;
	}

	public int GetPreviousUseGimicId()
	{
		return m_PreviousUseGimicId;
	}

	public int GetMoveDirection()
	{
		return m_MoveDirection;
	}

	public Vector3 GetMoveAmountVector()
	{
		return m_MoveAmountVector;
	}

	public Vector3 GetMoveDirectionVector()
	{
		return m_MoveDirectionVector;
	}

	//現在地にあわせてスピードを修正します
	private void SetSpeed()
	{
		// The speed starts from the NPC master speed, the vehicle master speed replaces it when a
		// vehicle is present, and a BOND cell halves the result. For example, a vehicle speed of
		// 150 on a BOND cell gives 75.
		if (m_NpcId == 0) {
			return;
		}

		if (m_MapViewController == null) {
			return;
		}

		//スピードを反映する
		m_MoveVelocity = MasterData.Npcs.Get(m_NpcId).speed;

		//乗り物があった場合、スピードを上書きする
		if (m_NpcVehicleId != 0) {
			m_MoveVelocity = MasterData.NpcVehicles.Get(m_NpcVehicleId).speed;
		}

		//盤面以外はスルー
		if (m_MapViewController.IsOutOfRangeArray(m_CurrentMapPoint)) {
			return;
		}

		//座標を元にギミックの状態を取得する
		MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
		MapPieceStateData mapPieceStateData =  mapPieceObject.GetStateData();

		//スピードを計算する
		if (mapPieceStateData.GimicId == (int)MapGimicId.BOND) {
			m_MoveVelocity *= 0.5f;
		}
	}

    //指定番号の位置にNPCを配置します
    //※番号と座標が同時に変更されます
    public void SetPoint(IntVector2 pt)
    {
        // Replaces the logical point, then snaps the transform to that cell's position, so the
        // point and the position agree afterwards.
        this.m_CurrentMapPoint = pt;
        SetPosition(m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint));
    }

    /// <summary>
    /// Overwrites both coordinates of the stored point, then snaps the transform to the resulting
    /// cell.
    /// </summary>
    public void SetPoint(int x, int y)
    {
        this.m_CurrentMapPoint.x = x;
        this.m_CurrentMapPoint.y = y;
        SetPosition(m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint));
    }

    //指定した現在位置にNPCを配置します
    //※番号と座標が同時に変更されます
    public void SetPosition(IntVector2 pt)
    {
        // Moves only the transform to the cell's position; m_CurrentMapPoint stays as it was.
        // ProcMove and ProcFall rely on this to snap after they have already advanced the point
        // with AddCurrentPoint.
        SetPosition(m_MapViewController.GetMapPiecePosition(pt));
    }

	//指定した座標にNPCを配置します
	public void SetPosition(Vector3 localPosition)
	{
		this.m_CacheTransform.localPosition = localPosition;
	}

	//指定した座標分だけNPCを移動させます
	private void AddPosition(Vector3 delta)
	{
		// Sub-cell movement between snaps. ProcMove and ProcFall add each frame's delta here until
		// a cell threshold is crossed.
		this.m_CacheTransform.localPosition += delta;
	}

	public Vector3 GetPosition()
	{
		return this.m_CacheTransform.localPosition;
	}

	//現在地の情報を取得する
	public IntVector2 GetPoint()
	{
		return m_CurrentMapPoint;
	}

	//アクティブフラグを設定します
	public void SetActiveObject(bool active)
	{
		this.gameObject.SetActive(active);
	}

	//NPC動作開始
	public void StartNpc(float stayTime)
	{
		// The object is activated and then held in STAY. Init leaves the direction at 0, so when
		// the stay ends ProcStay starts the NPC walking left.
		SetActiveObject(true);

		//待機状態にする
		StartStay(stayTime);
	}

	//動作停止（アクティブはオフにしない）
	public void StopAction()
	{
		// Dead or destroying NPCs are skipped so their death sequence can finish. Any other NPC
		// drops to NONE and stops moving, but stays visible.
		if (IsDead()) {
			return;
		}

		ChangeMoveDirection(0);
		ChangeState(STATE.NONE);
	}

	//NPCの動作が終了したかを調査します
	//見えなくなったか、指定した状態になったか
	public bool IsFinishedAllAction()
	{
		// Finished means both hidden and in NONE. Init with npcId 0 and every FinishAllAction
		// variant leave the object in exactly this condition, and StartFly uses it to ignore
		// recycled objects.
		if (this.gameObject.activeSelf == false && m_State == STATE.NONE)
		{
			return true;
		}

		return false;
	}

	//飛んでる途中かを取得する
	public bool IsFlying()
	{
		if (this.gameObject.activeSelf == true && m_State == STATE.FLY)
		{
			return true;
		}

		return false;
	}

	//現在死亡状態かを判定します
	public bool IsDead()
	{
		//アクティブでない場合
		if (this.gameObject.activeSelf == false)
		{
			// An inactive object counts as dead, as do DEAD and DESTROY_VEHICLE.
			// StartDeadAnimation, StartIceAnimation and StopAction use this to ignore further
			// events once a death sequence has begun.
			return true;
		}

		if (m_State == STATE.DEAD) {
			return true;
		}

		if (STATE.DESTROY_VEHICLE == m_State) {
			return true;
		}

		return false;
	}

	//味方判定
	public bool IsAlly()
	{
		return m_NpcId == NpcData.NPC_ID.ALLY;
	}

	//エフェクト有効判定（他プレイヤーからの攻撃類）
	public bool IsEffectDamage()
	{
		// A hidden NPC can never be hit.
		if (this.gameObject.activeSelf == false)
		{
			return false;
		}

		//ゴール地点を避けた場合
		if (m_MapViewController.GetMapPoint(GetPosition()).x >= 14) {
			// The column here comes from the actual transform position, not the stored point.
			// Columns 14 and above are exempt from damage.
			return false;
		}

		// A vehicle already marked for destruction during FALL or EFFECT_GIMIC takes no further
		// hits. StartDestroyVehicle clears the mark when the destruction starts.
		if (m_IsGetDamageVehicle) {
			return false;
		}

		// Only MOVE, STAY, SKILL, FALL and EFFECT_GIMIC accept damage. Because StartDeadAnimation
		// checks this first, a hit during FLY, JUMP, SIT_DOWN, SLIDE, the flow states or NONE has
		// no effect.
		switch (m_State) {
			case STATE.MOVE:
			case STATE.STAY:
			case STATE.SKILL:
			case STATE.FALL:
			case STATE.EFFECT_GIMIC:
				return true;
		}

		return false;
	}

	//待ち状態の判定
	public bool IsEffectWater()
	{
		// Stricter than IsEffectDamage. It checks both the transform column and the stored point,
		// because between snaps the transform can already be past a column the point has not yet
		// reached. FALL and EFFECT_GIMIC are excluded here.
		if (IsDead()) {
			return false;
		}

		//ゴール地点を避けた場合
		if (m_MapViewController.GetMapPoint(GetPosition()).x >= 14) {
			return false;
		}

		//ゴール地点を避けた場合
		if (m_CurrentMapPoint.x >= 14) {
			return false;
		}

		switch (m_State) {
			case STATE.MOVE:
			case STATE.STAY:
			case STATE.SKILL:
				return true;
		}

		return false;
	}

	//終了時アクション
	//ギミックを消して、自身のアクティブを閉じる
	//従来のFinishDestinationに該当
	private void FinishAllAction()
	{
		//初期化
		ChangeState(STATE.NONE);

		//自身をオフにする
		SetActiveObject(false);

		//撃破数を加算する
		if (!GameSystem.Instance.IsTutorial) {
			// Outside the tutorial, the deploy count is decremented, a replacement NPC is deployed
			// and the beat gimic is redeployed with true. In the tutorial, no replacement is
			// deployed and the redeploy gets false.
			m_NpcViewController.SubDeployCount();
			m_NpcViewController.DeployNpcObject();
			m_MapViewController.DeployBeatGimic(true);
		} else {
			m_MapViewController.DeployBeatGimic(false);
		}
	}

	/// <summary>
	/// Ends the empty vehicle shell. The deploy count is not touched, because the rider carries on
	/// as its own NpcObject and goes through FinishAllAction later.
	/// </summary>
	private void FinishAllActionVehicle()
	{
		//初期化
		ChangeState(STATE.NONE);
		//自身をオフにする
		SetActiveObject(false);

		m_MapViewController.DeployBeatGimic(true);
	}

	/// <summary>
	/// Only resets and hides the object. Callers do the bonus-count bookkeeping themselves.
	/// </summary>
	private void FinishAllActionBonus()
	{
		//初期化
		ChangeState(STATE.NONE);
		//自身をオフにする
		SetActiveObject(false);
	}

	//撃破時のダイアログを立ち上げる
	private void ShowDeadDialog()
	{
		//初期化
		ChangeState(STATE.NONE);
		//自身をオフにする
		SetActiveObject(false);
		//撃破数を加算する
		m_NpcViewController.SubDeployBonusCount();

		//ゲームオーバー時は呼ばれない
		if (GameSystem.Instance.IsGameOver()) {
			// On game over, the object is still hidden and the bonus count still decremented, but
			// no drop effect or tracking event is fired.
			return;
		}

		// ADITEM drops the shop item chosen by NpcViewController and reports that item's gimic
		// name. Every other NPC that reaches here drops a heart and reports the name of gimic 302
		// from master data.
		if (m_NpcId == NpcData.NPC_ID.ADITEM) {
			//アイテムを取得する
			MasterData.ShopData shopData = m_NpcViewController.GetDropItemData();
			ViewControllerManager.Instance.GimicGetEffectViewController.SetEffectObject(shopData, m_CacheTransform.position);

			string gimicName = MasterData.Gimics.Get(shopData.gimic_id).name;
			TapjoyManager.Instance.Tracking("stage", "stage-rare_item_enemy", gimicName, null, 0L);

			// Produces an argument such as "stage_3" from the current stage number.
			string argument = string.Format("stage_{0}", StageManager.Instance.GetStageNum());
			TapjoyManager.Instance.Tracking("pierrot", "pierrot-blast", argument, "item_pierrot", 0L);
		} else {
			//ハートを出す
			ViewControllerManager.Instance.GimicGetEffectViewController.SetEffectHeartItem(m_CacheTransform.position);

			string gimicName = MasterData.Gimics.Get(302).name;
			TapjoyManager.Instance.Tracking("stage", "stage-rare_item_enemy", gimicName, null, 0L);
		}
	}

	//状態を変える
	public void ChangeState(STATE state)
	{
		//待機状態から待機状態に行く場合
		//保存用に登録する
		if (state == STATE.STAY && m_State != state) {
			// A snapshot is taken only when STAY is entered from another state. Entering STAY
			// while already in STAY keeps the first snapshot, so StartPrevState returns to the
			// state before the whole run of stays. The animations are read at this moment, which
			// is why StartIceAnimation and similar callers start their new animation only after
			// StartStay.
			m_PrevRatio = m_Ratio;
			m_PrevStep = m_Step;
			m_PrevVehicleAnimation = m_VehicleObject.GetAnimationState();
			m_PrevCharacterAnimation = m_CharacterObject.GetAnimationState();
			m_PrevState = m_State;
		}

		// Resetting the step makes the next Proc call run its setup branch. StartPrevState writes
		// m_State and m_Step directly to resume mid-sequence instead.
		this.m_Step = 0;
		this.m_State = state;
    }

	void Update()
	{
		// Exactly one handler runs per frame. Because states are switched from inside handlers, a
		// new state's setup branch runs on the following frame.
		switch (m_State) {
			case STATE.STAY:       ProcStay();       break;
			case STATE.SKILL:      ProcSkill();      break;
			case STATE.MOVE:       ProcMove();       break;
			case STATE.FLY:        ProcFly();        break;
			case STATE.SIT_DOWN:   ProcSitDown();    break;
			case STATE.FALL:       ProcFall();       break;
			case STATE.DEAD:       ProcDead();       break;
			case STATE.EFFECT_GIMIC: ProcEffectGimic(); break;
			case STATE.JUMP: ProcJump(); break;
			case STATE.SLIDE: ProcSlide(); break;
			case STATE.DESTROY_VEHICLE: ProcDestroyVehicle(); break;
			case STATE.FLOW_INIT:
				//エフェクト数値初期化
				m_NpcEffectValue = 0;
				// m_NpcEffectValueMax is loaded from gimic 7's effect_value_1 and is the number of
				// cells the water carries the NPC before the flow resolves. StartFlowAnimation
				// sets m_WaterObject before entering this state.
				m_NpcEffectValueMax = MasterData.Gimics.Get(7).effect_value_1;
				//最後に使用したギミックを解除する
				SetDisappearGimicItem(m_UsedGimicMapPoint);
				//座標を水オブジェクトと合わせる
				m_CacheTransform.position = m_WaterObject.transform.position;
				//座標を一時保存する
				m_PrevEffectPosition = m_CacheTransform.localPosition;
				//キャラクターアニメーションを起動する
				m_CharacterObject.StartAnimation(5);
				//乗り物アニメーションを起動する
				if (m_NpcVehicleId != 0) {
					// With a vehicle, the character animation is replaced and the vehicle gets its
					// own flow animation.
					m_CharacterObject.StartAnimation(14);
					m_VehicleObject.StartAnimation(4);
				}
				//ループモードにする
				ChangeState(STATE.FLOW_LOOP);
				//左にないと困るので設定を一時的に上書きしておく
				ChangeMoveDirection(4);
				// Runs after ChangeState because ChangeState leaves the direction untouched.
				// Direction 4 is what StartMove receives later when the flow ends in MOVE.
				break;
			// Each frame the NPC is glued to the water object in world space, and the resulting
			// local-space delta is added to the move amount as if it had walked.
			case STATE.FLOW_LOOP:
				//座標を一時保存する
				m_PrevEffectPosition = m_CacheTransform.localPosition;

				//座標を水オブジェクトと合わせる
				m_CacheTransform.position = m_WaterObject.transform.position;

				//移動量を算出する
				m_MoveDeltaVector = m_CacheTransform.localPosition - m_PrevEffectPosition;
				m_MoveAmountVector += m_MoveDeltaVector;

				IntVector2 currentMapPoint = m_MapViewController.GetMapPoint(m_CacheTransform.localPosition);

				//ゴール地点に到達した場合
				if (currentMapPoint.x >= 13) {
					// Column 13 or more ends the flow, but only on a cell with ground; otherwise
					// this repeats next frame. The switch to MOVE must come before
					// StartDeadAnimation, because IsEffectDamage rejects the flow states and the
					// death call would return without doing anything.
					MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(currentMapPoint);
					MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

					//地面がない場合はスルー
					if (!mapPieceStateData.IsExistGround) {
						return;
					}

					ResetMoveParam();
					//帰り位置に戻す
					m_CurrentMapPoint = m_MapViewController.GetMapPoint(m_CacheTransform.localPosition);
					SetPosition(m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint));

					//移動モードにする
					ChangeState(STATE.MOVE);
					//死亡アニメーションを起動する
					StartDeadAnimation(7);
					return;
				}

				//進行量１マス分
				if (Mathf.Abs(m_MoveAmountVector.x) >= 138) {
					// Every 138 units of x or 210 units of y travel counts as one cell. Because of
					// the else-if, at most one cell is counted per frame. For example, with a max
					// of 3, the third cell reached triggers the resolution below.
					ResetMoveParam();

					//エフェクトを発動したのでカウントを増やす
					m_NpcEffectValue += 1;
				}
				else if (Mathf.Abs(m_MoveAmountVector.y) >= 210) {
					ResetMoveParam();

					//エフェクトを発動したのでカウントを増やす
					m_NpcEffectValue += 1;
				}

				//エフェクト発動カウントが条件を満たした場合
				if (m_NpcEffectValue >= m_NpcEffectValueMax) {
					// Same ending as the goal case: snap to the cell under the NPC on ground,
					// switch to MOVE, then apply death with id 7. Without ground it keeps flowing
					// and retries next frame.
					MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(currentMapPoint);
					MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

					//地面がない場合はスルー
					if (!mapPieceStateData.IsExistGround) {
						return;
					}

					//リセットをする
					ResetMoveParam();

					//帰り位置に戻す
					m_CurrentMapPoint = m_MapViewController.GetMapPoint(m_CacheTransform.localPosition);
					SetPosition(m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint));

					//移動モードにする
					ChangeState(STATE.MOVE);

					//死亡アニメーションを起動する
					StartDeadAnimation(7);
				}
				break;
		}
	}

	//NPCギミックを除外する
	private void ResetNpcGimicId()
	{
		// Removes the NPC's carried gimic, reinitialises its visual with 0 and recomputes the
		// speed.
		m_NpcGimicId = 0;
		m_GimicObject.Init (m_NpcGimicId);
		//進行速度を更新する
		SetSpeed();
	}

	/// <summary>
	/// Removes the vehicle in the same way and recomputes the speed, which then falls back to the
	/// NPC's own master speed.
	/// </summary>
	private void ResetVehicleId()
	{
		m_NpcVehicleId = 0;
		m_VehicleObject.Init(m_NpcVehicleId);
		//進行速度を更新する
		SetSpeed();
	}

	//マップギミックを回収する
	private void SetDisappearGimicItem(IntVector2 pt)
	{
		// (-1,-1) is the "no used gimic" value set by InitParam and by each successful clear
		// below.
		if (pt.x == -1) {
			return;
		}

		if (pt.y == -1) {
			return;
		}

		MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(pt);
		MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

		//二股の場合は削除しない
		if (mapPieceStateData.GimicId == (int)MapGimicId.BOND) {
			// BOND pieces and gimic 305 pieces stay on the board, and m_UsedGimicMapPoint is left
			// pointing at them.
			return;
		}

		//右二股の場合は削除しない
		if (mapPieceStateData.GimicId == 305) {
			return;
		}

		//ループ用の制御ギミックの場合は回収処理を行わない
		if (mapPieceStateData.GimicId == 1) {
			// Gimic 1 is not removed and its GimicId is kept; only its usage flags and the used
			// point are cleared.
			m_UsedGimicMapPoint = new IntVector2(-1, -1);
			mapPieceStateData.IsOnUseGimic = false;
			mapPieceStateData.IsOnGimicDisappear = true;
			return;
		}

		//マップギミック情報を全て初期化する
		if (mapPieceStateData.MapGimicObjectId == -1) {
			// With no map gimic object attached, it returns without clearing the used point or the
			// piece flags.
			return;
		}

		//ギミック情報を取得する
		MapGimicObject mapGimicObject = ViewControllerManager.Instance.MapGimicViewController.GetMapGimicObject(mapPieceStateData.MapGimicObjectId);
		// Starts the object's disappear animation, then zeroes the piece's GimicId and clears the
		// used point, so the next cell boundary does not process this piece again.
		mapGimicObject.StartDisappearAnimation();

		m_UsedGimicMapPoint = new IntVector2(-1, -1);
		mapPieceStateData.GimicId = 0;
		mapPieceStateData.IsOnUseGimic = false;
		mapPieceStateData.IsOnGimicDisappear = true;
	}

	public bool IsEffect()
	{
		return m_IsNpcEffect;
	}

	public int GetEffectCount()
	{
		// Counts cells crossed while m_NpcGimicId is 1, in ProcMove. StartSetLadder resets it to
		// 0.
		return m_StartEffectCount;
	}

	//NPCエフェクトの更新を行います
	private void UpdateNpcEffect()
	{
		//発動状態で無ければ実行しない
		if (!m_IsNpcEffect) {
			return;
		}

		//赤ちゃんの場合
		if (m_NpcId == NpcData.NPC_ID.D) {
			// Only NPC D uses this. After StartBoyEffect and its SKILL phase, each crossed cell
			// adds 1, and on the second cell the NPC resumes its direction, with 2 turned into 4.
			// The flag and counter are then cleared.
			m_NpcEffectValue += 1;
			if (m_NpcEffectValue >= 2) {

				//スキル発動後に向いていた方向に戻す
				if (m_MoveDirection == 2) {
					StartMove(4);
				} else {
					StartMove(m_MoveDirection);
				}

				//既に発動させたので向きを左奥に戻す
				m_IsNpcEffect = false;
				m_NpcEffectValue = 0;
				Debug.Log("Finish Effect Boy");
			}
		}
	}

	//ユーザギミックのエフェクトを更新する
	private void UpdateUserGimicEffect()
	{
		// Counts cells crossed while the dog effect is active. When the count reaches the gimic's
		// effect_value_2 (for example 3 cells moving right), the NPC turns to walk left.
		// m_NpcEffectValueMax is shared with the flow states.
		if (m_IsDog) {
			m_DogElapseCount++;
			if (m_DogElapseCount >= m_NpcEffectValueMax) {
				m_IsDog = false;
				StartMove(4);
			}
		}
	}

    //現在の進行方向を変更する場合に使用します
    //0:停止、1:上、2:右、3:下、4:左
    private void ChangeMoveDirection(int direction)
    {
        // Direction codes map to unit vectors with screen y pointing up. Any other code is stored
        // but leaves the previous vector unchanged. In ProcMove, a positive y amount decreases the
        // map row, so moving "up" lowers m_CurrentMapPoint.y.
        this.m_MoveDirection = direction;

        switch (this.m_MoveDirection)
        {
            case 0:
                this.m_MoveDirectionVector.x = 0f;
                this.m_MoveDirectionVector.y = 0f;
                break;
            case 1:
                this.m_MoveDirectionVector.x = 0f;
                this.m_MoveDirectionVector.y = 1f;
                break;
            case 2:
                this.m_MoveDirectionVector.x = 1f;
                this.m_MoveDirectionVector.y = 0f;
                break;
            case 3:
                this.m_MoveDirectionVector.x = 0f;
                this.m_MoveDirectionVector.y = -1f;
                break;
            case 4:
                this.m_MoveDirectionVector.x = -1f;
                this.m_MoveDirectionVector.y = 0f;
                break;
        }
    }

	//走行中かを取得する（完全対応ではない）とりあえず登ってるか走ってるか
	public bool IsWalking()
	{
		// Horizontal movement in MOVE; direction 0 in MOVE counts as neither walking nor climbing.
		if (m_State != STATE.MOVE) {
			return false;
		}
		
		if (m_MoveDirection == 4 || m_MoveDirection == 2) {
			return true;
		}
		
		return false;
	}

	//梯子上り中かを取得する（完全対応ではない）
	public bool IsClimbing()
	{
		if (m_State != STATE.MOVE) {
			return false;
		}
		
		// Vertical movement in MOVE, using the same direction codes as ChangeMoveDirection.
		if (m_MoveDirection == 1 || m_MoveDirection == 3) {
			return true;
		}
		
		return false;
	}

	//使用済みギミック番号情報を更新する
	public void UpdateUsedGimicMapPoint(IntVector2 pt)
	{
		//犬状態を解除する
		m_IsDog = false;
		//ボーイ状態を解除する
		m_IsNpcEffect = false;

		//有効にする
		m_UsedGimicMapPoint = pt;
		
		//盤面情報を更新する
		MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_UsedGimicMapPoint);
		// The piece is marked as occupied and in use. The gimic id is remembered and passed to the
		// checker by CheckMapPoint on later cells.
		MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
		
		//上に乗ってる判定の場合
		mapPieceStateData.IsNpcOn = true;
		//ギミック効果発動中判定の場合
		mapPieceStateData.IsOnUseGimic = true;
		//使用したギミック番号を記憶しておく
		m_PreviousUseGimicId = mapPieceStateData.GimicId;

		//ループ制御用のギミックの場合はすぐに削除する
		if (mapPieceStateData.GimicId == 1) {
			// Gimic 1's flags are cleared at once, but m_UsedGimicMapPoint stays set, so
			// SetDisappearGimicItem's gimic-1 branch clears it at the next cell boundary.
			mapPieceStateData.IsNpcOn = false;
			mapPieceStateData.IsOnUseGimic = false;
		}
	}

	//使用済みギミック番号情報を解除する
	//使用済みギミックが次のギミックが直列した場合に使用
	public void ResetUseGimicId()
	{
		// Lets the next CheckMapPoint run without the previous gimic id influencing the checker.
		m_PreviousUseGimicId = 0;
	}

	//現在の座標の数値に加算する
	public void AddCurrentPoint(int x, int y)
	{
		// Changes only the logical cell; the transform does not move until SetPosition or SetPoint
		// is called.
		m_CurrentMapPoint.x += x;
		m_CurrentMapPoint.y += y;
	}

	public void ResetMoveParam()
	{
		// Zeroes the sub-cell progress. CheckMapPoint only consults the checker when this is zero.
		m_MoveAmountVector = Vector3.zero;
	}

	//移動終了後の現在地判定を行います
	private void CheckMapPoint()
	{
		//ゲームオーバー時は呼ばない
		if (GameSystem.Instance.IsGameOver()) {
			// After game over no new decisions are made, so the NPC keeps whatever state it has.
			return;
		}

		//盤面以外はスルー
		if (ViewControllerManager.Instance.MapViewController.IsOutOfRangeArray(m_CurrentMapPoint)) {
            // Off-board points are never looked up in the checker.
            return;
        }

		//どこかのスタートかドロー地点の場合
		if (m_State == STATE.FLOW_INIT || m_State == STATE.FLOW_LOOP) {
			// While flowing, the water decides where the NPC goes, so the checker is not
			// consulted.
			return;
		}

		//移動状態を解除する
		//ギミック上にいる場合は移動可能状態（ループで消えるギミック上にいる）
		if (m_MoveAmountVector.x == 0 && m_MoveAmountVector.y == 0) {
			// The checker runs only when the amount is zero, as it is right after a snap. If a
			// STAY or SKILL began part way through a cell, the amount is still nonzero when they
			// end, and the check waits for the next cell boundary.
			m_Checker.CheckAroundMap(m_CurrentMapPoint, m_NpcId, m_NpcVehicleId, m_NpcGimicId, m_MoveDirection, m_PreviousUseGimicId);
		}
	}

	//犬エフェクトを使用する
	public void StartDogEffect(int gimicId)
	{
		//進行方向を右に変更する
		m_DogElapseCount = 0;
		// The counter limit is taken from this gimic's effect_value_2, and StartMove(2) sends the
		// NPC right until UpdateUserGimicEffect turns it back.
		m_IsDog = true;
		m_NpcEffectValueMax = MasterData.Gimics.Get(gimicId).effect_value_2;
		StartMove(2);
	}

	//太っちょエフェクトを使用する
	public void StartFatEffect()
	{
		// StartMove sets direction 4 and the walking animation, then StartSkill switches to SKILL
		// for 1.5 s while keeping that direction. The animation calls come last so they replace
		// the walking ones. ProcSkill later clears the flag for NPC G.
		Debug.Log("Start Effect Fat");
		m_IsNpcEffect = true;
		StartMove(4);
		StartSkill(1.5f);

		m_CharacterObject.StartAnimation(13);
		if (m_NpcVehicleId != 0) {
			m_CharacterObject.StartAnimation(14);
			m_VehicleObject.StartAnimation(9);
		}
	}

	//赤ちゃんエフェクトを使用する
	public void StartBoyEffect()
	{
		// Same sequence with direction 2 and a 0.5 s skill. For NPC D, ProcSkill resumes moving
		// right and UpdateNpcEffect turns the NPC back after two cells.
		Debug.Log("Start Effect Boy");
		m_IsNpcEffect = true;
		StartMove(2);
		StartSkill (0.5f);

		m_CharacterObject.StartAnimation(13);
		if (m_NpcVehicleId != 0) {
			m_CharacterObject.StartAnimation(14);
			m_VehicleObject.StartAnimation(9);
		}
	}

	//氷アニメーションを使用する
	public void StartIceAnimation()
	{
		//とどめを刺された場合はアニメーション再生を解除する
		if (IsDead()) {
			// An NPC that was already finished off does not freeze.
			return;
		}
		
		//設定値を取得しておく
		MasterData.GimicData gimicData = MasterData.Gimics.Get(MapData.MP_GIMIC_TYPE.ICE);
		//停止時間を計算する
		StartStay(gimicData.effect_value_1);

		// The freeze lasts the ICE gimic's effect_value_1 in seconds. StartStay runs before the
		// animations, so its snapshot keeps the pre-freeze animations and ProcStay can restore
		// them when the freeze ends.
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_36_ICE_HIT, 0.5f);
		
		m_CharacterObject.StartAnimation(6);
		if (m_NpcVehicleId != 0) {
			m_CharacterObject.StartAnimation(15);
			m_VehicleObject.StartAnimation(12);
			//梯子の上だった場合
			if (m_MoveDirection == 1 || m_MoveDirection == 3) {
				//落下状態でなければ梯子向きのポーズにする
				if (m_PrevState != NpcObject.STATE.FALL) {
					m_CharacterObject.StartAnimation(17);
					m_VehicleObject.StartAnimation(13);
				}
			}
		} else {
			//梯子の上だった場合
			if (m_MoveDirection == 1 || m_MoveDirection == 3) {
				//落下状態でなければ梯子向きのポーズにする
				if (m_PrevState != NpcObject.STATE.FALL) {
					m_CharacterObject.StartAnimation(7);
				}
			}
		}
	}

	private void StartGetDamage()
	{
		// A one-second stay with a hit animation; the vehicle gets its own animation when present.
		StartStay(1f);
		m_CharacterObject.StartAnimation(8);
		if (m_NpcVehicleId != 0) {
			m_CharacterObject.StartAnimation(14);
			m_VehicleObject.StartAnimation(6);
		}
	}

	//乗り物破壊処理を行う
	private void StartDestroyVehicle()
	{
		// Clears the pending mark set during FALL or EFFECT_GIMIC, and ProcDestroyVehicle takes
		// over from the next frame.
		m_IsGetDamageVehicle = false;
		ChangeState(STATE.DESTROY_VEHICLE);
	}

	//ギミック破壊アニメーションを起動する
	public void StartDestroyNpcGimic()
	{
		// The carried gimic's break animation plays before the gimic is cleared. Clearing it also
		// recomputes the speed, and the NPC then pauses for one second.
		m_GimicObject.StartAnimation();
		m_CharacterObject.StartAnimation(8);

		ResetNpcGimicId();
		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_37_NPC_GIMIC_DESTROY, 0.5f);
		StartStay(1f);
	}

	private void StartSlide()
	{
		// ProcSlide moves the NPC one cell right and then resumes its direction.
		ChangeState(STATE.SLIDE);
	}

	//エフェクトギミック状態を開始する
	//現在はスライド系のみ
	public void StartEffectGimic(int gimicId)
	{
		// m_DefeatGimicId doubles as the selector for ProcEffectGimic (BANANA, SPRING or BOND).
		// StartMove sets direction 4 and the walking animation, and the state is then replaced by
		// EFFECT_GIMIC.
		this.m_DefeatGimicId = gimicId;
		StartMove(4);
		ChangeState(STATE.EFFECT_GIMIC);
	}

	//目的地ガードのエフェクトを開始する
	public void StartDestinationGuardEffect()
	{
		// Enters FLY without setting m_StayTime, so a later respawn in ProcFly waits for whatever
		// stay time was stored last.
		ChangeState(STATE.FLY);
	}

	//ハシゴギミック設置を行う
	public void StartSetLadder(bool isUp)
	{
		//下に設置する場合
		if (!isUp) {
			// Placing the ladder downward puts gimic 501 on the current cell and climbs with
			// direction 1. Placing it upward uses the cell at row + 1 with direction 3. Marking
			// the cell as used means ProcMove passes it to SetDisappearGimicItem at the next cell
			// boundary.
			ViewControllerManager.Instance.MapGimicViewController.SetMapGimicObject(m_CurrentMapPoint, 501);
			UpdateUsedGimicMapPoint(m_CurrentMapPoint);
			StartMove(1);
		} else {
			ViewControllerManager.Instance.MapGimicViewController.SetMapGimicObject(new IntVector2(m_CurrentMapPoint.x, m_CurrentMapPoint.y + 1), 501);
			UpdateUsedGimicMapPoint(new IntVector2(m_CurrentMapPoint.x, m_CurrentMapPoint.y + 1));
			StartMove(3);
		}

		//ハシゴギミックを解除しておく
		ResetNpcGimicId();

		//ハシゴ配置を行ったのでカウントを解除
		m_StartEffectCount = 0;
	}

    //目的地に到達する際のアニメーションを起動する
    //とりあえず飛ばしておく
    public void StartDestination()
    {
		//チュートリアル時
		if (GameSystem.Instance.IsTutorial)
		{
			// In the tutorial, reaching the destination advances the stage, hides the NPC, costs a
			// life and plays the miss effect.
			StageManager.Instance.SetNextStage();
			//終了時アクションを発動させる
			FinishAllAction();
			//ライフを減らす
			GameSystem.Instance.DecreaseLife();
			//逃しアニメーションを起動する
			ViewControllerManager.Instance.MissEffectViewController.StartAnimationForDestination(m_CacheTransform.localPosition);
		}
		//通常時
		else
		{
			// Stops movement before the outcome is decided.
			ChangeMoveDirection(0);

			//ボーナスキャラの場合
			if (m_NpcId == NpcData.NPC_ID.ADITEM || m_NpcId == NpcData.NPC_ID.ADHEART) {
				// Bonus NPCs leave without any penalty; only their bonus count is decremented.
				m_NpcViewController.SubDeployBonusCount();
				FinishAllActionBonus();
				return;
			}

			//味方の場合
			if (m_NpcId == NpcData.NPC_ID.ALLY) {

				//味方の場合はスコアを加算する
				int score = MasterData.Npcs.Get(m_NpcId).score;
				// An ally reaching the destination earns its master score and counts as a cleared
				// NPC for the wave display.
				GameSystem.Instance.UpdateGameScore(score);
				//スコアエフェクトを起動する
				ViewControllerManager.Instance.ScoreEffectViewController.StartAnimation(score, GetPosition());
				
				//終了時アクションを発動させる
				FinishAllAction();
				StageManager.Instance.AddDeadNpcCount();
				ViewControllerManager.Instance.StageWaveViewController.UpdateLeftNpcCount();
			}

			//NPCの場合
			else {

				//終了時アクションを発動させる
				GameSystem.Instance.DecreaseLife();
				// An enemy reaching the destination costs a life and is then recycled in place.
				// Init reloads its stats, it is respawned at GetNpcSpawnPointForNotDead, and
				// StartNpc(0) starts it with no delay.
				ViewControllerManager.Instance.MissEffectViewController.StartAnimationForDestination(m_CacheTransform.localPosition);
				
				Init(m_NpcId, m_NpcVehicleId, m_NpcGimicId);
				SetPoint(m_MapViewController.GetNpcSpawnPointForNotDead());
				StartNpc(0f);
			}
		}
    }

    //落下アクションを開始させる
    public void StartFall()
    {
        //状態を切り替える
        ChangeState(STATE.FALL);
    }

    //前の状態に戻す
    public void StartPrevState()
    {
		//状態を一時的に待機状態にする
		m_State = m_PrevState;
		// State, step and ratio are written directly rather than through ChangeState, so the saved
		// Proc continues mid-sequence. For example, a SIT_DOWN interrupted at ratio 0.1 finishes
		// after another 0.1 s. m_StayTime is not part of the snapshot.
		m_Step = m_PrevStep;

		m_Ratio = m_PrevRatio;
		//アニメーションを戻す
		m_VehicleObject.StartAnimation(m_PrevVehicleAnimation);
		// Both saved animation states are replayed, the vehicle first, then the character.
		m_CharacterObject.StartAnimation(m_PrevCharacterAnimation);
    }

    //指定した方向へ移動させます
    //0：停止 1：上 2：右 3：下 4：左
    public void StartMove(int direction)
    {
        //状態を切り替える
        ChangeState(STATE.MOVE);
        // The state must change before the direction, because ChangeState leaves the direction
        // alone and the animation choice below reads the new m_MoveDirection.
        ChangeMoveDirection(direction);

		//車輪移動の場合
		if (m_NpcVehicleId != 0) {
			// Vertical directions get the climb animation, 2 gets the right-facing animation, and
			// 4 or 0 falls into the last branch.
			if (m_MoveDirection == 1 || m_MoveDirection == 3) {
				m_CharacterObject.StartAnimation(16);
				m_VehicleObject.StartAnimation(3);
			}
			else if (m_MoveDirection == 2) {
				m_CharacterObject.StartAnimation(18);
				m_VehicleObject.StartAnimation(5);
			}
			else {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(2);
			}
		} else {
			if (m_MoveDirection == 1 || m_MoveDirection == 3) {
				m_CharacterObject.StartAnimation(3);
			}
			else if (m_MoveDirection == 2) {
				m_CharacterObject.StartAnimation(4);
			}
			else {
				m_CharacterObject.StartAnimation(2);
			}
		}
    }

    //待機状態にします
    public void StartStay(float stayTime)
    {
        // ProcStay counts m_Ratio up to this many seconds and then resumes.
        m_StayTime = stayTime;
        ChangeState(STATE.STAY);
    }

	//スキル使用状態にします
	public void StartSkill(float stayTime)
	{
		// ProcSkill compares its elapsed ratio against this value.
		m_StayTime = stayTime;
		ChangeState(STATE.SKILL);
	}

	//飛翔状態にします
	public void StartFly(float stayTime)
	{
		//破棄している場合は処理を行わない
		if (IsFinishedAllAction()) {
			// A recycled (hidden and NONE) object ignores the request.
			return;
		}

		m_StayTime = stayTime;
		ChangeState(STATE.FLY);
	}

	//飛翔状態モードを開始する
	//コンティニューしたときだけ使用
	public void StartFlyForContinue(float stayTime)
	{
		// The continue flag is set even when StartFly returned early. ProcFly reads it only for
		// ADHEART, and the next Init clears it.
		StartFly(stayTime);
		//コンティニューしたときだけ使用するモード
		m_IsFlyContinue = true;
	}

	//流されるアニメーションを起動する
	public void StartFlowAnimation(GameObject waterObject)
	{
		//水オブジェクトを記録しておく
		m_WaterObject = waterObject;
		// FLOW_INIT attaches to this object on the next frame.
		ChangeState(STATE.FLOW_INIT);
	}

	//ジャンプ状態にします
	public void StartJump(IntVector2 addJumpPoint)
	{
		// Cell offset added to m_CurrentMapPoint when the jump lands; (0,0) turns the jump into a
		// bounce in place.
		m_AddJumpPoint = addJumpPoint;
		ChangeState(STATE.JUMP);
	}

    //座り状態にします
    public void StartSitDown()
    {
        // ProcSitDown pauses for 0.2 s and then resumes the current direction.
        ChangeState(STATE.SIT_DOWN);
    }

    //死亡エフェクト起動
    //State毎に死のエフェクトを変更しても良い。
    public void StartDeadAnimation(int mapGimicId)
    {
		//死亡判定を超えている場合
		if (IsDead()) {
			// A death sequence that has already started is not restarted.
			return;
		}

		//進行してない場合は適用しない
		if(!IsEffectDamage()) {
			// Hits in states that do not accept damage are ignored, and m_DefeatBeatGimicId is not
			// overwritten.
			return;
		}

		//撃破クリア条件用
		m_DefeatBeatGimicId = mapGimicId;
		
		// The electric effect plays on the vehicle when there is one, otherwise on the character.
		if(m_DefeatBeatGimicId == NPC_DEAD_REASON.ELECTRO){
			if(m_NpcVehicleId != 0){
				m_VehicleObject.StartElectroEffect ();
			}else{
				m_CharacterObject.StartElectroEffect ();
			}
		}

		//乗り物がある場合
		if (m_NpcVehicleId != 0) {
			// A vehicle takes the hit instead of the rider, and endurance is not reduced. During
			// FALL or EFFECT_GIMIC only a mark is set; ProcFall, ProcEffectBanana and
			// ProcEffectSpring start the destruction when the NPC lands.
			switch (m_State) {
				case STATE.FALL:
				case STATE.EFFECT_GIMIC:
					//破壊される判定を入れるだけにしておく
					m_IsGetDamageVehicle = true;
					break;
				default:
					StartDestroyVehicle();
					break;
			}
		} else {
			
			// Without a vehicle, each hit removes one endurance point. For example, endurance 2
			// survives the first hit with no visible change here, and the second hit brings it to
			// 0 and starts DEAD.
			--m_Endurance;
			if(m_Endurance <= 0) {

				if (!GameSystem.Instance.IsTutorial) {
					//マップ上にいるNPCの破棄数を加算する
					GameSystem.Instance.AddDeadNpcCount(m_NpcId, m_DefeatBeatGimicId);

					//Gamecenter アチーブメント実績解除（BEATギミックで倒した敵の数）
					GameCenterManager.Instance.SendKillNpcByBeatGimicAchievement(m_DefeatBeatGimicId, GameSystem.Instance.GetDeadNpcCount(m_DefeatBeatGimicId));

					//トータルBEATギミック撃破数記録
					GameSystem.Instance.GetUserRecordData().AddKillNpc();

					//Gamecenter アチーブメント実績解除（トータルBEATギミック撃破数）
					GameCenterManager.Instance.SendTotalKillNpcAchievement(GameSystem.Instance.GetUserRecordData().TotalKillNpc);
				}

				//死亡後アニメーションを起動する
				ChangeState(STATE.DEAD);
				// Endurance is clamped so it never stays negative.
				m_Endurance = 0;
			}
    	}
    }

    //死亡エフェクト処理
    //Stateに応じて死亡後の移動等を行う
    private void ProcDead()
    {
		// Step 0 runs once. The score added is (NPC score plus carried gimic score) times the
		// combo count read after the combo animation starts, while the popup shows the
		// unmultiplied sum. For example, 100 + 50 with a combo of 3 adds 450 and shows 150.
		if (m_Step == 0) {

			if (m_NpcId != NpcData.NPC_ID.ALLY) {

				//コンボの更新を行う

				//コンボエフェクトの更新
				ViewControllerManager.Instance.ComboViewController.StartAnimation(GetPosition());
				int comboCount = ViewControllerManager.Instance.ComboViewController.GetCurrentComboNum();
				//スコアを加算する
				int score =  MasterData.Npcs.Get(m_NpcId).score;
				//ギミックがあれば、点数を加算する
				if (m_NpcGimicId != 0) {
					score +=  MasterData.NpcGimics.Get(m_NpcGimicId).score;
				}
				GameSystem.Instance.UpdateGameScore(score * comboCount);
				ViewControllerManager.Instance.ScoreEffectViewController.StartAnimation(score, GetPosition());
			}

			//味方ソアラの場合
			if (m_NpcId == NpcData.NPC_ID.ALLY) {
				//味方の場合は、ライフを減らす
				GameSystem.Instance.DecreaseLife();
				//逃しアニメーションを起動する
				ViewControllerManager.Instance.MissEffectViewController.StartAnimationForDestination(this.m_CacheTransform.localPosition);
			}

			//NPC撃破数を記録する
			if (m_NpcId != NpcData.NPC_ID.ADITEM && m_NpcId != NpcData.NPC_ID.ADHEART) {
				// Bonus NPCs are not counted toward the stage's defeated total.
				StageManager.Instance.AddDeadNpcCount();
				ViewControllerManager.Instance.StageWaveViewController.UpdateLeftNpcCount();
			}

			//マップギミックを消す
			SetDisappearGimicItem(this.m_UsedGimicMapPoint);

			//死亡BEATギミックに合致したアニメーションを起動する
			switch (m_DefeatBeatGimicId) {
				// Ids 2, 3 and 5 share the bomb death; ELECTRO has its own animation and sound;
				// every other id, including 7 from the water flow, uses the default.
				case 2:
				case 3:
				case 5:
				case NPC_DEAD_REASON.BOMB:
				case NPC_DEAD_REASON.BOMB_HORIZONTAL:
				case NPC_DEAD_REASON.BOMB_VERTICAL:
					m_CharacterObject.StartAnimation(9);
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_33_BOMB_DEAD, 0.8f);
					break;
				case NPC_DEAD_REASON.ELECTRO:
					m_CharacterObject.StartAnimation(10);
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_34_ELECTRO_SHOCK_DEAD, 0.8f);
					break;
				default:
					m_CharacterObject.StartAnimation(8);
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_35_ETC_DEAD, 0.8f);
					break;
			}

			//チュートリアル時のショック時停止モード
			if(GameSystem.Instance.IsTutorial) {
				// In the tutorial, the first hit also opens the matching tutorial step.
				TutorialManager.Instance.ShowTutorial(TutorialManager.STATE.HIT_INIT);
			}

			//状態を次に送る
			m_Step = 1;
		}

		//死亡アニメーションがなくなった場合
		else if (m_Step == 1) {
			
			//クリーチャーが死亡状態で、アニメーションが終了してたら表示を止める
			if (m_CharacterObject.IsFinishDeadAnimation()) {
				//ボーナスキャラの場合は、ポップアップダイアログを行う
				if (m_NpcId == NpcData.NPC_ID.ADITEM || m_NpcId == NpcData.NPC_ID.ADHEART) {
					// Step 1 polls every frame until the character's death animation ends. Bonus
					// NPCs then open the drop dialog, and everyone else goes through
					// FinishAllAction.
					ShowDeadDialog();
				} else {
					FinishAllAction();
				}
			}
		}
    }

	//敵破壊演出
	private void ProcDestroyVehicle()
	{
		//ロボ
		if (m_NpcVehicleId == 1) {
			// Only vehicle ids 1 and 2 have destruction sequences; with any other id the NPC sits
			// in DESTROY_VEHICLE with no per-frame work.
			ProcDestroyRobot();
		}
		//自動車
		else if (m_NpcVehicleId == 2) {
			ProcDestroyCar();
		}
	}

	//敵破壊演出（ロボット）
	private void ProcDestroyRobot()
	{
		//敵を爆散させる
		if (m_Step == 0) {
			//Record
			Singleton<GameSystem>.Instance.GetGameRecordData().AddDestroyNpcVehicleCount(m_NpcVehicleId);
			//スコアを加算する
			int score = MasterData.NpcVehicles.Get(m_NpcVehicleId).score;
			// The vehicle's master score is added once, without a combo multiplier, and the
			// destruction is recorded.
			Singleton<GameSystem>.Instance.UpdateGameScore(score);
			//スコアエフェクトを起動する
			Singleton<ViewControllerManager>.Instance.ScoreEffectViewController.StartAnimation(score, m_CacheTransform.localPosition);

			//ロボを破壊する
			m_VehicleObject.StartRobotDamageAnimation(1);

			//電気ショック判定の場合は乗り物だけを破壊する（乗りなし敵を追加する）
			if(m_DefeatBeatGimicId == NPC_DEAD_REASON.ELECTRO){
				//乗りなし敵を追加する
				NpcObject newNpc =  ViewControllerManager.Instance.NpcViewController.DeployNpcObjectByCustom(m_NpcId, 0, 0, m_CurrentMapPoint);
				// With ELECTRO, the rider leaves at once as a new vehicle-less NPC. It copies this
				// object's movement and defeat data and jumps one column right and one row up
				// (-1). This object then drops its character and shortens the vehicle's damage
				// animation to 0.2.
				newNpc.CopyNpcObject(this);

				//ジャンプ動作をさせる
				newNpc.StartJump(new IntVector2(1, -1));
				//NPCキャラクターを削除する
				m_CharacterObject.Init(0);
				m_VehicleObject.StartRobotDamageAnimation(0.2f);
			}

			//状態を変更する
			m_Step = 1;
		}
		//爆発アニメーションが終了したらカウントをを進める
		else if (m_Step == 1) {
			//電気ショック判定の場合は乗り物だけで降り立つ演出は無し
			if(m_DefeatBeatGimicId != 4){
				// Other causes wait until the vehicle reports the exit point, then spawn the rider
				// with a (0,0) bounce. The literal 4 here is the same value as ELECTRO.
				if (m_VehicleObject.IsStateExitNpc()) {
					//乗りなし敵を追加する
					NpcObject newNpc =  ViewControllerManager.Instance.NpcViewController.DeployNpcObjectByCustom(m_NpcId, 0, 0, m_CurrentMapPoint);
					newNpc.CopyNpcObject(this);

					//ジャンプ動作をさせる
					newNpc.StartJump(new IntVector2(0, 0));
					//NPCキャラクターを削除する
					m_CharacterObject.Init(0);

					m_Step = 2;
				}
			}else{
				m_Step = 2;
			}
		}
		//後始末
		else if (m_Step == 2) {
			// Step 2 only waits for the vehicle's destroy animation before retiring the shell.
			if (m_VehicleObject.IsFinishDestroy()) {
				FinishAllActionVehicle();
			}
		}
	}

	//敵破壊演出（自動車）
	private void ProcDestroyCar()
	{
		//敵を爆散させる
		if (m_Step == 0) {
            //Record
			Singleton<GameSystem>.Instance.GetGameRecordData().AddDestroyNpcVehicleCount(m_NpcVehicleId);
			//スコアを加算する
			int score = MasterData.NpcVehicles.Get(m_NpcVehicleId).score;
			// The car always releases its rider in step 0. ELECTRO gives the (1,-1) jump and also
			// calls the robot damage animation at 0.2, while other causes give a bounce in place;
			// then the car's own damage animation runs at 0.5.
			Singleton<GameSystem>.Instance.UpdateGameScore(score);
			//スコアエフェクトを起動する
			Singleton<ViewControllerManager>.Instance.ScoreEffectViewController.StartAnimation(score, m_CacheTransform.localPosition);

			//電気ショック判定の場合は乗り物だけを破壊する（乗りなし敵を追加する）
			if (m_DefeatBeatGimicId == NPC_DEAD_REASON.ELECTRO) {

				//乗りなし敵を追加する
				NpcObject newNpc =  ViewControllerManager.Instance.NpcViewController.DeployNpcObjectByCustom(m_NpcId, 0, 0, m_CurrentMapPoint);
				newNpc.CopyNpcObject(this);

				//ジャンプ動作をさせる
				newNpc.StartJump(new IntVector2(1, -1));
				//NPCキャラクターを削除する
				m_CharacterObject.Init(0);
				m_VehicleObject.StartRobotDamageAnimation(0.2f);
			} else {
				//乗りなし敵を追加する
				NpcObject newNpc =  ViewControllerManager.Instance.NpcViewController.DeployNpcObjectByCustom(m_NpcId, 0, 0, m_CurrentMapPoint);
				newNpc.CopyNpcObject(this);

				//ジャンプ動作をさせる
				newNpc.StartJump(new IntVector2(0, 0));
			}
			//NPCキャラクターを削除する
			m_CharacterObject.Init(0);


			//破壊する
			m_VehicleObject.StartCarDamageAnimation(0.5f);

			//状態を変更する
			m_Step = 1;
		}
		//爆発アニメーションが終了したらカウントをを進める
		else if (m_Step == 1) {
			// The shell is retired as soon as the car's destroy animation reports it is finished.
			if (m_VehicleObject.IsFinishDestroy()) {
				FinishAllActionVehicle();
			}
		}
	}

	//ギミックのエフェクト状態を処理する
    private void ProcEffectGimic()
    {
		//滑るバナナギミック
		if (m_DefeatGimicId == (int)MapGimicId.BANANA) {
			// Any other m_DefeatGimicId leaves the NPC in EFFECT_GIMIC with nothing happening each
			// frame.
			ProcEffectBanana();
		}
		//バネ
		else if (m_DefeatGimicId == (int)MapGimicId.SPRING) {
			ProcEffectSpring();
		}
		//二股ギミック
		else if (m_DefeatGimicId == (int)MapGimicId.BOND) {
			ProcEffectBond();
		}
    }

	//滑るバナナギミック
	private void ProcEffectBanana()
	{
		if (m_Step == 0) {
			//座り込みアニメーションを起動する
			m_CharacterObject.StartAnimation(5);
			if (m_NpcVehicleId != 0) {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(4);
			}

			//最後に使用したギミックを解除する
			SetDisappearGimicItem(m_UsedGimicMapPoint);

			//現在のギミック情報を取得する
			MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
			MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
			//マップギミック情報を全て初期化する
			MapGimicObject mapGimicObject = ViewControllerManager.Instance.MapGimicViewController.GetMapGimicObject(mapPieceStateData.MapGimicObjectId);
			// The banana object on the current cell plays its own animation.
			mapGimicObject.StartBanana();

			m_Ratio = 0f;

			// The target is one row below (+1) when that row is on the board; otherwise the row is
			// forced to 3. For example, (5,1) slides to (5,2).
			int nextX = m_CurrentMapPoint.x;
			int nextY = m_CurrentMapPoint.y + 1;
			if (!m_MapViewController.IsOutOfRangeArray(nextX, nextY)) {
				AddCurrentPoint(0, 1);
			}
			//演出用にずり下げを行う
			else {
				m_CurrentMapPoint = new IntVector2(m_CurrentMapPoint.x, 3);
			}

			//開始地点
			m_StartPosition = m_CacheTransform.localPosition;
			m_EndPosition = m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint);
			m_BezierPosition = m_StartPosition;
			// The control point sits 200 units above the start, so the quadratic curve arcs upward
			// before dropping to the target.
			m_BezierPosition.y += 200;

			Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_31_BANANA, 0.5f);

			//ベジエ計算の修正で落下を再生する
			m_Step = 1;
		}

		//ベジエ計算で座標等の計算を行う
		else if (m_Step == 1) {

			// The ratio grows at twice the smoothed frame time, so the slide takes about 0.5 s. On
			// the frame it completes, the next state is chosen and the curve is still drawn once
			// at ratio 1.
			m_Ratio += Time.smoothDeltaTime * 2f;
			if (m_Ratio >= 1f) {
				m_Ratio = 1f;

				//滑りの結果
				MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
				MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

				//地面情報がない場合は落下状態にする
				if (!mapPieceStateData.IsExistGround) {
					StartFall();
				}
				//乗り物破壊状態判定の場合は破壊状態を開始する
				else if (m_IsGetDamageVehicle) {
					StartDestroyVehicle();
				}
				//地面情報がある場合は次へ進む
				else {
					StartSitDown();
				}
			}

			//減速をしつつ近づける（リニアで直線のよりベジエ曲線を使う）
			SetPosition(Util.Lerp.BezierCurveQuad(m_Ratio, m_StartPosition, m_EndPosition, m_BezierPosition));
		}
	}

	//バネギミック
	private void ProcEffectSpring()
	{
		if (m_Step == 0) {
			//座り込みアニメーションを起動する
			m_CharacterObject.StartAnimation(11);
			if (m_NpcVehicleId != 0) {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(7);
			}

			m_Ratio = 0f;

			//開始地点
			m_StartPosition = m_CacheTransform.localPosition;
			// The target position is fetched by coordinates before the point itself changes; the
			// point moves only on landing.
			m_EndPosition = m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint.x, m_CurrentMapPoint.y - 1);
			m_BezierPosition = m_EndPosition;
			m_BezierPosition.y += 200;

			//最後に使用したギミックを解除する
			SetDisappearGimicItem(m_UsedGimicMapPoint);

			//現在のギミック情報を取得する
			MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
			MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();
			//マップギミック情報を全て初期化する
			MapGimicObject mapGimicObject = ViewControllerManager.Instance.MapGimicViewController.GetMapGimicObject(mapPieceStateData.MapGimicObjectId);
			mapGimicObject.StartSpring();

			Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_30_SPRING, 0.5f);

			//ベジエ計算の修正でバウンドを再生する
			m_Step = 1;
		}

		//ベジエ計算で座標等の計算を行う
		else if (m_Step == 1) {

			m_Ratio += Time.smoothDeltaTime * 2f;
			if (m_Ratio >= 1f) {
				m_Ratio = 1f;
				// The row is changed on landing. A negative row is treated as leaving the board
				// and starts FALL.
				AddCurrentPoint(0, -1);

				//下に落下する場合
				if (m_CurrentMapPoint.y < 0) {
					StartFall();
					return;

				} else {

					//バネの結果
					MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
					MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

					//地面情報がない場合は落下状態にする
					if (!mapPieceStateData.IsExistGround) {
						StartFall();
					}
					//乗り物破壊状態判定の場合は破壊状態を開始する
					else if (m_IsGetDamageVehicle) {
						StartDestroyVehicle();
					}
					//地面情報がある場合は次へ進む
					else {
						StartSitDown();
					}
				}
			}

			//減速をしつつ近づける（リニアで直線のよりベジエ曲線を使う）
			SetPosition(Util.Lerp.BezierCurveQuad(m_Ratio, m_StartPosition, m_EndPosition, m_BezierPosition));
		}
	}

	//二股ギミック
	private void ProcEffectBond()
	{
		//進行方向に進む
		StartMove(m_MoveDirection);
	}

    //落下状態
    private void ProcFall()
    {
        //初期化
        if (m_Step == 0)
        {
			//移動速度を反映させる
			SetSpeed();

            //座り込みアニメーションを起動する
			m_CharacterObject.StartAnimation(5);
			if (m_NpcVehicleId != 0) {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(4);
			}

			// Step 0 recomputes the base speed, which then grows each frame in step 1.
			Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_15_NPC_FALL, 0.5f);

			//落ちる演出を入れつつ、落下地点を計算する
			//下方向に移動量を強制する（待機モード等で存在する）
			ChangeMoveDirection(3);
            // The direction is forced downward because FALL can start from STAY or other states
            // with any direction.
            m_Step = 1;
        }

        //落下状態に入ったので移動量をすこしずつ加算する
        else if (m_Step == 1)
        {
			//基準割合
			float targetFrame = Singleton<GameSystem>.Instance.GetTargetFrameRatio();

			//進行量を求める
			m_MoveDeltaVector = m_MoveVelocity * m_MoveDirectionVector * Time.smoothDeltaTime;
			// The speed increases by 30 times the target frame ratio every frame. For example,
			// starting at 200 with ratio 1 gives 230, then 260, so the fall accelerates.
			m_MoveVelocity += 30 * targetFrame;
			m_MoveAmountVector += m_MoveDeltaVector;
			
			//進行量１マス分
			if (Mathf.Abs(m_MoveAmountVector.y) >= 210) {
				// Each 210 units of fall crosses one row; the amount is reset and the point moves
				// before the snap below.
				ResetMoveParam();

				//落下状態の時のみ下がる移動方法に変更する
				if (m_MoveAmountVector.y > 0) {
					AddCurrentPoint(0, -1);
				} else {
					AddCurrentPoint(0, 1);
				}

                //下に落下する場合
                if (m_CurrentMapPoint.y > 3)
                {
                    // Falling past row 3 sets row -1 and restarts FALL from step 0, so the speed
                    // resets and the NPC keeps falling off the board.
                    m_CurrentMapPoint.y = -1;
                    StartFall();
                    //破棄状態を確立する
                }
				//乗り物破壊状態判定の場合は破壊状態を開始する
				else if (m_IsGetDamageVehicle) {
					// A vehicle marked during the fall is destroyed on landing.
					StartDestroyVehicle();
				}
				//ストップ状態
				else
				{
					// A normal landing walks left and asks the checker what to do on this cell.
					StartMove(4);
					CheckMapPoint();
				}
				//盤面に合わせた座標に変える
				SetPosition(m_CurrentMapPoint);
            }
            else
            {
                // No cell threshold crossed yet, so only the transform moves.
                AddPosition(m_MoveDeltaVector);
            }
        }
    }
	
	//飛翔状態
	private void ProcFly()
	{
		//初期化
		if (m_Step == 0)
		{
			m_Ratio = 0f;
			m_StartPosition = m_CacheTransform.localPosition;
			// The flight goes in a straight line to column 15 of the current row, over one second
			// of unscaled deltaTime.
			m_EndPosition = m_MapViewController.GetMapPiecePosition(new IntVector2(15, m_CurrentMapPoint.y));

			//回転させる
			ChangeMoveDirection(0);

			SetDisappearGimicItem(m_UsedGimicMapPoint);
			Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_43_NPC_FLY, 0.5f);

			m_Step = 1;
		}
		
		//解除状態に入ったので移動量をすこしずつ加算する
		else if (m_Step == 1)
		{
			m_Ratio += Time.deltaTime;
			if (m_Ratio >= 1f) {
				m_Ratio = 1f;

				//破壊状態だった場合は、終了状態にする
				if (IsDead()) {
					// A dead NPC that was sent flying simply finishes.
					FinishAllAction();
				}
				//ボーナスキャラが目的地にある場合はそのままにしておく
				else if (m_IsFlyContinue && m_NpcId == NpcData.NPC_ID.ADHEART) {
					// A heart bonus NPC flown after a continue is retired instead of respawned.
					FinishAllActionBonus();
					m_NpcViewController.SubDeployBonusCount();
				}
				//NPCの場合は復活する
				else {

					//止まる時間を一時保存する
					float stayTime = m_StayTime;

					// The stay time is saved before Init and restored through StartNpc, and the
					// respawn point is random.
					Init(m_NpcId, m_NpcVehicleId, m_NpcGimicId);
					SetPoint(m_MapViewController.GetNpcSpawnPointByRandom());
					StartNpc(stayTime);
				}

				return;
			}

			//減速をしつつ近づける（リニアで直線のよりベジエ曲線を使う）
			SetPosition(Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition));

			//回転を行う
			m_CacheTransform.transform.Rotate(0, 0, 20f);
		}
	}

	//ジャンプ状態
	private void ProcJump()
	{
		//初期化
		if (m_Step == 0)
		{
			//座り込みアニメーションを起動する
			m_CharacterObject.StartAnimation(11);
			if (m_NpcVehicleId != 0) {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(7);
			}

			m_Ratio = 0f;

			//開始地点
			m_StartPosition = m_CacheTransform.localPosition;
			m_EndPosition = m_StartPosition;
			// The landing x is offset by 138 units per column, the landing y comes from the target
			// cell, and the control point sits 400 units above the midpoint. For example, an
			// offset of (1,-1) from x 0 lands at x 138.
			m_EndPosition.x += 138f * m_AddJumpPoint.x;
			m_EndPosition.y = m_MapViewController.GetMapPiecePosition(m_CurrentMapPoint + m_AddJumpPoint).y;
			m_BezierPosition = m_StartPosition + ((m_EndPosition - m_StartPosition) * 0.5f);
			m_BezierPosition.y += 400;

			//梯子の上にいる場合
			if (IsClimbing()) {
				ResetMoveParam();
				StartMove(4);
			}

			//ジャンプデータが0の場合
			if (m_AddJumpPoint.x == 0 && m_AddJumpPoint.y == 0) {
				// A zero offset bounces 150 units up and back down in step 2 instead of arcing to
				// another cell.
				m_EndPosition = m_StartPosition;
				m_EndPosition.y += 150;
				m_Step = 2;
			} else {
				m_Step = 1;

			}
		}

		else if (m_Step == 1) {
			// At 1.5 times the smoothed frame time, the arc takes about 0.67 s.
			m_Ratio += Time.smoothDeltaTime * 1.5f;

			if (m_Ratio >= 1f) {
				m_Ratio = 1f;

				//着地処理
				AddCurrentPoint(m_AddJumpPoint.x, m_AddJumpPoint.y);

				//下に落下する場合
				if (m_CurrentMapPoint.y < 0) {
					// A negative row after landing means the NPC left the board and starts FALL.
					StartFall();
				} else {
					
					//ギミックや地面の状態を取得する
					MapPieceObject mapPieceObject = m_MapViewController.GetMapPieceObject(m_CurrentMapPoint);
					MapPieceStateData mapPieceStateData = mapPieceObject.GetStateData();

					//地面情報がない場合は落下状態にする
					if (!mapPieceStateData.IsExistGround) {
						StartFall();
					}

					//地面情報がある場合は次へ進む
					else {
						// A landing on ground sits down for 0.2 s and then resumes walking.
						StartSitDown();
					}
				}
			}

			//ベジエ曲線で近づける
			m_CacheTransform.localPosition = Util.Lerp.BezierCurveQuad(m_Ratio, m_StartPosition, m_EndPosition, m_BezierPosition);
		}
		
		//バウンド演出を行う状態
		else if (m_Step == 2) {
			
			// The bounce runs sin over 0 to 180 degrees, so the NPC goes up and returns. At ratio
			// 0.5 the angle is 90, the sine is 1, and the NPC is at the 150-unit peak.
			m_Ratio += Time.deltaTime * 1.5f;
			if (m_Ratio >= 1f) {
				//移動状態にする
				StartSitDown();
				// The ratio is clamped after StartSitDown, so the final frame evaluates sin(180) =
				// 0 and puts the NPC back at the start.
				m_Ratio = 1f;
			}
			
			float angle = Util.Lerp.Linear(m_Ratio, 0f, 180f);
			float ratio = Mathf.Sin(Mathf.Deg2Rad * (angle)); 
			m_CacheTransform.transform.localPosition = Util.Lerp.Linear(ratio, m_StartPosition, m_EndPosition);
		}
	}
	
	//移動状態
	private void ProcMove()
	{
		//初期化
		if (m_Step == 0)
		{
			//進行速度を修正する
			SetSpeed();

			// Step 0 only fixes the speed for the current cell.
			m_Step = 1;
		}

		//移動状態に入ったので移動量をすこしずつ加算する
		else if (m_Step == 1)
		{
			bool isMapLocated = false;

			//進行量を求める
			m_MoveDeltaVector = m_MoveVelocity * m_MoveDirectionVector * Time.smoothDeltaTime;
			// The delta is speed times direction times smoothed frame time. For example, speed 120
			// moving left at dt 0.02 gives -2.4 per frame, crossing the 138 threshold after 58
			// frames.
			m_MoveAmountVector +=  m_MoveDeltaVector;

			//進行量１マス分
			if (Mathf.Abs(m_MoveAmountVector.x) >= 138) {
				if (m_MoveAmountVector.x > 0) {
					// The sign of the accumulated amount picks the neighbouring column.
					AddCurrentPoint(1, 0);
				} else {
					AddCurrentPoint(-1, 0);
				}

				isMapLocated = true;
			}

			//進行量１マス分
			if (Mathf.Abs(m_MoveAmountVector.y) >= 210) {
				if (m_MoveAmountVector.y > 0) {
					// A positive y amount (moving up) lowers the row index.
					AddCurrentPoint(0, -1);
				} else {
					AddCurrentPoint(0, 1);
				}
				
				isMapLocated = true;
			}

			if (isMapLocated) {

				//スピードを再設定をする
				SetSpeed();
				
				// On each crossing the speed is refreshed for the new cell, the amount is zeroed
				// and the last used gimic is cleared. Leftover sub-cell distance is discarded by
				// the snap that follows.
				ResetMoveParam();

				SetDisappearGimicItem(m_UsedGimicMapPoint);

				//NPCギミックでエフェクトを使用している場合
				if (m_NpcGimicId == 1) {
					// While carrying gimic 1, every crossed cell is counted; StartSetLadder resets
					// the count.
					m_StartEffectCount += 1;
				}

                //下に落下する場合
                if (m_CurrentMapPoint.y < 0)
                {
                    // A negative row starts FALL without consulting the checker.
                    StartFall();
               
                }
				//移動状態
				else
				{
					//エフェクトを更新する
					UpdateNpcEffect();
					// The effects run before CheckMapPoint, because they can call StartMove. The
					// checker then sees the new direction and a zero amount.
					UpdateUserGimicEffect();
					CheckMapPoint();

					//盤面に合わせた座標に変える
					SetPosition(m_CurrentMapPoint);
				}
			}
            else
            {
                // Between cell boundaries only the transform moves.
                AddPosition(m_MoveDeltaVector);
            }
		}
	}

	//Npc説明ダイアログの表示を行う
	private void ShowNpcDescription()
	{
		//チュートリアル中は出さない
		if (GameSystem.Instance.IsTutorial) {
			// In the tutorial no tip is shown.
			return;
		}

		//新規出現時以外は出さない
		if (!m_IsFirstAppeared) {
			return;
		}

		//場外の場合は表示しない
		if (m_CurrentMapPoint.x > 12) {
			// Past column 12 the tip is skipped and the flag kept, so it can still show on a later
			// call.
			return;
		}

		// The flag is cleared before showing, so the tip appears once per object until Init reads
		// it again.
		m_IsFirstAppeared = false;
		Singleton<GameSystem>.Instance.Pause();
		Singleton<DialogManager>.Instance.TipDialog.ShowNpc(m_NpcVehicleId, m_NpcId);
		// Resuming is skipped while the continue dialog or the ad dialog is still open.
		Singleton<DialogManager>.Instance.TipDialog.SetCallback(new System.Action(() => {
			//ポーズダイアログがまだ表示されている場合は処理を行わない
			if (Singleton<DialogManager>.Instance.ContinueDialog.IsShow()) {
				return;
			}
			
			//ポーズダイアログがまだ表示されている場合は処理を行わない
			if (Singleton<DialogManager>.Instance.ConfirmShowAdDialog.IsShow()) {
				return;
			}
			
			Singleton<GameSystem>.Instance.Resume();

		}));
	}

	//座り状態
	private void ProcSitDown()
	{
		if (m_Step == 0) {
			m_Ratio = 0f;
			// The sit animation and sound depend on the vehicle: ids 1 and 2 have their own
			// sounds, and no vehicle uses the NPC sound.
			m_CharacterObject.StartAnimation(12);
			if (m_NpcVehicleId != 0) {
				m_CharacterObject.StartAnimation(14);
				m_VehicleObject.StartAnimation(8);

				//ロボ
				if (m_NpcVehicleId == 1) {
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_18_ROBOT_SIT_DOWN, 0.5f);
				}
				//自動車
				else if (m_NpcVehicleId == 2) {
					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_19_CAR_SIT_DOWN, 0.5f);
				}
			} else {
				Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_12_NPC_SIT_DOWN, 0.5f);
			}

			m_Step = 1;
		} else if (m_Step == 1) {
			m_Ratio += Time.deltaTime;
            if (m_Ratio >= 0.2f)
            {
                // After 0.2 s the NPC resumes its stored direction. StartMove resets the step, so
                // this runs once.
                StartMove(m_MoveDirection);
                CheckMapPoint();
            }
		}
	}

	//スキル使用状態
	private void ProcSkill()
	{
		//待機アニメーションに入ったので移動量をすこしずつ加算する
		if (m_Step == 0) {
			// Step 0 plays the skill sound and refreshes the speed for the current cell.
			Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_20_SKILL_NPC, 0.5f);

			m_Ratio = 0f;
			//進行速度を修正する
			SetSpeed();

			m_Step = 1;
		}
		
		//スキル使用状態
		else if (m_Step == 1) {
			// Once m_StayTime has passed, NPC G walks left and clears its effect flag, and NPC D
			// walks right. Other NPC ids stay in SKILL while the ratio keeps growing.
			m_Ratio += Time.deltaTime;
			
			//指定した時間過ぎたら終了する
			if (m_Ratio > m_StayTime) {

				//太っちょの場合は右に進む
				if (m_NpcId == NpcData.NPC_ID.G) {
					StartMove(4);
					CheckMapPoint();

					m_IsNpcEffect = false;
				}
				//赤ちゃんの場合は右上に進む
				else if (m_NpcId == NpcData.NPC_ID.D) {
					StartMove(2);
					CheckMapPoint();
				}
			}
		}
	}

	
	//すべり状態
	private void ProcSlide()
	{
		if (m_Step == 0) {
			m_Ratio = 0f;
			m_CharacterObject.StartAnimation(8);

			//1マスだけスライドさせる
			m_StartPosition = GetPosition();
			m_EndPosition = m_StartPosition;
			// Slides exactly one cell (138 units) right over one second.
			m_EndPosition.x += 138f;


			m_Step = 1;
		} else if (m_Step == 1) {
			m_Ratio += Time.deltaTime;
			if (m_Ratio >= 1f) 
			{
				m_Ratio = 1f;
				AddCurrentPoint(1,0);

				//ゴール地点に到達した場合
				if (m_MapViewController.IsOutOfRangeArray(m_CurrentMapPoint)) {
					// Sliding off the board parks the NPC at column 14, facing left, snapped to
					// that cell. It returns before the interpolation below so that snap stands.
					m_CurrentMapPoint.x = 14;
					StartMove(4);

					//座標を再調整する
					SetPoint(m_CurrentMapPoint);
					ResetMoveParam();
					return;
				}				
				else
				{
					// Otherwise the previous direction resumes and the checker runs. The line
					// after still draws the end position on this last frame.
					StartMove(m_MoveDirection);
					CheckMapPoint();
				}
			}
			SetPosition(Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition));
		}
		
		
	}
	

	//待機アニメーションに入ったので移動量をすこしずつ加算する
	private void ProcStay()
	{
        //待機アニメーションに入ったので移動量をすこしずつ加算する
        if (m_Step == 0)
        {
			// Step 0 resets the timer and refreshes the speed.
			m_Ratio = 0f;
			SetSpeed();
			
            m_Step = 1;
        }

        //待機状態に入ったので
        else if (m_Step == 1)
        {
            // When the stay ends, direction 0 (as left by Init or StopAction) starts walking left,
            // and so does a column of 137 or more. Any other case resumes the state saved when
            // STAY was entered.
            m_Ratio += Time.deltaTime;

            //指定した時間過ぎたら終了する
            if (m_Ratio > m_StayTime)
            {
                //梯子状態だった場合は白い梯子から離れる
				if (m_MoveDirection == 0) {
					StartMove(4);
					CheckMapPoint();
				} 
				//以前の状態が待機状態だった場合はすり抜ける
				else if (m_CurrentMapPoint.x >= 137) {
					StartMove(4);
					CheckMapPoint();
				}
				else {
					//番号を初期化する
                    //停止モードにしておく
					StartPrevState();
				}
            }
        }
	}
}
