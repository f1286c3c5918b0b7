/*
 * Shows the icon, name and description of the recipe selected in the production popup, and keeps
 * that recipe as RecipeData, which the popup reads as its current selection.
 */
using UnityEngine;

public class cUIRecipeRewardInfo : MonoBehaviour
{
	public UISprite Icon;
	public UILabel Name;
	public UILabel Desc;

	private DataFormEquipRecipe mRecipeData;

	public DataFormEquipRecipe RecipeData	{ get { return mRecipeData; } }

	public void SetData( DataFormEquipRecipe recipe_data)
	{
		mRecipeData = recipe_data;

		BuildUI();
	}

	void BuildUI()
	{
		if(mRecipeData == null)
		{
			Icon.spriteName	= string.Empty;
			Name.text		= string.Empty;
			Desc.text		= string.Empty;
		}
		else
		{
			Icon.spriteName	= mRecipeData.make_icon;
			Name.text		= mRecipeData.make_name;
			Desc.text		= mRecipeData.make_desc;
		}
	}
}
