/*
 * Shows one stage reward as an item, equipment or hero icon from a cReward, and opens the matching
 * common info popup when clicked. SetData stores the looked-up form in form_item, form_equip or
 * form_hero. The equip and hero popups read these stored forms, so they need SetData first and do
 * nothing when the lookup failed. Items have no detail popup. Press and release events are passed
 * with the reward to optional callbacks. GetRewardNameAndDesc also refreshes the stored form it
 * looks up.
 */
using System;
using UnityEngine;

public class cUIRewardItem : cUIScrollListBase 
{
	public delegate void UIRewardDelegate(cUIStageInfoBase.cReward reward_item);
	public UIRewardDelegate PressCallback;
	public UIRewardDelegate ReleaseCallback;

	public UISprite Icon;

	public UITexture HeroIcon;
	public UISprite Grade;

	public UIAtlas[] Atlas;

	//---------------------------------------------------------------------------------------------
	private cUIStageInfoBase.cReward mRewardItem;
	private DataFormItem form_item;
	private DataFormEquip form_equip;
	private DataFormHero form_hero;

	public string GetRewardNameAndDesc()
	{
		// Stays empty for any other reward type or when the lookup fails. Otherwise it holds a
		// colored name, a type label for items and equipment, and the description on a new line.
		string rewardNameAndDesc = string.Empty;

		DataFormRewardItemInfo rewardInfo = this.mRewardItem.form;
		switch (rewardInfo.item_type_no)
		{
			case Types.REWARD_TYPE_ITEM:
				this.form_item = GameData.Instance.mItems.Get(rewardInfo.item_info_no);
				if (this.form_item != null) 
				{
					rewardNameAndDesc = LocalDefine.GetConcatString("<ffff00>", form_item.name ,"(", DataString.Get("UI_LABEL_ITEM"), ")\n<ffffff>", form_item.GetItemDesc(1));
				}
				break;
			
			case Types.REWARD_TYPE_EQUIP:
				this.form_equip = GameData.Instance.mEquip.Get(rewardInfo.item_info_no);
				if (this.form_equip != null) 
				{
					rewardNameAndDesc = LocalDefine.GetConcatString("<ffff00>", form_equip.mName ,"(", DataString.Get("UI_LABEL_EQUIP_ITEM"), ")\n<ffffff>", form_equip.mDesc);
				}
				break;

			case Types.REWARD_TYPE_HERO:
				this.form_hero = GameData.Instance.mHeros.GetHero(rewardInfo.item_info_no);
				if (this.form_hero != null) 
				{
					rewardNameAndDesc = LocalDefine.GetConcatString("<ffff00>", form_hero.name ,"\n<ffffff>", form_hero.mDesc);
				}
				break;
		}

		return rewardNameAndDesc;
	}

	public void SetData(cUIStageInfoBase.cReward reward_item)
	{
		mRewardItem = reward_item;
		DataFormRewardItemInfo data = mRewardItem.form;
		switch(data.item_type_no)
		{
		case Types.REWARD_TYPE_ITEM:
			// Atlas index 0 is used for items and index 1 for equipment, so the Atlas array needs
			// at least two entries.
			form_item = GameData.Instance.mItems.Get(data.item_info_no);

			Icon.gameObject.SetActive(true);
			HeroIcon.gameObject.SetActive(false);
			// The grade is hidden for items here. SetRewardMustShowGradeItem may show it again for
			// hero pieces.
			Grade.gameObject.SetActive(false);
			if(form_item != null)
			{
				Icon.atlas = Atlas[0];
				Icon.spriteName = form_item.icon;

				SetRewardMustShowGradeItem( form_item );
			}
			break;

		case Types.REWARD_TYPE_EQUIP:
			form_equip = GameData.Instance.mEquip.Get(data.item_info_no);
			Icon.gameObject.SetActive(true);
			HeroIcon.gameObject.SetActive(false);
			Grade.gameObject.SetActive(form_equip != null);
			if(form_equip != null)
			{
				Icon.atlas = Atlas[1];
				Icon.spriteName = form_equip.mIcon;
				Grade.spriteName = cEquipInfo.GetIconGrade(form_equip.mGrade);
				Grade.MakePixelPerfect();
				// Grade icons are drawn at pixel-perfect size and then scaled to 0.8, and the same
				// steps are used for the equip, hero and piece cases.
				Grade.transform.localScale = Vector3.one * 0.8f;
			}
			break;

		case Types.REWARD_TYPE_HERO:
			form_hero = GameData.Instance.mHeros.GetHero(data.item_info_no);
			
			Icon.gameObject.SetActive(false);
			HeroIcon.gameObject.SetActive(true);
			Grade.gameObject.SetActive(form_hero != null);
			if(form_hero != null)
			{
				HeroIcon.mainTexture = Util.getFaceTex(form_hero,0);
				Grade.spriteName = cEquipInfo.GetIconGrade(form_hero.grade);
				Grade.MakePixelPerfect();
				Grade.transform.localScale = Vector3.one * 0.8f;
			}
			break;
		}
	}

