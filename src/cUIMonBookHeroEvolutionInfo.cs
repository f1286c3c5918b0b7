/*
 * Shows a hero's evolution preview: setData fills name, grade, battle and tribe icons, description
 * and level cap, then starts the preview at level 1. levelUp and levelDown move that level within
 * 1..maxLv, and each accepted level is written into the hero's LevelInfo before the seven stat
 * labels are redrawn.
 */
using UnityEngine;

public class cUIMonBookHeroEvolutionInfo : MonoBehaviour {

	#region status idx

	private enum _eStatus
	{
		HP = 0,
		STR,
		DEF,
		SP,
		DEX,
		SPD,
		INT,
	}

	#endregion

	private cBaseStatus mStatus;

	public UILabel mLblName;
	public UILabel[] mLblStatus = new UILabel[7];
	public UISprite mSprStar;
	public UISprite mSprTribeType;
	public UISprite mSprBattleType;

	public UILabel mLblLevelCur;
	public UILabel mLblLevelMax;

	public UILabel mLblDesc;

	private cHeroInfo mHeroInfo;

	private int mnLevelMax = 99;
	private int mnLevelCur = 1;

	public void setData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;

		mLblName.text = mHeroInfo.hero_data.name;
		mSprStar.spriteName = mHeroInfo.getIconGradeForHeroDetail();
		mSprStar.MakePixelPerfect();

		mSprBattleType.spriteName = mHeroInfo.getIconBattleTypeForHeroDetail();
		mSprTribeType.spriteName = mHeroInfo.getIconTribeType();

		mnLevelMax = mHeroInfo.hero_data.maxLv;
		mLblLevelMax.text = mnLevelMax.ToString();

		mLblDesc.text = mHeroInfo.hero_data.mDesc;

		// Starts at level 1 whatever the hero's own level is, and this also sets the shared hero
		// info's level to 1.
		updateStatus(1);
	}

	public void levelUp()
	{
		updateStatus(mnLevelCur + 1);
	}

	public void levelDown()
	{
		updateStatus(mnLevelCur - 1);
	}

	/// <summary>
	/// A level of 0 or above maxLv returns early, leaving mnLevelCur and the labels unchanged.
	/// </summary>
	private void updateStatus(int level)
	{
		if ( level > mnLevelMax 
			|| level < 1 )
		{
			return;
		}

		mnLevelCur = level;
		mLblLevelCur.text = level.ToString();

		mHeroInfo.LevelInfo.Level = level;
		mLblStatus[(int)_eStatus.HP].text = getValueString(mHeroInfo.status.BaseStatus.HP);
		mLblStatus[(int)_eStatus.STR].text = getValueString(mHeroInfo.status.BaseStatus.STR);
		mLblStatus[(int)_eStatus.DEF].text = getValueString(mHeroInfo.status.BaseStatus.DEF);
		mLblStatus[(int)_eStatus.SP].text = getValueString(mHeroInfo.status.BaseStatus.SP);
		mLblStatus[(int)_eStatus.DEX].text = getValueString(mHeroInfo.status.BaseStatus.DEX);
		mLblStatus[(int)_eStatus.SPD].text = getValueString(mHeroInfo.status.BaseStatus.SPD);
		mLblStatus[(int)_eStatus.INT].text = getValueString(mHeroInfo.status.BaseStatus.INT);
	}

	private string getValueString(int value)
	{
		string str = string.Empty;

		if ( value >= 900 )
		{
			str = "<fd5151>";
		}
		else
		{
			str = "<fdfd7e>";
		}

		str += value.ToString();

		return str;
	}
}
