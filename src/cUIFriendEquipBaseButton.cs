/*
 * Shows one equipped slot of a hero: weapon, armor or accessory. The slot is chosen by the name of
 * the sprite's GameObject, not by a field. setData stores the hero and redraws. When that slot is
 * empty, or the name matches none of the three, the icon, grade and enchant text are cleared and
 * hidden. The DoShow handlers open the common equipment info popup for their slot only when
 * something is equipped there.
 */
using UnityEngine;

public class cUIFriendEquipBaseButton : MonoBehaviour
{
    public UISprite mSprite;
    public UISprite mGrade;
    public UIImageButton mIcon;
    public UILabel mEnchant;

    cHeroInfo mHeroInfo;

    public void setData(cHeroInfo hero_base)
    {		
        mHeroInfo = hero_base;

        UpdateUI();
    }
    
    void UpdateUI()
    {		
        // All three parts are switched on first, so a button hidden by an earlier empty slot shows
        // again once the slot is filled.
        mSprite.gameObject.SetActive(true);
        mGrade.gameObject.SetActive(true);
        mEnchant.gameObject.SetActive(true);

        // The name must be exactly "Weapon", "Armor" or "Accessory". Any other name falls through
        // to the hidden state even when the hero has equipment.
        if (mSprite.name == "Weapon" && mHeroInfo.getWeapon() != null)
        {
            mSprite.spriteName = mHeroInfo.getWeaponIcon();
            mGrade.spriteName = mHeroInfo.getWeapon().getIconGrade5();
            mGrade.MakePixelPerfect();
            mEnchant.text = mHeroInfo.getWeapon().getEnchantString();
        }
        else if (mSprite.name == "Armor" && mHeroInfo.getArmor() != null)
        {
            mSprite.spriteName = mHeroInfo.getArmorIcon();
            mGrade.spriteName = mHeroInfo.getArmor().getIconGrade5();
            mGrade.MakePixelPerfect();
            mEnchant.text = mHeroInfo.getArmor().getEnchantString();
        }
        else if (mSprite.name == "Accessory" && mHeroInfo.GetAccessory() != null)
        {
            mSprite.spriteName = mHeroInfo.GetAccessoryIcon();
            mGrade.spriteName = mHeroInfo.GetAccessory().getIconGrade5();
            mGrade.MakePixelPerfect();
            mEnchant.text = mHeroInfo.GetAccessory().getEnchantString();
        }
        else
        {
            mSprite.spriteName = string.Empty;
            mGrade.spriteName = string.Empty;
            mEnchant.text = string.Empty;
			
            mSprite.gameObject.SetActive(false);
            mGrade.gameObject.SetActive(false);
            mEnchant.gameObject.SetActive(false);
        }
    }

    void DoShowWeaponEquip()
    {			
        // When nothing is in the slot, no popup is made. The accessory and armor handlers follow
        // the same rule.
        if (mHeroInfo.getWeapon() == null)
            return;

        ShowPopupCommonEquipInfo(mHeroInfo.getWeapon());
    }

    void DoShowArmorEquip()
    {
        if (mHeroInfo.getArmor() == null)
            return;

        ShowPopupCommonEquipInfo(mHeroInfo.getArmor());
    }

    void DoShowAccessoryEquip()
    {
        if (mHeroInfo.GetAccessory() == null)
            return;

        ShowPopupCommonEquipInfo(mHeroInfo.GetAccessory());
    }

    void ShowPopupCommonEquipInfo(cEquipInfo equip_info)
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
        GameObject gameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cUICommonEquipItemInfo popup = gameObj.GetComponent<cUICommonEquipItemInfo>();
        // This popup is filled through SetDataBySlot with the equipment taken from the hero's
        // slot.
        popup.SetDataBySlot(equip_info);
    }
}
