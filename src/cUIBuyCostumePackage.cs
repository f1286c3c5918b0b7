/*
 * Shows a costume package's price in each currency, checks the player's balances and asks
 * cCostumeManager to buy it. SetData stores the package and builds the labels at once, so it must
 * be called before any button is used. Buying first checks that a total remains to pay, then
 * checks every currency, then sends the purchase. On success a notice appears, and confirming it
 * closes this popup and invokes BuyCompleteCallback.
 */
using UnityEngine;

public class cUIBuyCostumePackage : PopupBase
{
    public ResultHandler BuyCompleteCallback;

    public UISprite PackageIcon;
    public UILabel PackageName;
    public UISprite[] PackageCostIcon;
    public UILabel[] PackageCost;
    public UISprite[] DeductCostIcon;
    public UILabel[] DeductCost;
    public UISprite[] TotalBuyCostIcon;
    public UILabel[] TotalBuyCost;

    private DataFormCostumePackage mCostumePackageData;

    public void SetData(DataFormCostumePackage costume_package_data)
    {
        mCostumePackageData = costume_package_data;
        BuildUI();
    }

    private void BuildUI()
    {
        cCostumeManager CostumeManager = cCostumeManager.Instance;

        PackageIcon.spriteName = mCostumePackageData.package_icon;
        PackageName.text = mCostumePackageData.package_name;

        // One icon per slot in PackageCostIcon, so money_type needs at least that many entries,
        // and DeductCostIcon and TotalBuyCostIcon must be as long.
        for (int i = 0; i < PackageCostIcon.Length; i++)
        {
            PackageCostIcon[i].spriteName = GetMoneyUI(mCostumePackageData.money_type[i]);
            DeductCostIcon[i].spriteName = GetMoneyUI(mCostumePackageData.money_type[i]);
            TotalBuyCostIcon[i].spriteName = GetMoneyUI(mCostumePackageData.money_type[i]);
        }

        // Prices use the #,##0 format, so 12345 shows as 12,345. Only cost slots 0 and 1 are
        // filled, so each label array needs at least two entries.
        PackageCost[0].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Original, mCostumePackageData.costume_package_info_no, 0).ToString("#,##0");
        DeductCost[0].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Deduct, mCostumePackageData.costume_package_info_no, 0).ToString("#,##0");
        TotalBuyCost[0].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Total, mCostumePackageData.costume_package_info_no, 0).ToString("#,##0");

        PackageCost[1].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Original, mCostumePackageData.costume_package_info_no, 1).ToString("#,##0");
        DeductCost[1].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Deduct, mCostumePackageData.costume_package_info_no, 1).ToString("#,##0");
        TotalBuyCost[1].text = CostumeManager.GetPackageCost(cCostumeManager.EPackageCost.Total, mCostumePackageData.costume_package_info_no, 1).ToString("#,##0");
    }

    /// <summary>
    /// Maps currency codes 1, 2 and 5 to lobby icon sprites; any other code yields an empty sprite
    /// name.
    /// </summary>
    private string GetMoneyUI(int money_type)
    {
        switch (money_type)
        {
            case 1:
                return "cs_lobby_icon_money";                
            case 2:
                return "cs_lobby_icon_jewel";                
            case 5:
                return "cs_lobby_icon_dragon";                
        }

        return string.Empty;
    }

    private void OnBuyCostumePackage()
    {
        // Only the first currency's total decides whether the package is treated as already
        // bought.
        int buy_cost = cCostumeManager.Instance.GetPackageCost(cCostumeManager.EPackageCost.Total, mCostumePackageData.costume_package_info_no, 0);
        
        if (buy_cost <= 0)
        {
            string title = DataString.Get("UI_TITLE_NOTICE");
            string text = DataString.Get("UI_TEXT_COSTUME_IS_ALREADY_BUY");
            Popup.Show(title, text);
            return;
        }

        if (false == IsPossibleBuyCostume())
        {
            return;
        }

        // Results other than SUCCESS show nothing here.
        cCostumeManager.Instance.QueryBuyCostumePackage(mCostumePackageData.costume_package_info_no, (cCostumeManager.EResult result) =>
        {
            if (cCostumeManager.EResult.SUCCESS == result)
            {
                string title = DataString.Get("UI_TITLE_NOTICE");

                // Pairs the <>NAME<> token with the package name for the message text.
                object[] param = new object[]
                {
                    "<>NAME<>", mCostumePackageData.package_name
                };
                string text = DataString.Get("UI_TEXT_COSTUME_BUY_SET_DESC", param);

                Popup popup = Popup.Show(title, text);
                // The popup closes itself before BuyCompleteCallback runs, and both happen only
                // when the notice is confirmed.
                popup.clickOk = delegate ()
                {
                    ClosePopup();

                    if (BuyCompleteCallback != null)
                    {
                        BuyCompleteCallback();
                    }
                };
            }
        });
    }

    /// <summary>
    /// Compares each currency's total cost with the matching balance and stops at the first
    /// shortfall: gold and star open the charge shop, and dragon orb shows a notice. For example,
    /// 900 gold against a gold total of 1,000 opens the gold charge popup and returns false. Codes
    /// other than 1, 2 and 5 are not checked.
    /// </summary>
    private bool IsPossibleBuyCostume()
    {
        for (int i = 0; i < mCostumePackageData.money_type.Length; i++)
        {
            int buy_cost = cCostumeManager.Instance.GetPackageCost(cCostumeManager.EPackageCost.Total, mCostumePackageData.costume_package_info_no, i);
            switch (mCostumePackageData.money_type[i])
            {
                case 1:
                    int gold = GlobalData.Instance.UserInfo.mGold;
                    if (gold < buy_cost)
                    {
                        LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
                        return false;
                    }
                    break;
                case 2:
                    int star = GlobalData.Instance.UserInfo.mStar;
                    if (star < buy_cost)
                    {
                        LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
                        return false;
                    }
                    break;
                case 5:
                    int dragon_orb = GlobalData.Instance.UserInfo.mDragonOrb;
                    if (dragon_orb < buy_cost)
                    {
                        string title = DataString.Get("UI_TITLE_NOTICE");
                        string text = DataString.Get("UI_LABEL_DRAGONORB_INSUFFICIENT");

                        Popup.Show(title, text);
                        return false;
                    }
                    break;
            }
        }

        return true;
    }
}
