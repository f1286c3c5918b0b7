/*
 * Base scroll cell for one hero. SetData stores the cHeroInfo and calls BuildUI, which fills the
 * face by costume, grade, level, battle type and name. Either step can be overridden. The name
 * gets a "+N" suffix when the strengthen level is positive, e.g. level 3 gives "Name+3".
 */
using UnityEngine;

public class cUIScrollHeroBase : cUIScrollListBase 
{
	public UISprite BG;
	public UITexture Face;
	public UILabel Name;
	public UISprite Grade;
	public UILabel Level;
	public UISprite BattleType;
	
	protected cHeroInfo mHeroInfo		= null;
	public cHeroInfo HeroInfo			{ get { return mHeroInfo; } }
	
	public virtual void SetData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
		BuildUI();
	}
	
	protected virtual void BuildUI()
	{
		Face.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
		Grade.spriteName 	= mHeroInfo.getIconGradeforHeroEvo1();
		Grade.MakePixelPerfect();
		
		
		Level.text	= LocalDefine.GetConcatString("Lv.", mHeroInfo.LevelInfo.Level);
		
		BattleType.spriteName = mHeroInfo.getIconBattleType3();
		if(mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
		{
			Name.text = LocalDefine.GetConcatString(mHeroInfo.hero_data.mRealName, "+", mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel);
		}
		else
		{
			Name.text = mHeroInfo.hero_data.mRealName;
		}
		
	}
	
}
