/*
 * A list row for a jewel checked for selling, showing its icon, name, description and a count.
 * doChoiceItem takes one off that count, refreshes every checked row's label, and drops the jewel
 * from the main popup's checked list once its count reaches zero.
 */
using UnityEngine;

public class cUISellCheckJewelListItem : cUIScrollListBase
{
	public UISprite mSprIcon;
	public UILabel mLblName;
	public UILabel Desc;
	public UILabel mLblCount;

	public GameObject mDeleteCheckBox;
	public GameObject mCheckBoxON;
	public GameObject mCheckBoxOFF;

	public GameObject	mSprSelect;

	cPopupEquipInsertJewel	mMain;
	cItemInfo				mItemInfo;
	bool					mbCheck;

	[HideInInspector]
	public	int	mCount;
	public	cItemInfo	ItemInfo	{	get { return mItemInfo; }	}
	public	bool	Check	{	get { return mbCheck;	}	set { mbCheck = value; }	}

	public void setData( cPopupEquipInsertJewel main, cItemInfo item_info, int _count )
	{
		mMain = main;
		mItemInfo = item_info;
		mCount = _count;

		updateData();

		mSprSelect.SetActive(false);
		mDeleteCheckBox.SetActive(false);
	}
	
	public void updateData()
	{
		if( mItemInfo == null )
		{
			mSprIcon.spriteName = string.Empty;
			mLblName.text = string.Empty;
			Desc.text = string.Empty;
			mLblCount.text = "0";
		}
		else
		{
			mSprIcon.spriteName = mItemInfo.mForm.icon;
			mLblName.text = mItemInfo.mForm.name;
			Desc.text = mItemInfo.mForm.GetItemDesc(1);
			mLblCount.text = mCount.ToString();
		}
	}

	public void doChoiceItem()
	{
		mMain.CountDownCheckJewel(mItemInfo.mItemInfoNo);
		mCount--;

		foreach ( var pair in mMain.mCheckJewelItemList )
		{
			// Each row shows owned minus checked; for example, 5 owned with 2 checked shows 3.
			// This row's label is then set to its own count.
			pair.Value.mLblCount.text = ( pair.Value.ItemInfo.mCount - pair.Value.mCount ).ToString();
		}

		mLblCount.text = mCount.ToString();

		mMain.mSellCheckItemBase.UpdateSellCheckList();

		// The index assumes this item is still a key of mCheckJewelItemList. At zero or below, the
		// entry is removed and the sell-check list is rebuilt from main.
		if( mMain.mCheckJewelItemList[mItemInfo.mItemInfoNo].mCount <= 0 )
		{
			mMain.RemoveCheckJewel(mItemInfo.mItemInfoNo);

			mMain.mSellCheckItemBase.setData(mMain);
		}
	}

	public void setSelectObject( bool b )
	{
		mSprSelect.SetActive(b);
		updateData();
	}
}
