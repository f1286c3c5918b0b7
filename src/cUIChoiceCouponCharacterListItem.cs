/*
 * One row in the hero choice list. SetData keeps the gacha entry and continues only when its
 * reward type is 3 and the hero exists in data. It then builds a cHeroInfo with id -1 and fills
 * the icon, grade, name, battle type and tribe. Otherwise HeroInfo and the visuals keep their
 * earlier values, and HeroInfo is null for a fresh row. OnTouchItem passes HeroInfo to
 * TouchItemCallback.
 */
using UnityEngine;

public class cUIChoiceCouponCharacterListItem : cUIScrollListBase 
{
	public delegate void ChoiceCouponCharaterListDelegate(cHeroInfo hero_info);
	public ChoiceCouponCharaterListDelegate TouchItemCallback;
	
	public UITexture Icon;
	public UISprite Grade;
	public UISprite BattleType;
	public UILabel TribeType;
	public UILabel Name;
	public GameObject Select;
	
	private DataFormGachaSelect  mGachaSelectData;
	private cHeroInfo mHeroInfo;

	public cHeroInfo HeroInfo
	{
		get{return mHeroInfo;}
	}

	public void SetData(DataFormGachaSelect gacha_select_data)
	{
		mGachaSelectData = gacha_select_data;
		
		if (mGachaSelectData.reward_type != 3)
			return;
			
		DataFormHero hero_data = cDataUtil.GetDataFormHero(mGachaSelectData.reward_info_no);
		if (hero_data == null)
			return;
		
		mHeroInfo = new cHeroInfo(-1, hero_data);
		
		BuildUI();
	}
	
	private void BuildUI()
	{
		Icon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
		Grade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
		Grade.MakePixelPerfect();
		
		// The name gets a "+N" suffix for a positive strengthen level, so level 2 yields the real
		// name followed by "+2".
		if( mHeroInfo.LevelInfo.currStrengthenLevel > 0 )
			Name.text = LocalDefine.GetConcatString(new object[] { mHeroInfo.hero_data.mRealName, "+", mHeroInfo.LevelInfo.currStrengthenLevel });
		else
			Name.text = mHeroInfo.hero_data.mRealName;
			
		BattleType.spriteName = mHeroInfo.getIconBattleType3();
		TribeType.text = mHeroInfo.GetDataStringTribeType();
	}
	
	public void SetActiveSelect(bool is_active)
	{
		Select.SetActive(is_active);
	}
	
	/// <summary>
	/// Also called by the chooser to select the first row automatically; a null HeroInfo is passed
	/// through as is.
	/// </summary>
	public void OnTouchItem()
	{
		if (TouchItemCallback != null)
		{
			TouchItemCallback(mHeroInfo);
		}
	}
}
