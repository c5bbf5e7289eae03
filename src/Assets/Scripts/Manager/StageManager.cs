/*
 * Tracks where play stands in the current stage, which is its stage id, its wave and the order
 * within that wave, and counts NPC kills against a total derived from the stage's wave detail
 * records. Init starts a fresh stage and updates records, achievements and tracking events, while
 * InitLoadStart restores a saved game without those side effects. SetNextOrder advances order and
 * wave, and the wave lookups all key off the current stage and wave numbers. SetMapId must run
 * after Init or InitLoadStart, because it reads the flag and stage counter they set.
 */
using UnityEngine;
using JsonFx;


public class StageManager : Singleton<StageManager>
{

	private int	m_StageNum;
	private int m_CurWaveNum;
	private int m_WaveOrderNum;

	/// <summary>
	/// Not assigned anywhere here; the per-wave limit is computed by GetMaxOrderNum instead.
	/// </summary>
	private int	m_MaxWaveOrderNum;
	
	private bool m_IsOnNextStage = false;

	/// <summary>
	/// Cumulative stage counter. It matches the stage id normally, but keeps growing across stages
	/// in endless mode.
	/// </summary>
	private int m_CurrentTotalStageNum;

	private int m_StageDeadNpcCount = 0;
	private int m_StageTotalNpcCount = 0;

	private float m_StartTime;

	private int m_MapId;

	public StageManager()
	{
		
	}
	
