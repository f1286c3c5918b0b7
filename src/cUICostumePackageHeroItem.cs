/*
 * List entry for one costume in the package popup: shows the face of the costume's top-grade hero
 * wearing it and whether the user already owns it, while the popup switches the selection
 * highlight through ActiveSelect. Touching it passes its package item to
 * OnTouchShowCostumeCallback.
 */
using UnityEngine;

public class cUICostumePackageHeroItem : cUIScrollListBase {

    public CostumePackageHeroItemDelegate OnTouchShowCostumeCallback = null;
    public delegate void CostumePackageHeroItemDelegate(DataFormCostumePackageItem costume_package_item_data);

    public UITexture HeroIcon = null;
    public GameObject Have = null;
    public GameObject Select = null;

    DataFormCostumePackageItem mCostumePackageItemData = null;
    public DataFormCostumePackageItem CostumePackageItemData { get { return mCostumePackageItemData; } }

    public void SetData(DataFormCostumePackageItem costume_package_item_data)
    {
        mCostumePackageItemData = costume_package_item_data;

        BuildUI();
    }

    void BuildUI()
    {
        // If the costume or hero lookup fails, the icon and the owned marker keep their previous
        // state.
        DataFormCostume costume_data = GameData.Instance.mCostume.Get(mCostumePackageItemData.costume_info_no);
        if (costume_data == null)
        {
            return;
        }

        DataFormHero hero_data = GameData.Instance.mHeros.GetHeroByBaseHeroTopGrade(costume_data.base_mercenary_info_no);
        if (hero_data == null)
        {
            return;
        }

        HeroIcon.mainTexture = Util.getFaceTex(hero_data, costume_data.costume_info_no);

        bool have = cCostumeManager.Instance.IsHaveCostume(mCostumePackageItemData.costume_info_no);
        Have.SetActive(have);
    }

    public void ActiveSelect(bool is_select)
    {
        Select.SetActive(is_select);
    }

    void OnTouchShowCostume()
    {
        if (OnTouchShowCostumeCallback != null)
        {
            OnTouchShowCostumeCallback(mCostumePackageItemData);
        }
    }
}
