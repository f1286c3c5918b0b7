/*
 * Shows one hero as a large list row with an info button and an optional team label, and passes
 * taps to a cHeroListFeedback screen. setData stores the hero and position, redraws every field
 * through update and then builds the team label. setMain must supply the screen before a tap
 * arrives, since selectHeroItem calls it directly.
 */
using UnityEngine;

public class cHeroChoiceBig : cUIScrollListBase
{
	public UISprite mSprBattleType;

	public UITexture mSprFace;

	public UISprite mSprCheck;

	public UILabel mLblName;

	public UILabel mLblLevel;

	public UILabel mLblStrengthenLevel;

	public UISprite mSprGrade;

	public UIImageButton mBtnHeroInfo;

	public UILabel mLblButtonLabel;

	public UILabel mLblGroup;

	public UISprite mSprGroupBG;

	public UISprite BG;

	public GameObject mAchieveMaxLevel;

	public GameObject mNew;

	private int mFeedbackType;

	private cHeroListFeedback mMain;

	public int mListPos;

	public cHeroInfo mHeroInfo;

	public void setData(int pos, cHeroInfo hero, bool bPlacement = false)
	{
		this.mHeroInfo = hero;
		this.mListPos = pos;
		this.update();
		this.CheckGroup(bPlacement);
	}

	public void update()
	{
		this.mSprBattleType.spriteName = this.mHeroInfo.getIconBattleType3();
		this.mSprFace.mainTexture = Util.getFaceTex(this.mHeroInfo.hero_data, this.mHeroInfo.CostumeInfo.costume_info_no);
		this.mLblLevel.text = "Lv." + this.mHeroInfo.getUILevel();
		this.mSprGrade.spriteName = this.mHeroInfo.getIconGradeforHeroEvo1();
		this.mSprGrade.MakePixelPerfect();
		// A non-zero strengthen level is appended after the name, e.g. level 2 adds +2.
		if (this.mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel != 0)
		{
			this.mLblName.text = LocalDefine.GetConcatString(new object[]
			{
				this.mHeroInfo.hero_data.mRealName,
				"<3bf96c>+",
				this.mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel
			});
		}
		else
		{
			this.mLblName.text = this.mHeroInfo.hero_data.mRealName;
		}
		this.mLblStrengthenLevel.text = string.Empty;
		if (this.mAchieveMaxLevel != null)
		{
			this.mAchieveMaxLevel.SetActive(GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel(this.mHeroInfo.hero_info_no));
		}
		// The new marker is only read here; this row does not clear it on tap.
		if (this.mNew != null)
		{
			cNavNewContentManager.EContent contentType = cNavNewContentManager.EContent.Hero;
			int[] heroNos = new int[]
			{
				this.mHeroInfo.hero_no
			};
			this.mNew.SetActive(cNavigationManager.Instance.IsNewContent(contentType, heroNos));
		}
		// The info button's images are set from the hero data's face value.
		this.mBtnHeroInfo.SetImages(this.mHeroInfo.hero_data.face);
	}

	private void CheckGroup(bool bPlacement)
	{
		this.mSprGroupBG.gameObject.SetActive(bPlacement);
		this.mLblGroup.gameObject.SetActive(bPlacement);
		if (bPlacement)
		{
			string groupText = string.Empty;
			int[] groupPlacements = cPlacementGroupManager.Instance.isAnyGroupPlacement(this.mHeroInfo.hero_no);
			if (groupPlacements == null)
			{
				return;
			}
			bool hasTeam = false;
			// Every non-zero group is listed by one-based index with no star substitution: [1, 0,
			// 2] gives 1, 3 followed by the team label. On a null result the label text is not
			// rewritten.
			for (int i = 0; i < groupPlacements.Length; i++)
			{
				if (groupPlacements[i] != 0)
				{
					if (hasTeam)
					{
						groupText += ", ";
					}
					groupText += (i + 1).ToString();
					hasTeam = true;
				}
			}
			groupText += DataString.Get("UI_LABEL_TEAM");
			this.mLblGroup.text = groupText;
		}
	}

	public void setMain(int feedback_type, cHeroListFeedback main)
	{
		this.mMain = main;
		this.setFeedbackType(feedback_type);
	}

	public void setFeedbackType(int feedback_type)
	{
		this.mFeedbackType = feedback_type;
	}

	private void selectHeroItem()
	{
		// The -999 hero number is refused outside the tutorial; during a tutorial it is forwarded
		// like any other.
		if (!cTutorialManager.Instance.IsTutorial() && this.mHeroInfo.hero_no == -999)
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_SELECT_HERO"));
		}
		else
		{
			this.mMain.selectHeroItem(this.mFeedbackType, this);
		}
	}

	public void SetCheck(bool tf)
	{
		this.mSprCheck.gameObject.SetActive(tf);
	}

	private void doDetail()
	{
	}
}