	public void Init(int stageId)
	{
		m_StageNum = stageId;

		m_CurWaveNum = 1;
		m_WaveOrderNum = 0;

		m_StageDeadNpcCount = 0;

		m_IsStartLoadGameData = false;

		// The total is the number of wave detail entries, not the sum of npc_count. See
		// GetStageTotalNpcCount.
		m_StageTotalNpcCount = GetStageTotalNpcCount(m_StageNum);

		//총 사냥 횟수를 기록
		GameSystem.Instance.GetGameRecordData().m_ClearStageCount++;
		
		//튜토리얼 NPC 수 강제 조정 
		if (GameSystem.Instance.IsTutorial)
		{
			m_StageTotalNpcCount = TutorialManager.Instance.NPC_MAX_COUNT;
		}

		if(!GameSystem.Instance.IsEndlessMode) {
			m_CurrentTotalStageNum = stageId;
		}
		else {
			// Endless mode keeps counting from the previous value, so a saved or earlier stage
			// count carries over.
			m_CurrentTotalStageNum++;
		}

		if (!GameSystem.Instance.IsTutorial) 
		{
			// Stage N means N-1 stages were cleared, so the achievement gets the cleared count.
			GameCenterManager.Instance.SendWaveAchievement(m_CurrentTotalStageNum - 1);
			
			bool isNewRecordStage = GameSystem.Instance.GetUserRecordData().SetMaxStage(m_CurrentTotalStageNum);
			if(GameSystem.Instance.GetGameRecordData() != null)
				GameSystem.Instance.GetGameRecordData().SetNewRecordStage(isNewRecordStage);

			if (!GameSystem.Instance.IsContinue) 
			{
				GameSystem.Instance.GetUserRecordData().SetMaxStageWithOutContinue(m_CurrentTotalStageNum);
			}
			
			// Stage 1 has no cleared stage yet, so item usage and stage tracking for "stage 0" are
			// skipped.
			if (m_CurrentTotalStageNum == 1)
			return;
			
			int clearedStageNum = m_CurrentTotalStageNum - 1;
			
			if(GameSystem.Instance.GetGameRecordData() != null) {
				
				//이번 스테이지 아이템 스테이지 , 최대 스테이지와 관계없이 던지기
				MasterData.GimicData[] gimicDatas = MasterData.Gimics.ToArray();
				// Every gimic type is checked, and only those used at least once in the cleared
				// stage produce a tracking event.
				for (int i = 0; i < gimicDatas.Length; ++i)
				{
					int gimicId = gimicDatas[i].id;
					int useGimicCount = GameSystem.Instance.GetGameRecordData().GetUseGimicCountPerStage(clearedStageNum, gimicId);
					if(useGimicCount != 0)
						TapjoyManager.Instance.Tracking("use_item", string.Format("use_item-stage_{0}", clearedStageNum), string.Empty, string.Empty, MasterData.Gimics.Get(gimicId).name, useGimicCount, null, 0, null, 0L);
				}
			}
			
			// 최초 진입할 때만 타파조이 로그를 전송
			int maxStage = GameSystem.Instance.GetUserRecordData().MaxStage;
			if(maxStage < m_CurrentTotalStageNum) {
				
				// 신규 유저인 경우
				if (GameSystem.Instance.GetUserData().IsFirstPlay)
				{
					// 스테이지 시작 이벤트
					if(GameSystem.Instance.GetGameRecordData() != null) {
						
						string segment = string.Format("stage-{0}", clearedStageNum);
						TapjoyManager.Instance.Tracking("stage", segment, GameSystem.Instance.GetGameRecordData().GetContinueTotalCount().ToString());
					}
				}
				else {
					TapjoyManager.Instance.SetUserLevel(clearedStageNum);
				
					if(GameSystem.Instance.GetUserRecordData() != null) {			
						TapjoyManager.Instance.SetUserLevel(GameSystem.Instance.GetUserRecordData().TotalPlayCount + 10000);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Set only by InitLoadStart, so that the next SetMapId uses the map saved in the game record.
	/// SetMapId and Init both clear it.
	/// </summary>
	private bool m_IsStartLoadGameData;
	/// <summary>
	/// Restores position from saved data, with the total stage number supplied instead of derived.
	/// Unlike Init, it touches no records or tracking.
	/// </summary>
	public void InitLoadStart(int stageId, int totalStageNum) 
	{
		m_StageNum = stageId;
		m_CurrentTotalStageNum = totalStageNum;
		m_CurWaveNum = 1;
		m_WaveOrderNum = 0;

		m_StageDeadNpcCount = 0;
		m_StageTotalNpcCount = GetStageTotalNpcCount(m_StageNum);

		m_IsStartLoadGameData = true;
	}

	public void StartElapseTimer()
	{
		// realtimeSinceStartup ignores Time.timeScale, so paused or slowed time still counts
		// toward play time.
		m_StartTime = Time.realtimeSinceStartup;
	}

	public void StopElapseTimer()
	{
		// Assumes StartElapseTimer ran for this stage, otherwise the time is measured from an
		// older start.
		float playTime = Time.realtimeSinceStartup - m_StartTime;
		GameSystem.Instance.GetGameRecordData().SetStageElapseTime(m_StageNum, playTime);
		TapjoyManager.Instance.Tracking("play_time", "play_time-total", null, null, string.Format("stage_{0}", m_StageNum), (int)GameSystem.Instance.GetGameRecordData().GetStageElapseTime(m_StageNum), null, 0, null, 0L);
		TapjoyManager.Instance.Tracking("play_time", string.Format("play_time-stage_{0}", m_StageNum), (long)(int)GameSystem.Instance.GetGameRecordData().GetStageElapseTime(m_StageNum));
	}

	public void AddDeadNpcCount()
	{
		m_StageDeadNpcCount++;
	}

	public int GetLeftNpcCount()
	{
		// For example, 7 detail entries with 5 kills leaves 2. More AddDeadNpcCount calls than
		// entries would make this negative.
		return m_StageTotalNpcCount - m_StageDeadNpcCount;
	}

	public int GetDeadNpcCount()
	{
		return m_StageDeadNpcCount;
	}

	public int GetMaxNpcCount()
	{
		return m_StageTotalNpcCount;
	}

	public void ResetOnNextStage()
	{
		m_IsOnNextStage = false;
	}

	public int GetCurrentTotalStageNum() {
		return m_CurrentTotalStageNum;
	}

	public bool IsOnNextStage()
	{
		return m_IsOnNextStage;
	}

	/// <summary>
	/// The order starts at 0 after Init, so the first call selects order 1. With 3 detail entries
	/// in a wave, order 3 moves to 4, which exceeds 3, so the wave advances and the order restarts
	/// at 1.
	/// </summary>
	public void SetNextOrder()
	{
		// 웨이브 순서를 증가합니다.
		m_WaveOrderNum++; 

		// 만약, 현재 웨이블 순서가 최대 웨이브 순서를 넘어갔다면...
		if (m_WaveOrderNum > GetMaxOrderNum())
		{
			// 다음 웨이브로 넘어갑니다.
			m_CurWaveNum++; 

			// 웨이블 순서는 1부터 시작합니다.
			m_WaveOrderNum = 1;

			// 화면의 웨이브 수치를 올려줍니다.
			ViewControllerManager.Instance.StageWaveViewController.UpdateWave();

			Debug.Log("Start Next Wave");
		}

		Debug.Log("Wave Order Num : " + m_WaveOrderNum);
	}

	/// <summary>
	/// Resets only the wave number and leaves the order as it is. The flag stays set until
	/// ResetOnNextStage clears it.
	/// </summary>
	public void SetNextStage()
	{
		// 웨이브 상태를 초기화 합니다.
		m_CurWaveNum = 1;

		// 다음 스테이지로 넘어간다.
		m_IsOnNextStage = true;
	}

	public int GetCurrentWaveNum()
	{
		return m_CurWaveNum;
	}

	public int GetStageNum()
	{
		return m_StageNum;
	}

	public void SetMapId()
	{
		if ( GameSystem.Instance.IsTutorial )
		{
			m_MapId = MasterData.Stages.Get( m_StageNum ).map_id;
			return;
		}
		
		if (m_IsStartLoadGameData) {
			m_MapId = GameSystem.Instance.GetGameRecordData().m_MapId;
			m_IsStartLoadGameData = false;
		}
		else {
			// Once the cumulative stage reaches the master stage count, maps are picked at random.
			// The int Random.Range excludes its upper bound, so with 10 stages the pick is stage 1
			// through 9.
			if (m_CurrentTotalStageNum >= MasterData.Stages.Count()) 
			{
				// 랜덤으로 맵을 부여합니다.
				int randomStageNum = UnityEngine.Random.Range(1, MasterData.Stages.Count());
				m_MapId = MasterData.Stages.Get(randomStageNum).map_id;
			}
			else 
			{
				// 맵 아이디
				m_MapId = MasterData.Stages.Get(m_StageNum).map_id;
			}
		}
	}

	public int GetStageMapId()
	{
		return m_MapId;
	}

	public int GetStageNpcMaxCount()
	{
		// Returns 0 when the current wave number has no matching wave record.
		var stageWaveData = MasterData.StageWaves.GetsByStageId( m_StageNum ) ;
		
		for (int i = 0;i<stageWaveData.Length;i++)
		{
			if (stageWaveData[i].wave_num == m_CurWaveNum )
			{
				return stageWaveData[i].npc_count;
			}
		}
		
		return 0; 
	}
	
	public MasterData.StageWaveData GetStageWave()
	{
		var stageWaveDatas = MasterData.StageWaves.GetsByStageId( m_StageNum ) ;
		
		for (int i = 0; i < stageWaveDatas.Length; i++)
		{
			if (stageWaveDatas[i].wave_num == m_CurWaveNum)
			{
				return stageWaveDatas[i];
			}
		}
		
		// Callers such as GetStageWaveDetail and GetMaxOrderNum dereference this result directly.
		return null;
	}

	public int GetStageWaveCount()
	{
		var stageWaveDatas = MasterData.StageWaves.GetsByStageId( m_StageNum ) ;
		return stageWaveDatas.Length;
	}

	// 특정 스테이지 웨이브 숫자를 얻습니다 
	public int GetStageWaveCount(int stageNum)
	{
		var stageWaveDatas = MasterData.StageWaves.GetsByStageId( stageNum ) ;
		return stageWaveDatas.Length;
	}

	public MasterData.StageWaveDetailData GetStageWaveDetail()
	{
		var waveDetailContainer = MasterData.StageWaveDetails.GetsByStageWaveId( GetStageWave().id );
		
		for (int i = 0; i < waveDetailContainer.Length; i++)
		{
			// The order is 0 before the first SetNextOrder call, so this finds a match only if a
			// detail entry uses order 0.
			if (waveDetailContainer[i].wave_order == m_WaveOrderNum)
			{
				return waveDetailContainer[i];
			}
		}
		
		return null;
	}
	
	public int GetMaxOrderNum()
	{
		var stageWaveDetailDatas = MasterData.StageWaveDetails.GetsByStageWaveId( GetStageWave().id );
		return stageWaveDetailDatas.Length;
	}

	// 특정 스테이지 NPC 총 수 
	public int GetStageTotalNpcCount(int stageNum)
	{	
		int totalNPC = 0;
		var stageWaveDatas = MasterData.StageWaves.GetsByStageId( stageNum );
		
		for (int i = 0; i < stageWaveDatas.Length; ++i)
		{
			// Each detail entry counts as one NPC. For example, waves with 3 and 4 detail entries
			// give 7.
			var stageWaveDetailDatas = MasterData.StageWaveDetails.GetsByStageWaveId( stageWaveDatas[i].id );
			
			totalNPC += stageWaveDetailDatas.Length;
		}
		return totalNPC;
	}
}
