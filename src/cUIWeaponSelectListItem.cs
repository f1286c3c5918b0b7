/*
 * One row in the weapon selection list. It shows a weapon's attack bonus and owned count and a
 * button to select or deselect it. Selecting reports the weapon to the owning popup through
 * SelectCallback, and deselecting reports null. If none are owned, the row instead offers to open
 * the crafting popup, and closing that popup triggers RefreshCallback so the list re-reads the
 * counts.
 */
using UnityEngine;

public class cUIWeaponSelectListItem : cUIScrollListBase
{
	public UILabel Name;
	public UISprite Icon;
	public UIGrid DescGrid;
	public GameObject[] DescParent;
	public UILabel[] DescPercent;
	public UILabel OwnCount;
	public UIImageButton SelectButton;
	public UILabel SelectButtonText;
	public UISprite SelectedSprite;
	
	private DataFormRaidWeapon mData;
	/// <summary>
	/// Set by the owning list. It receives the chosen weapon, or null to clear the selection.
	/// </summary>
	public SelectDelegate SelectCallback;
	public RefreshDelegate RefreshCallback;
	private bool mIsSelected;
	
	public void SetData(DataFormRaidWeapon data, bool isSelected)
	{
		mData = data;
		mIsSelected = isSelected;
		SelectedSprite.gameObject.SetActive(isSelected);
		
		DataFormItem item = GameData.Instance.mItems.Get(data.item_info_no);
		
		Name.text = item.name;
		Icon.spriteName = data.main_icon;
		Icon.MakePixelPerfect();
		DescParent[0].SetActive(false);
		DescParent[1].SetActive(false);
		if (data.atk_up > 0) {
			DescParent[0].SetActive(true);
			// Shown as a plain percent, e.g. atk_up 30 gives "+30%".
			DescPercent[0].text = "+"+data.atk_up + "%";
		}
		DescGrid.Reposition();
		
		cUserInfo UserInfo = GlobalData.Instance.UserInfo;
		cItemInfo ownCount = UserInfo.GetItemByItemInfoNo(data.item_info_no);
		int own_count = ownCount == null ? 0 : ownCount.mCount;
		OwnCount.text = "x" + own_count.ToString();

		// A selected row's button removes the weapon, and an unselected row's button selects it.
		SelectButtonText.text = DataString.Get(mIsSelected ? "UI_LABEL_OUT" : "UI_TEXT_SELECT");
	}

	private void OnSelectButton()
	{
		cItemInfo ownCount = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mData.item_info_no);
		int own_count = ownCount == null ? 0 : ownCount.mCount;

		// Owned count is re-read on click, not taken from SetData, so it reflects crafts made
		// since the row was drawn.
		if(own_count <= 0) {
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_POPUP_NOT_ENOUGH_MATERIAL"), Popup.Type.YESNO);
			popup.clickOk = () => {
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cUIWeaponMakePopup popup_script = obj.GetComponent<cUIWeaponMakePopup>();
				// RefreshCallback runs when the crafting popup closes, whether or not anything was
				// crafted.
				popup_script.closedCallback = () => {
					RefreshCallback();
				};
			};
		} else {
			if(mIsSelected) {
				SelectCallback(null);
			} else {
				SelectCallback(mData);
			}
		}
	}
	
	public delegate void SelectDelegate(DataFormRaidWeapon form);
	public delegate void RefreshDelegate();
}
