/*
 * Shows one owned hero as a list row and turns taps into selection, detail or multi-sell actions
 * on a cHeroListFeedback screen. setMain registers the row as the screen's observer and sets the
 * choice mode, which later cHeroChoiceTypeParam notifications can replace. setData fills the face,
 * name, level, grade, status and team labels, clears any chosen state, then lays out the
 * infinite-mode overlay, which depends on the team label set just before it. A first tap marks the
 * row and notifies the screen; once updataChooseItem marks it chosen, a second tap or a long press
 * opens the hero detail.
 */
using System;
using UnityEngine;

public class cHeroChoice : cUIScrollListBase, IObserver
{
	public UITexture mSprFace;

	public GameObject mIsNew;

	public UILabel mLblName;

	public UILabel mLblLevel;

	public UILabel mLblStrengthenLevel;

	public UISprite mSprGrade;

	public UISprite mSprBattleType;

	public UILabel mLblTribeType;

	public UILabel mExploring;

	public GameObject mAchieveMaxLevel;

	public UISprite mSprChooseLine;

	public GameObject mDetailIconObject;

	public GameObject mAlphaObject;

	public GameObject mGroupBackgroundObject;

	public UILabel mLblGroup;

	public UISprite BoxBG;

	public GameObject mCheck;

	private bool mbPlacement;

	private int mFeedbackType;

	private cHeroListFeedback mMain;

	private cHeroManagement2D mHeroMangement2D;

	public int mListPos;

	public cHeroInfo mHeroInfo;

	protected EHeroChoiceType mChoiceType;

	public GameObject InfiniteParent;

	public GameObject InfiniteRestriction;

	public GameObject InfiniteDead;

	public GameObject InfiniteBlackBG;

	public UISlider InfiniteHPBar;

	public GameObject MaxUpgradeOutline;

	/// <summary>
	/// True while a press is held and no drag has happened since; it gates the long-touch detail.
	/// </summary>
	private bool _isPressed;

	public void setData(int pos, cHeroInfo hero, int current_group_idx, bool bPlacement, cHeroManagement2D hero_management = null)
	{
		// A null argument keeps the previous manager, so a reused row still holds the one it was
		// last given.
		if (hero_management != null)
		{
			this.mHeroMangement2D = hero_management;
		}
		this.mHeroInfo = hero;
		this.mListPos = pos;
		cNavNewContentManager.EContent contentType = cNavNewContentManager.EContent.Hero;
		int[] heroNos = new int[]
		{
			hero.hero_no
		};
		this.mIsNew.SetActive(cNavigationManager.Instance.IsNewContent(contentType, heroNos));
		this.mSprFace.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
		// A non-zero strengthen level is appended after the name with the tag string, e.g. level 3
		// adds +3.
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
		if (this.MaxUpgradeOutline != null)
		{
			// The outline shows from strengthen level 9 upward.
			if (this.mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel < 9)
			{
				this.MaxUpgradeOutline.SetActive(false);
			}
			else
			{
				this.MaxUpgradeOutline.SetActive(true);
			}
		}
		this.mLblLevel.text = "Lv." + this.mHeroInfo.getUILevel();
		this.mSprGrade.spriteName = this.heroStarGrade(this.mHeroInfo.hero_data.grade);
		this.mSprGrade.MakePixelPerfect();
		this.mLblStrengthenLevel.text = string.Empty;
		this.mSprBattleType.spriteName = this.getIconBattleType();
		if (this.mLblTribeType != null)
		{
			this.mLblTribeType.text = hero.GetDataStringTribeType();
		}
		if (this.mExploring != null)
		{
			this.mExploring.gameObject.SetActive(hero.hero_status != cHeroInfo.EHeroStatus.Active);
			this.mExploring.text = cHeroInfo.GetHeroStatusText(hero.hero_status);
		}
		if (this.mAchieveMaxLevel != null)
		{
			this.mAchieveMaxLevel.SetActive(GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel(hero.hero_info_no));
		}
		// update sets mbPlacement itself and decides the team label that SetInfiniteTower reads
		// through IsContainTeam, so it must run before SetInfiniteTower.
		this.update(bPlacement);
		this.mbPlacement = bPlacement;
		this.setAlpha(false);
		this.mDetailIconObject.SetActive(false);
		this.releaseChooseItem();
		this.SetInfiniteTower();
	}

