// Row of the costume enchant popup's material list: one equipment with its icon, grade, enchant and sockets; a tap hands it to the popup.
using UnityEngine;

public class cUICostumeEnchantMaterialListItem : cUIScrollListBase
{
	public delegate void TouchDelegate(cEquipInfo equip_info);

	public UISprite		Icon;
	public UISprite		Grade;
	public UILabel		Name;
	public UILabel		Enchant;
	public UILabel		SpecialType;
	public GameObject	Check;
	public GameObject[]	SlotObject;
	public GameObject[]	IsJewelObject;

	public TouchDelegate TouchCallback;

	private cEquipInfo mEquip;
	public cEquipInfo Equip { get { return mEquip; } }

	public void SetData(cEquipInfo equip_info)
	{
		mEquip = equip_info;

		Icon.spriteName = mEquip.getIcon();
		Grade.spriteName = mEquip.getIconGrade();
		Name.text = mEquip.getUIName();
		Enchant.text = mEquip.getEnchantString();
		if (SpecialType != null)
			SpecialType.text = mEquip.GetSpecialTypeString();

		for (int i = 0; i < SlotObject.Length && i < mEquip.mSocketItemInfoNo.Length; i++)
		{
			SlotObject[i].SetActive(i < mEquip.mSocketItemCnt);
			IsJewelObject[i].SetActive(mEquip.mSocketItemInfoNo[i] > 0);
		}
	}

	public void SetCheck(bool is_check)
	{
		Check.SetActive(is_check);
	}

	void OnClick()
	{
		if (TouchCallback != null)
			TouchCallback(mEquip);
	}
}
