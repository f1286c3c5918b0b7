/*
 * Shows a reclaim notice for one land, with the nickname and provocation message from the reclaim
 * info and the player's remaining reclaim count, and offers to reclaim the land or give it up.
 * SetData must be called before anything is shown. The counter refreshes itself whenever the
 * manager reports a reclaim reset.
 */
using System;
using UnityEngine;

public class cUIReclaimMessageInfo : PopupBase
{
	public UILabel NicknameProvocation;

	public UILabel ProvocationMessage;

	public UILabel RemainReclaimCnt;

	private tNewLandReclaimLandInfo mReclaimLandInfo;

	public PopupBase.ResultHandler AfterGiveUpCallback;

	public void SetData(tNewLandReclaimLandInfo reclaim_info)
	{
		this.mReclaimLandInfo = reclaim_info;
		this.BuildUI();
	}

	private void BuildUI()
	{
		// The nickname replaces the "<>WHO<>" token in the localized text.
		this.NicknameProvocation.text = DataString.Get("UI_TEXT_NEWLAND_PROVOCATION_NICKNAME", new object[]
		{
			"<>WHO<>",
			this.mReclaimLandInfo.nick_name
		});
		this.ProvocationMessage.text = this.mReclaimLandInfo.provocation_message;
		// Rendered as remaining/maximum; for example, 2 and 5 give "2/5".
		this.RemainReclaimCnt.text = LocalDefine.GetConcatString(new object[]
		{
			cNewLandManager.Instance.NewLandMyInfo.remain_reclaim_cnt,
			"/",
			cNewLandManager.Instance.NewLandMyInfo.max_reclaim_cnt
		});
	}

	private void FixedUpdate()
	{
		// The counter is rewritten only when CheckResetReclaimInfo returns true.
		if (cNewLandManager.Instance.NewLandMyInfo.CheckResetReclaimInfo())
		{
			this.RemainReclaimCnt.text = LocalDefine.GetConcatString(new object[]
			{
				cNewLandManager.Instance.NewLandMyInfo.remain_reclaim_cnt,
				"/",
				cNewLandManager.Instance.NewLandMyInfo.max_reclaim_cnt
			});
		}
	}

	private void OnReclaimButton()
	{
		// The popup closes in both branches. With no reclaims left, only a notice remains.
		// Otherwise the enemy info query runs, and on Success it opens the occupy-target popup
		// with the reclaim data.
		if (cNewLandManager.Instance.NewLandMyInfo.remain_reclaim_cnt <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_RECLAIM"));
			base.ClosePopup();
		}
		else
		{
			base.ClosePopup();
			cNewLandManager.Instance.QueryReclaimEnemyInfo(this.mReclaimLandInfo.land_seq, delegate(cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Land_Search_By_LocalOccupy_New");
					GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
					cUIOccupyTargetInfo occupyTargetInfo = popupObject.GetComponent<cUIOccupyTargetInfo>();
					occupyTargetInfo.SetReclaimData(this.mReclaimLandInfo);
				}
			});
		}
	}

	private void OnGiveUpButton()
	{
		Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_RECLAIM_GIVEUP_DESC"), Popup.Type.YESNO);
		popup.clickOk = delegate
		{
			// Give-up is sent by land position, then the land list is reloaded. The popup closes
			// and AfterGiveUpCallback runs only when both queries succeed.
			cNewLandManager.Instance.QueryReclaimGiveUp(this.mReclaimLandInfo.land_position, delegate(cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					cNewLandManager.Instance.QueryGetMyLandList(delegate(cNewLandManager.EResult result2)
					{
						if (result2 == cNewLandManager.EResult.Success)
						{
							base.ClosePopup();
							if (this.AfterGiveUpCallback != null)
							{
								this.AfterGiveUpCallback();
							}
						}
					});
				}
			});
		};
	}
}
