/*
 * Animates one bonus box on the top screen with a per-frame state machine. Init with bonus data
 * places it at one of five fixed x positions above the screen and starts the fall; with null data
 * the box stays idle. After landing it wobbles until OnClickBox, which credits the jewels, removes
 * the bonus record and saves. The box then opens, lifts a jewel, shows a login or achievement
 * dialog, flies the jewel to the jewel counter and fades out once that dialog is closed. Finally
 * it deactivates itself and asks TopBonusBoxViewController to fill one free slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TopBonusBoxObject : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		FALL_INIT,
		FALL_LOOP,
		AVAILABLE_INIT,
		AVAILABLE_LOOP,
		OPEN_BOX_INIT,
		OPEN_BOX_LOOP,
		GET_JEWEL_INIT,
		GET_JEWEL_LOOP,
		SHOW_POPUP_INIT,
		SHOW_POPUP_LOOP,
		DISAPPEAR_INIT,
		DISAPPEAR_LOOP,
		FINISH,
	}

	[SerializeField] private Image m_ImageBox;
	[SerializeField] private Image m_ImageJewel;

	/// <summary>
	/// Indexed by the slot index, so only indices 0 to 4 are valid.
	/// </summary>
	private float[] POSITION_X = new float[] { 440, -350, 700, 140, -90 };
	private float START_Y = 1000;
	private float END_Y = -410f;
	private Action m_Callback;
	private STATE m_State;
	private float m_Ratio;
	private float m_Direction;
	private Vector3 m_StartPosition;
	private Vector3 m_EndPosition;
	private UserBonusData m_BonusData;
	/// <summary>
	/// A separate instance built from the bonus data; later states read type and count from it
	/// after OnClickBox has removed the original record.
	/// </summary>
	private UserBonusData m_CopyBonusData;
	private int m_Index;
	private float m_Speed = 1f;

	public void Init(int index, UserBonusData bonusData, Action callback)
	{
		m_Index = index;

		m_CopyBonusData = null;
		if (bonusData != null)
		{
			m_CopyBonusData = new UserBonusData(bonusData);
		}

		// The fall ratio grows by deltaTime times this speed, so a fall lasts between about 0.67
		// and 1 second.
		m_Speed = UnityEngine.Random.Range(1f, 1.5f);
		m_Callback = callback;
		m_BonusData = bonusData;
		m_Ratio = 0f;
		SetActiveBox(false);
		m_ImageBox.gameObject.SetActive(true);

		if (m_CopyBonusData != null)
		{
			// ログインボーナス
			if (m_CopyBonusData.TypeId == 1)
			{
				m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteLoginBox(0);
			}
			else
			{
				m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteAchievementBox(0);
			}
		}

		m_ImageJewel.gameObject.SetActive(false);
		// Alpha is restored because DISAPPEAR_LOOP fades it to 0 and the object is reused.
		Color color = m_ImageBox.color;
		color.a = 1f;
		m_ImageBox.color = color;
		if (bonusData != null)
		{
			transform.localPosition = new Vector3(POSITION_X[m_Index], START_Y, 0f);
			ChangeState(STATE.FALL_INIT);
			SetActiveBox(true);
		}
		else
		{
			ChangeState(STATE.NONE);
		}
	}

	/// <summary>
	/// True in every state except idle, wobbling and disappearing, so while any box falls, opens or
	/// flies a jewel, clicks on every box are ignored.
	/// </summary>
	public bool IsAnimation()
	{
		switch (m_State)
		{
			default:
				return true;

			case STATE.NONE:
			case STATE.AVAILABLE_INIT:
			case STATE.AVAILABLE_LOOP:
			case STATE.DISAPPEAR_INIT:
			case STATE.DISAPPEAR_LOOP:
				return false;
		}
	}

	private void Update()
	{
		switch (m_State)
		{
			case STATE.FALL_INIT:
				m_Ratio = 0f;
				m_StartPosition = new Vector3(POSITION_X[m_Index], START_Y, 0f);
				m_EndPosition = new Vector3(POSITION_X[m_Index], END_Y, 0f);
				transform.localPosition = m_StartPosition;
				ChangeState(STATE.FALL_LOOP);
				break;

			case STATE.FALL_LOOP:
				m_Ratio += Time.deltaTime * m_Speed;
				if (m_Ratio >= 1f)
				{
					m_Ratio = 1f;
					ChangeState(STATE.AVAILABLE_INIT);
				}
				transform.localPosition = Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition);
				break;

			case STATE.AVAILABLE_INIT:
				m_Ratio = 0f;
				m_Direction = 1f;
				ChangeState(STATE.AVAILABLE_LOOP);
				break;

			case STATE.AVAILABLE_LOOP:
				// The ratio fills in 0.2 s, then the direction flips, so z swings from 355 to 365
				// and back, about five degrees either side of upright.
				m_Ratio += Time.deltaTime * 5f;
				if (m_Ratio >= 1f)
				{
					m_Direction = m_Direction * -1f;
					m_Ratio = 0f;
				}

				float z = 0f;
				if (m_Direction > 0)
				{
					z = Util.Lerp.Linear(m_Ratio, 355, 365);
				}
				else
				{
					z = Util.Lerp.Linear(1f - m_Ratio, 355, 365);
				}
				m_ImageBox.transform.localRotation = Quaternion.Euler(0f, 0f, z);
				break;

			case STATE.OPEN_BOX_INIT:
				m_Ratio = 0f;
				m_ImageBox.transform.localRotation = Quaternion.identity;
				m_ImageJewel.gameObject.SetActive(true);
				m_ImageJewel.transform.localScale = Vector3.one;
				m_ImageJewel.transform.localPosition = Vector3.zero;
				m_StartPosition = Vector3.zero;
				m_EndPosition = new Vector3(0, 120, 0);

				// At Init the box shows sprite 0 of its set; opening switches it to sprite 1.
				if (m_CopyBonusData.TypeId == 1)
				{
					m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteLoginBox(1);
				}
				else
				{
					m_ImageBox.sprite = Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.GetSpriteAchievementBox(1);
				}

				ChangeState(STATE.OPEN_BOX_LOOP);
				break;

			case STATE.OPEN_BOX_LOOP:
				m_Ratio += Time.deltaTime;
				if (m_Ratio >= 1f)
				{
					m_Ratio = 1f;
					// The state moves on before the dialog opens, so the jewel flight starts next
					// frame whatever the dialog does.
					ChangeState(STATE.GET_JEWEL_INIT);

					if (m_CopyBonusData.TypeId == 1)
					{
						Singleton<DialogManager>.Instance.LoginBonusBoxDialog.Show((bool isShowAd) =>
						{
							if (isShowAd)
							{
								m_ImageJewel.transform.localPosition = Vector3.zero;
								// When the login dialog reports true, the jewel is reset and the
								// flight replays, so the count is added to the counter display and
								// the callback runs again.
								ChangeState(STATE.GET_JEWEL_INIT);
							}
						});
					}
					else
					{
						Singleton<DialogManager>.Instance.AchievementBonusBoxDialog.Show(m_CopyBonusData, null);
					}
				}
				m_ImageJewel.transform.localPosition = Util.Lerp.Linear(m_Ratio, m_StartPosition, m_EndPosition);
				// Spins 20 degrees about y per frame, so the spin speed follows the frame rate.
				m_ImageJewel.transform.Rotate(new Vector3(0, 20, 0));
				break;

			case STATE.GET_JEWEL_INIT:
				m_Ratio = 0f;
				m_ImageJewel.transform.localRotation = Quaternion.identity;
				// World position is used because the target and the per-frame update at the end of
				// the flight are in world space.
				m_StartPosition = m_ImageJewel.transform.position;
				m_EndPosition = Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.GetJewelPosition();
				m_ImageJewel.gameObject.SetActive(true);
				ChangeState(STATE.GET_JEWEL_LOOP);
				break;

			case STATE.GET_JEWEL_LOOP:
				// The flight takes 1/1.5, about 0.67 s; x eases in and y eases out, so the path
				// curves.
				m_Ratio += Time.deltaTime * 1.5f;
				if (m_Ratio >= 1f)
				{
					m_Ratio = 1f;

					Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_5_GET_JEWEL, 0.5f);

					// Only the on-screen counter is updated here; the jewels themselves were added
					// in OnClickBox.
					Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.UpdateAddJewel(m_CopyBonusData.Count);

					Singleton<ViewControllerManager>.Instance.TopJewelVeiwController.StartEffect();

					m_ImageJewel.gameObject.SetActive(false);
					if (m_Callback != null)
					{
						// Second run of the callback; the first is in OnClickBox.
						m_Callback();
					}
					ChangeState(STATE.DISAPPEAR_INIT);
				}

				float x = Util.Lerp.EaseInQuad(m_Ratio, m_StartPosition.x, m_EndPosition.x);
				float y = Util.Lerp.EaseOutQuad(m_Ratio, m_StartPosition.y, m_EndPosition.y);
				m_ImageJewel.transform.position = new Vector3(x, y, 0f);
				break;

			case STATE.SHOW_POPUP_INIT:
				ChangeState(STATE.SHOW_POPUP_LOOP);
				break;

			case STATE.SHOW_POPUP_LOOP:
				break;

			case STATE.DISAPPEAR_INIT:
				// ダイアログが開いていたらInitしない
				if (m_CopyBonusData.TypeId == 1)
				{
					if (Singleton<DialogManager>.Instance.LoginBonusBoxDialog.IsShow())
					{
						// Returning leaves the state unchanged, so the check repeats every frame
						// until the dialog closes.
						return;
					}
				}
				else
				{
					if (Singleton<DialogManager>.Instance.AchievementBonusBoxDialog.IsShow())
					{
						return;
					}
				}
				
				m_Ratio = 0f;
				m_ImageJewel.gameObject.SetActive(false);
				ChangeState(STATE.DISAPPEAR_LOOP);
				break;

			case STATE.DISAPPEAR_LOOP:
				m_Ratio += Time.deltaTime;
				if (m_Ratio >= 1f)
				{
					// Deactivation makes IsAvailable true, freeing this slot for SetupOneBox.
					SetActiveBox(false);
					m_Ratio = 1f;
					ChangeState(STATE.NONE);
					Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.SetupOneBox();
				}
				Color color = m_ImageBox.color;
				color.a = Util.Lerp.Linear(m_Ratio, 1f, 0f);
				m_ImageBox.color = color;
				break;
		}
	}

	/// <summary>
	/// Order matters: taps are ignored while any box animates, the open sound plays on every other
	/// tap, and only a wobbling box proceeds.
	/// </summary>
	public void OnClickBox()
	{
		if (Singleton<ViewControllerManager>.Instance.TopBonusBoxViewController.IsPlayAnimation())
		{
			return;
		}

		Singleton<SoundManager>.Instance.PlaySE(SOUNDLIST.SE_4_PRESENT_BOX_OPEN, 0.5f);

		if (m_State != STATE.AVAILABLE_LOOP)
		{
			return;
		}

		if (m_Callback != null)
		{
			m_Callback();
		}

		if (m_CopyBonusData.TypeId == 1)
		{
			Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-login", 1);
			Singleton<GameSystem>.Instance.GetUserRecordData().AddLoginBonus();
			Singleton<GameCenterManager>.Instance.SendLoginBonusAchievement(Singleton<GameSystem>.Instance.GetUserRecordData().TotalLoginBonusCount);
		}
		else
		{
			Singleton<TapjoyManager>.Instance.Tracking("bonus", "bonus-achievement", 1);
		}
		// The original record is credited and removed, which is why the later states use the copy.
		Singleton<GameSystem>.Instance.AddJewel(m_BonusData.Count);
		Singleton<GameSystem>.Instance.RemoveBonusData(m_BonusData);
		Singleton<GameSystem>.Instance.SaveData();
		ChangeState(STATE.OPEN_BOX_INIT);
	}

	private void ChangeState(STATE state)
	{
		m_State = state;
	}

	/// <summary>
	/// A slot counts as free when its object is inactive.
	/// </summary>
	public bool IsAvailable()
	{
		return !gameObject.activeSelf;
	}

	public void SetActiveBox(bool flag)
	{
		gameObject.SetActive(flag);
	}
}
