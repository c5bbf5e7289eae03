/*
 * Fills and opens a tip dialog showing either a numbered tutorial tip or an NPC description with
 * an optional vehicle. Both fill methods set the text from a formatted resource key and then call
 * Show. Show pushes a back-key handler that acts like the OK button. Hide pops that handler,
 * closes the dialog and runs the callback from SetCallback, so every Show must be matched by one
 * Hide to keep the back-key stack balanced. The callback stays set until it is replaced.
 */
using MasterData;
using System;
using UnityEngine;
using UnityEngine.UI;
public class TipDialogViewController : MonoBehaviour
{
	[SerializeField]
	private DialogComponent m_TipDialog;
	[SerializeField]
	private NpcCharacterAnimation m_TipNpcAnimation;
	[SerializeField]
	private NpcVehicleAnimation m_TipNpcVehicleAnimation;
	[SerializeField]
	private Image m_TipImage;
	[SerializeField]
	private Text m_TipDescription;
	private Action m_CallbackOkButton;
	public bool IsShow()
	{
		return base.gameObject.activeSelf;
	}
	public void ShowTutorial(int tipCount)
	{
		// For example, tipCount 2 gives the key "TUTORIAL_TIP2_MESSAGE".
		string key = string.Format("TUTORIAL_TIP{0}_MESSAGE", tipCount);
		this.m_TipDescription.text = TextResources.GetByKey(key);
		this.m_TipDescription.font = Singleton<ResourceManager>.Instance.GetFont();
		this.m_TipNpcVehicleAnimation.gameObject.SetActive(false);
		// Tip 1 shows the moving NPC and hides the image; any other count shows the image. Only
		// tip 2 sets its sprite, so other counts keep the last sprite assigned.
		this.m_TipNpcAnimation.gameObject.SetActive(tipCount == 1);
		this.m_TipImage.gameObject.SetActive(tipCount != 1);
		if (tipCount == 1)
		{
			this.m_TipNpcAnimation.Init(1, false);
			this.m_TipNpcAnimation.ChangeState(NpcCharacterAnimation.STATE.MOVE_LOOP);
		}
		else if (tipCount == 2)
		{
			this.m_TipImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(101);
		}
		this.Show();
	}
	public void ShowNpc(int npcVehicleId, int npcId)
	{
		this.m_TipImage.gameObject.SetActive(false);
		this.m_TipNpcAnimation.gameObject.SetActive(true);
		// A vehicle id of 0 means no vehicle: its animation is hidden and the text key uses the
		// NPC id. For example, vehicle 3 gives "NPC_VEHICLE_DESCRIPTION_ID_3".
		this.m_TipNpcVehicleAnimation.gameObject.SetActive(npcVehicleId != 0);
		string key = string.Empty;
		if (npcVehicleId != 0)
		{
			key = string.Format("NPC_VEHICLE_DESCRIPTION_ID_{0}", npcVehicleId);
		}
		else
		{
			key = string.Format("NPC_DESCRIPTION_ID_{0}", npcId);
		}
		this.m_TipDescription.text = TextResources.GetByKey(key);
		this.m_TipDescription.font = Singleton<ResourceManager>.Instance.GetFont();
		if (npcVehicleId != 0)
		{
			this.m_TipNpcAnimation.Init(npcId, true);
			// With a vehicle, the character goes to state 14 instead of MOVE_LOOP and the vehicle
			// walks.
			this.m_TipNpcAnimation.ChangeState(14);
			this.m_TipNpcVehicleAnimation.Init(npcVehicleId, true);
			this.m_TipNpcVehicleAnimation.ChangeState(NPC_VEHICLE_STATE.WALK);
		}
		else
		{
			this.m_TipNpcAnimation.Init(npcId, true);
			this.m_TipNpcAnimation.ChangeState(NpcCharacterAnimation.STATE.MOVE_LOOP);
		}
		this.Show();
	}
	public void SetCallback(Action callback)
	{
		this.m_CallbackOkButton = callback;
	}
	public void Show()
	{
		// The back key goes through OnClickOkButton, so both ways of closing pop the handler and
		// run the callback the same way.
		Singleton<GameSystem>.Instance.PushBackKeyCallback(delegate
		{
			this.OnClickOkButton();
		});
		this.m_TipDialog.Show(null);
	}
	public void Hide()
	{
		Singleton<GameSystem>.Instance.PopBackKeyCallback();
		this.m_TipDialog.Hide();
		// A null callback just closes the dialog.
		if (this.m_CallbackOkButton != null)
		{
			this.m_CallbackOkButton();
		}
	}
	public void OnClickOkButton()
	{
		this.Hide();
	}
}
