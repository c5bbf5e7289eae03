/*
 * Keeps a fixed pool of NpcObject slots and decides when, where and which NPCs appear, and when
 * they are killed or frozen. A slot is reused once it reports IsFinishedAllAction. Update's timer
 * calls DeployNpcObject, which reads the current wave from StageManager and master data, fills a
 * free slot, counts it and arms the delay from the next wave row. It may also add one bonus ad NPC
 * at spawn counts drawn per stage by SetAdNpcShowList. Other code lowers the counts through
 * SubDeployCount and SubDeployBonusCount. Bomb, chain and ice effects walk the pool and skip
 * finished, dead and ally NPCs.
 */
using UnityEngine;

public class NpcViewController : MonoBehaviour {

	[SerializeField] private NpcObject[] m_NpcObject;

	private bool m_IsAddHeartNpc;	// ハート追加用広告NPCを出した場合
	private int m_TotalAdNpcDeployCount;	// 広告NPCの総合発生回数
	private int m_StageAdNpcDeployCount;	// ステージ中の広告NPCの発生回数
	private int m_StageDeployCount;	// ステージ中の発生回数
	private int m_CurrentDeployCount;	// 現在発生しているNPCの数
    private int m_CurrentDeployBonusCount;   // 現在発生しているアイテム用アドNPCの数

	// 現在の発生用ランダムリストから　ランダムで決める
	int[] NPC_ALL_RANDOM_LIST = new int[] {NpcData.NPC_ID.A,NpcData.NPC_ID.D,NpcData.NPC_ID.G,NpcData.NPC_ID.J};
	/// <summary>
	/// Scratch buffer refilled from a wave row's three NPC id columns on every draw.
	/// </summary>
	private int[] m_CurrentNpcRandomList = new int[3];

	// アドNPC発現リスト
	private int[] m_AdNpcShowList = new int[3];

	// 次のNPCの発生までの時間
	private float m_ElapseTime;
	private float m_NextDeployTime;
	/// <summary>
	/// Armed by each in-stage deploy; Update counts time only while this is true.
	/// </summary>
	private bool m_IsNextDeploy;

	public void Init()
	{
		m_TotalAdNpcDeployCount = 0;
		// Only the total ad count survives Reset, which clears the per-stage counts and
		// reinitialises every slot.
		Reset();
	}

