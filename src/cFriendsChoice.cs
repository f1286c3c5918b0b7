/*
 * Shows a friend's hero as a selectable list row and passes selection to a cHeroListFeedback
 * screen. setMain stores the screen and feedback type; setData caches the hero's numbers, fills
 * the face, grade, name, level and leader skill, and applies the selected state.
 */
using UnityEngine;

public class cFriendsChoice : cUIScrollListBase
{
	public UISprite mSprHeroFace;

	public UISprite mSprStarGrade;

	public UISprite mSprFriendSkill;

	public UISprite mSprIconSNS;

	public UISprite mSprSelect;

	public UILabel mHeroName;

	public UILabel mFriendName;

	public UILabel mHeroLevel;

	public UILabel mLblFriendSkillDesc;

	private int mType;

	private int mGrade;

	private int mLevel;

	private bool mbFriend;

	private bool mbRecommend;

	public cHeroInfo mHeroInfo;

	public int mListPos;

	public int mHeroNo;

	private int mFeedbackType;

	private cHeroListFeedback mMain;

	public void setMain(int feedback_type, cHeroListFeedback main)
	{
		this.mMain = main;
		this.setFeedbackType(feedback_type);
	}

	public void setFeedbackType(int feedback_type)
	{
		this.mFeedbackType = feedback_type;
	}

	public void setData(int pos, cHeroInfo hero, string inFriendName, bool bSelect)
	{
		this.mHeroInfo = hero;
		this.mHeroNo = hero.hero_no;
		this.mListPos = pos;
		this.mType = hero.hero_data.battleType;
		this.mGrade = hero.hero_data.grade;
		this.mLevel = hero.LevelInfo.Level;
		this.mSprStarGrade.spriteName = hero.getIconGrade();
		this.mSprStarGrade.MakePixelPerfect();
		this.mSprHeroFace.spriteName = hero.getIconFace();
		this.mHeroName.text = hero.hero_data.name;
		this.mFriendName.text = inFriendName;
		// The label reads, for example, LV.12 for level 12.
		this.mHeroLevel.text = "LV." + this.mLevel;
		// Without a leader skill the row falls back to the Skill_01 icon and an empty description.
		DataFormSkill dataFormSkill = hero.GetLeaderSkill();
		if (dataFormSkill != null)
		{
			this.mSprFriendSkill.spriteName = dataFormSkill.icon;
			this.mLblFriendSkillDesc.text = dataFormSkill.name;
		}
		else
		{
			this.mSprFriendSkill.spriteName = "Skill_01";
			this.mLblFriendSkillDesc.text = string.Empty;
		}
		this.setSelect(bSelect);
	}

	public void setSelect(bool bSelect)
	{
		// Selection only swaps the background sprite between the two list frames.
		this.mSprSelect.spriteName = ((!bSelect) ? "BG_ListFriends01" : "BG_ListFriends02");
	}

	private void selectHeroItem()
	{
		// Nothing happens until setMain has supplied a screen.
		if (this.mMain != null)
		{
			this.mMain.selectHeroItem(this.mFeedbackType, this);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
