/*
 * Shows one owned jewel in a scroll list for the jewel-insert popup and reports taps back to it.
 * Depending on the popup's sell-cancel button state, a tap either adds the jewel to the popup's
 * check list or chooses it. mCount is the number already checked and is subtracted from the held
 * count shown.
 */
using UnityEngine;

public class cUIJewelListItem : cUIScrollListBase {
	public UISprite mSprIcon;
	public UILabel Name;
	public UILabel Desc;
	public UILabel mLblCount;
	
	public GameObject mDeleteCheckBox;
	public GameObject mCheckBoxON;
	public GameObject mCheckBoxOFF;
	public GameObject mSprSelect;
	
	
	cPopupEquipInsertJewel mMain;
	cItemInfo mItemInfo;
	
	bool mbCheck;
	
	[HideInInspector]public int mCount = 0;
	
	public cItemInfo ItemInfo {
		get {return mItemInfo;}
	}

	public bool Check {
		get{return mbCheck;}
		set{mbCheck = value;
		}
	}

	public void setData(cPopupEquipInsertJewel main, cItemInfo item_info)
	{
		mMain = main;
		mItemInfo = item_info;
		
		updateData ();
		
		mSprSelect.SetActive(false);

		mDeleteCheckBox.SetActive(false);
	}

	public void updateData()
	{
		if(mItemInfo == null)
		{
			mSprIcon.spriteName = string.Empty;
			Name.text = string.Empty;
			Desc.text = string.Empty;
			mLblCount.text = "0";
		}
		else
		{
			mSprIcon.spriteName = mItemInfo.mForm.icon;
			Name.text = mItemInfo.mForm.name;
			Desc.text = mItemInfo.mForm.GetItemDesc(1);
			// For example, 10 held with mCount 3 shows 7.
			mLblCount.text = (mItemInfo.mCount - mCount).ToString();
		}
	}
	
	
	public void setCheck()
	{
		mCheckBoxON.SetActive(true);
		

		// Registers the jewel under its item info number, then rebuilds the popup's check list
		// view from it.
		mMain.AddCheckJewel(mItemInfo.mItemInfoNo, this);
		mMain.mSellCheckItemBase.setData(mMain);
		
		mLblCount.text = (mItemInfo.mCount - mCount).ToString();
	}

	public void doChoiceItem()
	{
		if(mMain == null)
			return;

		if(mMain.mEquipBase.isOpenSellCancelButton)
		{
			setCheck();
		}
		else
		{
			mMain.choiceJewel(this);
		}
	}
	
	public void setSelectObject(bool b)
	{
		mSprSelect.SetActive(b);
		updateData();
	}
}
