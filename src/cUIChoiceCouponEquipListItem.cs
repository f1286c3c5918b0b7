/*
 * Draws one row of the choice list. For equipment entries (reward_type 2) it builds a cEquipInfo
 * from the equipment table, then shows its icon, grade, name and special type. A touch forwards
 * that equipment to TouchItemCallback.
 */
using UnityEngine;

public class cUIChoiceCouponEquipListItem : cUIScrollListBase
{
	public delegate void ChoiceCouponEquipListDelegate(cEquipInfo equip_info);
	public ChoiceCouponEquipListDelegate TouchItemCallback = null; 
	
	public UISprite Icon;
	public UISprite Grade;
	public UILabel Name;
	public UILabel SpecialType;
	public GameObject Select;
	
	private DataFormGachaSelect mGachaSelectData;
	private cEquipInfo mEquipInfo;

	public cEquipInfo EquipInfo
	{
		get { return mEquipInfo; }
	}
	
	public void SetData(DataFormGachaSelect gacha_select_data)
	{
		mGachaSelectData = gacha_select_data;
	
		// Other reward types, or an equipment number missing from the table, return early:
		// mEquipInfo keeps its earlier value, which is null on a fresh row, and BuildUI is
		// skipped.
		if (mGachaSelectData.reward_type != 2)
		{
			return;
		}
		
		DataFormEquip equipData = GameData.Instance.mEquip.Get(mGachaSelectData.reward_info_no);
		
		if (equipData == null)
		{
			return;
		}
		
		// Built with id -1, zeroed counts and the class's initial socket and extra-additive
		// arrays.
		mEquipInfo = new cEquipInfo(-1, equipData, 0, 0, 0, 0, null, 0, 0,
									cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
		
		BuildUI();
	}
	
	private void BuildUI()
	{
		Icon.spriteName = mEquipInfo.getIcon();
		Grade.spriteName = mEquipInfo.getIconGrade2();
		Grade.MakePixelPerfect();
		Name.text = mEquipInfo.form.mName;
		SpecialType.text = mEquipInfo.GetSpecialTypeString();
	}

	public void SetActiveSelect(bool is_active)
	{
		Select.SetActive(is_active);
	}
	
	public void OnTouchItem()
	{
		if (TouchItemCallback != null)
		{
			// mEquipInfo can be null here for non-equipment entries; ChoiceEquip treats that as no
			// selection.
			TouchItemCallback(mEquipInfo);
		}	
	}
	
}
