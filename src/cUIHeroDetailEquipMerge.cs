/*
 * Runs a panel that merges a base equipment item with a second, material item into one new item.
 * setData fills the base side, clears the material and shows the gold cost. insertEquipMaterial
 * then fills the material side and moves the checkmark in the selection list. doMerge checks that
 * a material is chosen and that the user has enough gold before it sends the merge request.
 * ResultMerge applies the server's answer to the local user data, resets the panel, closes the
 * popup and opens the build-up result popup for the new item.
 */
using UnityEngine;

public class cUIHeroDetailEquipMerge : MonoBehaviour
{
    public UIImageButton	mBase;
	public UILabel			mBaseName;
	public UISprite			mBaseGrade;
	public UILabel			mBaseEnchant;
	public GameObject		mBaseRare;
	public UILabel			BaseSpecialType;

    public UIImageButton	mMaterial;
	public UILabel			mMatName;
	public UISprite			mMatGrade;
	public UILabel			mMatEnchant;
	public GameObject		mMatRare;
	public UILabel			MatSpecialType;

	/// <summary>
	/// Index 0 holds the base item icon and index 1 the material icon; Awake blanks both so no
	/// stale sprite shows before setData runs.
	/// </summary>
	public UISprite[]		mViewEquip = new UISprite[2];

	public UILabel			mLblGoldcost;
    public UISprite mMergeGradeStar;

    public UILabel mMergeGradeText;

	private	cEquipInfo		mEquipBase;
	private	cEquipInfo		mEquipMaterial;

	private cEquipChoice_New prev_equip_item = null;

	// 팝업 정보

	private cHeroDetail					mMain;
	private cPopupHeroDetailEquip		mEquipMain;
	private cPopupEquipBuildupPlay.showEquipUpgradeDelegate	mPlayCallback;

    void Awake()
    {
        for (int i = 0; i < mViewEquip.Length; i++)
        {
            mViewEquip[i].spriteName = string.Empty;
        }
    }


	/// <summary>
	/// A null callback keeps the one stored by an earlier call rather than clearing it. The
	/// material is reset to null on every call, so updateCost blanks the material side.
	/// </summary>
	public void setData(cHeroDetail main, cPopupHeroDetailEquip equip_main, cEquipInfo equip_base, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
	{
		if(callback != null){
			mPlayCallback	= callback;
		}
		
		mMain			= main;
		mEquipMain		= equip_main;
		mEquipBase		= equip_base;

		mEquipMaterial	= null;
		
		// 아이콘
		mViewEquip[0].spriteName = mEquipBase.getIcon();
		string uiName = mEquipBase.getUIName();
		mBaseName.text = uiName;
		mBaseGrade.spriteName = mEquipBase.getIconGrade();
        mBaseGrade.MakePixelPerfect();
		mBaseEnchant.text= mEquipBase.getEnchantString();
		mBaseRare.SetActive(true);

		if (BaseSpecialType != null)
		{
			BaseSpecialType.text = mEquipBase.GetSpecialTypeString();
		}

        // Shows the grade the merged item will have, one above the base item's grade: an mGrade of
        // 3 displays "4".
        mMergeGradeText.text = (equip_base.form.mGrade + 1).ToString();
        mMergeGradeStar.spriteName = equip_base.getIconGrade4();
        mMergeGradeStar.MakePixelPerfect();

		// 비용
		updateCost();
	}

	/// <summary>
	/// The cost comes only from the base item, so choosing a material never changes it. The branch
	/// below either fills the material slot or hides its grade, rarity and text.
	/// </summary>
	private void updateCost()
	{
		int mergeCost = mEquipBase.getMergeCost();
		mLblGoldcost.text = Util.getValueWithCommaToString(mergeCost);

		if(mEquipMaterial != null)
		{
			mViewEquip[1].spriteName = mEquipMaterial.getIcon();
			mMatName.text = mEquipMaterial.getUIName();
            mMatGrade.enabled = true;
			mMatGrade.spriteName = mEquipMaterial.getIconGrade();
            mMatGrade.MakePixelPerfect();
			mMatEnchant.text = mEquipMaterial.getEnchantString();
			mMatRare.SetActive(true);

			if (MatSpecialType != null)
				MatSpecialType.text = mEquipMaterial.GetSpecialTypeString();
		}
		else
		{
			mMatName.text = string.Empty;
            mMatGrade.enabled = false;
			mViewEquip[1].spriteName = string.Empty;
			mMatEnchant.text = string.Empty;
			mMatRare.SetActive(false);
		}
	}

	// 합성 아이템 장착
	public void insertEquipMaterial(cEquipInfo equip_mat, cEquipChoice_New equip_item)
	{
		mEquipMaterial = equip_mat;

		if (prev_equip_item != null)
			prev_equip_item.SetCheck(false);
		prev_equip_item = equip_item;
		if(prev_equip_item != null)
			prev_equip_item.SetCheck(true);

		updateCost();
	}


	// 만든 아이템 장착
	private void doEquipItemDetail()
	{

	}

	// 합성 아이템창을 누른 경우
	private void doMatEquipItem()
	{
		doReset();
		updateCost();
	}

	// 재설정
	private void doReset()
	{
		mEquipMaterial = null;
		mViewEquip[1].spriteName = string.Empty;
		mMatName.text = string.Empty;
		mMatGrade.enabled = false;
		mMatEnchant.text = string.Empty;
		mMatRare.SetActive(false);

		if (prev_equip_item != null)
			prev_equip_item.SetCheck(false);
		prev_equip_item = null;
	}


	// <합성진행>을 누른 경우
	private void doMerge()
	{
		// A missing material shows an alert. Gold below the base item's merge cost opens the gold
		// charge shop instead of sending anything.
		if(mEquipMaterial == null)
		{
			Popup.Show( DataString.Get("POPUP_ALERT_EQUIPITEM_NOT_MERGE"), DataString.Get("POPUP_ALERT_EQUIPITEM_MERGE_EQUIPMAT_NULL"), Popup.Type.OK);
			return;
		} 
		else if(mEquipBase != null && (GlobalData.Instance.UserInfo.mGold < mEquipBase.getMergeCost()))
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			return;
		}

		if(mEquipBase != null && mEquipMaterial !=null)
		{
			// 화면 잠금
			ScreenLock.Instance.LockNetwork();

			// OnFinish runs whether or not the request succeeds, so the network lock taken above
			// is always released.
			Protocol.OnFinish = delegate(bool is_success)
			{
				// 화면 잠금 해제
				ScreenLock.Instance.UnLock();
			};
			Protocol.EquipMerge(mEquipBase.mEquipNo, mEquipMaterial.mEquipNo, new tNetworkReceiver(this, ResultMerge, cNetworkManager.ERetryType.ForceRetry));
		}
	}


