/*
 * Renders one row of the equipment evolution list in one of two modes. SetDataByBasic shows a
 * recipe's base equipment plus its item materials with held and needed counts. SetDataByLastEquip
 * hides the materials and shows the single equipment the recipe rewards. The nested cUIMatEquip
 * and cUIMatItem cache the data they looked up, so their tap handlers can open an equipment info
 * popup or a how-to-get popup; both handlers do nothing if that lookup failed. The event methods
 * at the end forward taps to those nested slots.
 */
using UnityEngine;
using System.Collections.Generic;


public class cUIEquipEvolutionListItem : cUIScrollListBase
{
	public	GameObject			BaseParent;
	public	GameObject			MatParent;
	public	cUIMatEquip			MatEquip;
	public	cUIMatItem[]		MatItem;
	
	private	DataFormEquipRecipe	mEquipRecipeData;
	
	[System.Serializable]
	public class	cUIMatEquip
	{
		public	UISprite		EquipIcon;
		public	UISprite		EquipGrade;
		public	UILabel			EquipName;
		public	UILabel			EquipRare;
		
		private	DataFormEquip	mEquipData	=	null;
		/// <summary>
		/// If the equipment id is unknown, the cached data becomes null, the widgets keep their
		/// previous content and OnEquipInfo does nothing.
		/// </summary>
		public	void	SetIcon(int equip_info_no)
		{
			mEquipData	=	GameData.Instance.mEquip.Get(equip_info_no);
			
			if( mEquipData == null )
				return;
			
			EquipIcon.spriteName		=	mEquipData.mIcon;
			EquipGrade.spriteName		=	cEquipInfo.GetIconGrade(mEquipData.mGrade);
			EquipGrade.MakePixelPerfect();			
			EquipName.text				=	mEquipData.mName;
			EquipRare.text				=	LocalDefine.GetEquipSpecialTypeString(mEquipData.mSpecial);
		}	
		
		public	void OnEquipInfo()
		{
			if( mEquipData == null )
				return;
			
			GameObject	pb		=	LocalDefine.GetPopupPrefab("Popup_MonBookEquipItemInfo");
			GameObject	obj		=	NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pb);
			cUIMonBookEquipItemPopup	p	=	obj.GetComponent<cUIMonBookEquipItemPopup>();
			
			p.setData(mEquipData);
		}
	}

	[System.Serializable]
	public class	cUIMatItem
	{
		public	UISprite		ItemIcon;
		public	UILabel			ItemName;
		public	UILabel			ItemCount;
		
		private	DataFormItem	mItemData	=	null;
		public	void	SetIcon(int item_info_no, int need_material_count)
		{
			mItemData	=	GameData.Instance.mItems.Get(item_info_no);
			
			if( mItemData == null )
				return;
			
			ItemIcon.spriteName		=	mItemData.icon;
			ItemName.text			=	mItemData.name;
			
			cItemInfo	item	=	GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_info_no);
			
			// Items the user does not own count as zero, so the label reads holding over needed,
			// e.g. 0/5.
			int	holding_count	=	item == null ? 0 : item.mCount;
			
			ItemCount.text			=	LocalDefine.GetConcatString(holding_count, "/", need_material_count);
		}
		
		public	void OnHowToGet()
		{
			if( mItemData == null )
				return;

			GameObject pb = LocalDefine.GetPopupPrefab("Popup_MonBookHeroGetInfo");
			GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pb);
			cMonBookHeroGetInfoPopup p = obj.GetComponent<cMonBookHeroGetInfoPopup>();
			p.setDataWithItemInfoNo(mItemData.itemInfoNo);
			p.ShowDetailButton(false);
		}
	}

	public	void	SetDataByBasic(DataFormEquipRecipe equip_recipe_data)
	{
		mEquipRecipeData	=	equip_recipe_data;
		
		BuildUIByBasic();
	}
	
	private	void	BuildUIByBasic()
	{
		MatParent.SetActive(true);
		
		MatEquip.SetIcon(mEquipRecipeData.material_1_info_no);
		
		// i holds the slot count and n walks the slots; slot 0 takes material 2, slot 1 takes
		// material 3, and any further slot gets item 0 with count 0.
		for(int i = MatItem.Length, n = 0; n < i; ++n)
		{
			int	item_no			=	0;
			int	need_count		=	0;
			
			if( n == 0 )
			{
				item_no			=	mEquipRecipeData.material_2_item_info_no;
				need_count		=	mEquipRecipeData.material_2_item_info_no_cnt;
			}
			else if( n == 1 )
			{
				item_no			=	mEquipRecipeData.material_3_item_info_no;
				need_count		=	mEquipRecipeData.material_3_item_info_no_cnt;
			}
			
			MatItem[n].SetIcon(item_no, need_count);
		}

	}
	
	
	public	void	SetDataByLastEquip(DataFormEquipRecipe equip_recipe_data)
	{
		mEquipRecipeData	=	equip_recipe_data;
		
		BuildUIByLastEquip();
	}	

	private	void	BuildUIByLastEquip()
	{
		List<DataFormRewardItemInfo> ItemInfoList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mEquipRecipeData.reward_info_no);
		
		// Only a reward list of exactly one equipment entry is shown; otherwise the row is left as
		// it was.
		if( ItemInfoList.Count != 1 )
			return;
		
		if( ItemInfoList[0].item_type_no != Types.REWARD_TYPE_EQUIP )
			return;
		
		// Hiding MatParent leaves only the rewarded equipment visible in this row.
		MatParent.SetActive(false);
		MatEquip.SetIcon(ItemInfoList[0].item_info_no);
	}
	
	
	#region event
	void	OnEquipInfo()
	{
		MatEquip.OnEquipInfo();
	}

	/// <summary>
	/// These handlers assume MatItem has at least two entries.
	/// </summary>
	void	OnMatItemHowToGet1()
	{
		MatItem[0].OnHowToGet();
	}
	void	OnMatItemHowToGet2()
	{
		MatItem[1].OnHowToGet();
	}
	
	#endregion event
}
