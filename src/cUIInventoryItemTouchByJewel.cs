/*
 * Popup that shows one jewel item's icon, held count, name and description, with a button path to
 * the hero management screen.
 */
using UnityEngine;

public class cUIInventoryItemTouchByJewel : PopupBase
{
	[SerializeField]
	public UISprite Icon;

	[SerializeField]
	public UILabel Count;

	[SerializeField]
	public UILabel Name;

	[SerializeField]
	public UILabel Desc;

	private cItemInfo mItemInfo;

	public void SetData(cItemInfo item_info)
	{
		this.mItemInfo = item_info;
		this.BuildUI();
	}

	private void BuildUI()
	{
		this.Icon.spriteName = this.mItemInfo.mForm.icon;
		// Formats with thousands separators, so 1234567 shows as "1,234,567".
		this.Count.text = this.mItemInfo.mCount.ToString("#,##0");
		this.Name.text = this.mItemInfo.mForm.name;
		this.Desc.text = this.mItemInfo.mForm.GetItemDesc(1);
	}

	private void DoInstallJewel()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
	}
}
