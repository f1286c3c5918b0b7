/*
 * Fills an equipment icon button from a form: type icon, item icon, grade stars, a dimming overlay
 * for unowned items, special type text and a "new" badge. Tapping opens the info popup, clears the
 * new mark and re-checks the badge.
 */
using UnityEngine;

public class cUIMonBookEquipItemButton : MonoBehaviour
{
    public UISprite mEquip;
    public UISprite mStar;
    public GameObject mAlpha;

    public UISprite mSprNew;

    public UISprite mTypeIcon;

    public UILabel SpecialType;

    DataFormEquip mFormEquip;

    public void setData(DataFormEquip form)
    {
        mFormEquip = form;
        // Armor and accessory share the shield icon. Any other type leaves the previous sprite in
        // place, which matters when a button is reused.
        if (form.mType == (int)cEquipInfo.EType.Weapon)
        {
            mTypeIcon.spriteName = "vocabu_char_sword";
        }
        else if (form.mType == (int)cEquipInfo.EType.Armor)
        {
            mTypeIcon.spriteName = "vocabu_char_shield";
        }
        else if (form.mType == (int)cEquipInfo.EType.Accessory)
        {
            mTypeIcon.spriteName = "vocabu_char_shield";
        }

        mEquip.spriteName = form.mIcon.ToString();
        // Built by joining the prefix with mGrade, then resized to the sprite's native size.
        mStar.spriteName = LocalDefine.GetConcatString("cs_vocabu_star_", form.mGrade);
        mStar.MakePixelPerfect();

        // The overlay shows only for items not owned.
        mAlpha.SetActive( form.isHave4MonBook == false );

        if (SpecialType != null)
        {
            SpecialType.text = LocalDefine.GetEquipSpecialTypeString(form.mSpecial);
        }

        UpdateNewIcon();
    }

    void doSelectItem()
    {
        var prefab = LocalDefine.GetPopupPrefab("Popup_MonBookEquipItemInfo");
        var popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        var popup = popupObj.GetComponent<cUIMonBookEquipItemPopup>();
        popup.setData(mFormEquip);

        // The mark is released under key {2, equip no}, and the badge is re-evaluated at once so
        // it updates without a refresh of the list.
        cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Monbook, new int[] { 2, mFormEquip.mEquipInfoNo });
        UpdateNewIcon();
    }

    void UpdateNewIcon()
    {
        // The badge state is looked up under key {2, 1, equip no}.
        mSprNew.gameObject.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Monbook, new int[3] { 2, 1, mFormEquip.mEquipInfoNo }));
    }

}
