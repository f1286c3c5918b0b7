/*
 * Row of an equipment list that shows one item's icon, name, grade and enchant level; tapping it
 * marks the row and loads the item into the enchant panel as its base.
 */
using UnityEngine;

public class cEquipBaseList : cUIScrollListBase
{
	public cEquipInfo mEquipInfo;

	public int mListPos;

	public GameObject mChoiceBox;

	public UISprite mSprIcon;

	public UILabel mLblName;

	public UILabel mLblEnchant;

	public UISprite mSprGrade;

	private cUIHeroDetailEquipEnchant mEquipEnchant;

	public void setData(int pos, cEquipInfo equip, cUIHeroDetailEquipEnchant equip_enchant)
	{
		this.mEquipInfo = equip;
		this.mListPos = pos;
		this.mEquipEnchant = equip_enchant;
		this.UpdateUI();
	}

	public void UpdateUI()
	{
		this.mSprIcon.spriteName = this.mEquipInfo.getIcon();
		this.mLblName.text = this.mEquipInfo.getUIName();
		this.mSprGrade.spriteName = this.mEquipInfo.GetIconGrade7();
		this.mSprGrade.MakePixelPerfect();
		// Enchant level 0 shows no text; level 3 shows "+3".
		if (this.mEquipInfo.mEnchant != 0)
		{
			this.mLblEnchant.text = "+" + this.mEquipInfo.mEnchant.ToString();
		}
		else
		{
			this.mLblEnchant.text = string.Empty;
		}
	}

	private void doMakeHeroBase()
	{
		this.SetChoiceCheck(true);
		this.SettingEquipEnchant();
	}

	/// <summary>
	/// Resets the panel's choice marks, loads this equipment into it and into the hero detail view,
	/// then opens the base view.
	/// </summary>
	private void SettingEquipEnchant()
	{
		this.mEquipEnchant.ChoiceCheckReset();
		this.mEquipEnchant.setData(this.mEquipInfo, null, null, null);
		cUIHeroDetailEquip mHeroDetailEquip = this.mEquipEnchant.mEquipMain.mHeroDetailEquip;
		mHeroDetailEquip.setDataEnchant_NoneBase(1, this.mEquipInfo, null, true);
		this.mEquipEnchant.doOpenEquipBase();
	}

	public void SetChoiceCheck(bool tf)
	{
		this.mChoiceBox.gameObject.SetActive(tf);
	}
}
