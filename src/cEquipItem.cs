/*
 * A list row showing one equipment entry, with one of two icons chosen by whether the form's type
 * is 0. Choosing the row passes it to the static owner that the latest setData call stored.
 */
using UnityEngine;

public class cEquipItem : cUIScrollListBase
{
	public UISprite mSprite;

	public UILabel mName;

	public static cCallevoEquipment mMain;

	public cEquipInfo mEquipInfo;

	public void setData(cCallevoEquipment main, cEquipInfo equip_info)
	{
		this.mEquipInfo = equip_info;
		if (this.mEquipInfo.form.mType == 0)
		{
			this.mSprite.spriteName = "icon_skill_s_a_002";
		}
		else
		{
			this.mSprite.spriteName = "icon_mskill_d_p_002";
		}
		this.mName.text = this.mEquipInfo.form.mName;
		cEquipItem.mMain = main;
	}

	private void chooseEquipItem()
	{
		cEquipItem.mMain.chooseEquipItem(this);
	}
}
