/*
 * Shows one hero as a high-fusion material slot. Build fills the slot from a cHeroInfo, and Reset
 * empties it. A touch reports the current hero through TouchCallback.
 */
using UnityEngine;

public class cUIFusionHighHeroMat : MonoBehaviour 
{
	public delegate void FusionHighHeroMatDelegate( cHeroInfo hero_info );
	public FusionHighHeroMatDelegate TouchCallback;
	
	public UITexture Icon;
	public UISprite BattleType;
	public UISprite Grade;
	public UILabel Level;
	public UILabel Name;

	private cHeroInfo mHeroInfo;
	public cHeroInfo HeroInfo { get { return mHeroInfo; } }

	public void Build(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;

		// Build shows the icon again after Reset has hidden it.
		Icon.gameObject.SetActive(true);
		
		Icon.mainTexture = Util.getFaceTex( hero_info.hero_data, hero_info.CostumeInfo.costume_info_no );
		BattleType.spriteName = hero_info.getIconBattleType3();
		Grade.spriteName = hero_info.getIconGradeforHeroEvo1();
		Grade.MakePixelPerfect();
		Level.text = LocalDefine.GetConcatString(new object[]{ "Lv.", hero_info.LevelInfo.Level, } );
		
		// A strengthen level above zero is added to the name, so level 3 shows as the name
		// followed by "+3".
		if (hero_info.UpgradeLevelInfo.mCurrStrengthenLevel > 0) {
			Name.text = LocalDefine.GetConcatString(new object[]{ hero_info.hero_data.mRealName, "+", hero_info.UpgradeLevelInfo.mCurrStrengthenLevel, } );
		} else {
			Name.text = hero_info.hero_data.mRealName;		
			
		}
	}
	
	public void Reset()
	{
		// After Reset, a touch still calls TouchCallback, which then receives null.
		mHeroInfo = null;

		Icon.gameObject.SetActive(false);
		
		BattleType.spriteName = string.Empty;
		Grade.spriteName = string.Empty;
		Level.text = string.Empty;
		Name.text = string.Empty;
	}

	void OnTouchItem()
	{
		if( TouchCallback != null )
		{
			TouchCallback( HeroInfo );
		}
	}
}
