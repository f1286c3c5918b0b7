/*
 * Confirmation popup that shows the chosen equipment's icon, grade, name and special type after
 * SetData. OnConfirm does nothing without ConfirmCallback; otherwise it closes the popup and then
 * runs the callback.
 */
using UnityEngine;

public class cUIAskChoiceCouponEquip : PopupBase 
{
	public PopupBase.ResultHandler	ConfirmCallback;

	public UISprite Icon;
	public UISprite Grade;
	public UILabel Name;
	public UILabel SpecialType;
	
	cEquipInfo mEquipInfo;
	
	public void SetData(cEquipInfo equip_info)
	{
		mEquipInfo = equip_info;
		BuildUI();
	}
	
	private void BuildUI()
	{
		Icon.spriteName = mEquipInfo.getIcon();
		Grade.spriteName = mEquipInfo.getIconGrade2();
		Grade.MakePixelPerfect();
		Name.text = mEquipInfo.getUIName();
		SpecialType.text = mEquipInfo.GetSpecialTypeString();
	}
	
	private void OnConfirm()
	{
		if (ConfirmCallback != null)
		{
			ClosePopup();
			ConfirmCallback();
		}
	}
}
