/// <summary>
/// 乗り物のアクション番号（ResourceManager.GetNpcVehicleSpriteのActionId）
/// NpcObjectが直接渡す番号: 2:左へ移動 3:ハシゴ 4:座り込み 5:右へ移動 6:被弾 7:バネ 9:スキル 10:降車 12:氷 13:ハシゴ上で氷
/// </summary>
public static class NPC_VEHICLE_STATE
{
	/// <summary>
	/// Only some action numbers are named here. The others are passed as raw numbers and are listed
	/// above.
	/// </summary>
	public const int WAIT = 1;          // 待機
	public const int WALK = 2;          // 左へ移動
	public const int LADDER = 3;        // ハシゴ（上下移動）
	public const int WALK_RIGHT = 5;    // 右へ移動
	public const int DAMAGE_LOOP = 8;   // 破壊される
	public const int RETIRE_LOOP = 11;  // 退場（消える）
}
