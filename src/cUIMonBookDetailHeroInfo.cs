/*
 * Fills a hero detail panel from a cHeroInfo: setData copies name, icons, description and level
 * cap into labels, hands the hero to the skill view and shows the info tab. levelUp and levelDown
 * step a preview level through updateStatus, which clamps to 1..maxLv, writes the level back into
 * the shared cHeroInfo and redraws seven color-tagged stat labels. The parameterless do* handlers
 * switch tabs and open or close the five skill tooltips, whose visibility depends on the
 * mbTooltipEnable flags.
 */
using UnityEngine;

public class cUIMonBookDetailHeroInfo : MonoBehaviour {

	#region status idx

	/// <summary>
	/// Each value is an index into mLblStatus, so the label array order must follow this enum
	/// order.
	/// </summary>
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

	#region tooltip

	/// <summary>
	/// Indexes into mTootipObjects and mbTooltipEnable, one per skill slot.
	/// </summary>
	private const int _dTOOLTIP_LEADER = 0;
	private const int _dTOOLTIP_ACTIVE01 = 1;
	private const int _dTOOLTIP_ACTIVE02 = 2;
	private const int _dTOOLTIP_PASSIVE01 = 3;
	private const int _dTOOLTIP_PASSIVE02 = 4;

	#endregion

	#region skill type

	private const int _dSKILL_TYPE_ACTIVE = 1;
	private const int _dSKILL_TYPE_PASSIVE = 2;
	private const int _dSKILL_TYPE_LEADER = 3;

	#endregion

	private cBaseStatus mStatus;

	public GameObject mFamousName;
	public UILabel mLblFamousName;

	public UILabel mLblName;
	public UILabel[] mLblStatus = new UILabel[7];
	public UISprite mSprStar;
	public UISprite mSprTribeType;
	public UISprite mSprBattleType;

	public UILabel mLblLevelCur;
	public UILabel mLblLevelMax;

	public UILabel mLblDesc;

	public UILabel mLblTribeTypeName;

	public UISprite[] mSkillIcon = new UISprite[5];

	public GameObject[] mTootipObjects = new GameObject[5];
	public UILabel[] mTootips = new UILabel[5];
	/// <summary>
	/// A tooltip opens on press only when its slot's flag here is true.
	/// </summary>
	private bool[] mbTooltipEnable = new bool[5];

	public GameObject mTapInfo;
	public GameObject mTapSkill;

	public cUITapButtonActive mBtnTapInfo;
	public cUITapButtonActive mBtnTapSkill;

	public cUIHeroDetailSkill mHeroSkill;

	private cHeroInfo mHeroInfo;

	private int mnLevelMax = 99;
	private int mnLevelCur = 1;

	public cHeroInfo MonBookDetailHeroInfo
	{
		get { return mHeroInfo; }
	}

	/// <summary>
	/// Heroes with mercenary_grade 1 show their name in the mFamousName panel and the plain name
	/// label is cleared. If the hero's level lies outside 1..maxLv, updateStatus returns early and
	/// the current-level and stat labels keep their previous text.
	/// </summary>
	public void setData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;

		if ( hero_info.hero_data.mercenary_grade == 1 )
		{
			mFamousName.SetActive(true);
			mLblFamousName.text = mHeroInfo.hero_data.name;
			mLblName.text = string.Empty;
		}
		else
		{
			mFamousName.SetActive(false);
			mLblName.text = mHeroInfo.hero_data.name;
		}

		mSprStar.spriteName = mHeroInfo.getIconGradeForHeroDetail();
		mSprStar.MakePixelPerfect();

		mSprBattleType.spriteName = mHeroInfo.getIconBattleType();
		mSprTribeType.spriteName = mHeroInfo.getIconTribeType();
		mSprTribeType.MakePixelPerfect();

		mnLevelCur = mHeroInfo.LevelInfo.Level;
		mnLevelMax = mHeroInfo.hero_data.maxLv;
		mLblLevelMax.text = mnLevelMax.ToString();

		mLblDesc.text = mHeroInfo.hero_data.mDesc;

		mLblTribeTypeName.text = mHeroInfo.GetDataStringTribeType();

		mHeroSkill.setData(mHeroInfo);

		updateStatus(hero_info.LevelInfo.Level);

		mTapInfo.SetActive(true);
		mTapSkill.SetActive(false);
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
	/// Out-of-range levels are ignored, so levelUp at 99 with a cap of 99 calls this with 100 and
	/// nothing changes. The level is written into the hero info, which the caller also holds,
	/// before the stats are read.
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

	/// <summary>
	/// Picks a color tag by whether the value reaches 900: 900 gives "&lt;fd5151&gt;900", 899 gives
	/// "&lt;fdfd7e&gt;899".
	/// </summary>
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

	private void doPressTooltip1()
	{
		pressTooltip(_dTOOLTIP_LEADER);
	}

	private void doPressTooltip2()
	{
		pressTooltip(_dTOOLTIP_ACTIVE01);
	}

	private void doPressTooltip3()
	{
		pressTooltip(_dTOOLTIP_ACTIVE02);
	}

	private void doPressTooltip4()
	{
		pressTooltip(_dTOOLTIP_PASSIVE01);
	}

	private void doPressTooltip5()
	{
		pressTooltip(_dTOOLTIP_PASSIVE02);
	}

	private void pressTooltip(int idx)
	{
		if ( mbTooltipEnable[idx] )
		{
			mTootipObjects[idx].SetActive(true);
		}
	}

	/// <summary>
	/// Hides all tooltip objects; the loop bound comes from mTootips, which is sized the same as
	/// mTootipObjects.
	/// </summary>
	private void doReleaseTooltip()
	{
		for ( int i = 0; i < mTootips.Length; ++i )
		{
			mTootipObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// Shows the info tab and marks its button active, the reverse of doShowTapSkill.
	/// </summary>
	private void doShowTapInfo()
	{
		mTapInfo.SetActive(true);
		mTapSkill.SetActive(false);
		mBtnTapInfo.SetTapButton(true);
		mBtnTapSkill.SetTapButton(false);
	}

	private void doShowTapSkill()
	{
		mTapInfo.SetActive(false);
		mTapSkill.SetActive(true);
		mBtnTapInfo.SetTapButton(false);
		mBtnTapSkill.SetTapButton(true);
	}

	private void ShowTapInfo(bool is_showtapinfo)
	{
	}
}
