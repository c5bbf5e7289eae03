using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クリア時に持ち込む記録データです
/// </summary>
[System.Serializable]
public class GameRecordData {

	/// <summary>
	/// スコア
	/// </summary>
	public int m_Score;

	/// <summary>
	/// ステージID
	/// </summary>
	public int m_StageId;

	/// <summary>
	/// ステージ数
	/// </summary>
	public int m_StageNum;

	/// <summary>
	/// マップID
	/// </summary>
	public int m_MapId;

	/// <summary>
	///  現在の残機
	/// </summary>
	public int m_CurLifeCount;

	/// <summary>
	/// 現在の最大残機
	/// </summary>
	public int m_MaxLifeCount;

	/// <summary>
	/// フリーアイテム数
	/// </summary>
	public int m_FreeItemBoxCount;


	/// <summary>
	/// フリーボックスに入るアイテムのID
	/// </summary>
	public int[] m_FreeItemGimicIds;

	/// <summary>
	/// 自国防衛システム　記録データ
	/// </summary>
	public int[] m_GuardList;

	/// <summary>
	/// クリアステージ数
	/// </summary>
	public int m_ClearStageCount;

	/// <summary>
	/// プレイヤーのNpc撃墜記録
	/// NpcId, Count
	/// </summary>
	public Dictionary<string,int> m_DeadNpcCount;

	/// <summary>
	/// プレイヤーのNpc撃墜記録  撃墜ビート数で分類
	/// BeatId, Count
	/// </summary>
	public Dictionary<string,int> m_DeadNpcCountByBeat;

	/// <summary>
	/// ギミックの使用記録
	/// StageId, GimicId
	/// </summary>
	public Dictionary<string, Dictionary<string,int> > m_UseGimicCount;

	/// <summary>
	/// ギミックの削除記録
	/// GimicId, Count
	/// </summary>
	public Dictionary<string,int> m_DeleteGimicCount;

	/// <summary>
	/// Npcビークルのdestroy記録
	/// NpcVehicleId, Count
	/// </summary>
	public Dictionary<string,int> m_DestroyNpcVehicleCount;

	/// <summary>
	/// ステージのエレプス記録
	/// StageNum
	/// </summary>
	public Dictionary<string,float> m_StageElapseTime;
	/// <summary>
	/// フリーギミックの使用回数
	/// </summary>
	public int m_UseFreeGimicCount;

	/// <summary>
	/// コンボ数
	/// </summary>
	public int m_TotalComboCount;

	/// <summary>
	/// コンティニュー数
	/// </summary>
	public int m_ContinueTotalCount;

	/// <summary>
	/// 広告表示コンティニュー数
	/// </summary>
	public int m_ContinueShowAdCount;

	/// <summary>
	/// 友軍スポーン数
	/// </summary>
	public int m_AllySpawnCount;

	/// <summary>
	/// 新規ベストスコア記録
	/// </summary>
	public bool m_IsNewRecordScore;

	/// <summary>
	/// 新規ベストステージ記録
	/// </summary>
	public bool m_IsNewRecordStage;

	/// <summary>
	/// アイテム召喚されたNPCの総数
	/// </summary>
	public int m_DeployItemNpcCount;

	/// <summary>
	/// ハートアイテム召喚されたNPCの総数
	/// </summary>
	public int m_DeployHeartItemNpcCount;

	/// <summary>
	/// Tapjoy動画表示回数
	/// </summary>
	public int m_RecordingCount;

	/// <summary>
	/// ゲーム ファストフォワード回数
	/// </summary>
	public int m_FastForwardCount;

	/// <summary>
	/// ゲーム ファストフォワード時間
	/// </summary>
	public float m_FastForwardTime;

	/// <summary>
	/// ギミックを一度でも使ったか
	/// </summary>
	public bool m_IsUsedGimic;



