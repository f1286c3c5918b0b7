/*
 * Pre-battle popup for guild raid and guild war that hosts the command-set UI and starts the
 * battle. cCommandSelect adds set numbers to MustSaveNo when a set is changed. doBattleStart
 * checks AP, then saves pending sets one per request: each success removes that set and calls
 * doBattleStart again, until the list is empty and BattleStartCallback runs. MakeEffect and
 * DestroyEffect also serve cCommandSelect for click effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cCommandWeaponChoice : cCommandChoiceBase
{
	public delegate void delegateBattleStartButton();

	public Camera mEffectCamera;

	public cUICommandSet mCommandUI;

	public cCommandSelect mCommandSelect;

	public cChooseWeaponList mWeaponList;

	public UILabel mLblStartButton;

	private cCommandWeaponChoice.delegateBattleStartButton mCallback;

	private cUserInfo mUserInfo;

	private int temp_setno;

	private List<int> mMustSaveNo;

	public cBattleControllerLoader.VoidDelegate BattleStartCallback;

	public List<int> MustSaveNo
	{
		get
		{
			return this.mMustSaveNo;
		}
		set
		{
			this.mMustSaveNo = value;
		}
	}

	/// <summary>
	/// The dark background is turned off here and added by ieAnimationPlay only after the opening
	/// clip has played.
	/// </summary>
	public override void Awake()
	{
		this.mbUseDarkBG = false;
		base.Awake();
	}

	/// <summary>
	/// Null list counts as not containing the number.
	/// </summary>
	public bool IsContainMustSaveNo(int _no)
	{
		if (this.mMustSaveNo == null)
		{
			return false;
		}
		for (int i = 0; i < this.mMustSaveNo.Count; i++)
		{
			if (this.mMustSaveNo.Contains(_no))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Start-button text is set only for guild raid and guild war; other core types keep the
	/// label's current text.
	/// </summary>
	public void setData()
	{
		switch (GlobalData.Instance.CoreType)
		{
		case ECoreType.GuildRaid:
			this.mLblStartButton.text = DataString.Get("UI_LABEL_BUTTON_GO_GUILD_RAID");
			break;
		case ECoreType.GuildWar:
			this.mLblStartButton.text = DataString.Get("UI_LABEL_BUTTON_GO_GUILD_WAR");
			break;
		}
		this.mCommandUI.gameObject.SetActive(true);
		this.mCommandUI.setData(this);
		this.mUserInfo = GlobalData.Instance.UserInfo;
		base.StartCoroutine(this.ieAnimationPlay());
	}

	private IEnumerator ieAnimationPlay()
	{
		base.GetComponent<Animation>().Play("command_popup_1");
		yield return new WaitForSeconds(base.GetComponent<Animation>().GetClip("command_popup_1").length);
		this.MakeDarkBG(0.8f);
		yield break;
	}

	private void doBattleStart()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP, false);
			return;
		}
		if (this.mMustSaveNo == null || this.mMustSaveNo.Count == 0)
		{
			if (this.BattleStartCallback != null)
			{
				this.BattleStartCallback();
			}
		}
		else
		{
			this.doSaveSet(this.mMustSaveNo[0]);
		}
	}

	/// <summary>
	/// temp_setno carries the set number to ResultSaveSet, since the result handler receives no
	/// argument for it.
	/// </summary>
	private void doSaveSet(int set_no)
	{
		this.temp_setno = set_no;
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				this.doBattleStart();
			}
		};
		Protocol.SetCommandList(set_no, this.mUserInfo.mCommandSkill[set_no], new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultSaveSet), cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultSaveSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), global::Popup.Type.OK).clickOk = delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		// Removing the saved set shrinks the list, so the next doBattleStart saves the following
		// set or starts the battle.
		this.mMustSaveNo.Remove(this.temp_setno);
		next_step_callback(1);
	}

	/// <summary>
	/// The effect takes the layer of _layerObj so the camera that draws that layer renders it, and
	/// sits at the given local offset under _ParentObj.
	/// </summary>
	public GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		GameObject effect = cEffectManager.GetEffect(Eff_Name);
		GameObject effect_obj = UnityEngine.Object.Instantiate(effect) as GameObject;
		effect_obj.SetActive(true);
		NGUITools.SetLayer(effect_obj, _layerObj.layer);
		effect_obj.transform.parent = _ParentObj.transform;
		effect_obj.transform.localPosition = new Vector3(_x, _y, _z);
		return effect_obj;
	}

	public IEnumerator DestroyEffect(GameObject obj, float _time)
	{
		yield return new WaitForSeconds(_time);
		UnityEngine.Object.Destroy(obj);
		yield break;
	}

	private void doClose()
	{
		this.ClosePopup();
	}
}
