/*
 * Shows one equipment entry: SetData stores the cEquipInfo and at once fills the icon, the grade
 * sprite and the name with its enchant text.
 */
using UnityEngine;

/* 장비 아이템 한개를 찍어주는 UI 컴포넌트 */
public class cEquipCard : MonoBehaviour
{
    public UISprite		mEquipImg;
    public UISprite		mGrade;
    public UILabel		mName;

    private cEquipInfo	mEquipInfo;

    public void SetData(cEquipInfo equip_info)
    {
        mEquipInfo = equip_info;
        UpdateUI();
    }

    void UpdateUI()
    {
        mEquipImg.spriteName = mEquipInfo.form.mIcon;
        mGrade.spriteName = mEquipInfo.getIconGrade();
        // Resizes the grade widget to the new sprite's native size.
        mGrade.MakePixelPerfect();
        mName.text = mEquipInfo.form.mName + " <01f97c>" + mEquipInfo.getEnchantString();
    }
}