	/// <summary>
	/// Every dictionary is created here so the Add, Set and Get methods never meet a null map. Play
	/// starts with 3 of 3 lives, 2 free item boxes, 3 free gimic id slots and 4 guard slots, all
	/// zero; fields not set here keep their default of 0.
	/// </summary>
	public GameRecordData(){
		m_DeadNpcCount = new Dictionary<string, int>();
		m_DeadNpcCountByBeat = new Dictionary<string, int>();
		m_UseGimicCount = new Dictionary<string, Dictionary<string, int>>();
		m_DeleteGimicCount = new Dictionary<string, int>();
		m_DestroyNpcVehicleCount = new Dictionary<string, int>();
		m_StageElapseTime = new Dictionary<string, float>();
		m_UseFreeGimicCount = 0;
		m_TotalComboCount = 0;
		m_ContinueTotalCount = 0;
		m_ContinueShowAdCount = 0;
		m_AllySpawnCount = 0;
		m_IsNewRecordScore = false;
		m_IsNewRecordStage = false;
		m_DeployItemNpcCount = 0;
		m_DeployHeartItemNpcCount = 0;
		m_RecordingCount = 0;
		m_FastForwardCount = 0;
		m_FastForwardTime = 0.0f;
		m_CurLifeCount = 3;
		m_MaxLifeCount = 3;

		m_FreeItemBoxCount = 2;
		m_FreeItemGimicIds = new int[3];
		m_GuardList = new int[4];

		// ギミック未使用
		m_IsUsedGimic = false;
	}

	/// <summary>
	/// No clamping: a negative elapsed time lowers the total.
	/// </summary>
	public void AddFastForwardTime( float elapseTime ){
		m_FastForwardTime += elapseTime;
	}

	public void AddFastForwardCount(){
		m_FastForwardCount++;
	}
	public void AddRecordingCount(){
		m_RecordingCount++;
	}

	/// <summary>
	/// プレイヤーのNpc撃墜記録を追加
	/// </summary>
	/// <param name="npcId">NpcId.</param>
	public void AddDeadNpcCount ( int npcId ){

		// Ids are stored under their decimal text, so 12 becomes the key "12", and every lookup
		// must convert the same way. The first kill inserts 1 and later kills add 1.
		string npcIdString = npcId.ToString ();
		if (m_DeadNpcCount.ContainsKey (npcIdString) == false) {
			m_DeadNpcCount.Add (npcIdString, 1);
		} else {
			m_DeadNpcCount [npcIdString]++;
		}
	}

	/// <summary>
	/// プレイヤーのNpc撃墜記録を追加。撃墜ビート数で分類
	/// </summary>
	/// <param name="beatId">BeatId.</param>
	public void AddDeadNpcCountByBeat( int beatId ){

		string beatIdString = beatId.ToString ();
		if (m_DeadNpcCountByBeat.ContainsKey (beatIdString) == false) {
			m_DeadNpcCountByBeat.Add (beatIdString, 1);
		} else {
			m_DeadNpcCountByBeat [beatIdString]++;
		}

	}

	/// <summary>
	/// ギミック使用回数を追加
	/// </summary>
	/// <param name="stageId">StageId.</param>
	/// <param name="gimicId">GimicId.</param>
	public void AddUseGimicCount ( int stageId, int gimicId ){ 

		string stageIdString = stageId.ToString ();
		string gimicIdString = gimicId.ToString ();

		// The per-stage map is created on the first use in that stage, so a stage key exists only
		// once at least one use has been recorded.
		if ( m_UseGimicCount.ContainsKey ( stageIdString ) == false) {
			m_UseGimicCount.Add( stageIdString, new Dictionary<string,int> () );
		}

		if (m_UseGimicCount [stageIdString].ContainsKey (gimicIdString) == false) {
			m_UseGimicCount [stageIdString].Add (gimicIdString, 1);
		} else {
			m_UseGimicCount [stageIdString] [gimicIdString]++;
		}
	

	}

	/// <summary>
	/// ギミック削除回数を追加
	/// </summary>
	/// <param name="gimicId">GimicId.</param>
	public void AddDeleteGimicCount( int gimicId ){
		string gimicIdString = gimicId.ToString ();

		if (m_DeleteGimicCount.ContainsKey (gimicIdString) == false) {
			m_DeleteGimicCount.Add (gimicIdString, 1);
		} else {
			m_DeleteGimicCount [gimicIdString]++;
		}
	}

	/// <summary>
	/// ビークル破壊回数を足す
	/// </summary>
	/// <param name="npcVehicleId">NpcVehicleId.</param>
	public void AddDestroyNpcVehicleCount( int npcVehicleId ){
		string index = npcVehicleId.ToString ();

		if (m_DestroyNpcVehicleCount.ContainsKey (index) == false) {
			m_DestroyNpcVehicleCount.Add (index, 1);
		} else {
			m_DestroyNpcVehicleCount [index]++;
		}
	}

