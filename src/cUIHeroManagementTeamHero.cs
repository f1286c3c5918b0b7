/*
 * Draws one team slot in the hero management screen and sends its clicks back through three
 * delegates that carry the slot index and hero. One of the SetData overloads or SetTempData stores
 * the hero, and UpdateData then fills the widgets. A null hero gives the empty-slot look. At the
 * end of UpdateData, CheckUpdateInfiniteUI copies hero details into the Infinite* widgets, but
 * only in InfiniteChallenge mode. SetInfiniteTower then chooses which of the normal and Infinite
 * widget groups are visible for the current GlobalData.CoreType. ShowInsertHeroEffect runs a short
 * coroutine that flashes InsertHeroEffect.
 */
using UnityEngine;
using System.Collections;

public class cUIHeroManagementTeamHero : MonoBehaviour
{
	/// <summary>
	/// Each delegate is called from OnItemClick, OnRemoveClick or OnLongTouch with mIndex and
	/// mHero, and is skipped while it is unassigned.
	/// </summary>
	public cUIHeroManagementController.HeroPosItemDelegate OnClickCallback;
	public cUIHeroManagementController.HeroPosItemDelegate OnRemoveCallback;
	public cUIHeroManagementController.HeroPosItemDelegate OnLongTouchCallback;

	public UIImageButton mImgButton;
	public UITexture mSprFace;
	public UISprite mSprStar;
	public UISprite mSprSelect;
	public UISprite mSprSelectArrow;
	public UISprite mSprBattleType;
	public UILabel mLblLevel;
	public UILabel mLblPositionName;
	public UILabel mLblTribeType;
	public UILabel StrengthenLevel;

	public GameObject mHefoInfoGroup;
	public GameObject mButtonPopHeroObject;
	
	public UILabel TargettingPercent;
	public GameObject mMarkLeader;

	public GameObject InfiniteParent;
	public GameObject InfiniteRestriction;
	public GameObject InfiniteDead;
	public GameObject InfiniteBG;
	public UISlider   InfiniteHPBar;
	public UISlider   InfiniteBPBar;

	public GameObject InfiniteHeroParent;
	public UITexture InfiniteFace;
	public UISprite InfiniteStar;
	public UISprite InfiniteBattleType;
	public UILabel InfiniteLevel;
	public UILabel InfiniteTribeType;
	public UILabel InfiniteStrengthen;
	
	/// <summary>
	/// Shown only when the slot was filled through SetTempData, and hidden by SetData(int, int,
	/// bool).
	/// </summary>
	public GameObject TempHero;	//템포러리

	public GameObject		InsertHeroEffect;
	public GameObject		MaxUpgradeOutline;

	private int         mIndex;
	private cHeroInfo   mHero;
	private bool        mIsLeader;

	bool _isPressed = false;
	
	public cHeroInfo Hero { get { return mHero; } }

	/// <summary>
	/// Looks up the user's own hero by number and passes the result to the core SetData.
	/// </summary>
	public void SetData(int index, int hero_no, bool is_leader)
	{
		cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(hero_no);

		SetData(index, heroInfo, is_leader);

		if (TempHero != null)
		{
			TempHero.SetActive(false);
		}
	}

	/// <summary>
	/// Builds a new cHeroInfo from static hero data rather than from the user's roster. It forces
	/// the level to the hero's maxLv, re-initialises status for that level, and shows the TempHero
	/// marker.
	/// </summary>
	public void SetTempData(int index, int hero_no, bool is_leader)
	{
		DataFormHero heroData = GameData.Instance.mHeros.GetHero(hero_no);
		cHeroInfo heroInfo = new cHeroInfo(hero_no, heroData);

		//테스트
		{
			heroInfo.LevelInfo.Level					= heroInfo.hero_data.maxLv;
			heroInfo.status.Init();
		}
		//테스트 끝

		SetData(index, heroInfo, is_leader);

		if (TempHero != null)
		{
			TempHero.SetActive(true);
		}
	}

	/// <summary>
	/// The fields must be assigned before UpdateData runs, because UpdateData reads mHero and
	/// mIsLeader. InitUI runs last so that the insert effect always starts hidden.
	/// </summary>
	public void SetData(int index, cHeroInfo hero, bool is_leader)
	 {
		mIndex      = index;
		mHero       = hero;
		mIsLeader   = is_leader;

		ShowDeleteButton(false);

		UpdateData();

		InitUI();
	}

	public void InitUI()
	{
		if (InsertHeroEffect != null)
		{
			InsertHeroEffect.SetActive(false);
		}
	}
	
	/// <summary>
	/// SetLeader(false) also clears mIsLeader, so an emptied slot loses its leader flag and does
	/// not just hide the mark.
	/// </summary>
	public void SetEmpty()
	{
		mHefoInfoGroup.SetActive(false);

		mImgButton.SetImages("cs_hero_manager_inactive_");
		mImgButton.MakePixelPerfect();
		SetLeader(false);

		if (InfiniteParent != null)
		{
			InfiniteParent.SetActive(false);
		}

		if (MaxUpgradeOutline != null)
		{
			MaxUpgradeOutline.SetActive(false);
		}
	}

