/*
 * Popup for a strengthen stone that shows its details and experience value and opens the screens
 * for getting, exchanging or using stones.
 */
using UnityEngine;

public class cUIInventoryItemTouchByStrengthenStone : PopupBase
{
	public UISprite Icon;

	public UILabel Count;

	public UILabel Name;

	public UILabel Desc;

	public UILabel StrengthenExp;

	private cItemInfo mItemInfo;

	public void SetData(cItemInfo item_info)
	{
		this.mItemInfo = item_info;
		this.BuildUI();
	}

	private void BuildUI()
	{
		this.Icon.spriteName = this.mItemInfo.mForm.icon;
		this.Count.text = this.mItemInfo.mCount.ToString("#,##0");
		this.Name.text = this.mItemInfo.mForm.name;
		this.Desc.text = this.mItemInfo.mForm.GetItemDesc(1);
		// The experience value comes from the item's form data, not from the held count.
		this.StrengthenExp.text = this.mItemInfo.mForm.exp.ToString();
	}

	private void GainStrengthenStone()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.NewLand);
	}

	private void DoExchangeStrengthenStone()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_ExchangeItemShop");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
	}

	private void DoStrength()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroUpgrade_New");
		// Created with no parent, unlike the exchange shop popup above, which is attached under
		// UICamera.popupEventHandler.
		GameObject popupObject = NGUITools.AddChild(null, popupPrefab);
		cPopupHeroDetailHeroUpgrade_New upgradePopup = popupObject.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
		// setData_NoneBase fills the upgrade popup without passing it any hero or item from this
		// popup.
		upgradePopup.setData_NoneBase();
	}
}