	/// <summary>
	/// ステージ毎のエレプスタイムをセットします
	/// </summary>
	/// <param name="stageId">StageId.</param>
	/// <param name="elapseTime">Elapse time.</param>
	public void SetStageElapseTime( int stageId, float elapseTime ){ 
		// The last value set for a stage replaces the earlier one rather than adding to it, so
		// GetTotalStageElapseTime sums one value per stage.
		string stageIdString = stageId.ToString ();
		if (m_StageElapseTime.ContainsKey (stageIdString) == false) {
			m_StageElapseTime.Add (stageIdString, elapseTime);
		} else {
			m_StageElapseTime [stageIdString] = elapseTime;
		}
	}

	/// <summary>
	/// フリーギミックの使用回数を足す
	/// </summary>
	public void AddUseFreeGimicCount( ){
		m_UseFreeGimicCount++;
	}

	/// <summary>
	/// トータルのコンボ数を足す
	/// </summary>
	public void AddTotalComboCount(){
		m_TotalComboCount++;
	}

	/// <summary>
	/// トータルのコンティニュー数を足す
	/// </summary>
	public void AddContinueTotalCount(){
		m_ContinueTotalCount++;
	}

	/// <summary>
	/// 動画広告表示時のコンティニュー数を足す
	/// </summary>
	public void AddContinueShowAdCount(){
		m_ContinueShowAdCount++;
	}

	/// <summary>
	/// 友軍スポーン数を足す
	/// </summary>
	public void AddAllySpawnCount(){
		m_AllySpawnCount++;
	}
		
	/// <summary>
	/// Replaces the running count, so earlier AddUseFreeGimicCount calls are discarded.
	/// </summary>
	public void SetUseFreeGimicCount( int count ){
		m_UseFreeGimicCount = count;
	}

	/// <summary>
	/// Replaces the count for this beat instead of adding to it.
	/// </summary>
	public void SetDeadNpcCountByBeat( int beatId, int count){
		string beatIdString = beatId.ToString ();
		if (m_DeadNpcCountByBeat.ContainsKey (beatIdString) == false) {
			m_DeadNpcCountByBeat.Add (beatIdString, count);
		} else {
			m_DeadNpcCountByBeat [beatIdString] = count;
		}
	}

	/// <summary>
	/// Once true, this stays true and a later false is ignored. Only the constructor clears it.
	/// </summary>
	public void SetNewRecordScore( bool isNewRecord ){
		if( m_IsNewRecordScore == true ){
			return;
		}
		m_IsNewRecordScore = isNewRecord;
	}

	/// <summary>
	/// Same latch as SetNewRecordScore: once true, this stays true.
	/// </summary>
	public void SetNewRecordStage( bool isNewRecord ){
		if( m_IsNewRecordStage == true ){
			return;
		}
		m_IsNewRecordStage = isNewRecord;
	}

	/// <summary>
	/// ゲートから召喚されたNPCの追加
	/// </summary>
	public void AddDeployItemNpc(){
		m_DeployItemNpcCount++;
	}

	/// <summary>
	/// ゲートからハートアイテムで召喚されたNPCの追加
	/// </summary>
	public void AddDeployHeartItemNpc(){
		m_DeployHeartItemNpcCount++;
	}


	/// <summary>
	/// An id with no recorded kills returns 0 instead of throwing.
	/// </summary>
	public int GetNpcDeadCount( int npcId ){
		string npcIdString = npcId.ToString ();
		if (m_DeadNpcCount.ContainsKey ( npcIdString ) == false) {
			return 0;
		}
		return m_DeadNpcCount [npcIdString];
	}

	public int GetDeadNpcByBeat( int beatId ){
		string beatIdString = beatId.ToString ();
		if (m_DeadNpcCountByBeat.ContainsKey ( beatIdString ) == false) {
			return 0;
		}
		return m_DeadNpcCountByBeat [beatIdString];
	}

	public int GetDestroyNpcVehicleCount( int npcVehicleId ){
		string index = npcVehicleId.ToString ();
		if (m_DestroyNpcVehicleCount.ContainsKey ( index ) == false) {
			return 0;
		}
		return m_DestroyNpcVehicleCount [index];
	}

