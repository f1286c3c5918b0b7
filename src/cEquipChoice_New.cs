/*
 * Shows one equipment row in a scrolling list and routes taps on it to a shared detail screen
 * according to the row's mode. setData stores the item, position and mode, fills the icon, grade,
 * name, enchant text and socket markers, then records the screen in a static field and registers
 * the row as its observer. A later cEquipChoiceTypeParam notification replaces the mode, so the
 * same row changes behaviour without being rebuilt. Taps dispatch on the mode, and a long touch
 * opens an item info popup for the stored item.
 */
using System;
using UnityEngine;

public class cEquipChoice_New : cUIScrollListBase, IObserver
{
	public UISprite mSprite;

	public UISprite mFrame;

	public UISprite mGrade;

	public UILabel mName;

	public UILabel mEnchant;

	public UISprite mCheck;

	public GameObject mRare;

	public UILabel SpecialType;

	public UIGrid mSlotGrid;

	public GameObject[] mSlotObject;

	public GameObject[] mIsJewelObject;

	public GameObject EmperorSlotObject;

	public GameObject IsEmperorJewelObject;

	public const int _dTYPE_EQUIP_CHANGE = 0;

	public const int _dTYPE_EQUIP_UPGRADE = 1;

	public const int _dTYPE_EQUIP_MERGE = 2;

	public const int _dTYPE_EQUIP_SELL = 3;

	public const int _dTYPE_EQUIP_SOCKET = 4;

	public const int _dTYPE_EQUIP_EMPEROR_SOCKET = 5;

	/// <summary>
	/// Used instead of mMain when the mode is 5; it receives the stored item and this row.
	/// </summary>
	public Action<cEquipInfo, cEquipChoice_New> EmperorSocketChoiceCallback;

	/// <summary>
	/// Static, so every row shares the screen passed to the most recent setData call; each call
	/// overwrites it.
	/// </summary>
	public static cUIHeroDetailEquip mMain;

	public cEquipInfo mEquip;

	private int mPos;

	/// <summary>
	/// Holds one of the _dTYPE values above and picks the branch in doChoiceItem and doEquipItem.
	/// </summary>
	private int mType;

	public void setData(int pos, cUIHeroDetailEquip main, cEquipInfo equip, int type)
	{
		this.mEquip = equip;
		this.mPos = pos;
		this.mType = type;
		// UpdateUI only reads mEquip, so it can run before mMain is assigned.
		this.UpdateUI();
		cEquipChoice_New.mMain = main;
		if (cEquipChoice_New.mMain != null)
		{
			cEquipChoice_New.mMain.AddObserver(this);
		}
	}

	private void UpdateUI()
	{
		this.mSprite.spriteName = this.mEquip.form.mIcon;
		this.mGrade.spriteName = this.mEquip.getIconGrade();
		this.mGrade.MakePixelPerfect();
		this.mName.text = this.mEquip.getUIName();
		this.mEnchant.text = this.mEquip.getEnchantString();
		if (this.mSlotGrid != null)
		{
			// Walks every socket entry: a slot shows when its index is below mSocketItemCnt, and a
			// jewel marker when that entry's item number is positive. With count 2 and entries [5,
			// 0, 0], slots 0 and 1 show and only jewel 0 shows. Indices past either object array
			// are skipped.
			for (int i = 0; i < this.mEquip.mSocketItemInfoNo.Length; i++)
			{
				if (this.mSlotObject != null && i < this.mSlotObject.Length)
				{
					this.mSlotObject[i].SetActive(i < this.mEquip.mSocketItemCnt);
				}
				if (this.mIsJewelObject != null && i < this.mIsJewelObject.Length)
				{
					this.mIsJewelObject[i].SetActive(this.mEquip.mSocketItemInfoNo[i] > 0);
				}
			}
			if (this.EmperorSlotObject != null)
			{
				this.EmperorSlotObject.SetActive(this.mEquip.nEmperorSocketCnt > 0);
			}
			if (this.IsEmperorJewelObject != null)
			{
				// Only the first emperor socket entry decides this marker.
				this.IsEmperorJewelObject.SetActive(this.mEquip.nEmperorSocketItemInfoNo[0] > 0);
			}
			// Runs after the toggles so the grid lays out only the slots left active.
			this.mSlotGrid.Reposition();
		}
		this.SetRareItemUI();
	}

	private void SetRareItemUI()
	{
		this.mRare.SetActive(true);
		if (this.SpecialType != null)
		{
			this.SpecialType.text = this.mEquip.GetSpecialTypeString();
		}
	}

	private void doEquipItem()
	{
		// Modes 1 and 2 pass null rather than this row, unlike doChoiceItem; modes 3 to 5 take no
		// action here.
		if (this.mType == 0)
		{
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doEquipItem(this.mEquip);
			}
		}
		else if (this.mType == 1)
		{
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doInsertMatEquipItem(this.mPos, null);
			}
		}
		else if (this.mType == 2 && cEquipChoice_New.mMain != null)
		{
			cEquipChoice_New.mMain.doInsertMatEquipItemMerge(this.mPos, null);
		}
	}

	private void doChoiceItem()
	{
		switch (this.mType)
		{
		case 0:
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doUpgradeOrSellEquipItem(this.mPos);
			}
			break;
		case 1:
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doInsertMatEquipItem(this.mPos, this);
			}
			break;
		case 2:
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doInsertMatEquipItemMerge(this.mPos, this);
			}
			break;
		case 3:
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doSelectSellEquipItem(this.mPos, this);
			}
			break;
		case 4:
			if (cEquipChoice_New.mMain != null)
			{
				cEquipChoice_New.mMain.doSelectSocketMtrlItem(this.mPos, this);
			}
			break;
		case 5:
			if (this.EmperorSocketChoiceCallback != null)
			{
				this.EmperorSocketChoiceCallback(this.mEquip, this);
			}
			break;
		}
	}

	public void SetCheck(bool tf)
	{
		this.mCheck.gameObject.SetActive(tf);
	}

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cEquipChoiceTypeParam)
		{
			this.UpdateEquipChoiceType(param as cEquipChoiceTypeParam);
		}
	}

	private void UpdateEquipChoiceType(cEquipChoiceTypeParam param)
	{
		this.mType = param.ChoiceType;
	}

	private void OnLongTouch()
	{
		this.ShowCommonEquipInfoPopup();
	}

	private void ShowCommonEquipInfoPopup()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUICommonEquipItemInfo equipInfo = popupObject.GetComponent<cUICommonEquipItemInfo>();
		equipInfo.setData(this.mEquip);
	}
}