	public void MakeDefault()
	{
		SetSelectMode(false, false);
		ShowDeleteButton(false);
	}

	/// <summary>
	/// A null hero means an empty slot, so SetEmpty runs and nothing that would dereference mHero
	/// is reached.
	/// </summary>
	public void UpdateData()
	{
		if (mHero == null)
		{
			SetEmpty();
			return;
		}
		mHefoInfoGroup.SetActive(true);

		mSprStar.spriteName = cHeroInfo.GetIconGrade(mHero.hero_data.grade);
		mSprStar.MakePixelPerfect();

		if (mSprBattleType != null)
		{
			mSprBattleType.spriteName = mHero.getIconBattleTypeForHeroDetail();
		}

		if (mLblTribeType != null)
			mLblTribeType.text = cHeroInfo.GetDataStringTribeType((cBattleType.ETribeType)(mHero.hero_data.tribeType));
		
		mLblLevel.text = LocalDefine.GetConcatString(new object[] { "Lv", mHero.LevelInfo.Level });

		if (StrengthenLevel != null)
		{
			// The "+N" label appears only for strengthen levels above 0. For example, level 3
			// shows "+3" and level 0 hides the label.
			if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
			{
				StrengthenLevel.gameObject.SetActive(true);
				StrengthenLevel.text = LocalDefine.GetConcatString(new object[] { "+", mHero.UpgradeLevelInfo.mCurrStrengthenLevel });
			}
			else
			{
				StrengthenLevel.gameObject.SetActive(false);
			}
		}

		if (MaxUpgradeOutline != null)
		{
			// The outline is shown from strengthen level 9 upward. Level 8 hides it, and levels 9
			// and above show it.
			if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel < 9)
			{
				MaxUpgradeOutline.SetActive(false);
			}
			else
			{
				MaxUpgradeOutline.SetActive(true);
			}
		}

		SetLeader(mIsLeader);
		mImgButton.SetImages(cHeroInfo.GetBattleTypeBackGround2D((cBattleType.EBattleType)mHero.hero_data.battleType));
		mImgButton.MakePixelPerfect();

