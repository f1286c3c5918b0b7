/*
 * Shows a purchase popup for one shop product, either a regular shop entry or a monthly pass, and
 * starts the purchase. One of the two setData overloads records the kind in mDataType, stores the
 * data and callback, and calls BuildUI. setData must therefore run before doBuy or
 * doShowInfoDetail read the stored data. BuildUI, doBuy and doShowInfoDetail all branch on
 * mDataType and read only the field that matches it. doBuy hands the stored data and
 * BuyCompleteCallback to the shared purchaseManager and then closes the popup.
 */
using UnityEngine;

public class cUIPopupShopItem : PopupBase
{
    /// <summary>
    /// Passed on to purchaseManager.setData in doBuy; it may be null, since both setData overloads
    /// default it to null.
    /// </summary>
    public cPurchaseManager.ShopListItemDelegate BuyCompleteCallback;
    
    /// <summary>
    /// Index 0 holds the default thumbnail atlas and index 1 the atlas for icon names containing
    /// "cs2_"; BuildUI indexes both entries without a null check.
    /// </summary>
    public UIAtlas[] mPackageThumnailAtals;
    public UILabel mTitle;
    public UILabel mCost;
    public UISprite mSprThumbnail;
    public GameObject mCancellation;
    public UILabel mDescription;
    public UILabel mProdunctionInfo;

	/// <summary>
	/// Selects which of mShopData or mMonthlyShopData is live; only the setData overloads set it.
	/// </summary>
	private cPurchaseManager.DataType mDataType;
	private string mProductCode;
	private string mProductId;
	
	private MetaData.tShopListData mShopData;
	private MetaData.tMonthlyShopData mMonthlyShopData;
    private MetaData.tLordGrowthPackageData mLordGrowthPackageData;
	
	public void setData(MetaData.tShopListData _data, cPurchaseManager.ShopListItemDelegate _buyCompleteCallback = null) {
		mDataType = cPurchaseManager.DataType.Basic;
		mShopData = _data;
		BuyCompleteCallback = _buyCompleteCallback;
		
		BuildUI();
	}
	
	public void setData(MetaData.tMonthlyShopData _data, cPurchaseManager.ShopListItemDelegate _buyCompleteCallback = null) {
		mDataType = cPurchaseManager.DataType.Monthly;
		mMonthlyShopData = _data;
		BuyCompleteCallback = _buyCompleteCallback;
		BuildUI();
	}
    void BuildUI()
    {
        switch (mDataType)
        {
            case cPurchaseManager.DataType.Basic:
                {
                    mTitle.text = mShopData.name;
                    mCost.text = Util.getValueWithCommaToString(mShopData.sale_cost);
                    // Icon names containing "cs2_" come from the second atlas and all others from
                    // the first; the sprite name is assigned after the atlas is chosen.
                    if (mShopData.icon.Contains("cs2_"))
                    {
                        mSprThumbnail.atlas = mPackageThumnailAtals[1];
                    }
                    else
                    {
                        mSprThumbnail.atlas = mPackageThumnailAtals[0];
                    }
                    mSprThumbnail.spriteName = mShopData.icon;
                    mProdunctionInfo.text = mShopData.description;
					// 한도 패키지의 경우 레벨에 따라 구매할 수 있는 조건이 달라지므로 다른 텍스트 보여주도록
					if(mShopData.shop_item_info_no == 10309){
						int level_limit = cDataUtil.GetConstant("start_package_buy_limit_level");
						mDescription.text = DataString.Get("UI_PACKAGE_CAN_BUY_LEVEL", "<>COUNT<>", level_limit);
					}else if(mShopData.shop_group_no>=101 && mShopData.shop_group_no<=103){
						int lord_level_limit_low = 0;
						int lord_level_limit_high = 0;
						int lord_level = GlobalData.Instance.UserInfo.LordInfo.Level;
						MetaData.tLordGrowthPackageData growthPackage = (MetaData.tLordGrowthPackageData)(object)mShopData;
						switch(mShopData.shop_group_no){
						case 101:
							lord_level_limit_high = cDataUtil.GetConstant("lord_growth_package_buy_limit_level");
							mDescription.text = DataString.Get("UI_PACKAGE_CAN_BUY_LEVEL", "<>COUNT<>", lord_level_limit_high);
							break;
						case 102:
							lord_level_limit_low = cDataUtil.GetConstant("lord_growth_package2_buy_low_limit_level");
							lord_level_limit_high = cDataUtil.GetConstant("lord_growth_package2_buy_high_limit_level");
							mDescription.text = DataString.Get("UI_PACKAGE_CAN_BUY_LEVEL2", "<>LCOUNT<>", lord_level_limit_low, "<>HCOUNT<>", lord_level_limit_high);
							break;
						case 103:
							lord_level_limit_low = cDataUtil.GetConstant("lord_growth_package3_buy_low_limit_level");
							lord_level_limit_high = cDataUtil.GetConstant("lord_growth_package3_buy_high_limit_level");
							mDescription.text = DataString.Get("UI_PACKAGE_CAN_BUY_LEVEL2", "<>LCOUNT<>", lord_level_limit_low, "<>HCOUNT<>", lord_level_limit_high);
							break;
						}
					}else if(mShopData.shop_group_no == 5){
						mDescription.text = DataString.Get("UI_PACKAGE_CAN_BUY_COUNT", "<>COUNT<>", mShopData.buy_count_limit);
					}else{
	                    mDescription.text = string.Empty;
					}
                }
                break;
            case cPurchaseManager.DataType.Monthly:
                {
                    mTitle.text = mMonthlyShopData.name;
                    mCost.text = Util.getValueWithCommaToString(mMonthlyShopData.sale_cost);
                    if (mMonthlyShopData.icon.Contains("cs2_"))
                    {
                        mSprThumbnail.atlas = mPackageThumnailAtals[1];
                    }
                    else
                    {
                        mSprThumbnail.atlas = mPackageThumnailAtals[0];
                    }
                    mSprThumbnail.spriteName = mMonthlyShopData.icon;
					// Appending to a local string leaves mMonthlyShopData.description unchanged,
					// so doShowInfoDetail still shows the plain description.
					string description = mMonthlyShopData.description;
					// 월정액 상품의 경우 현재 가지고 있는 월정액이 수령할 보너스 보다 적을 때 Plus 보너스를 노출시킨다.
					if(GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo && GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day < mMonthlyShopData.renewal_bonus_day)
					{
						description += LocalDefine.GetConcatString ("\n\n<07fa46>",DataString.Get ("UI_TEXT_MONTHLY_PLUSBONUS","<>ITEM<>",LocalDefine.GetConcatString("\n",mMonthlyShopData.renewal_bonus1_cnt)));
					}
					mProdunctionInfo.text = description;
					mDescription.text = DataString.Get ("UI_MONTHLY_DESCRIPTION"); // 일일 지급 안내. 문자열은 고정으로 쓰기로 함
                }
                break;
        }
    }

