/*
 * Popup for picking one of the player's land slots before occupying. BuildUI fills each slot and
 * registers it as an observer of cNewLandManager, and ClosePopup unregisters all of them, so the
 * two must stay paired. The selection lives in the manager's CurrLandPosition. OnOccupy validates
 * the chosen slot and may ask to confirm a beginner land or to give up a reclaim. StartOccupy then
 * hands over through StartOccupyCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUISelectMyLand : PopupBase
{
	public UILabel TitleLabel;

	public cUISearchNewLandPosition[] MyLandInfo;

	public cUISelectMyLand.StartOccupyDelegate StartOccupyCallback;

	private int m_selectIndex;

	public override void Start()
	{
		base.Start();
		// The screen stays locked, without an image, until a frame drop has been waited out; then
		// CreateFinished runs.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			this.CreateFinished();
		});
	}

	public void BuildUI(bool isOccupy)
	{
		if (isOccupy)
		{
			this.TitleLabel.text = DataString.Get("UI_TEXT_POPUP_PLUNDER_OCCUPY_SELECT_TITLE");
		}
		else
		{
			this.TitleLabel.text = DataString.Get("UI_TEXT_POPUP_PLUNDER_NEWLAND_SELECT_TITLE");
		}
		// Slots below the count for the home land level are open and the rest are locked. For
		// example, a count of 3 with 5 slots registers 0 to 2 and locks 3 and 4.
		int openLandCount = GameData.Instance.mHomeLandInfo.GetLandCount(cNewLandManager.Instance.MyHomeLandInfo.home_land_level);
		for (int i = 0; i < openLandCount; i++)
		{
			this.MyLandInfo[i].SetDataRegister(i);
			cNewLandManager.Instance.AddObserver(this.MyLandInfo[i]);
		}
		for (int j = openLandCount; j < this.MyLandInfo.Length; j++)
		{
			this.MyLandInfo[j].SetDataLock(j);
			cNewLandManager.Instance.AddObserver(this.MyLandInfo[j]);
		}
		// Later passes override earlier ones: owned lands replace the free state, and reclaims,
		// applied last, replace both. land_position is used as an array index, so it must lie
		// within MyLandInfo.
		List<tNewLandInfo> myLandList = cNewLandManager.Instance.GetMyLandList();
		for (int k = 0; k < myLandList.Count; k++)
		{
			this.MyLandInfo[myLandList[k].land_position].SetDataOwn(myLandList[k], myLandList[k].land_position);
		}
		List<tNewLandReclaimLandInfo> reclaimLandList = cNewLandManager.Instance.MyInfo.GetReclaimLandList();
		for (int l = 0; reclaimLandList != null && l < reclaimLandList.Count; l++)
		{
			this.MyLandInfo[reclaimLandList[l].land_position].SetDataReclaim(reclaimLandList[l], reclaimLandList[l].land_position);
		}
		// An existing selection is kept; a default is chosen only when none is set.
		if (cNewLandManager.Instance.CurrLandPosition != -1)
		{
			return;
		}
		int selectPosition = cNewLandManager.Instance.CurrLandPosition;
		// Chooses the last open slot in the free state, or slot 0 if no slot is free. With slots 0
		// to 2 open and only slot 1 free, slot 0 is taken first because nothing is selected, then
		// slot 1 replaces it. With no open slots, the position stays -1.
		for (int m = 0; m < openLandCount; m++)
		{
			if (this.MyLandInfo[m].Register.activeSelf || selectPosition == -1)
			{
				if (selectPosition != -1)
				{
					this.MyLandInfo[selectPosition].Select.SetActive(false);
				}
				this.MyLandInfo[m].Select.SetActive(true);
				selectPosition = m;
			}
		}
		cNewLandManager.Instance.SetCurrentLandPostion(selectPosition);
	}

	private void OnOccupy()
	{
		// Checks in order that a slot is selected, that its land is not waiting for occupation,
		// and that it is not today's hot land. A beginner land then needs a confirmation. Only for
		// other lands, a slot under reclaim is given up first, and occupation starts only if that
		// succeeds.
		this.m_selectIndex = cNewLandManager.Instance.CurrLandPosition;
		if (this.m_selectIndex == -1)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_OCCUPY3"));
			return;
		}
		bool isBeginnerLand = false;
		List<tNewLandInfo> landList = cNewLandManager.Instance.NewLandMyInfo.m_landInfo.GetLandList();
		for (int i = 0; i < landList.Count; i++)
		{
			if (landList[i].land_position == this.m_selectIndex)
			{
				if (landList[i].status == (int)tNewLandInfo.EStatus.StandByOccupation)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_OCCUPY2"));
					return;
				}
				if (landList[i].isBeginnerLandMark)
				{
					isBeginnerLand = true;
				}
				if (cNewLandManager.Instance.HotLandListInfo.IsTodayHotLand(landList[i].land_seq))
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_OCCUPY4"));
					return;
				}
			}
		}
		if (isBeginnerLand)
		{
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BEGINNER_LAND_ASK"), Popup.Type.YESNO);
			popup.clickOk = delegate
			{
				this.StartOccupy();
			};
			popup.clickCancel = delegate
			{
			};
		}
		else
		{
			if (cNewLandManager.Instance.MyInfo.IsContainReclaimLandByLandPosition(this.m_selectIndex))
			{
				Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_RECLAIM_LAND_GIVE_UP_EXECUTE_DESC"), Popup.Type.YESNO);
				popup.clickOk = delegate
				{
					cNewLandManager.Instance.QueryReclaimGiveUp(this.m_selectIndex, delegate(cNewLandManager.EResult result)
					{
						if (result == cNewLandManager.EResult.Success)
						{
							this.StartOccupy();
						}
					});
				};
				popup.clickCancel = delegate
				{
				};
			}
			else
			{
				this.StartOccupy();
			}
		}
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
		for (int i = 0; i < this.MyLandInfo.Length; i++)
		{
			cNewLandManager.Instance.RemoveObserver(this.MyLandInfo[i]);
		}
	}

	private void StartOccupy()
	{
		// Battle type and slot are stored before closing so the callback's occupy flow can read
		// them; closing also unregisters the slot observers.
		cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Occupy);
		cNewLandManager.Instance.SetCurrentLandPostion(this.m_selectIndex);
		this.ClosePopup();
		if (this.StartOccupyCallback != null)
		{
			this.StartOccupyCallback();
		}
	}

	public delegate void StartOccupyDelegate();
}
