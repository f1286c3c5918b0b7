/*
 * Shows a short equipment card built from master equipment data, or clears it when given null.
 */
using UnityEngine;

public class cUISimpleEquipInfo : cChatPopupBase {
    public	cEquipInfo		mEquip;
	public	UILabel			mDesc;
	public	cUIMonBookEquipItemInfo	mEquipItemInfo;

	public override void Awake() {
		base.Awake();
	}

	public void setData(DataFormEquip equip) {
		if(equip == null) {
			mEquipItemInfo.setData(null);
			mDesc.text = string.Empty;
			return;
		}
		// Builds an equipment instance from the master record with -1 as its id and zero or
		// initial values for its other fields, which the card then reads.
		mEquip = new cEquipInfo (-1, equip, 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
		mEquipItemInfo.setData(mEquip);
		mDesc.text = mEquip.getSimpleDesc();
	}

	public override void CloseChatPopup() {
		base.CloseChatPopup();
	}
}
