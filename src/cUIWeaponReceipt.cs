/*
 * Popup confirming a received weapon. It shows the weapon icon, the player's current owned count
 * and a description naming the item.
 */
using UnityEngine;

public class cUIWeaponReceipt : PopupBase
{
	public UISprite WeaponIcon;
	public UILabel TotalCount;
	public UILabel Desc;
	
	public void SetData(DataFormRaidWeapon data_form)
	{
		DataFormItem item = GameData.Instance.mItems.Get(data_form.item_info_no);
		cItemInfo itemInfo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(data_form.item_info_no);
		// The count is read when SetData runs, so it reflects whatever items the user data holds
		// at that moment.
		int own_count = itemInfo == null ? 0 : itemInfo.mCount;

		WeaponIcon.spriteName = data_form.main_icon;

		// The icon is always set, but both labels are filled only when the item's table data
		// exists.
		if(item != null) {
			TotalCount.text = DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", own_count);
			Desc.text = DataString.Get("UI_LABEL_WEAPON_RECEIVE_DESC", "<>NAME<>", item.name);
		}
	}

	private void doClose()
	{
		ClosePopup();
	}
}