	public string heroStarGrade(int grade)
	{
		return cHeroInfo.GetIconGrade(grade);
	}

	public string getIconBattleType()
	{
		return cHeroInfo.GetIconAttribute(this.mHeroInfo.BattleType);
	}

	public void setMain(int feedback_type, cHeroListFeedback main, EHeroChoiceType choice_type = EHeroChoiceType.NONE)
	{
		this.mMain = main;
		this.mMain.AddObserver(this);
		this.mChoiceType = choice_type;
		this.setFeedbackType(feedback_type);
	}

	protected virtual void update(bool bPlacement)
	{
		this.mbPlacement = bPlacement;
		// Without a management screen the team label is hidden whatever bPlacement says.
		if (this.mHeroMangement2D == null)
		{
			this.mGroupBackgroundObject.SetActive(false);
			this.mLblGroup.gameObject.SetActive(false);
			return;
		}
		this.mGroupBackgroundObject.SetActive(bPlacement);
		this.mLblGroup.gameObject.SetActive(bPlacement);
		if (bPlacement)
		{
			string groupText = string.Empty;
			int[] groupPlacements = cPlacementGroupManager.Instance.isAnyGroupPlacement(this.mHeroInfo.hero_no);
			// On null the method returns before the label text is written.
			if (groupPlacements == null)
			{
				return;
			}
			bool hasTeam = false;
			// Lists every non-zero group by its one-based number, except the index given by
			// GetServerToClientGroupIndex(1), which shows the star label. With placements [0, 3,
			// 0, 5] and neither index being the star one, the text is 2, 4 followed by the team
			// label.
			for (int i = 0; i < groupPlacements.Length; i++)
			{
				if (groupPlacements[i] != 0)
				{
					if (hasTeam)
					{
						groupText += ", ";
					}
					if (i == cPlacementGroupManager.GetServerToClientGroupIndex(1))
					{
						groupText += DataString.Get("UI_LABEL_STAR_SHAPE");
					}
					else
					{
						groupText += (i + 1).ToString();
					}
					hasTeam = true;
				}
			}
			groupText += DataString.Get("UI_LABEL_TEAM");
			this.mLblGroup.text = groupText;
		}
	}

	public void setFeedbackType(int feedback_type)
	{
		this.mFeedbackType = feedback_type;
	}

