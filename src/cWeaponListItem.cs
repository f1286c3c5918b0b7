/*
 * One row in a raid weapon picker. It shows the weapon's icon, name, owned count and attack
 * multiplier, plus a selected or unselected look. setData binds the row to its list owner and
 * weapon data and starts it unselected. Update redraws every frame, so the count follows the
 * player's inventory. Picking a row forwards to the owner only when the player owns at least one;
 * otherwise a yes/no popup offers to open the weapon-making popup.
 */
using UnityEngine;

public class cWeaponListItem : cUIScrollListBase {

    public UISprite mIcon;
    public UILabel mName;
    public UIGrid mDescGrid;

    public GameObject mInfoAtkObj;
    public GameObject mInfoDefObj;

    public UILabel mInfoAtkTitle;
    public UILabel mInfoDefTitle;

    public UILabel mInfo_Atk;
    public UILabel mInfo_Def;
    public UILabel mCount;

    public GameObject mSelect;

    public GameObject mActiveBG;
    public GameObject mInActiveBG;

    public UILabel mLblSelect;

    private cChooseWeaponList mMain;

    private DataFormRaidWeapon mData;

    private int mWeaponCnt;


    public void setData(cChooseWeaponList main, DataFormRaidWeapon data)
    {
        mMain = main;
        mData = data;
        // A newly bound row always starts unselected.
        SetChoiceCheck(false);

        UpdateUI();
    }

    void Update()
    {
        // Redrawing every frame keeps the owned count in step with inventory changes made while
        // the list is open.
        UpdateUI();
    }

    private void UpdateUI()
    {
        DataFormItem dfItem = GameData.Instance.mItems.Get(mData.item_info_no);
        cItemInfo myItem = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mData.item_info_no);


        mIcon.spriteName = mData.main_icon;
        mName.text = dfItem.name;

        // A weapon the player does not own shows x0 and cannot be selected.
        mWeaponCnt = myItem == null ? 0 : myItem.mCount;

        mCount.text = string.Format("x{0}", mWeaponCnt);

        // The attack row is shown only when the weapon has an attack bonus and hidden otherwise,
        // so a reused row does not keep a previous weapon's values.
        if (mData.atk_up > 0)
        {
            mInfoAtkObj.SetActive(true);
            mInfoAtkTitle.text = LocalDefine.GetTypeStatusTitleByRaidWeapon(true, mData.battle_type);
            // atk_up is a percent bonus shown as a multiplier with one decimal; for example,
            // atk_up 50 shows "x1.5" followed by the multiplier suffix.
            mInfo_Atk.text = string.Format("x{0:f1}{1}", (1f + mData.atk_up / 100f), DataString.Get("UI_TEXT_BAE"));
        }
        else
        {
            mInfoAtkObj.SetActive(false);
        }

        // The grid is repositioned after rows are shown or hidden, so the visible rows close up.
        mDescGrid.Reposition();
    }


    public void SetChoiceCheck(bool tf)
    {
        mSelect.SetActive(tf);
		mActiveBG.SetActive(tf);
		mInActiveBG.SetActive(!tf);
        mLblSelect.gameObject.SetActive(tf);
    }

    void selectHeroItem()
    {
        // With none owned, choosing OK in the popup opens the weapon-making popup instead of
        // selecting the row.
        if (mWeaponCnt <= 0)
        {
            Popup.Show(DataString.Get("UI_LABEL_HAVE_NOT_WEAPON_TITLE"), DataString.Get("UI_LABEL_HAVE_NOT_WEAPON"), Popup.Type.YESNO).clickOk = () =>
            {
                MakeWeaponPopup();
                return;
            };
            return;
        }

        if (mMain != null)
        {
            mMain.selectHeroItem(mData, this);
        }
    }

    private void MakeWeaponPopup()
    {
        GameObject prefab;
        prefab = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
        NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
    }
}
