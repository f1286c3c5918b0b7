/*
 * Shows a friend's leader hero as a selectable list row with a row of star sprites and two
 * alternative layouts. setMain stores the screen and feedback type that selectHeroItem forwards;
 * setData reads every value from the friend's LeaderHero and then applies the selected state.
 */
using UnityEngine;

public class cFriendsChoice2D : cUIScrollListBase
{
	/// <summary>
	/// Index into mUIs for the unselected layout; _dSELECT is the index of the selected one.
	/// </summary>
	private const int _dDEFAULT = 0;

	private const int _dSELECT = 1;

	public UISprite mSprHeroFace;

	public UISprite[] mSprStarGrade = new UISprite[6];

	public UISprite mSprFriendSkill;

	public UISprite mSprSelect;

	public UILabel mHeroName;

	public UILabel mFriendName;

	public UILabel mHeroLevel;

	public GameObject[] mUIs = new GameObject[2];

	private int mType;

	private int mGrade;

	private int mLevel;

	private bool mbFriend;

	private bool mbRecommend;

	public cFriendInfo mFriendInfo;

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

	public void setData(int pos, cFriendInfo friend, string inFriendName, bool bSelect)
	{
		this.mFriendInfo = friend;
		this.mHeroNo = friend.LeaderHero.hero_no;
		this.mListPos = pos;
		this.mType = friend.LeaderHero.hero_data.battleType;
		this.mGrade = friend.LeaderHero.hero_data.grade;
		this.mLevel = friend.LeaderHero.LevelInfo.Level;
		// Enables stars up to the grade: grade 4 lights the first four of six, and a grade at or
		// above the array length lights them all.
		for (int i = 0; i < this.mSprStarGrade.Length; i++)
		{
			this.mSprStarGrade[i].enabled = (i + 1 <= this.mGrade);
		}
		this.mSprHeroFace.spriteName = friend.LeaderHero.getIconFace();
		this.mHeroName.text = friend.LeaderHero.hero_data.name;
		this.mFriendName.text = inFriendName;
		// Unlike cFriendsChoice, the level is shown as a bare number.
		this.mHeroLevel.text = this.mLevel.ToString();
		DataFormSkill dataFormSkill = friend.LeaderHero.GetLeaderSkill();
		if (dataFormSkill != null)
		{
			this.mSprFriendSkill.spriteName = dataFormSkill.icon;
		}
		else
		{
			this.mSprFriendSkill.spriteName = "Skill_01";
		}
		this.setSelect(bSelect);
	}

	/// <summary>
	/// Exactly one of the two layouts is active at a time, and the highlight sprite is enabled only
	/// with the selected one.
	/// </summary>
	public void setSelect(bool bSelect)
	{
		this.mSprSelect.enabled = bSelect;
		this.mUIs[0].SetActive(!bSelect);
		this.mUIs[1].SetActive(bSelect);
	}

	private void selectHeroItem()
	{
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
