/*
 * One list entry for a temporary land or a land waiting for occupation. SetData stores the land
 * and shows the matching marker, and a tap forwards the land to the temporary-land or waiting-land
 * callback according to its status.
 */
using UnityEngine;

public class cUITempOrWaitLand : MonoBehaviour
{
	public delegate void TempOrWaitLandDelegate(tNewLandInfo data);

	public cUITempOrWaitLand.TempOrWaitLandDelegate OnSelectTempLandCallback;

	public cUITempOrWaitLand.TempOrWaitLandDelegate OnSelectWaitLandCallback;

	public UISprite Icon;

	public UILabel WaitLandSec;

	public GameObject WaitLand;

	public GameObject TempLand;

	private tNewLandInfo mData;

	/// <summary>
	/// Time.time after which Update next refreshes the waiting seconds. It starts at 0, so the
	/// first Update refreshes.
	/// </summary>
	private float mNextUpdateTime;

	public void SetData(tNewLandInfo data)
	{
		this.mData = data;
		this.BuildUI();
	}

	private void Update()
	{
		if (this.mNextUpdateTime < Time.time)
		{
			// Throttles the refresh to once every half second.
			this.mNextUpdateTime = Time.time + 0.5f;
			this.UpdateWaitLandSeconds();
		}
	}

	private void BuildUI()
	{
		this.UpdateWaitLandSeconds();
		this.SetStatusUI();
	}

	private void SetStatusUI()
	{
		tNewLandInfo.EStatus status = (tNewLandInfo.EStatus)this.mData.status;
		// Statuses other than TemporaryLand and StandByOccupation leave the markers as they were.
		switch (status)
		{
		case tNewLandInfo.EStatus.TemporaryLand:
			this.TempLand.SetActive(true);
			this.WaitLand.SetActive(false);
			this.WaitLandSec.gameObject.SetActive(false);
			break;
		case tNewLandInfo.EStatus.StandByOccupation:
			this.TempLand.SetActive(false);
			this.WaitLand.SetActive(true);
			this.WaitLandSec.gameObject.SetActive(true);
			break;
		}
	}

	private void UpdateWaitLandSeconds()
	{
	}

	private void OnSelect()
	{
		// Taps before SetData are ignored, and for statuses other than the two handled below no
		// callback fires.
		if (this.mData == null)
		{
			return;
		}
		tNewLandInfo.EStatus status = (tNewLandInfo.EStatus)this.mData.status;
		switch (status)
		{
		case tNewLandInfo.EStatus.TemporaryLand:
			if (this.OnSelectTempLandCallback != null)
			{
				this.OnSelectTempLandCallback(this.mData);
			}
			break;
		case tNewLandInfo.EStatus.StandByOccupation:
			if (this.OnSelectWaitLandCallback != null)
			{
				this.OnSelectWaitLandCallback(this.mData);
			}
			break;
		}
	}
}
