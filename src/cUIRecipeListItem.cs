/*
 * Draws one recipe row of the production popup's scroll lists, showing name, icon, cost and a
 * marker for whether the player holds enough materials. A click highlights the row and reports its
 * recipe through SetRecipeCallback, which the popup assigns each time it binds the row.
 */
using UnityEngine;

public class cUIRecipeListItem : cUIScrollListBase
{ 
	public RecipeItemDelegate SetRecipeCallback;

	public delegate void RecipeItemDelegate(DataFormEquipRecipe recipe_data);

	public UISprite Icon;
	public UILabel Name;
	public UILabel Cost;

	public GameObject PossibleMake;
	public GameObject Select;

	private DataFormEquipRecipe mRecipeData;
	
	public DataFormEquipRecipe RecipeData { get { return mRecipeData; } }
	
	/// <summary>
	/// A null recipe is stored, but the widgets keep what they showed before.
	/// </summary>
	public void SetData( DataFormEquipRecipe recipe_data)
	{
		mRecipeData = recipe_data;
		
		if(mRecipeData == null)
			return;
		
		BuildUI();
	}

	void BuildUI()
	{
		Icon.spriteName	= mRecipeData.make_icon;
		Name.text		= mRecipeData.make_name;
		Cost.text		= Util.getValueWithCommaToString(mRecipeData.make_equip_cost);
		
		PossibleMake.SetActive(IsPossibleMake());
	}

	/// <summary>
	/// A first material of target type 2 is counted from owned equipment, any other from the item
	/// stock. Materials 2 and 3 count only when their info numbers are above 0.
	/// </summary>
	bool IsPossibleMake()
	{
		if(mRecipeData == null)
			return false;
		
		if(mRecipeData.material_1_target_type == 2)
		{
			int EquipCount = GlobalData.Instance.UserInfo.GetEquipCount(mRecipeData.material_1_info_no);
			if(EquipCount < mRecipeData.material_1_cnt)
				return false;
		}
		else
		{
			if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mRecipeData.material_1_info_no), mRecipeData.material_1_cnt))
				return false;
		}

		if(mRecipeData.material_2_item_info_no > 0)
		{
			if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mRecipeData.material_2_item_info_no), mRecipeData.material_2_item_info_no_cnt))
				return false;
		}

		if(mRecipeData.material_3_item_info_no > 0)
		{
			if(!HasMaterialItem(GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mRecipeData.material_3_item_info_no), mRecipeData.material_3_item_info_no_cnt))
				return false;
		}

		return true;
	}

	public bool HasMaterialItem( cItemInfo item_info, int need_cnt)
	{
		if(item_info == null)
			return false;

		if(item_info.mCount < need_cnt)
			return false;
		
		return true;
	}

	/// <summary>
	/// The popup's callback then recomputes the highlights across all rows.
	/// </summary>
	void OnSetRecipe()
	{
		ActiveSelect(true);

		if(SetRecipeCallback != null)
		{
			SetRecipeCallback(mRecipeData);
		}
	}

	public void ActiveSelect( bool is_active)
	{
		Select.SetActive(is_active);
	}
}
