/*
 * Shows one stage reward, chosen by item_type_no: 1 for an item, 2 for equipment, 3 for a hero.
 * setData looks up and caches the matching data form, switches between the sprite icon and the
 * hero face texture, and sets a grade badge where one applies. getRewardNameAndDesc builds the
 * tooltip text that the owning stage panel reads after a press starts ShowTooltip(this). The
 * detail popups read the cached forms, so setData must run first.
 */
using UnityEngine;

public class cUIStageInfoRewardItem : cUIScrollListBase
{
	public UISprite mSprIcon;
	public UITexture mHeroIcon;
	public UISprite mSprGrade;

    private cUIStageInfoBase.cReward mRewardItem;
	private cUIStageInfoBase mMain;

	private DataFormItem    form_item;
	private DataFormEquip   form_equip;
	private DataFormHero    form_hero;

	private UIAtlas[] mAtlas;

    public string getRewardNameAndDesc()
    {
		// An unknown type or a failed lookup returns the empty string.
		string sRet = string.Empty;
		DataFormRewardItemInfo info = mRewardItem.form;

		switch ( info.item_type_no )
		{
		case 1:        //Item
			// Each case fetches the form again and overwrites the cached field that the detail
			// popups use.
			form_item = GameData.Instance.mItems.Get(info.item_info_no);
			if ( form_item != null )
            {
				// The name line and the description line each get their own colour tag; only items
				// and equipment add a category label after the name.
				sRet = "<ffff00>" + form_item.name +
				       "(" + DataString.Get("UI_LABEL_ITEM") + ")" +
					   "\n<ffffff>" + form_item.GetItemDesc(1);
            }
			break;
		case 2:        //Equip
			form_equip = GameData.Instance.mEquip.Get(info.item_info_no);
			if ( form_equip != null )
            {
				sRet = "<ffff00>" + form_equip.mName +
				       "(" + DataString.Get("UI_LABEL_EQUIP_ITEM") + ")" +
					   "\n<ffffff>" + form_equip.mDesc;
            }
			break;
		case 3:        //Hero
			form_hero = GameData.Instance.mHeros.GetHero(info.item_info_no);
			if ( form_hero != null )
            {
				sRet = "<ffff00>" + form_hero.name +
					   "\n<ffffff>" + form_hero.mDesc;
            }
			break;
		}

		return sRet;
	}
	public void setData( cUIStageInfoBase main, UIAtlas[] in_atlas, cUIStageInfoBase.cReward reward_item )
    {
        mMain = main;
        mRewardItem = reward_item;
		mAtlas = in_atlas;

		// An unknown type leaves every widget as it was.
		DataFormRewardItemInfo info = mRewardItem.form;

		switch (info.item_type_no)
        {
		case 1:        //Item
			form_item = GameData.Instance.mItems.Get(info.item_info_no);

			mSprIcon.gameObject.SetActive(true);
			mHeroIcon.gameObject.SetActive(false);
			// The badge is hidden here and may be shown again by SetRewardMustShowGradeItem below.
			mSprGrade.gameObject.SetActive(false);
			if ( form_item != null )
			{
				// Item icons come from mAtlas[0] and equipment icons from mAtlas[1], so the caller
				// must pass at least two atlases.
				mSprIcon.atlas = mAtlas[0];
				mSprIcon.spriteName = form_item.icon;

				// 영입서 형식일 경우 등급 보여준다.
				SetRewardMustShowGradeItem( form_item );
			}
			break;
		case 2:        //Equip
			form_equip = GameData.Instance.mEquip.Get(info.item_info_no);

			mSprIcon.gameObject.SetActive(true);
			mHeroIcon.gameObject.SetActive(false);
			mSprGrade.gameObject.SetActive( form_equip != null );
			if (form_equip != null)
			{
				mSprIcon.atlas = mAtlas[1];
				mSprIcon.spriteName = form_equip.mIcon;

				mSprGrade.spriteName = cEquipInfo.GetIconGrade( form_equip.mGrade );
				mSprGrade.MakePixelPerfect();
				// The 0.8 scale goes on after MakePixelPerfect, so the badge stays smaller than
				// its native size.
				mSprGrade.transform.localScale = Vector3.one * 0.8f;
			}
			break;
		case 3:        //Hero
			form_hero = GameData.Instance.mHeros.GetHero(info.item_info_no);

			mSprIcon.gameObject.SetActive(false);
			mHeroIcon.gameObject.SetActive(true);
			mSprGrade.gameObject.SetActive( form_hero != null );
			if (form_hero != null)
			{
				mHeroIcon.mainTexture = Util.getFaceTex(form_hero, 0);

				mSprGrade.spriteName = cHeroInfo.GetIconGrade(  form_hero.grade );
				mSprGrade.MakePixelPerfect();
				mSprGrade.transform.localScale = Vector3.one * 0.8f;
			}
			break;
		}
	}

	private void SetRewardMustShowGradeItem( DataFormItem form )
	{
		// Only PIECE items can show a grade.
		if ( form.itemType != (int)cItemInfo.EItemType.PIECE ) {
			return;
		}

		DataFormItemExchangeInfo exchange_info;
		// Looks up the exchange entry of type 1 that uses this item as its material.
		exchange_info = GameData.Instance.mItemExchangeInfo.GetDataByTypeAndMaterialItemInfoNo(
			1,
			form.itemInfoNo);
		if( exchange_info == null ) {
			return;
		}

		// A badge appears only when the target is a hero (type 3), and it shows that hero's grade;
		// types 1 and 2 show none.
		switch ( exchange_info.target_type ) {
		case 1:		
			break;
		case 2:		
			break;
		case 3:
			DataFormHero hero_data = GameData.Instance.mHeros.GetHero( exchange_info.target_info_no );
			if( hero_data != null ) {
				mSprGrade.gameObject.SetActive( true );
				mSprGrade.spriteName = cHeroInfo.GetIconGrade( hero_data.grade );
				mSprGrade.MakePixelPerfect();
				mSprGrade.transform.localScale = Vector3.one * 0.8f;
			}
			break;
		}
	}

	void doPress()
	{
		if( mMain != null ) {
			mMain.ShowTooltip( this );
		}
	}

	void doRelease()
    {
		if ( mMain != null ) {
			mMain.HideTooltip();
		}
    }

	void ShowRewardDetailInfo()
	{
		// Item rewards open no popup.
		switch (mRewardItem.form.item_type_no) {
		case 1: 
			break;
		case 2: 
			ShowCommonEquipInfo();
			break;
		case 3: 
			ShowCommonHeroInfo();
			break;
		}
	}

	void ShowCommonEquipInfo()
	{
		if ( form_equip == null ) {
			return;
		}
		// Builds a fresh equipment info from the cached form with default values, only so the
		// popup has something to show.
		cEquipInfo EquipInfo = new cEquipInfo(-1, form_equip,  0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true );
		GameObject poPrefab = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
		GameObject poObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, poPrefab);
		cUICommonEquipItemInfo ui = poObject.GetComponent<cUICommonEquipItemInfo>();
		ui.setData(EquipInfo);
	}

	void ShowCommonHeroInfo()
	{
		if ( form_hero == null ) {
			return;
		}
		cHeroInfo HeroInfo = new cHeroInfo( -1,form_hero );
		GameObject poPrefab = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
		// The popup is parented under UICamera.popupEventHandler's object, so it is placed with
		// the other popups.
		GameObject poObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, poPrefab);
		cUICommonHeroInfo ui = poObject.GetComponent<cUICommonHeroInfo>();
		ui.SetData( HeroInfo );
	}
}
