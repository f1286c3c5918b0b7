/*
 * Choice popup that closes itself and then opens either the equipment-making popup or the
 * jewel-making popup, passing on PlayAfterCallback, which the caller must set first.
 */
using UnityEngine;

public class cUIChoiceMakeRecipe : PopupBase
{	
	/// <summary>
	/// Handed unchanged to whichever making popup is opened next.
	/// </summary>
	public cPopupEquipMakingPlay.showHeroDetailEquipDelegate PlayAfterCallback;
	private void OnMakeEquip()
	{	
		ClosePopup();
		
		GameObject pb		=	LocalDefine.GetPopupPrefab("Popup_ProductEquip");
		GameObject obj		=	NGUITools.AddChild(UICamera.popupEventHandler.gameObject,pb);
		cPopupProductEquip p	=	obj.GetComponent<cPopupProductEquip>();
		p.setData(PlayAfterCallback);
	}
	
	private void OnMakeJewel()
	{
		ClosePopup();
		
		GameObject pb = LocalDefine.GetPopupPrefab("Popup_ProductJewelStone");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject,pb);
		cUIProductJewelStone p = obj.GetComponent<cUIProductJewelStone>();
		p.SetData(PlayAfterCallback);
	}
}
