/*
 * Scroll list row for one exchange entry. SetData stores the entry and draws the target and
 * material icons, their names and the required material count, and a click hands the stored entry
 * to ClickItemCallback.
 */
using UnityEngine;

public class cUIExchangeShopListItem : cUIScrollListBase
{
	public delegate void ExchangeShopListItemDelegate(DataFormItemExchangeInfo exchange_info);
	public ExchangeShopListItemDelegate ClickItemCallback;

	public UISprite TargetIcon;
	public UILabel TargetName;

	public UISprite MaterialIcon;
	public UILabel MaterialName;
	public UILabel MaterialNeedCount;
	
	private DataFormItemExchangeInfo mExchangeInfo;

	public void SetData(DataFormItemExchangeInfo exchange_info)
	{
		mExchangeInfo = exchange_info;
		BuildUI();
	}

	void BuildUI()
	{
		DataFormItem target_item = GameData.Instance.mItems.Get(mExchangeInfo.target_info_no);
		DataFormItem material_item = GameData.Instance.mItems.Get(mExchangeInfo.material_item_info_no);

		// If either item is missing from the item data, the row keeps whatever it showed before.
		if(target_item == null || material_item == null)
			return;

		TargetIcon.spriteName = target_item.icon;
		TargetName.text = target_item.name;

		MaterialIcon.spriteName = material_item.icon;
		MaterialName.text = material_item.name;
		// Shown with thousands separators, so 12000 appears as 12,000.
		MaterialNeedCount.text = mExchangeInfo.material_item_cnt.ToString("#,##0");
	}

	void OnClickItem()
	{
		if(ClickItemCallback != null)
			ClickItemCallback(mExchangeInfo);
	}
}
