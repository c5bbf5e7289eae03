/// <summary>
/// BGMの種類（値はSoundManager.m_BGMListの添字）
/// </summary>
public enum BGMLIST
{
	NONE = 0,       // 未再生（0番は空き）
	TOP = 1,
	GAME_1_1 = 2,
	GAME_1_2 = 3,
	GAME_2_1 = 4,
	GAME_2_2 = 5,
	/// <summary>
	/// Adding a track needs a matching element in m_BGMList, or PlayBGM ignores it.
	/// </summary>
	RESULT = 6,
}