	/// <summary>
	/// 使用した全ステージのギミック総数を出す
	/// </summary>
	/// <returns>The use gimic total count.</returns>
	/// <param name="gimicId">Gimic identifier.</param>
	public int GetUseGimicTotalCount( int gimicId ){

		int count = 0;
		string gimicIdString = gimicId.ToString ();

		// Sums this gimic over every stage. Stages that never used it add nothing, and the result
		// is 0 when nothing is recorded.
		foreach (string key in m_UseGimicCount.Keys) {
			if (m_UseGimicCount [key].ContainsKey (gimicIdString) == true) {
				count += m_UseGimicCount [key] [gimicIdString];
			}
		}

		return count;
	}

	/// <summary>
	/// ステージ毎のギミック使用回数を出す
	/// </summary>
	/// <returns>The use gimic count per stage.</returns>
	/// <param name="stageId">Stage identifier.</param>
	/// <param name="gimicId">Gimic identifier.</param>
	public int GetUseGimicCountPerStage( int stageId, int gimicId ){

		string stageIdString = stageId.ToString ();
		string gimicIdString = gimicId.ToString ();

		if (m_UseGimicCount.ContainsKey (stageIdString) == false) {
			return 0;
		}
		
		if (m_UseGimicCount [stageIdString].ContainsKey (gimicIdString) == false) {
			return 0;
		}
	
		return m_UseGimicCount [stageIdString] [gimicIdString];

	}

	/// <summary>
	/// ギミック削除総数
	/// </summary>
	/// <returns>The delete gimic count.</returns>
	/// <param name="gimicId">Gimic identifier.</param>
	public int GetDeleteGimicCount( int gimicId ){
		string gimicIdString = gimicId.ToString ();

		if (m_DeleteGimicCount.ContainsKey (gimicIdString) == false) {
			return 0;
		}
		return m_DeleteGimicCount [gimicIdString];
	}

	/// <summary>
	/// NPC死亡総数を出す
	/// </summary>
	/// <returns>The total dead npc count.</returns>
	public int GetTotalDeadNpcCount(){
		int count = 0;
		// Adds every per-NPC count, so the result is 0 when nothing is recorded.
		foreach (string key in m_DeadNpcCount.Keys) {
			count += m_DeadNpcCount [key];
		}
		return count;
	}

	public int GetUseFreeGimicCount(){
		return m_UseFreeGimicCount;
	}

	public int GetTotalComboCount(){
		return m_TotalComboCount;
	}

	public int GetContinueTotalCount(){
		return m_ContinueTotalCount;
	}
	public int GetContinueShowAdCount(){
		return m_ContinueShowAdCount;
	}

	public int GetAllySpawnCount(){
		return m_AllySpawnCount;
	}

	public bool IsNewRecordScore(){
		return m_IsNewRecordScore;
	}

	public bool IsNewRecordStage(){
		return m_IsNewRecordStage;
	}

	public int GetDeployItemNpc(){
		return m_DeployItemNpcCount;
	}
	public int GetDeployHeartItemNpc(){
		return m_DeployHeartItemNpcCount;
	}

	public int GetRecordingCount(){
		return m_RecordingCount;
	}
	public int GetFastForwardCount(){
		return m_FastForwardCount;
	}
	public float GetFastForwardTime(){
		return m_FastForwardTime;
	}

	/// <summary>
	/// A stage with no recorded time returns 0.
	/// </summary>
	public float GetStageElapseTime( int stageNum ){
		string stageNumString = stageNum.ToString ();
		if (m_StageElapseTime.ContainsKey ( stageNumString ) == false) {
			return 0f;
		}
		return m_StageElapseTime [stageNumString];
	}

	public float GetTotalStageElapseTime(){
		float totalTime = 0f;
		foreach (string key in m_StageElapseTime.Keys) {
			totalTime += m_StageElapseTime [key];
		}
		return totalTime;
	}

	/// <summary>
	/// ギミック使用フラグを立てる
	/// </summary>
	public void SetUsedGimic(){
		m_IsUsedGimic = true;
	}

	/// <summary>
	/// ギミックを使ったか？
	/// </summary>
	/// <returns><c>true</c>, if a gimic was used, <c>false</c> otherwise.</returns>
	public bool IsUsedGimic(){
		return m_IsUsedGimic;
	}

	/// <summary>
	/// クリアステージをリセットして一に。クエストボーナス用
	/// </summary>
	public void ResetClearStageCount(){
		// The count is set to 1, not 0.
		m_ClearStageCount = 1;
	}



}
