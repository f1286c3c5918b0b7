/*
 * Shows the detail popup for one of the player's lands and runs the actions offered from it:
 * renaming, upgrading, hiring a mercenary, changing posted heroes, searching, occupying and
 * discarding. SetData must run first, because it stores the land and its slot position, fills
 * DetailInfo and wires the hire-soldier buy delegate. Most actions read the land through
 * DetailInfo.NewLandInfo and query cNewLandManager. On a Success result they refresh DetailInfo or
 * HireSoldierInfo in place; failures leave the popup as it was. The search, occupy and discard
 * outcomes go back to the opener through the three ResultHandler fields, and a check on every
 * physics step closes the popup once the land expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIPopupLandDetailInfo : PopupBase
{
	/// <summary>
	/// Land passed to SetData, null until then. While it is null, CheckExpireLand returns false.
	/// </summary>
	private tNewLandInfo mLand_info;

	public cUILandDetailInfo DetailInfo;

	public cUILandHireSoldierInfo HireSoldierInfo;

	public PopupBase.ResultHandler AfterDiscardCallback;

	public PopupBase.ResultHandler NewLandSearchCallback;

	public PopupBase.ResultHandler OccupyCallback;

	/// <summary>
	/// Slot index given to SetData, handed to cNewLandManager as the current land position when
	/// occupying.
	/// </summary>
	private int mLandPosition;

	public override void Awake()
	{
		base.Awake();
		// The mercenary list panel stays hidden until OnHireSoldierButton fetches the registered
		// list successfully.
		this.HireSoldierInfo.gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		// Polled on every physics step, so an expired land closes the popup without any user
		// action.
		if (this.CheckExpireLand())
		{
			base.ClosePopup();
		}
	}

	public void SetData(tNewLandInfo land_info, int land_position)
	{
		this.mLandPosition = land_position;
		this.DetailInfo.SetData(land_info);
		this.mLand_info = land_info;
		// The buy delegate is wired here, so the hire list shown later reports its purchases to
		// HireSoldierBuyCallback.
		this.SetCallback();
	}

	private void SetCallback()
	{
		this.HireSoldierInfo.OnBuyButtonCallback = new cUILandHireSoldierInfo.BuyHireSoldierDelegate(this.HireSoldierBuyCallback);
	}

	private bool CheckExpireLand()
	{
		return this.mLand_info != null && this.mLand_info.isExpireLand;
	}

	/// <summary>
	/// Confirms a mercenary purchase in a child popup. On OK, the gold cost comes from the hero's
	/// grade. With too little gold the gold shop opens and the ask popup stays. Otherwise the hire
	/// is queried for this land, and on Success the land's mercenary is refreshed, the list is
	/// reloaded, the ask popup closes and the list panel is hidden.
	/// </summary>
	private void HireSoldierBuyCallback(tNewLandRegisteredHireSoldierInfo hire_soldier_info)
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Buy_Mercenary");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIPopupNewLandHireSoldierAsk ui = popupObj.GetComponent<cUIPopupNewLandHireSoldierAsk>();
		ui.SetData(hire_soldier_info);
		ui.clickCancel = delegate
		{
			ui.ClosePopup();
		};
		ui.clickOk = delegate
		{
			int hireSoldierCostByGold = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold(hire_soldier_info.hero.hero_data.grade);
			if (GlobalData.Instance.UserInfo.mGold < hireSoldierCostByGold)
			{
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			}
			else
			{
				cNewLandManager.Instance.QueryHireSoldier(this.DetailInfo.NewLandInfo.land_seq, hire_soldier_info.hire_soldier_seq, false, delegate(cNewLandManager.EResult result)
				{
					if (result == cNewLandManager.EResult.Success)
					{
						this.DetailInfo.SetMercenary(this.DetailInfo.NewLandInfo.land_seq);
						this.HireSoldierInfo.SetData(cNewLandManager.Instance.GetRegisteredHireSoldierList());
						ui.ClosePopup();
						this.HireSoldierInfo.gameObject.SetActive(false);
					}
				});
			}
		};
	}

	private void OnLandNameChangeButton()
	{
		NewLandDefine.LandGrade landGrade = NewLandDefine.GetLandGrade(this.DetailInfo.NewLandInfo.land_type);
		// Event landmarks and lands graded SPECIAL_LANDMARK, LANDMARK or RARE cannot be renamed;
		// only a notice is shown.
		if (this.mLand_info.isEventLandMark || landGrade == NewLandDefine.LandGrade.SPECIAL_LANDMARK || landGrade == NewLandDefine.LandGrade.LANDMARK || landGrade == NewLandDefine.LandGrade.RARE)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_CHANGE_NAME"));
			return;
		}
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Plunder_LandName");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIPopupNewLandNameChange ui = popupObj.GetComponent<cUIPopupNewLandNameChange>();
		ui.SetDataByChangeLandName(this.DetailInfo.NewLandInfo);
		ui.OnNameChangeCallback = delegate(string changed_name)
		{
			// When is_rename is 1, the rename costs a fixed 100 stars and needs a YES/NO
			// confirmation. The star balance is checked before that confirmation is shown. Any
			// other value renames directly with the same query.
			if (this.DetailInfo.NewLandInfo.is_rename == 1)
			{
				int renameCost = 100;
				if (GlobalData.Instance.UserInfo.mStar < renameCost)
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
				}
				else
				{
					Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_RENAME_NEED_COST_DESC", new object[]
					{
						"<>COST<>",
						renameCost
					}), Popup.Type.YESNO);
					popup.clickOk = delegate
					{
						cNewLandManager.Instance.QueryChangeLandName(this.DetailInfo.NewLandInfo.land_seq, changed_name, delegate(cNewLandManager.EResult result)
						{
							if (result == cNewLandManager.EResult.Success)
							{
								ui.ClosePopup();
								// The local land copy and the label change only after the server
								// reports Success, so a failed rename leaves the name popup open
								// and the old name shown.
								this.DetailInfo.NewLandInfo.land_name = changed_name;
								this.DetailInfo.UpdateName(changed_name);
							}
						});
					};
				}
			}
			else
			{
				cNewLandManager.Instance.QueryChangeLandName(this.DetailInfo.NewLandInfo.land_seq, changed_name, delegate(cNewLandManager.EResult result)
				{
					if (result == cNewLandManager.EResult.Success)
					{
						ui.ClosePopup();
						this.DetailInfo.NewLandInfo.land_name = changed_name;
						this.DetailInfo.UpdateName(changed_name);
					}
				});
			}
		};
	}

	private void OnLandUpgradeButton()
	{
		// Event landmarks and beginner landmarks are refused with different notices before any
		// upgrade popup is created.
		if (this.mLand_info.isEventLandMark)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_DURATION_FUNCTION_CNAT_USE"), Popup.Type.OK);
			return;
		}
		if (this.mLand_info.isBeginnerLandMark)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BEGINNER_FUNCTION_CNAT_USE"), Popup.Type.OK);
			return;
		}
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Plunder_BuyStrengthen");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIPopupNewLandUpgrade upgradePopup = popupObj.GetComponent<cUIPopupNewLandUpgrade>();
		upgradePopup.SetData(this.DetailInfo.NewLandInfo.land_seq);
		// After an upgrade, only the buff display of DetailInfo is refreshed.
		upgradePopup.RefreshCallback = delegate
		{
			this.DetailInfo.SetBuffInfo();
		};
	}

	private void OnNewLandSearchButton()
	{
		// Without a registered search callback the button does nothing and the popup stays open.
		if (this.NewLandSearchCallback != null)
		{
			this.NewLandSearchCallback();
			base.ClosePopup();
		}
	}

	private void OnLandOccupyButton()
	{
		// Below the required level the button is silently ignored.
		if (!NewLandDefine.IsOccupyPossibleLevel())
		{
			return;
		}
		if (this.OccupyCallback != null)
		{
			// Battle type and slot are stored on the manager first, so the occupy flow started by
			// OccupyCallback can read them. The popup closes before the callback runs.
			cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Occupy);
			cNewLandManager.Instance.SetCurrentLandPostion(this.mLandPosition);
			base.ClosePopup();
			this.OccupyCallback();
		}
	}

	private void OnDiscardLandButton()
	{
		string message = DataString.Get("UI_TEXT_DISCARD_LAND_ASK");
		// Beginner landmarks swap in a different confirmation text; the rest of the discard flow
		// is the same.
		if (this.mLand_info.isBeginnerLandMark)
		{
			message = DataString.Get("UI_TEXT_BEGINNER_LAND_ASK");
		}
		Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), message, Popup.Type.YESNO);
		popup.clickOk = delegate
		{
			// A land waiting for occupation with seconds left (remain_sec_occupy > 0) cannot be
			// discarded. At 0, the discard goes ahead.
			if (this.DetailInfo.NewLandInfo.status == (int)tNewLandInfo.EStatus.StandByOccupation && this.DetailInfo.NewLandInfo.remain_sec_occupy > 0)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_IMPOSSIBLE_DISCARD_LAND_BY_REMAIN_SECOND_OCCUPY"));
			}
			else
			{
				cNewLandManager.Instance.QueryDiscardLand(this.DetailInfo.NewLandInfo.land_seq, delegate(cNewLandManager.EResult result)
				{
					if (result == cNewLandManager.EResult.Success)
					{
						// On Success, the occupy data stored for this slot is removed before the
						// popup closes and AfterDiscardCallback runs.
						NewLandDefine.RemoveOccupyData(this.DetailInfo.NewLandInfo.land_position);
						base.ClosePopup();
						if (this.AfterDiscardCallback != null)
						{
							this.AfterDiscardCallback();
						}
					}
				});
			}
		};
	}

	/// <summary>
	/// Gates are checked in order: event landmark, beginner landmark, guild membership (mGuildNo
	/// &lt;= 0 counts as none), then a land waiting for occupation. The first gate that fails shows
	/// its notice and stops. Only after all of them pass is the registered mercenary list fetched
	/// and the panel shown.
	/// </summary>
	private void OnHireSoldierButton()
	{
		if (this.mLand_info.isEventLandMark)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_DURATION_FUNCTION_CNAT_USE2"), Popup.Type.OK);
			return;
		}
		if (this.mLand_info.isBeginnerLandMark)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BEGINNER_FUNCTION_CNAT_USE"), Popup.Type.OK);
			return;
		}
		if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
		{
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD"), Popup.Type.YESNO, DataString.Get("POPUP_OK"), DataString.Get("UI_TEXT_GOTO_GUILD"));
			// In this notice the cancel button carries the go-to-guild label, so clickCancel
			// navigates to the guild lobby.
			popup.clickCancel = delegate
			{
				cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Guild_Lobby);
			};
			return;
		}
		if (this.mLand_info.status == (int)tNewLandInfo.EStatus.StandByOccupation)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_RECLAIM_HIRED_SOLDIER"), Popup.Type.OK);
			return;
		}
		cNewLandManager.Instance.QueryGetRegisteredHireSoldierList(delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				this.HireSoldierInfo.gameObject.SetActive(true);
				this.HireSoldierInfo.SetData(cNewLandManager.Instance.GetRegisteredHireSoldierList());
			}
		});
	}

	private void OnChangePostingHeroButton()
	{
		List<tNewLandPostingHeroInfo> myPostingHeroWithLandSeq = cNewLandManager.Instance.GetMyPostingHeroWithLandSeq(this.DetailInfo.NewLandInfo.land_seq);
		int leader_hero_no = -1;
		for (int i = 0; i < myPostingHeroWithLandSeq.Count; i++)
		{
			if (myPostingHeroWithLandSeq[i].is_leader == 1)
			{
				leader_hero_no = myPostingHeroWithLandSeq[i].hero_no;
				break;
			}
		}
		// Opens hero management for this land's slot; closing it reloads the heroes shown for the
		// land's sequence number.
		cUIHeroManagement heroManagement = cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, this.DetailInfo.NewLandInfo.land_position);
		heroManagement.prevCloseCallback = delegate
		{
			this.DetailInfo.SetHeros(this.DetailInfo.NewLandInfo.land_seq);
		};
		// On a party error, the player's land info is fetched again with forced retries under a
		// network screen lock. Whatever the outcome, the lock is lifted and this popup closes.
		heroManagement.PartyErrorCallback = delegate
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();
				base.ClosePopup();
			};
			Protocol.NewLandMyInfo(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultNewLandGetMyLandList), cNetworkManager.ERetryType.ForceRetry));
		};
	}

	/// <summary>
	/// Handles the NewLandMyInfo result. Status 200 rebuilds the manager's land data and passes 1
	/// to the next step. A global error passes 0 at once. Any other error shows a message and
	/// passes 0 only after OK is pressed.
	/// </summary>
	private void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status == 200)
		{
			LitJson.JsonData resultJson = res.ResultJson;
			cNewLandManager.Instance.BuildMyInfo(resultJson);
			next_step_callback(1);
		}
		else if (res.is_global_error)
		{
			next_step_callback(0);
		}
		else
		{
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
			};
		}
	}

	private void OnMaterialTradeButton()
	{
	}

	/// <summary>
	/// Base for sorting tNewLandInfo lists. Compare forwards to the subclass's CompareImpl, and
	/// DefaultCompare orders by land_name with string.CompareTo.
	/// </summary>
	public abstract class CompareBase : IComparer<tNewLandInfo>
	{
		protected abstract int CompareImpl(tNewLandInfo s1, tNewLandInfo s2);

		public int Compare(tNewLandInfo s1, tNewLandInfo s2)
		{
			return this.CompareImpl(s1, s2);
		}

		protected int DefaultCompare(tNewLandInfo s1, tNewLandInfo s2)
		{
			return s1.land_name.CompareTo(s2.land_name);
		}
	}

	/// <summary>
	/// Orders lands by land_type, lowest first.
	/// </summary>
	public class CompareGradeAscending : cUIPopupLandDetailInfo.CompareBase
	{
		protected override int CompareImpl(tNewLandInfo s1, tNewLandInfo s2)
		{
			return s1.land_type.CompareTo(s2.land_type);
		}
	}

	/// <summary>
	/// Orders by land_type, highest first, by swapping the operands instead of negating the result.
	/// For types 1 and 3 it evaluates 3.CompareTo(1), which is positive, so 3 sorts first.
	/// </summary>
	public class CompareGradeDescending : cUIPopupLandDetailInfo.CompareBase
	{
		protected override int CompareImpl(tNewLandInfo s1, tNewLandInfo s2)
		{
			return s2.land_type.CompareTo(s1.land_type);
		}
	}

	public delegate void LandPositionDelegate(int land_position);
}
