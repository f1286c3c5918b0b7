/*
 * Popup listing raid weapons for crafting. When it starts, it binds each weapon from the game
 * data, in table order, to one of its preset row items and hides the unused rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIWeaponMakePopup : PopupBase
{
	public cUIWeaponMakeListItem[] Items;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		BuildUI();
	}

	private void BuildUI()
	{
		List<DataFormRaidWeapon> datas = GameData.Instance.mRaidWeapon.ToList();
		
		// With 3 weapons and 5 rows, rows 0 to 2 are filled and rows 3 and 4 are hidden. Weapons
		// beyond the row count are not shown.
		int visibleCount = Mathf.Min(datas.Count, Items.Length);
		for(int i=0; i<visibleCount; i++) {
			Items[i].SetData(datas[i]);
		}
		
		for(int i=visibleCount; i<Items.Length; i++) {
			Items[i].gameObject.SetActive(false);
		}
	}
}