    public void doBuy()
    {
        switch (mDataType)
        {
            case cPurchaseManager.DataType.Basic:
				// On failure IsPossibleBuyShopItem has already closed this popup and shown a
				// notice, so returning here skips the ClosePopup at the end.
				if(IsPossibleBuyShopItem() == false){
					return;
				}
				// OnBuyShopItemByCash runs only when purchaseManager accepts the data; the popup
				// closes afterwards either way.
				if (GameInfo.Instance.purchaseManager.setData(mShopData, BuyCompleteCallback) == true) 
				{
					// 게임내 상점 골드구매
					GameInfo.Instance.purchaseManager.OnBuyShopItemByCash();
				}
                break;
            case cPurchaseManager.DataType.Monthly:
				if (GameInfo.Instance.purchaseManager.setData(mMonthlyShopData, BuyCompleteCallback) == true) 
				{
					GameInfo.Instance.purchaseManager.OnBuyShopItemByCash();
				}
                break;
            default:
                break;
        }
		ClosePopup();
    }

	private bool IsPossibleBuyShopItem()
	{
		// Only shop groups 10000 to 19999 are checked against netShopManager's step state, and
		// every other item passes. Complete, Impossible and TimeLimit close the popup and show a
		// notice, while any other state allows the purchase.
		if(mShopData.shop_group_no>=10000 && mShopData.shop_group_no<=19999){
			cNetShopListManager.EStepBuyType result = GameInfo.Instance.netShopManager.GetStepBuyType(mShopData.shop_item_info_no);
			switch(result)
			{
			case cNetShopListManager.EStepBuyType.Complete:
			case cNetShopListManager.EStepBuyType.Impossible:
			case cNetShopListManager.EStepBuyType.TimeLimit:
				// 특수상점은 구매가능시간이 이미 지난 경우 구매팝업 닫도록 수정
				ClosePopup();
				Popup.Show(DataString.Get ("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_STEP_SHOP_BUY_TIME_OUT"));
				return false;
			default:
				return true;
			}
		}
		return true;
		
	}

	/// <summary>
	/// Shows the stored name and description; for monthly items this leaves out any plus-bonus text
	/// that BuildUI appended.
	/// </summary>
	public void doShowInfoDetail()
	{
		switch (mDataType)
		{
		case cPurchaseManager.DataType.Basic:
			Popup.Show(mShopData.name, mShopData.description);
			break;
		case cPurchaseManager.DataType.Monthly:
			Popup.Show(mMonthlyShopData.name, mMonthlyShopData.description);
			break;
		default:
			break;
		}
	}

    /// <summary>
    /// Shows or hides the mCancellation object; nothing else in this class touches it.
    /// </summary>
    public void openCancellation()
    {
        mCancellation.SetActive(true);
    }

    public void closeCancellation()
    {
        mCancellation.SetActive(false);
    }
}
