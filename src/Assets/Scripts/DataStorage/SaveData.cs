/*
 * Holds a serializable high score and stage record; the constructor starts the score and stage id
 * at zero.
 */
using System;

// セーブデータ
[Serializable]
public class SaveData
{
    public int Score;          // ゲーム内 ハイスコア
    public int StageId;
	public int StageNum;
                  
    public SaveData()
    {
        Score = 0;          // デフォルトのスコア
        StageId = 0;        // デフォルトのステージのId
		StageId = 0;
    }
}
