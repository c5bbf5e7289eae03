/*
 * Manages the top screen's bonus boxes: a free-jewel box, a fixed pool of regular box slots, and
 * the sprite sets they read. Init clears every slot, enables the free-jewel box from the second
 * play and queues a daily login bonus from the third. StartSetup places the user's pending bonus
 * records into free slots, and SetupOneBox places one more whenever a box finishes. A record's
 * BoxId is the index of the slot showing it, with -1 meaning unplaced.
 */
using System;
using MasterData;
using UnityEngine;


public class TopBonusBoxViewController : MonoBehaviour
{
	[SerializeField] private Sprite[] m_FreeJewelBonusBoxSprites;
	[SerializeField] private Sprite[] m_LoginBonusBoxSprites;
	[SerializeField] private Sprite[] m_AchieveBonusBoxSprites;
	[SerializeField] private TopFreeJewelBoxObject m_FreeJewelBonusBoxObject;
	[SerializeField] private TopBonusBoxObject[] m_BonusBoxObjects;

	public void Init()
	{
		for (int i = 0; i < m_BonusBoxObjects.Length; i++)
		{
			// Null data leaves the box in NONE; it is then deactivated so IsAvailable reports it
			// free.
			m_BonusBoxObjects[i].Init(0, null, null);
			m_BonusBoxObjects[i].SetActiveBox(false);
		}

		m_FreeJewelBonusBoxObject.SetActiveBox(false);

		int totalPlayCount = Singleton<GameSystem>.Instance.GetUserRecordData().TotalPlayCount;

		// 2回目以降
		if (totalPlayCount >= 2)
		{
			m_FreeJewelBonusBoxObject.Init();
		}

		// 3回目以降
		if (totalPlayCount >= 3)
		{
			SetLoginBonusBox();
		}
	}

	public Sprite GetSpriteFreeJewelBox(int index)
	{
		return m_FreeJewelBonusBoxSprites[index];
	}

	public Sprite GetSpriteLoginBox(int index)
	{
		return m_LoginBonusBoxSprites[index];
	}

	public Sprite GetSpriteAchievementBox(int index)
	{
		return m_AchieveBonusBoxSprites[index];
	}

	public bool IsPlayAnimation()
	{
		if (m_FreeJewelBonusBoxObject.IsAnimation())
		{
			return true;
		}

		for (int i = 0; i < m_BonusBoxObjects.Length; i++)
		{
			if(m_BonusBoxObjects[i].IsAnimation())
			{
				return true;
			}
		}

		return false;
	}

	public void StartSetup()
	{
		var bonusDatas = Singleton<GameSystem>.Instance.GetUserData().BonusDatas;
		if(bonusDatas == null)
		{
			return;
		}

		if(bonusDatas.Count == 0)
		{
			return;
		}

		for (int i = 0; i < bonusDatas.Count; i++)
		{
			// Every BoxId is reset first so all records are reconsidered; records beyond the
			// number of slots keep -1 and wait for SetupOneBox.
			bonusDatas[i].BoxId = -1;
		}

		for (int i = 0; i < bonusDatas.Count; i++)
		{
			if (bonusDatas[i].BoxId != -1)
			{
				continue;
			}

			// Only type ids 1 and 3 are placed; any other type stays unplaced.
			if (bonusDatas[i].TypeId == 1)
			{
				// ログインボーナス
				SetBonusBox(bonusDatas[i], () =>
				{
					// Stores today's midnight as the last login bonus time when the box's callback
					// runs.
					DateTime date = DateTime.Now;
					DateTime newDate = new DateTime(date.Year, date.Month, date.Day);
					Singleton<GameSystem>.Instance.GetUserData().LoginBonusTime = newDate.Ticks;
				});
			}
			else if (bonusDatas[i].TypeId == 3)
			{
				// ゲーム実績
				SetBonusBox(bonusDatas[i], null);
			}
		}
	}

	public void SetupOneBox()
	{
		var bonusDatas = Singleton<GameSystem>.Instance.GetUserData().BonusDatas;
		if (bonusDatas == null)
		{
			return;
		}

		if (bonusDatas.Count == 0)
		{
			return;
		}

		// Places only the first unplaced record of type 1 or 3, then stops.
		for (int i = 0; i < bonusDatas.Count; i++)
		{
			if (bonusDatas[i].BoxId != -1)
			{
				continue;
			}

			if (bonusDatas[i].TypeId == 1)
			{
				// ログインボーナス
				SetBonusBox(bonusDatas[i], null);
				break;
			}
			else if (bonusDatas[i].TypeId == 3)
			{
				// ゲーム実績
				SetBonusBox(bonusDatas[i], null);
				break;
			}
		}
	}

	public void SetLoginBonusBox()
	{
		// LoginBonusTime holds ticks for a midnight, so adding a day gives the next midnight.
		DateTime dateTime = new DateTime(Singleton<GameSystem>.Instance.GetUserData().LoginBonusTime);
		DateTime targetDate = dateTime.AddDays(1);

		// 最後に受け取った日付が今日より前かどうか
		if(targetDate < DateTime.Now)
		{
			UserBonusData userBonusData = new UserBonusData();
			userBonusData.TypeId = 1;
			userBonusData.RewardTypeId = 1;	// ジュエル
			userBonusData.Count = GameDefines.GetByKey("KEY_LOGIN_BONUS_GET_JEWEL");
			Singleton<GameSystem>.Instance.AddBonusData(userBonusData);

			DateTime date = DateTime.Now;
			DateTime newDate = new DateTime(date.Year, date.Month, date.Day);
			// The time is updated at once, so the bonus is queued at most once per day.
			Singleton<GameSystem>.Instance.GetUserData().LoginBonusTime = newDate.Ticks;
		}
	}

	public void SetAchievementBonusBox(string key)
	{
		AchievementData achievementData = MasterData.Achievements.GetDataByAchievementKey(key);
		UserBonusData userBonusData = new UserBonusData();
		userBonusData.TypeId = 3;
		userBonusData.RewardTypeId = achievementData.reward_type;
		userBonusData.Count = achievementData.reward_count;
		userBonusData.AchievementId = achievementData.id;

		// 既に同じIDが登録されてたら追加しない
		for (int i = 0; i < Singleton<GameSystem>.Instance.GetUserData().BonusDatas.Count; i++)
		{
			if( Singleton<GameSystem>.Instance.GetUserData().BonusDatas[i].AchievementId == achievementData.id)
			{
				return;
			}
		}

		Singleton<GameSystem>.Instance.AddBonusData(userBonusData);
	}

	private void SetBonusBox(UserBonusData bonusData, Action callback)
	{
		// The first inactive slot takes the record; if none is free, the record keeps BoxId -1 and
		// nothing is shown.
		for (int i = 0; i < m_BonusBoxObjects.Length; i++)
		{
			if (m_BonusBoxObjects[i].IsAvailable())
			{
				bonusData.BoxId = i;
				m_BonusBoxObjects[i].Init(i, bonusData, callback);
				break;
			}
		}
	}
}