	private void SetRewardMustShowGradeItem( DataFormItem form )
	{
		// Only piece-type items go on. The code finds the field-piece exchange entry that uses
		// this item as its material.
		if ( (int)cItemInfo.EItemType.PIECE != form.itemType )
			return;

		DataFormItemExchangeInfo data = GameData.Instance.mItemExchangeInfo.GetDataByTypeAndMaterialItemInfoNo( (int)ItemExchangeType.FIELD_PIECE, form.itemInfoNo );

		if ( null == data )
			return;

		// Only a hero target shows a grade, the target hero's grade. Any other target type leaves
		// the grade hidden.
		switch( data.target_type ) 
		{
			case Types.REWARD_TYPE_HERO:
				DataFormHero hero = GameData.Instance.mHeros.GetHero ( data.target_info_no );
				if ( null != hero )
				{
					this.Grade.gameObject.SetActive ( true );
					this.Grade.spriteName = cHeroInfo.GetIconGrade( hero.grade );
					this.Grade.MakePixelPerfect ();
					this.Grade.transform.localScale = Vector3.one * 0.8f;
				}
				break;
		}
	}

	//---------------------------------------------------------------------------------------------
	// event
	//---------------------------------------------------------------------------------------------
	void OnClickItem() 
	{
		ShowRewardDetailInfo();
	}
	
	//---------------------------------------------------------------------------------------------
	// local function
	//---------------------------------------------------------------------------------------------

	void ShowRewardDetailInfo()
	{
		// Item rewards and unknown types fall through and open nothing.
		switch(mRewardItem.form.item_type_no)
		{
		case Types.REWARD_TYPE_EQUIP:
			ShowCommonEquipInfo();
			break;
		case Types.REWARD_TYPE_HERO:
			ShowCommonHeroInfo();
			break;
		}
	}

	void ShowCommonEquipInfo()
	{
		if (form_equip == null)
			return;

		// The equipment is shown as a temporary copy with number -1 and default socket and extra
		// values, not as an item the player owns.
		cEquipInfo CloneEquip = new cEquipInfo( -1, form_equip, 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true /* 착용여부 */ );

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
		GameObject handler_obj = UICamera.popupEventHandler.gameObject;
		GameObject popup_obj = NGUITools.AddChild(handler_obj, prefab);
		cUICommonEquipItemInfo data = popup_obj.GetComponent<cUICommonEquipItemInfo>();
		data.setData(CloneEquip);
	}
	
	void ShowCommonHeroInfo()
	{
		if (form_hero == null)
			return;

		// Unlike cUIRewardHero, no level is set on this temporary hero, so the popup shows the
		// level the constructor gives it.
		cHeroInfo clone_hero = new cHeroInfo(-1, form_hero);

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
		GameObject handler_obj = UICamera.popupEventHandler.gameObject;
		GameObject popup_obj = NGUITools.AddChild(handler_obj, prefab);
		cUICommonHeroInfo data = popup_obj.GetComponent<cUICommonHeroInfo>();
		data.SetData(clone_hero);
	}
	void doPress()
	{
		// The callbacks are optional, and a null one is skipped.
		if (PressCallback != null)
		{
			PressCallback(mRewardItem);
		}
	} 
	
	void doRelease()
	{
		if (ReleaseCallback != null)
		{
			ReleaseCallback(mRewardItem);
		}
	}
}
