/*
 * Popup for picking one raid weapon. In Start it binds every weapon to a row, marks the one
 * matching the current selection and wires each row's callbacks. A row's choice is forwarded to
 * SelectCallback and the popup then closes. A row's refresh request rebuilds the list in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIWeaponSelectPopup : PopupBase
{
	public cUIWeaponSelectListItem[] Items;

	private DataFormRaidWeapon mSelectedData;
	public SelectDelegate SelectCallback;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		BuildUI();
	}

	public void SetData(DataFormRaidWeapon selected_data)
	{
		// Needs to run before Start, which builds the list; a later call changes nothing until
		// BuildUI runs again.
		mSelectedData = selected_data;
	}

	public void BuildUI()
	{
		List<DataFormRaidWeapon> datas = GameData.Instance.mRaidWeapon.ToList();
		
		int visibleCount = Mathf.Min(datas.Count, Items.Length);
		for(int i=0; i<visibleCount; i++) {
			// Rows are matched to the current selection by weapon number. A null selection leaves
			// every row unselected.
			Items[i].SetData(datas[i], mSelectedData == null ? false : datas[i].weapon_info_no == mSelectedData.weapon_info_no);

			// Passing BuildUI itself lets a row redraw the whole list after the crafting popup
			// closes.
			Items[i].RefreshCallback = BuildUI;
			
			Items[i].SelectCallback = (DataFormRaidWeapon form) => {
				if(SelectCallback != null) {
					SelectCallback(form);
				}
				// The popup closes after every choice, including deselection (a null form).
				ClosePopup();
			};
		}
		
		for(int i=visibleCount; i<Items.Length; i++) {
			Items[i].gameObject.SetActive(false);
		}
	}

	public delegate void SelectDelegate(DataFormRaidWeapon form);
}
