/*
 * Renders an equipment's jewel sockets across two regular slots and one emperor slot. setData
 * chooses each slot's state from the socket count. Add-slot buttons appear only for equipment
 * whose only_type is 0 and that has no socket added yet. SetEmperorSlotUI then shows the emperor
 * slot only when only_type is 0 and mSpecial is 4.
 */
using UnityEngine;

public class cUIUpgradeEquipItemSlotInfo : MonoBehaviour
{
	[System.Serializable]
	public class SlotCollection
	{
		public GameObject ParentObj;
		public GameObject obj_EmptyRoot;			// empty block to insert the jewel
		[Space(5f)]
		public GameObject obj_FilledRoot;			// block to show jewel name and ability
		public UILabel lbl_JewelName;
		public UILabel lbl_JewelAbility;
		[Space (5f)]
		public GameObject obj_NoSlotRoot;
		public GameObject obj_SlotAddBtn;

		/// <summary>
		/// The value picks the state: -1 shows the no-slot block and 0 the empty insert block. Any
		/// other value is an item number whose name and GetItemDesc(1) text fill the labels, which
		/// are left blank if GameData has no such item.
		/// </summary>
		public void SetJewelDesc( int socketItemInfoNO )
		{
			switch(socketItemInfoNO)
			{
				case -1:
					obj_EmptyRoot.SetActive(false);
					obj_FilledRoot.SetActive(false);
					if( obj_NoSlotRoot != null ) obj_NoSlotRoot.SetActive(true);
					break;
				case 0:
					obj_EmptyRoot.SetActive(true);
					obj_FilledRoot.SetActive(false);
					obj_NoSlotRoot.SetActive(false);
					break;
				default:
					obj_EmptyRoot.SetActive(false);
					obj_FilledRoot.SetActive(true);
					if( obj_NoSlotRoot != null ) obj_NoSlotRoot.SetActive(false);

					DataFormItem item = GameData.Instance.mItems.Get(socketItemInfoNO);

					if( lbl_JewelName != null ) lbl_JewelName.text		= item == null ? string.Empty : item.name;
					if( lbl_JewelAbility != null ) lbl_JewelAbility.text= item == null ? string.Empty : item.GetItemDesc(1);
					break;
			}
		}
	}

	public SlotCollection[] Slots;
	public SlotCollection EmperorSlot;


	public void setData( cEquipInfo equipinfo )
	{
		if( equipinfo == null )
		{
			return;
		}

		// 보석 착용 개수가 2이상일 때
		if ( 1 < equipinfo.mSocketItemCnt )
		{
			// Only the first two socket entries are shown, even if the count is higher.
			for (int i = 0; i < 2; i++)
			{
				Slots[i].SetJewelDesc(equipinfo.mSocketItemInfoNo[i]);
			}
		}
		// 보석 착용 개수가 1일 때
		else if( 1 == equipinfo.mSocketItemCnt )
		{
			Slots[0].SetJewelDesc(equipinfo.mSocketItemInfoNo[0]);
			Slots[1].SetJewelDesc(-1);

			if( equipinfo.form.only_type != 0 )
			{
				HideAddSlotButton();
			}
			else
			{
				// The second slot's add button appears only while mSocketAddedCount is 0.
				if( Slots[1].obj_SlotAddBtn != null )
					Slots[1].obj_SlotAddBtn.SetActive ( 0 == equipinfo.mSocketAddedCount );
			}
		}
		// 보석 착용 개수가 0일 때
		else
		{
			for (int i = 0; i < 2; i++)
			{
				Slots[i].SetJewelDesc(-1);
			}

			if( equipinfo.form.only_type != 0 )
			{
				HideAddSlotButton();
			}
			else
			{
				// With no sockets, only the first slot may offer the add button; the second stays
				// hidden.
				if( Slots[0].obj_SlotAddBtn != null ) Slots[0].obj_SlotAddBtn.SetActive ( 0 == equipinfo.mSocketAddedCount );
				if( Slots[1].obj_SlotAddBtn != null ) Slots[1].obj_SlotAddBtn.SetActive( false );
			}
		}

		// 황제신 장비 슬롯 관련 UI 설정
		SetEmperorSlotUI(equipinfo);
	}

	private void SetEmperorSlotUI(cEquipInfo equip_info)
	{
		if( equip_info == null )
		{
			return;
		}

		// A non-zero only_type, or an mSpecial other than 4, hides the emperor slot and returns
		// early.
		if( equip_info.form.only_type != 0 )
		{
			if( EmperorSlot != null ) EmperorSlot.ParentObj.SetActive(false);
			return;
		}

		if( equip_info.form.mSpecial != 4 )
		{
			if( EmperorSlot != null ) EmperorSlot.ParentObj.SetActive(false);
			return;
		}

		if( EmperorSlot != null && EmperorSlot.ParentObj != null )
			EmperorSlot.ParentObj.SetActive(true);

		// A positive count shows the first emperor socket entry, provided the array has one.
		// Otherwise the slot shows the no-slot state.
		if( 0 < equip_info.nEmperorSocketCnt )
		{
			if( EmperorSlot != null && 0 < equip_info.nEmperorSocketItemInfoNo.Length )
				EmperorSlot.SetJewelDesc( equip_info.nEmperorSocketItemInfoNo[0] );
		}
		else
		{
			if( EmperorSlot != null ) EmperorSlot.SetJewelDesc(-1);
		}
	}

	private void HideAddSlotButton()
	{
		for (int i = 0; i < 2; i++)
		{
			if( Slots[i].obj_SlotAddBtn != null ) Slots[i].obj_SlotAddBtn.SetActive(false);
		}
	}
}
