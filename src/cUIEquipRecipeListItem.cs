/*
 * Shows one equipment recipe as a row in a scroll list, with the crafted equipment's icon, grade,
 * name, special type and crafting cost, plus a marker for whether the user holds every material.
 * setData must run first, because it stores the popup and recipe that IsPossibleMakeEquip and
 * doSetEquipMake read. Tapping the row hands it back to the popup as the chosen recipe.
 */
using UnityEngine;

public class cUIEquipRecipeListItem : cUIScrollListBase {
	public UISprite mSprEquip;
	public UISprite mSprGrade;
	public UILabel mLblName;
	public UILabel mLblCost;
	public UILabel SpecialType;
	public GameObject PossibleMakeEquip;
	public GameObject Select;
	
	DataFormEquipRecipe mForm;
	cPopupProductEquip mMain;
	
	public DataFormEquipRecipe Form {
		get { return mForm; }
	}
	
	public void setData( cPopupProductEquip main, DataFormEquipRecipe form)
	{
		mMain = main;
		mForm = form;

		if(mForm == null)
			return;

		System.Collections.Generic.List<DataFormRewardItemInfo> reward_item = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(form.reward_info_no);
		// The reward must be exactly one equipment entry. On any other shape the method returns
		// before the cost label and make marker are set, so they keep what an earlier call wrote.
		if(reward_item.Count != 1)	//방어로직
			return;
		if(reward_item[0].item_type_no != Types.REWARD_TYPE_EQUIP)		// 장비포인트 방어로직
			return;

		DataFormEquip equip = GameData.Instance.mEquip.Get(reward_item[0].item_info_no);
		if(equip != null)
		{
			mSprEquip.spriteName = equip.mIcon;

			mSprGrade.spriteName = cEquipInfo.GetIconGrade(equip.mGrade);
			mSprGrade.MakePixelPerfect();
			
			mLblName.text = equip.mName;
			SpecialType.text = LocalDefine.GetEquipSpecialTypeString(equip.mSpecial);
		}

		mLblCost.text = Util.getValueWithCommaToString(mForm.make_equip_cost);

		PossibleMakeEquip.SetActive(IsPossibleMakeEquip());
	}

	bool IsPossibleMakeEquip()
	{
		if(mForm == null)
			return false;

		// Material 1 is counted as owned equipment when its target type is 2 and as a stack item
		// otherwise. Materials 2 and 3 are both checked as items.
		if(mForm.material_1_target_type == 2)										// type이 장비라면
		{
			int equipCount = GlobalData.Instance.UserInfo.GetEquipCount(mForm.material_1_info_no);

			if(equipCount < mForm.material_1_cnt)
				return false;
		}
		else{
			if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_1_info_no), mForm.material_1_cnt))
				return false;
		}

		if(HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_2_item_info_no), mForm.material_2_item_info_no_cnt) == false)						
			return false;
		if(HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mForm.material_3_item_info_no), mForm.material_3_item_info_no_cnt) == false)						
			return false;

		return true;
	}

	public bool HasMaterialItem(cItemInfo item_info, int need_cnt)
	{
		// A missing item fails even when need_cnt is 0. With mCount 3 and need_cnt 5 the check
		// fails; with 5 and 5 it passes.
		if(item_info == null)
			return false;

		if(item_info.mCount < need_cnt)
			return false;
		
		return true;
	}

	public void doSetEquipMake()
	{
		if(mForm == null)
			return;

		if(mMain != null)
		{
			ActiveSelect(true);
			mMain.setEquipMake(this);
		}
	}

	public void ActiveSelect(bool is_active)
	{
		Select.SetActive(is_active);
	}
}
