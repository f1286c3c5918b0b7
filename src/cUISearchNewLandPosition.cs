/*
 * Drives one land slot in a grid and shows exactly one of four states: locked, free to register,
 * owned, or under reclaim. A Select highlight marks the slot that matches the manager's current
 * position. Each SetData call records the slot index and toggles the state objects. The owned
 * state also fills in the icon and resource output, and the reclaim state counts down every half
 * second until it falls back to the free state. As an observer, the slot reacts only to
 * land-position updates.
 */
using System;
using UnityEngine;

public class cUISearchNewLandPosition : MonoBehaviour, IObserver
{
	public GameObject Select;

	public GameObject Lock;

	public GameObject Register;

	public GameObject Own;

	public GameObject Reclaim;

	public UISprite LandIcon;

	public UILabel ReclaimRemainTime;

	public UILabel LandName;

	public cUILandResource Resource;

	private tNewLandReclaimLandInfo mReclaimLandInfoData;

	private tNewLandInfo currentLandInfo;

	private int mLandPosition;

	private void OnEnable()
	{
		// Starts the half-second countdown refresh, which returns at once while no reclaim info is
		// set.
		base.InvokeRepeating("SetReclaimRemainTime", 0.5f, 0.5f);
	}

	public void SetDataLock(int land_position)
	{
		this.mLandPosition = land_position;
		this.Lock.SetActive(true);
		this.Register.SetActive(false);
		this.Own.SetActive(false);
		this.Reclaim.SetActive(false);
		this.Select.SetActive(false);
		// LandName is optional on the prefab, so every state checks it for null.
		if (this.LandName != null)
		{
			this.LandName.gameObject.SetActive(false);
		}
	}

	public void SetDataRegister(int land_position)
	{
		this.mLandPosition = land_position;
		this.Lock.SetActive(false);
		this.Register.SetActive(true);
		this.Own.SetActive(false);
		this.Reclaim.SetActive(false);
		// The slot is highlighted when it is the manager's current land position.
		bool active = cNewLandManager.Instance.CurrLandPosition == land_position;
		this.Select.SetActive(active);
		if (this.LandName != null)
		{
			this.LandName.gameObject.SetActive(false);
		}
	}

	public void SetDataOwn(tNewLandInfo land_info, int land_position)
	{
		this.mLandPosition = land_position;
		this.Lock.SetActive(false);
		this.Register.SetActive(false);
		this.Own.SetActive(true);
		this.Reclaim.SetActive(false);
		this.BuildUIByOwn(land_info);
		bool active = cNewLandManager.Instance.CurrLandPosition == land_position;
		this.Select.SetActive(active);
		if (this.LandName != null)
		{
			this.LandName.gameObject.SetActive(true);
			this.LandName.text = land_info.land_name;
		}
	}

	public void SetDataReclaim(tNewLandReclaimLandInfo reclaim_info, int land_position)
	{
		this.mReclaimLandInfoData = reclaim_info;
		this.mLandPosition = land_position;
		this.Lock.SetActive(false);
		this.Register.SetActive(false);
		this.Own.SetActive(false);
		this.Reclaim.SetActive(true);
		this.Select.SetActive(false);
		this.SetReclaimRemainTime();
		if (this.LandName != null)
		{
			this.LandName.gameObject.SetActive(true);
			this.LandName.text = reclaim_info.land_name;
		}
	}

	private void BuildUIByOwn(tNewLandInfo land_info)
	{
		this.currentLandInfo = land_info;
		cNewLandManager.Instance.SetLandImageSprite(this.LandIcon, land_info.land_icon);
		// The icon is always set. Resource is optional, and lands whose type is none hide it
		// instead of showing per-minute output.
		if (this.Resource == null)
		{
			return;
		}
		if (land_info.GetLandType() == NewLandDefine.LandResourceType.none)
		{
			this.Resource.gameObject.SetActive(false);
		}
		else
		{
			this.Resource.gameObject.SetActive(true);
			this.Resource.SetData(land_info.GetResourceData(), cUILandResource.EType.PerMin);
		}
	}

	private void SetReclaimRemainTime()
	{
		if (this.mReclaimLandInfoData == null)
		{
			return;
		}
		this.ReclaimRemainTime.text = Util.GetRemainTimeByColon(this.mReclaimLandInfoData.reclaim_remain_sec);
		// When the countdown reaches 0, the slot reverts to the free state and the reclaim data is
		// cleared, so later ticks return early.
		if (this.mReclaimLandInfoData.reclaim_remain_sec <= 0)
		{
			this.SetDataRegister(this.mLandPosition);
			this.mReclaimLandInfoData = null;
		}
	}

	private void OnSelect()
	{
		// Locked slots ignore taps.
		if (this.Lock.gameObject.activeSelf)
		{
			return;
		}
		// A land whose status is 10 cannot be picked; it shows a notice instead.
		if (this.currentLandInfo != null && this.currentLandInfo.status == 10)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_REGISTER"));
			return;
		}
		cNewLandManager.Instance.SetCurrentLandPostion(this.mLandPosition);
	}

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cNewLandLandPositionParam)
		{
			this.UpdateSelectUI(param as cNewLandLandPositionParam);
		}
	}

	private void UpdateSelectUI(cNewLandLandPositionParam param)
	{
		// Highlights this slot only when its position equals the broadcast position.
		this.Select.SetActive(param.LandPosition == this.mLandPosition);
	}
}