	public void Reset()
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			m_NpcObject [i].Init(0, 0, 0);
		}

		m_StageAdNpcDeployCount = 0;
		m_StageDeployCount = 0;
		m_CurrentDeployCount = 0;
        m_CurrentDeployBonusCount = 0;
		m_ElapseTime = 0;
		m_NextDeployTime = 0;
		m_IsNextDeploy = false;
		m_IsAddHeartNpc = false;
		// Redrawn on every Reset, so each stage gets fresh bonus positions.
		SetAdNpcShowList();
	}
		
	public void NpcResetForContinue()
	{
		int fly_id = 0;
		for (int i = 0; i < m_NpcObject.Length; i++) {
			// Staggers the slots 5 apart: slot 0 gets 0, slot 1 gets 5, slot 2 gets 10.
			m_NpcObject [i].StartFlyForContinue(fly_id * 5.0f);
			fly_id++;
		}

		// Spawns one NPC right away if the stage cap leaves room.
		if (m_CurrentDeployCount < StageManager.Instance.GetStageNpcMaxCount()) {
			DeployNpcObject();
		}
	}

	public void NpcReset()
	{
		int fly_id = 0;
		for (int i = 0; i < m_NpcObject.Length; i++) {
			m_NpcObject [i].StartFly(fly_id * 5.0f);
			fly_id++;
		}

		if (m_CurrentDeployCount < StageManager.Instance.GetStageNpcMaxCount()) {
			DeployNpcObject();
		}
	}

	public void NpcResetForItem()
	{
		int fly_id = 0;
		for (int i = 0; i < m_NpcObject.Length; i++) {
            // 突進野郎の場合は飛ばす
            if (m_NpcObject[i].IsAlly())
            {
                continue;
            }

            // 終了しているNPCの場合は飛ばす
            if (m_NpcObject[i].IsFinishedAllAction())
            {
                continue;
            }

			// fly_id counts only slots that fly, so skipped allies and finished slots leave no
			// gaps in the stagger.
			m_NpcObject [i].StartFly(fly_id * 5.0f);
			fly_id++;
		}

		if (m_CurrentDeployCount < StageManager.Instance.GetStageNpcMaxCount()) {
			DeployNpcObject();
		}
	}

	public bool IsFinishNpcReset()
	{
		// Polled after the NpcReset methods; true once no slot reports IsFlying.
		for (int i = 0; i < m_NpcObject.Length; i++) {
			if (m_NpcObject [i].IsFlying ()) {
				return false;
			}
		}

		return true;
	}

	void Update()
	{
		if (GameSystem.Instance.IsTutorial) {
			return;
		}

		// 次のNPCの発生可能
		if (m_IsNextDeploy) {
			m_ElapseTime += Time.deltaTime;
			// A refused deploy (cap reached, stage switching, game over) does not reset the timer.
			// The deploy is then retried every frame until there is room.
			if (m_ElapseTime >= m_NextDeployTime) {
				DeployNpcObject ();
			}
		}
	}

	public int GetNpcObjectLength()
	{
		return m_NpcObject.Length;
	}

	public NpcObject GetNpcObject(int index)
	{
		return m_NpcObject [index];
	}

	public int GetOnFieldNpcCount()
	{
        // Counts both regular spawns and bonus ad NPCs.
        return m_CurrentDeployCount + m_CurrentDeployBonusCount;
	}

	/**
	 * 未使用NPCのインデックス取得
	 */ 
	public int GetNpcIndexFinishedAllAction()
	{
		// Returns the lowest-index free slot, or -1 when every slot is busy.
		for (int i = 0; i < m_NpcObject.Length; i++) {
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				return i;
			}
		}

		return -1;
	}

	public NpcObject DeployNpcObjectByCustom(int npcId, int npcVehicleId, int npcGimicId, IntVector2 pt)
	{
		int index = GetNpcIndexFinishedAllAction ();
		m_NpcObject[index].Init(npcId, npcVehicleId, npcGimicId);
		m_NpcObject[index].SetPoint(pt);
		m_NpcObject[index].StartNpc(0);
		return m_NpcObject[index];
	}


	/**
	 * チュートリアル用配置
	 */ 
	public void DeployNpcObjectForTutorial()
	{
		int counter = TutorialManager.Instance.NPC_MAX_COUNT;
		for (int i = 0; i < counter; i++) {	

			// Tutorial NPCs are all type A. Slots 0-2 get fixed points and the rest share the
			// default point. They are only shown here; StartTutorialNpcs starts them.
			m_NpcObject[i].Init(NpcData.NPC_ID.A, 0, 0);
			if (i == 0) {
				m_NpcObject[i].SetPoint (TutorialManager.Instance.NPC_POINT_1);
			} else if (i == 1) {
				m_NpcObject[i].SetPoint (TutorialManager.Instance.NPC_POINT_2);
			} else if (i == 2) {
				m_NpcObject[i].SetPoint (TutorialManager.Instance.NPC_POINT_3);
			} else {
				m_NpcObject[i].SetPoint (TutorialManager.Instance.NPC_POINT_DEFAULT);
			}

			m_NpcObject [i].SetActiveObject(true);
		}
	}

	public void StartTutorialNpcs()
	{
		int counter = TutorialManager.Instance.NPC_MAX_COUNT;
		for (int i = 0; i < counter; i++) {	
			
			float time = 0;
			if (i >= 3) {
				// Slots 0-2 start at time 0 and later ones from 3 in steps of 2: slot 3 at 3, slot
				// 4 at 5, slot 5 at 7.
				time = 3 + (i - 3) * 2;
			}
			m_NpcObject[i].StartNpc(time);
		}
	}
		
	/**
	 * チュートリアル以外
	 */ 
	public void DeployNpcObject()
	{
		// ステージ切替中
		if (StageManager.Instance.IsOnNextStage()) {
			return;
		}

		// ゲームオーバー
		if (GameSystem.Instance.IsGameOver()) {
			return;
		}

		// 初めての１匹目の場合
		if (m_CurrentDeployCount == 0) {
			// With nothing on the field the spawn delay is dropped, so the first NPC appears
			// without waiting.
			m_NextDeployTime = 0.0f;
		}

		// NPCの発生間隔
		if (m_ElapseTime < m_NextDeployTime) {
			return;
		}	

		// Room left under the stage cap; for example, cap 5 with 5 deployed gives 0 and nothing
		// spawns.
		int diff = StageManager.Instance.GetStageNpcMaxCount() - m_CurrentDeployCount;
		if (diff <= 0) {
			return;
		}

		// The wave order advances before the detail row is read, so each deploy uses one row.
		StageManager.Instance.SetNextOrder();

		MasterData.StageWaveDetailData currentWaveDetailData = StageManager.Instance.GetStageWaveDetail();
		if (currentWaveDetailData == null) {
			Debug.LogError ("stage_wave_detailsのwave_orderがおかしい！！");
			return;
		}
		// The following row sets both the next delay and whether the stage ends after this spawn.
		MasterData.StageWaveDetailData nextWaveDetailData = MasterData.StageWaveDetails.Get(currentWaveDetailData.id + 1);

		// AddItemNpc compares this count with m_AdNpcShowList, so it must rise before that call.
		m_StageDeployCount++;

		SetDeployNpc (GetRandomNpcId(currentWaveDetailData));

		AddDeployCount ();

		// 飛び越え作るところの対応
		// wave_idでステージがかわるので，
		MasterData.StageWaveData waveData = MasterData.StageWaves.Get(nextWaveDetailData.stage_wave_id);
		int stageId = waveData.stage_id;
		// If the next row still belongs to this stage, the timer is armed with its
		// npc_spawn_delay. Otherwise the timer is not re-armed and StageManager moves to the next
		// stage.
		if (stageId == StageManager.Instance.GetStageNum ()) {
			m_IsNextDeploy = true;
			m_NextDeployTime = nextWaveDetailData.npc_spawn_delay;
			m_ElapseTime = 0.0f;
		} else {
			StageManager.Instance.SetNextStage ();
		}

		if (!GameSystem.Instance.IsTutorial) {
			AddItemNpc ();
		}
	}

	private int GetRandomNpcId(MasterData.StageWaveDetailData waveDetailData)
	{
		int npcId = 0;
		m_CurrentNpcRandomList[0] = waveDetailData.stage_npc_id1;
		m_CurrentNpcRandomList[1] = waveDetailData.stage_npc_id2;
		m_CurrentNpcRandomList[2] = waveDetailData.stage_npc_id3;

		// A zero first column means the wave names no NPCs, so any of the four base types may
		// appear.
		if (m_CurrentNpcRandomList [0] == 0) {
			// 全部の中からランダムに取得
			int index = Random.Range(0, NPC_ALL_RANDOM_LIST.Length);
			npcId = NPC_ALL_RANDOM_LIST [index];
		} else {
			// Zero columns are redrawn. Column 0 is nonzero in this branch, so a draw always lands
			// on an id eventually; with ids 7, 0, 9, each of 7 and 9 comes up half the time.
			while (true) {
				// 現在のステージ指定のNPCの中からランダムで発生する
				int index = Random.Range(0, m_CurrentNpcRandomList.Length);
				if (m_CurrentNpcRandomList [index] != 0) {
					npcId = m_CurrentNpcRandomList[index];
					break;
				}
			}
		}

		return npcId;
	}

	/**
	 *  NPCを発生させる
	 */
	private void SetDeployNpc(int npcId)
	{
		// npcId is a StageNpcs key; that row supplies the NPC, vehicle and gimmick ids given to
		// the slot.
		MasterData.StageNpcData npcData = MasterData.StageNpcs.Get (npcId);

		IntVector2 pt = ViewControllerManager.Instance.MapViewController.GetNpcSpawnPoint();
		int index = GetNpcIndexFinishedAllAction();
		if (index == -1) {
			return;
		}

		m_NpcObject[index].Init(npcData.npc_id, npcData.npc_vehicle_id, npcData.npc_gimic_id);
		m_NpcObject[index].SetPoint(pt);
		m_NpcObject[index].StartNpc(0);

		if (npcData.npc_id == NpcData.NPC_ID.ALLY) {
			GameSystem.Instance.GetGameRecordData().AddAllySpawnCount ();
		}

		// 車のクラクションをならす
		if (npcData.npc_vehicle_id == 2) {
			SoundManager.Instance.PlaySE (SOUNDLIST.SE_14_CAR_HORN, 0.5f);
		}
	}

    /**
    * アイテム用アドNPCの追加
    */
    private void AddItemNpc()
    {
        // Only one bonus NPC may be on the field at a time.
        if (m_CurrentDeployBonusCount != 0)
        {
            return;
        }

        //　ステージ２以上が対象
        int totalStageNum = StageManager.Instance.GetCurrentTotalStageNum();
        // The first total stage never gets bonus NPCs.
        if (totalStageNum == 1)
        {
            return;
        }

        bool isDeployTarget = false;
        for (int i = 0; i < m_AdNpcShowList.Length; i++)
        {
            // A bonus may appear only when the stage spawn count equals one of the drawn
            // positions.
            if (m_AdNpcShowList[i] == m_StageDeployCount)
            {
                //　最大出現数チェック
                int maxCount = 3;
                // The per-stage cap is 2 for total stages 2-3 and 3 after that.
                if (totalStageNum <= 1)
                {
                    maxCount = 1;
                }
                else if (totalStageNum <= 3)
                {
                    maxCount = 2;
                }

                if (m_StageAdNpcDeployCount >= maxCount) {
                    break;
                }
                isDeployTarget = true;
                break;
            }
        }

        if (isDeployTarget)
        {
            // A heart is considered only when life is not full. The chance is 15%, or 50% with one
            // life left. Random.Range(0, 100) yields 0-99, so at 15% a roll of 14 passes and 15
            // fails.
            bool isAddHeart = !GameSystem.Instance.IsLifeFull();
            if (isAddHeart)
            {
                // 残機が１のとき 50% サイコロふる
                int leftLife = GameSystem.Instance.GetLeftLife();
                int targetPercent = 15;
                if (leftLife == 1)
                {
                    targetPercent = 50;
                }

                int randomPercent = Random.Range(0, 100);
                if (randomPercent >= targetPercent)
                {
                    isAddHeart = false;
                }
            }

            // Stage 3 never gives hearts, and stage 4 gives none for its third bonus. A stage also
            // gets at most one heart NPC, since only Reset clears m_IsAddHeartNpc.
            if (totalStageNum == 3)
            {
                isAddHeart = false;
            }

            if (totalStageNum == 4 && m_StageAdNpcDeployCount == 2)
            {
                isAddHeart = false;
            }

            if (m_IsAddHeartNpc)
            {
                isAddHeart = false;
            }

            // The counters below rise only after a free slot was found.
            int index = GetNpcIndexFinishedAllAction();
            if (index == -1)
            {
                return;
            }
            IntVector2 pt = ViewControllerManager.Instance.MapViewController.GetNpcSpawnPointByRandom();

            if (!isAddHeart)
            {
                m_NpcObject[index].Init(NpcData.NPC_ID.ADITEM, 0, 0);
                GameSystem.Instance.GetGameRecordData().AddDeployItemNpc();
                
            }
            else
            {
                m_IsAddHeartNpc = true;
                m_NpcObject[index].Init(NpcData.NPC_ID.ADHEART, 0, 0);
                GameSystem.Instance.GetGameRecordData().AddDeployHeartItemNpc();
            }

            m_NpcObject[index].SetPoint(pt);
            m_NpcObject[index].StartNpc(2);

            // Lowered through SubDeployBonusCount, which reopens the one-at-a-time check at the
            // top.
            m_CurrentDeployBonusCount++;
            m_StageAdNpcDeployCount++;
            m_TotalAdNpcDeployCount++;
        }
    }

	/**
	 * アイテムNPC発生リストの作成
	 */
	private void SetAdNpcShowList()
	{
		for (int i = 0; i < m_AdNpcShowList.Length; i++) 
		{
			// -1 never equals a spawn count, so entries left unset by the draws below never
			// trigger.
			m_AdNpcShowList[i] = -1;
		}

		// ステージの進捗に対して数を抑える
		int stageNpcMaxCount = StageManager.Instance.GetMaxNpcCount();
		int totalStageNum = StageManager.Instance.GetCurrentTotalStageNum();
		int first;
		int second = 0;

		// Integer Random.Range excludes its upper bound. Stage 2 with cap 10 draws one position in
		// 3-9; stage 3 with cap 10 draws 1-4 and 5-10. Later stages with cap 12 draw 1-3, 4-7 and
		// 8-12.
		switch (totalStageNum) {
		case 2:
			first = 3;
			second = stageNpcMaxCount;
			m_AdNpcShowList [0] = Random.Range (first, second);
			break;
		case 3:
			first = 1;
			second = stageNpcMaxCount / 2;
			m_AdNpcShowList [0] = Random.Range (first, second);

			m_AdNpcShowList [1] = Random.Range (second, stageNpcMaxCount + 1);
			break;
		default:
			first = 1;
			second = stageNpcMaxCount / 3;
			m_AdNpcShowList [0] = Random.Range (first, second);

			first = second;
			second += stageNpcMaxCount / 3;
			m_AdNpcShowList [1] = Random.Range (first, second);
			m_AdNpcShowList [2] = Random.Range (second, stageNpcMaxCount + 1);
			break;
		}
	}

	/**
	 * NPC発生時にドロップするアイテムの決定
	 */
	public MasterData.ShopData GetDropItemData()
	{
		// アイテムの重みで抽選する
		int adWeight = MasterData.GameDefines.GetByKey ("KEY_ITEM_NPC_DROP_AD_WEIGHT");
		int notAdWeight = MasterData.GameDefines.GetByKey ("KEY_ITEM_NPC_DROP_NOT_AD_WEIGHT");
		int totalWeight = adWeight + notAdWeight;

		// The ad roll is drawn from the master weights; the stage rules below only move the
		// threshold it is compared with.
		int randomWeight = Random.Range (0, totalWeight);
		int totalStageNum = StageManager.Instance.GetCurrentTotalStageNum ();

		//　最大数考慮
		if (totalStageNum == 2) {
			adWeight = totalWeight;
		} else if (totalStageNum == 3) {
			//　アイテム出現なし
			adWeight = 0;
		} else if (totalStageNum == 4 && m_StageAdNpcDeployCount == 1) {
			adWeight = totalWeight;
		} else if (totalStageNum == 4 && m_StageAdNpcDeployCount == 2) {
			adWeight = 0;
		} 
		

		// Weighted pick: with weights 3, 5, 2 (total 10) and roll 6, the running sums are 3 then
		// 8, and 8 > 6 selects the second item.
		if (randomWeight < adWeight) {
			// 広告付き
			var dropItemArray = MasterData.Shops.GetListForNpcWithAd ();
			int allAdItemWeight = 0;
			for (int i = 0; i < dropItemArray.Length; i++) {
				allAdItemWeight += dropItemArray [i].weight;
			}

			int currentAdWeight = 0;
			int adRandom = Random.Range (0, allAdItemWeight);
			for (int i = 0; i < dropItemArray.Length; i++) {
				currentAdWeight += dropItemArray [i].weight;
				if (currentAdWeight > adRandom) {
					return dropItemArray [i];
				}
			}
		} else {
			// 広告なし
			var dropItemArray = MasterData.Shops.GetListForNpcWithoutAd ();
			int allAdItemWeight = 0;
			for (int i = 0; i < dropItemArray.Length; i++) {
				allAdItemWeight += dropItemArray [i].weight;
			}

			int currentAdWeight = 0;
			int adRandom = Random.Range (0, allAdItemWeight);
			for (int i = 0; i < dropItemArray.Length; i++) {
				currentAdWeight += dropItemArray [i].weight;
				if (currentAdWeight > adRandom) {
					return dropItemArray [i];
				}
			}
		}

		// Reached only when the chosen list is empty or its weights sum to zero.
		return null;
	}

	/**
	 * デバッグ関係
	 **/
	public void AddAdNpcForDebug()
	{
		// Places an ADITEM NPC at a random spawn point without changing any counters.
		int index = GetNpcIndexFinishedAllAction();
		if (index == -1) {
			return;
		}

		IntVector2 pt = ViewControllerManager.Instance.MapViewController.GetNpcSpawnPointByRandom();
		m_NpcObject[index].Init(NpcData.NPC_ID.ADITEM, 0, 0);
		m_NpcObject[index].SetPoint(pt);
		m_NpcObject[index].StartNpc(1);
	}

	public void AddDeployCount()
	{
		m_CurrentDeployCount++;
	}

	public void SubDeployCount()
	{
		// Clamped, so extra calls never drive the count below zero.
		m_CurrentDeployCount--;
		if (m_CurrentDeployCount <= 0) {
			m_CurrentDeployCount = 0;
		}
	}

    public void SubDeployBonusCount()
    {
        m_CurrentDeployBonusCount--;
        if (m_CurrentDeployBonusCount <= 0)
        {
            m_CurrentDeployBonusCount = 0;
        }
    }

	public void StopAllNpcAction()
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			m_NpcObject [i].StopAction ();
		}
	}

	/// <summary>
	/// Returns true only for the three bomb types; other ids leave the NPCs untouched.
	/// </summary>
	public bool UseUserGimicBomb ( int gimicId, IntVector2 pt)
	{
		switch (gimicId) {
		case MapData.MP_GIMIC_TYPE.BOMB:
			DeadAllNpcs ();
			return true;
		case MapData.MP_GIMIC_TYPE.BOMB_HORIZONTAL:
			DeadRowNpcs (pt.y);
			return true;
		case MapData.MP_GIMIC_TYPE.BOMB_VERTICAL:
			DeadColumnNpcs (pt.x);
			return true;
        default:
            break;
		}

		return false;
	}

	public void UseChainBomb(IntVector2 pt)
	{
		// Hits the whole row and the whole column through pt.
		DeadRowNpcs (pt.y);
		DeadColumnNpcs (pt.x);
	}

	public bool UseUserIce( int gimicId, IntVector2 pt)
	{
		switch (gimicId) {
        case MapData.MP_GIMIC_TYPE.ICE:
			StopAllNpcs ();
			return true;
		}

		return false;
	}

	private void DeadAllNpcs()
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

			// 突進野郎は省く
			if (m_NpcObject [i].IsAlly ()) {
				continue;
			}

			m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.BOMB);
		}
		
	}

	private void DeadRowNpcs( int y)
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			
			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}
			
			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

            // 突進野郎は省く
            if (m_NpcObject[i].IsAlly())
            {
                continue;
            }

			// An NPC is hit when either the map cell of its current position or its stored point
			// lies on the row.
			if (ViewControllerManager.Instance.MapViewController.GetMapPoint (m_NpcObject [i].GetPosition ()).y == y) {
				m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.BOMB_HORIZONTAL);
			} else if(m_NpcObject [i].GetPoint().y == y) {
				m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.BOMB_HORIZONTAL);
			}
		}
	}

	private void DeadColumnNpcs( int x)
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			
			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

            // ステージ削除中は省く
            if (m_NpcObject[i].IsDead())
            {
                continue;
            }

            // 突進野郎は省く
            if (m_NpcObject[i].IsAlly())
            {
                continue;
            }

			if (ViewControllerManager.Instance.MapViewController.GetMapPoint(m_NpcObject [i].GetPosition()).x == x) {
				m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.BOMB_VERTICAL);
			} else if (m_NpcObject [i].GetPoint().x == x) {
				m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.BOMB_VERTICAL);
			}
		}
	}

	private void DeadCrossNpcs(int x, int y)
	{
		DeadRowNpcs(y);
		DeadColumnNpcs(x);
	}

	public void DeadAreaNpcs(int ptX, int ptY, int size)
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

			// 突進野郎は省く
			if (m_NpcObject [i].IsAlly ()) {
				continue;
			}

			// サイズ別に削除する
			IntVector2 pt1 = ViewControllerManager.Instance.MapViewController.GetMapPoint (m_NpcObject [i].GetPosition ());
			IntVector2 pt2 = m_NpcObject[i].GetPoint();
			// coef = size / 2 in integer math, so size 3 covers a 3x3 square around (ptX, ptY),
			// and so does size 2. Cells outside the map are skipped.
			int coef = size / 2;
			for (int j = -coef; j <= coef; j++) {
				for (int k = -coef; k <= coef; k++) {
					int x = ptX + j;
					int y = ptY + k;
					if (ViewControllerManager.Instance.MapViewController.IsOutOfRangeArray(x, y)) {
						continue;
					}

					// Both the position cell and the stored point are tested, as in the row and
					// column bombs.
					if (pt1.x == x && pt1.y == y) {
						m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.ELECTRO);	
					}

                    if (pt2.x == x && pt2.y == y) {
                        m_NpcObject [i].StartDeadAnimation (NpcObject.NPC_DEAD_REASON.ELECTRO);	
                    }
				}
			}
		}
	}

	public bool IsFinishAllNpc()
	{
		// Needs both field counters at zero and every slot finished.
		if (GetOnFieldNpcCount() > 0) {
			return false;
		}

		for (int i = 0; i < m_NpcObject.Length; i++) {
			if (!m_NpcObject [i].IsFinishedAllAction ()) {
				return false;
			}
		}

		return true;
	}

	private void StopAllNpcs()
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {
			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

			// 突進野郎は動きを止めない
			if (m_NpcObject [i].IsAlly ()) {
				continue;
			}

			m_NpcObject [i].StartIceAnimation ();
		}
	}

	private void StopRowNpcs( int y)
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {

			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

			// 突進野郎は動きを止めない
			if (m_NpcObject [i].IsAlly ()) {
				continue;
			}

			// Same row test as DeadRowNpcs, but starts the ice animation instead of death.
			if (ViewControllerManager.Instance.MapViewController.GetMapPoint (m_NpcObject [i].GetPosition ()).y == y) {
				m_NpcObject [i].StartIceAnimation ();
			} else if(m_NpcObject [i].GetPoint().y == y) {
				m_NpcObject [i].StartIceAnimation ();
			}
		}
	}

	private void StopColumnNpcs( int x)
	{
		for (int i = 0; i < m_NpcObject.Length; i++) {

			// 削除していたり, 最大組み込み中のNPCは省く
			if (m_NpcObject [i].IsFinishedAllAction ()) {
				continue;
			}

			// ステージ削除中は省く
			if (m_NpcObject [i].IsDead ()) {
				continue;
			}

			// 突進野郎は動きを止めない
			if (m_NpcObject [i].IsAlly ()) {
				continue;
			}

			if (ViewControllerManager.Instance.MapViewController.GetMapPoint(m_NpcObject [i].GetPosition()).x == x) {
				m_NpcObject [i].StartIceAnimation ();
			} else if (m_NpcObject [i].GetPoint().x == x) {
				m_NpcObject [i].StartIceAnimation ();
			}
		}
	}

	private void StopCrossNpcs(int x, int y)
	{
		StopRowNpcs(y);
		StopColumnNpcs(x);
	}
}
