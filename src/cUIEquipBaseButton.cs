/*
 * Draws one equipment slot for a hero. The slot kind comes from the GameObject name of mSprite:
 * "Weapon", "Armor" or "Accessory". When the name matches and the hero has that item, the icon,
 * grade, enchant text and rare marker are shown, plus the special type text if that label is
 * assigned. Any other case clears and hides all of them.
 */
using UnityEngine;

public class cUIEquipBaseButton : MonoBehaviour
{
    public UISprite mSprite;
    public UISprite mGrade;
    public UIImageButton mIcon;
    public UILabel mEnchant;
    public GameObject mRare;	// 전설아이템 표시
    public UILabel SpecialType;

    public void setData(cHeroInfo hero_base)
    {
        // The name check comes first, so a slot named "Weapon" never falls through to the armor or
        // accessory branches, even when the hero has no weapon.
        if (mSprite.name == "Weapon" && hero_base.getWeapon() != null)
        {
            mSprite.gameObject.SetActive(true);
            mGrade.gameObject.SetActive(true);
            mEnchant.gameObject.SetActive(true);
            mSprite.spriteName = hero_base.getWeaponIcon();
            mGrade.spriteName = hero_base.getWeapon().getIconGrade2();
            // Resizes the grade sprite to the native size of the new grade image.
            mGrade.MakePixelPerfect();
            mEnchant.text = hero_base.getWeapon().getEnchantString();
            // The rare marker is turned on for any equipped item in this branch, with no grade
            // check.
            mRare.SetActive(true);

            // SpecialType is optional on some prefabs, so it is filled only when assigned.
            if (SpecialType != null)
            {
                SpecialType.text = hero_base.getWeapon().GetSpecialTypeString();
            }
        }
        else if (mSprite.name == "Armor" && hero_base.getArmor() != null)
        {
            mSprite.gameObject.SetActive(true);
            mGrade.gameObject.SetActive(true);
            mEnchant.gameObject.SetActive(true);
            mSprite.spriteName = hero_base.getArmorIcon();
            mGrade.spriteName = hero_base.getArmor().getIconGrade2();
            mGrade.MakePixelPerfect();
            mEnchant.text = hero_base.getArmor().getEnchantString();
            mRare.SetActive(true);

            if (SpecialType != null)
            {
                SpecialType.text = hero_base.getArmor().GetSpecialTypeString();
            }
        }
        else if (mSprite.name == "Accessory" && hero_base.GetAccessory() != null)
        {
            mSprite.gameObject.SetActive(true);
            mGrade.gameObject.SetActive(true);
            mEnchant.gameObject.SetActive(true);
            mSprite.spriteName = hero_base.GetAccessoryIcon();
            mGrade.spriteName = hero_base.GetAccessory().getIconGrade2();
            mGrade.MakePixelPerfect();
            mEnchant.text = hero_base.GetAccessory().getEnchantString();
            mRare.SetActive(true);

            if (SpecialType != null)
            {
                SpecialType.text = hero_base.GetAccessory().GetSpecialTypeString();
            }
        }
        else
        {
            // Reached for an empty slot and for an unrecognised sprite name; clearing the names
            // and text keeps an old icon from showing if the objects are turned on again
            // elsewhere.
            mSprite.spriteName = string.Empty;
            mGrade.spriteName = string.Empty;
            mEnchant.text = string.Empty;
            mSprite.gameObject.SetActive(false);
            mGrade.gameObject.SetActive(false);
            mEnchant.gameObject.SetActive(false);
            mRare.SetActive(false);
        }
    }
}
