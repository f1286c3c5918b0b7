/*
 * List entry showing a package icon; on touch it opens the package popup only if cCostumeManager
 * says the package can still be bought, otherwise it shows the already-bought notice.
 */
using UnityEngine;

public class cUICostumePackageListItem : cUIScrollListBase {

    public UISprite Icon = null;

    DataFormCostumePackage mPackageData = null;

    //----------------------------------------------------------
    // Income Methods

    public void SetData(DataFormCostumePackage data)
    {
        mPackageData = data;
        
        BuildUI();
    }

    void BuildUI()
    {
        Icon.spriteName = mPackageData.package_icon;
    }

    //----------------------------------------------------------
    // UI Event

    void OnCostumePackage()
    {
        bool is_current_possible = cCostumeManager.Instance.IsPossibleBuyPackage(mPackageData.costume_package_info_no);
        if (!is_current_possible)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_COSTUME_IS_ALREADY_BUY"));
            return;
        }

        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_CostumePackage");
        // The popup is added with no parent, unlike the purchase popup opened from
        // cUICostumePackage.
        GameObject popupObject = NGUITools.AddChild(null, popupPrefab);

        cUICostumePackage costume_package_popup = popupObject.GetComponent<cUICostumePackage>();
        costume_package_popup.SetData(mPackageData);
    }
}