	public virtual void selectHeroItem()
	{
		cNavNewContentManager.EContent contentType = cNavNewContentManager.EContent.Hero;
		int[] heroNos = new int[]
		{
			this.mHeroInfo.hero_no
		};
		// The new mark is cleared before the busy check, so even a refused tap removes it.
		cNavigationManager.Instance.ReleaseNewContent(contentType, heroNos);
		if (!this.IsPossibleSelectHero())
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_IS_BUSY"));
			return;
		}
		// Choice types other than these two take no action.
		switch (this.mChoiceType)
		{
		case EHeroChoiceType.NONE:
			this.SelectHeroByNoneType();
			break;
		case EHeroChoiceType.MULTI_SELL:
			this.SelectHeroByMultiSellType();
			break;
		}
	}

	private bool IsPossibleSelectHero()
	{
		// NewLand allows only Active heroes, InfiniteChallenge allows any status, and every other
		// mode allows Active or Group.
		ECoreType coreType = GlobalData.Instance.CoreType;
		if (coreType == ECoreType.NewLand)
		{
			return this.mHeroInfo.hero_status == cHeroInfo.EHeroStatus.Active;
		}
		if (coreType != ECoreType.InfiniteChallenge)
		{
			return this.mHeroInfo.hero_status == cHeroInfo.EHeroStatus.Active || this.mHeroInfo.hero_status == cHeroInfo.EHeroStatus.Group;
		}
		return true;
	}

	protected void SelectHeroByNoneType()
	{
		// The detail icon is on only after updataChooseItem matched this hero, so the first tap
		// selects and the next opens the detail.
		if (!this.mDetailIconObject.activeSelf)
		{
			this.mSprChooseLine.gameObject.SetActive(true);
			this.mMain.selectHeroItem(this.mFeedbackType, this);
		}
		else
		{
			this.doDetail();
		}
	}

	protected void SelectHeroByMultiSellType()
	{
		this.mMain.doSelectSellHeroItem(this.mListPos, this);
	}

	public void setAlpha(bool b)
	{
		this.mAlphaObject.SetActive(b);
	}

	public void releaseChooseItem()
	{
		this.mSprChooseLine.gameObject.SetActive(false);
		this.mDetailIconObject.SetActive(false);
	}

	public void updataChooseItem(cHeroInfo choose_hero)
	{
		// Chosen only when both heroes exist and their hero numbers match; otherwise the line and
		// detail icon are cleared.
		bool isChosen = choose_hero != null && this.mHeroInfo != null && this.mHeroInfo.hero_no == choose_hero.hero_no;
		this.mSprChooseLine.gameObject.SetActive(isChosen);
		this.mDetailIconObject.SetActive(isChosen);
	}

	private void doDetail()
	{
		if (this.mDetailIconObject.activeSelf)
		{
			this.showHeroDetail();
		}
	}

	private void showHeroDetail()
	{
		if (this.mHeroInfo == null)
		{
			return;
		}
		this.mSprChooseLine.gameObject.SetActive(false);
		// For the friend-visit feedback type the method only hides the choose line.
		if (this.mFeedbackType != cHeroListFeedback.FEEDBACK_TYPE_VISIT_FRIEND_HERO_DETAIL)
		{
			this.releaseChooseItem();
			bool bCreateBtn = false;
			// Placement is offered in the detail only in placement mode and only when this hero is
			// not the current leader.
			bool bShowPlace = this.mbPlacement && cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() != this.mHeroInfo.hero_no;
			this.mMain.showHeroDetailList(this.mHeroInfo, bCreateBtn, bShowPlace, this.mHeroMangement2D);
		}
	}

	public void SetCheck(bool tf)
	{
		this.mCheck.SetActive(tf);
	}

	public void OnLongTouch(GameObject obj)
	{
		// A drag since the press cleared the flag, so scrolling the list does not open the detail.
		if (!this._isPressed)
		{
			return;
		}
		if (ATManager.getInstance().IsTutorialPlaying())
		{
			return;
		}
		this.showHeroDetail();
	}

	public void OnDrag(Vector2 delta)
	{
		this._isPressed = false;
	}

	private void OnPress(bool pressed)
	{
		this._isPressed = pressed;
	}

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cHeroChoiceTypeParam)
		{
			this.UpdateHeroChoiceType(param as cHeroChoiceTypeParam);
		}
	}

	private void UpdateHeroChoiceType(cHeroChoiceTypeParam param)
	{
		this.mChoiceType = param.ChoiceType;
	}

	private void SetInfiniteTower()
	{
		if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
		{
			DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
			// A hero failing the current stage's restriction gets the restriction overlay and dark
			// backdrop with no HP bar; a passing hero gets no overlay.
			if (!LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(this.mHeroInfo, dataFormInfiniteOrdeal.restriction, dataFormInfiniteOrdeal.restriction_count))
			{
				this.InfiniteParent.SetActive(true);
				this.InfiniteRestriction.SetActive(true);
				this.InfiniteDead.SetActive(false);
				this.InfiniteBlackBG.SetActive(true);
				this.InfiniteHPBar.gameObject.SetActive(false);
			}
			else
			{
				this.InfiniteParent.SetActive(false);
			}
		}
		else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
		{
			this.InfiniteParent.SetActive(true);
			this.InfiniteRestriction.SetActive(false);
			this.InfiniteDead.SetActive(this.mHeroInfo.status.InfiniteChallengeHP == 0);
			this.InfiniteBlackBG.SetActive(this.mHeroInfo.status.InfiniteChallengeHP == 0);
			this.InfiniteHPBar.gameObject.SetActive(true);
			// HP is on a 0 to 10000 scale, so 2500 fills a quarter of the bar; at 0 the dead
			// overlay and dark backdrop show.
			this.InfiniteHPBar.value = this.mHeroInfo.status.InfiniteChallengeHP / 10000f;
			// The bar sits lower when the team label is visible.
			if (this.IsContainTeam())
			{
				this.InfiniteHPBar.transform.localPosition = new Vector3(45.80003f, 313f, 0f);
			}
			else
			{
				this.InfiniteHPBar.transform.localPosition = new Vector3(45.80003f, 343.2f, 0f);
			}
		}
		else
		{
			this.InfiniteParent.SetActive(false);
		}
	}

	private bool IsContainTeam()
	{
		return this.mGroupBackgroundObject.activeSelf;
	}
}