	/// <summary>
	/// Only status 200 updates state. A global error skips the popup and advances the queue with 0;
	/// other errors wait for the user to press OK first.
	/// </summary>
	private void ResultMerge(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
        int request_status = res.Status;
        switch (request_status)
        {
            case 200:
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback.Invoke(0);
                    return;
                }
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () => { next_step_callback.Invoke(0); };
                return;
        }

        // Cleared before doReset, so doReset does not call SetCheck on the list entry for the
        // consumed material.
        prev_equip_item = null;

        cUIRootPopup.checkAchieveAlert();
        // res :  gold, new equip

        int gold	= (int)res.ResultJson["gold"];

        cUserInfo userinfo  = GlobalData.Instance.UserInfo;
        userinfo.mGold		= gold;
        // Both removals need mEquipBase and mEquipMaterial, so they must run before doReset nulls
        // the material.
        userinfo.RemoveEquip(mEquipBase.mEquipNo);
        userinfo.RemoveEquip(mEquipMaterial.mEquipNo);

        LitJson.JsonData equipData = res.ResultJson;
        // The new item is parsed from the same response object that holds "gold".
        cEquipInfo addEquip = LocalDefine.GetEquipInfoWithJson(equipData);
        addEquip.form.isHave4MonBook = true;
        GlobalData.Instance.UserInfo.AddEquip(addEquip, true);

        doReset();

        if (mMain != null)
        {
            mMain.mHeroDetailEquip.makeList(true);
        }

        // The detail popup is closed first, then the result popup opens with the stored
        // mPlayCallback, and only then is the network queue advanced with 1.
        doBack();
        MergePlay(addEquip);
        next_step_callback.Invoke(1);
	}

	private void MergePlay(cEquipInfo equip_info)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Equiment_Buildup");
		GameObject obj = (GameObject)Object.Instantiate(prefab);
		cPopupEquipBuildupPlay element = obj.GetComponent<cPopupEquipBuildupPlay>();

		element.setData(equip_info, cPopupEquipBuildupPlay.BuildType.MERGE, mPlayCallback);
	}

	
	// 뒤로가기
	private void doBack()
	{
		mEquipMain.ClosePopup();
		
		if(mMain != null)
		{
			mMain.showHeroDetailEquip();
		}
	}


    /// <summary>
    /// Returns the chosen material, or null if none is selected or after a reset or merge.
    /// </summary>
    public cEquipInfo GetMtrl()
    {
        return mEquipMaterial;
    }

}