		mSprFace.mainTexture = Util.getBigFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);


		// CheckUpdateInfiniteUI must come before SetInfiniteTower: the first fills the Infinite
		// widgets and the second only sets which groups are visible.
		CheckUpdateInfiniteUI();
		SetInfiniteTower();
	}

	/// <summary>
	/// Every Infinite* widget is optional and null-checked. Outside InfiniteChallenge mode nothing
	/// is written.
	/// </summary>
	private void CheckUpdateInfiniteUI()
	{
		if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
		{
			if(InfiniteFace != null)
				InfiniteFace.mainTexture = Util.getBigFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);

			if(InfiniteStar != null)
			{
				InfiniteStar.spriteName = cHeroInfo.GetIconGrade(mHero.hero_data.grade);
				InfiniteStar.MakePixelPerfect();
			}

			if(InfiniteBattleType != null)
			{
				InfiniteBattleType.spriteName = cHeroInfo.getIconBattleType_CS_HERO_MANAGER((cBattleType.EBattleType)mHero.hero_data.battleType);
			}

			if(InfiniteLevel != null)
				InfiniteLevel.text = LocalDefine.GetConcatString(new object[] { "Lv", mHero.LevelInfo.Level });
			if (InfiniteTribeType != null)
				InfiniteTribeType.text = cHeroInfo.GetDataStringTribeType((cBattleType.ETribeType)(mHero.hero_data.tribeType));

			if (InfiniteStrengthen != null)
			{
				if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
				{
					InfiniteStrengthen.gameObject.SetActive(true);
					InfiniteStrengthen.text = LocalDefine.GetConcatString(new object[] { "+", mHero.UpgradeLevelInfo.mCurrStrengthenLevel });
				}
				else
				{
					InfiniteStrengthen.gameObject.SetActive(false);
				}
			}
		}
	}

	public void SetLeader(bool tf)
	{
		mIsLeader = tf;
		mMarkLeader.SetActive(tf);
	}

	public void SetSelectMode(bool is_show_effect, bool is_show_arrow)
	{
		mSprSelect     .gameObject.SetActive(is_show_effect);
		mSprSelectArrow.gameObject.SetActive(is_show_arrow);
	}

	public void ShowDeleteButton(bool tf)
	{
		if (mButtonPopHeroObject != null)
			mButtonPopHeroObject.SetActive(tf);
	}

	public void ShowInsertHeroEffect()
	{
		StartCoroutine(PlayInsertHeroEffect());
	}

	/// <summary>
	/// Turning the object off and then on restarts its activation even if it was already active. It
	/// is hidden again after 0.5 seconds. With no effect assigned, the coroutine ends at once.
	/// </summary>
	IEnumerator PlayInsertHeroEffect()
	{
		if (InsertHeroEffect != null)
		{
			InsertHeroEffect.SetActive(false);
			InsertHeroEffect.SetActive(true);

			yield return new WaitForSeconds(0.5f);
			
			InsertHeroEffect.SetActive(false);
		}
	}

	/// <summary>
	/// The visibility outcome depends on the mode. InfiniteOrdeal shows the restriction overlay or
	/// hides the Infinite group, based on the stage restriction check. InfiniteChallenge swaps the
	/// normal info group for the Infinite hero group and shows party HP and BP. Any other mode
	/// shows the normal info group and hides the Infinite group.
	/// </summary>
	void SetInfiniteTower()
	{
		if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
		{
			if (mHefoInfoGroup != null)
			{
				mHefoInfoGroup.SetActive(true);
			}

			DataFormInfiniteOrdeal data_restriction = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
			bool isRestriction = LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(mHero, data_restriction.restriction, data_restriction.restriction_count);
			// When the restriction check returns false, the overlay and its background are shown,
			// and the hero face group, dead mark and both bars are hidden. When it returns true,
			// the Infinite group is hidden.
			if (!isRestriction)
			{
				if (InfiniteParent != null)
				{
					if (InfiniteHeroParent != null)
					{
						InfiniteHeroParent.SetActive(false);
					}
					InfiniteParent.SetActive(true);
					InfiniteRestriction.SetActive(true);
					InfiniteBG.SetActive(true);
					InfiniteDead.SetActive(false);
					InfiniteHPBar.gameObject.SetActive(false);
					if(InfiniteBPBar != null)
						InfiniteBPBar.gameObject.SetActive(false);
				}
			}
			else
			{
				if (InfiniteParent != null)
				{
					if (mHefoInfoGroup != null)
					{
						mHefoInfoGroup.SetActive(true);
					}
					InfiniteParent.SetActive(false);
				}
			}
		}
		else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
		{
			if (InfiniteParent != null)
			{
				if (mHefoInfoGroup != null)
				{
					mHefoInfoGroup.SetActive(false);
				}

				if (InfiniteHeroParent != null)
				{
					InfiniteHeroParent.SetActive(true);
				}

				InfiniteParent.SetActive(true);
				InfiniteRestriction.SetActive(false);


				// A hero with no entry in the challenge party gets no dead mark, background or
				// bars.
				tInfiniteChallengelInfo.tPartyInfo party_hero_info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetPartyHeroInfo(mHero.hero_no);
				if(party_hero_info != null)
				{
					bool is_dead = party_hero_info.is_dead;
					InfiniteBG.SetActive(is_dead);
					InfiniteDead.SetActive(is_dead);
					InfiniteHPBar.gameObject.SetActive(true);
					// An HP of -1 is drawn as a full bar, and tPartyInfo.is_dead treats -1 as
					// alive.
					if(party_hero_info.hp == -1)
					{
						InfiniteHPBar.value = 1;
					}
					else
					{
						// The HP ceiling is MAX_HP scaled by the constant times 0.1. If the
						// constant is 25, the rate is 2.5. With MAX_HP 1000 and hp 1250, the bar
						// is 1250 / 2500 = 0.5. hp_rate is a float, so the division is never
						// integer.
						float hp_rate = GameData.Instance.mConstant.GetData("challenge_battle_hp_rate", 25) * 0.1f;
						InfiniteHPBar.value = Mathf.Clamp01(party_hero_info.hp / (mHero.status.MAX_HP * hp_rate)); // value range 0~1.
					}
					
					InfiniteBPBar.gameObject.SetActive(true);
					if(party_hero_info.bp == -1)
					{
						// A BP of -1 is drawn at a fixed 0.7 of the bar.
						InfiniteBPBar.value = 0.7f;
					}
					else
					{
						// The float cast avoids integer division, which would give 0 for any bp
						// below MAX_BP. For example, bp 30 with MAX_BP 100 gives 0.3.
						InfiniteBPBar.value = Mathf.Clamp01(party_hero_info.bp / (float)mHero.status.MAX_BP); // value range 0~1.
					}
				}
				else
				{
					InfiniteBG.SetActive(false);
					InfiniteDead.SetActive(false);
					InfiniteHPBar.gameObject.SetActive(false);
					InfiniteBPBar.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (InfiniteParent != null)
			{
				if (mHefoInfoGroup != null)
				{
					mHefoInfoGroup.SetActive(true);
				}
				InfiniteParent.SetActive(false);
			}
		}
	}

	void OnItemClick()
	{
		if(OnClickCallback != null)
			OnClickCallback(mIndex, mHero);
	}

	void OnRemoveClick()
	{
		if(OnRemoveCallback != null)
			OnRemoveCallback(mIndex, mHero);
	}
	
	/// <summary>
	/// An empty slot ignores long touches, although click and remove still fire with a null hero.
	/// </summary>
	public void OnLongTouch(GameObject obj)
	{
		if (mHero == null)
		{
			return;
		}
		
		if(OnLongTouchCallback != null)
			OnLongTouchCallback(mIndex, mHero);
	}
	
}
