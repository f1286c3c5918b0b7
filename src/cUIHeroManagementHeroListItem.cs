/*
 * Fills one row of the hero management list from a cHeroInfo and switches its overlays by group
 * type and by the global core mode. SetData stores the hero and BuildUI must follow it, because
 * BuildUI and the helpers it calls read mHero without a null check. BuildUI writes the normal
 * widgets, copies them onto the Infinite* widgets in InfiniteChallenge mode, picks the overlay for
 * the group type, then refreshes the new badge. SetGroupTie is a separate pass that asks the
 * owner's callbacks which group ties the hero belongs to and leaves one tie badge visible. Clicks
 * go back to the owner through OnSelectCallback.
 */
using UnityEngine;

public class cUIHeroManagementHeroListItem : cUIScrollListBase
{
    public UITexture mSprFace;
    public GameObject mIsNew;
    public GameObject mHeroBuffObject;
    public UILabel mLblName;
    public UILabel mLblLevel;
    public UILabel mLblStrengthenLevel;
    public UISprite mSprGrade;
    public UISprite mSprBattleType;
    public UILabel mLblTribeType;
	public GameObject mAchieveMaxLevel;
    public UISprite mSprChooseLine;

    public GameObject mDetailIconObject;
    public GameObject mGroupBackgroundObject;
    public UILabel mLblGroup;

    public UISprite BoxBG;
    public GameObject mCheck;

    //infinite parent
    public GameObject NormalParent;
    public GameObject InfiniteParent;

    public GameObject InfiniteRestriction;

    public GameObject InfiniteDead;
    public GameObject InfiniteBlackBG;

    public UISlider InfiniteHPBar;
    public UISlider InfiniteBPBar;

    public GameObject InfiniteHeroParent;
    public UITexture InfiniteFace;

    public GameObject InfiniteHeroBuff;
    public UILabel InfiniteName;
    public UILabel InfiniteLevel;
    public UILabel InfiniteStrenthen;
    public UISprite InfiniteGrade;
    public UISprite InfiniteBattleType;
    public UILabel InfiniteTribeType;
    public GameObject InfiniteMaxLevel;

    public GameObject LockHero;

    public GameObject MaxUpgradeOutline;

    // group tie
    public GameObject TieParent;
    public cUITie[] Ties;

    /// <summary>
    /// Set only by SetData and null until then; SelectHero and SetGroupTie check for null, but
    /// BuildUI and its helpers do not.
    /// </summary>
    private cHeroInfo mHero;
    /// <summary>
    /// Both button handlers at the end of the file invoke this with this row and its hero.
    /// </summary>
    public SelectDelegate OnSelectCallback;
    /// <summary>
    /// SetGroupTie calls this once for each tie index from 0 to 6; true means the hero belongs to
    /// that tie.
    /// </summary>
    public CheckTieDelegate IsActiveTieCallback;
    /// <summary>
    /// GetSubGroupTie calls this with a group type and the hero number to collect the other groups
    /// the hero also sits in.
    /// </summary>
    public CheckSubTieDelegate IsActiveSubTieCallback;
    /// <summary>
    /// Supplies the label text for an active tie. When it is null, the tie badge is shown but its
    /// name and sub-ties are not set.
    /// </summary>
    public TieNameDelegate GroupTieNameCallback;

    public delegate void SelectDelegate(cUIHeroManagementHeroListItem list_item, cHeroInfo hero);
    public delegate bool CheckTieDelegate(int hero_no, params int[] param);
    public delegate bool CheckSubTieDelegate(cUIHeroManagementController.tHeroManagementGroupData.EType group_type, int hero_no);
    public delegate string TieNameDelegate(int hero_no, params int[] param);

    public cHeroInfo Hero { get { return mHero; } }

    public void SetData(cHeroInfo hero)
    {
        mHero = hero;
    }


    /// <summary>
    /// Steps at the end run in a fixed order: the infinite copy first, then SetGroupTypeUI decides
    /// which parent is visible, then the new badge. The type argument only drives the overlay
    /// choice.
    /// </summary>
    public void BuildUI(cUIHeroManagementController.tHeroManagementGroupData.EType type)
    {
        // face
        mSprFace.mainTexture = Util.getFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);

        //name
        mLblName.text = mHero.hero_data.mRealName;

        //level
        mLblLevel.text = "Lv." + mHero.getUILevel();

        //등급
        mSprGrade.spriteName = cHeroInfo.GetIconGrade(mHero.hero_data.grade);
        mSprGrade.MakePixelPerfect();

        // strengthen level
        if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
        {
            mLblStrengthenLevel.gameObject.SetActive(true);
            mLblStrengthenLevel.text = "+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
        }
        else
        {
            mLblStrengthenLevel.gameObject.SetActive(false);
        }

        // The outline may be unassigned. It is shown from strengthen level 9 upward, so level 8
        // hides it and levels 9 or 10 show it.
        if (MaxUpgradeOutline != null)
        {
            if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel < 9)
                MaxUpgradeOutline.SetActive(false);
            else
                MaxUpgradeOutline.SetActive(true);
        }

        // character attack type icon
		mSprBattleType.spriteName = mHero.getIconBattleTypeForHeroDetail();

        // tribe type
        if (mLblTribeType != null)
        {
            mLblTribeType.text = cHeroInfo.GetDataStringTribeType(mHero.TribeType);
        }

		if(mAchieveMaxLevel!=null)
		{
			mAchieveMaxLevel.SetActive( GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel( mHero.hero_info_no ) );
		}

        // hero buff
        var v = GlobalData.Instance.mEventManager.GetDicHeroBuff(mHero.hero_info_no);
        if (mHeroBuffObject != null)
        {
            mHeroBuffObject.SetActive(v != null);
        }

        CheckUpdateInfiniteUI();
        SetGroupTypeUI(type);
        UpdateNewIcon();
    }

    /// <summary>
    /// Only in InfiniteChallenge mode does this copy face, buff, name, level, strengthen, grade,
    /// tribe and max-level state onto the Infinite* widgets. Each widget is null-checked, so any of
    /// them may be left unassigned. The battle-type icon here uses a different lookup keyed on
    /// BattleType.
    /// </summary>
    private void CheckUpdateInfiniteUI()
    {
        if (GlobalData.Instance.CoreType != ECoreType.InfiniteChallenge)
            return;

        if (InfiniteFace != null)
            InfiniteFace.mainTexture = Util.getFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);

        var v = GlobalData.Instance.mEventManager.GetDicHeroBuff(mHero.hero_info_no);
        if (InfiniteHeroBuff != null)
            InfiniteHeroBuff.SetActive(v != null);

        if (InfiniteName != null)
            InfiniteName.text = mHero.hero_data.mRealName;

        if (InfiniteLevel != null)
            InfiniteLevel.text = "Lv." + mHero.getUILevel();

        if (InfiniteStrenthen != null)
        {
            if (mHero.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
            {
                InfiniteStrenthen.gameObject.SetActive(true);
                InfiniteStrenthen.text = "+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
            }
            else
            {
                InfiniteStrenthen.gameObject.SetActive(false);
            }
        }

        if (InfiniteGrade != null)
        {
            InfiniteGrade.spriteName = cHeroInfo.GetIconGrade(mHero.hero_data.grade);
            InfiniteGrade.MakePixelPerfect();
        }

        if (InfiniteBattleType != null)
        {
            InfiniteBattleType.spriteName = cHeroInfo.getIconBattleType_CS_HERO_MANAGER(mHero.BattleType);
        }

        if (InfiniteTribeType != null)
        {
            InfiniteTribeType.text = cHeroInfo.GetDataStringTribeType(mHero.TribeType);
        }

        if (InfiniteMaxLevel != null)
        {
            InfiniteMaxLevel.SetActive(GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel(mHero.hero_info_no));
        }

    }

    /// <summary>
    /// Both infinite group types go to SetInfiniteTower, EventPVP goes to the lock check, and every
    /// other type gets the plain layout.
    /// </summary>
    private void SetGroupTypeUI(cUIHeroManagementController.tHeroManagementGroupData.EType type)
    {
        switch (type)
        {
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteOrdeal:
            case cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge:
                SetInfiniteTower();
                break;
            case cUIHeroManagementController.tHeroManagementGroupData.EType.EventPVP:
                SetEventPVPExcept();
                break;
            default:
                SetDefault();
                break;
        }
    }

    /// <summary>
    /// Shows the new badge while the navigation manager still flags this hero number as new Hero
    /// content. BuildUI calls it last, and it can be called alone to refresh only the badge.
    /// </summary>
    public void UpdateNewIcon()
    {
        mIsNew.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Hero, mHero.hero_no));
    }

    public void ShowDetailUI(bool tf)
    {
        mDetailIconObject.SetActive(tf);
    }

    /// <summary>
    /// Resets the selection state by hiding both the detail icon and the check mark.
    /// </summary>
    public void MakeDefault()
    {
        ShowDetailUI(false);
        ShowCheckImage(false);
    }

    /// <summary>
    /// Each row compares its own hero number and shows the detail icon only on a match, so calling
    /// this on every row moves the highlight to one row. Rows without a hero are left unchanged.
    /// </summary>
    public void SelectHero(int hero_no)
    {
        if (mHero == null) return;

        ShowDetailUI(mHero.hero_no == hero_no);
    }

    /// <summary>
    /// InfiniteParent must be assigned here, while NormalParent may be missing.
    /// </summary>
    private void SetDefault()
    {
        if (NormalParent != null)
            NormalParent.SetActive(true);
        InfiniteParent.SetActive(false);
    }

    /// <summary>
    /// Branches on the global core mode, not on the group type given to BuildUI, so the same group
    /// type renders differently in ordeal and challenge modes.
    /// </summary>
    private void SetInfiniteTower()
    {
        if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
        {
            if (NormalParent != null)
                NormalParent.SetActive(true);

            // Reads the current ordeal stage to get its restriction and restriction count, then
            // tests this single hero against them.
            var data = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
            bool restriction = LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(mHero, data.restriction, data.restriction_count);
            // When the test returns false, the normal row stays visible under the overlay. The
            // overlay then shows only the restriction marker and dark background, with no hero
            // copy, dead marker or bars.
            if (!restriction)
            {
                if (InfiniteHeroParent != null)
                    InfiniteHeroParent.SetActive(false);

                InfiniteParent.SetActive(true);

                InfiniteRestriction.SetActive(true);
                InfiniteDead.SetActive(false);
                InfiniteBlackBG.SetActive(true);
                InfiniteHPBar.gameObject.SetActive(false);
                InfiniteBPBar.gameObject.SetActive(false);
            }
            else
            {
                InfiniteParent.SetActive(false);
            }
        }
        else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
        {
            // Challenge mode hides the normal row and shows the infinite hero copy that
            // CheckUpdateInfiniteUI filled in.
            if (NormalParent != null)
                NormalParent.SetActive(false);

            if (InfiniteHeroParent != null)
                InfiniteHeroParent.SetActive(true);

            InfiniteParent.SetActive(true);

            InfiniteRestriction.SetActive(false);

            // A hero with no challenge party info still gets the overlay, but with no dark
            // background, dead marker or bars.
            tInfiniteChallengelInfo.tPartyInfo party_info = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetPartyHeroInfo(mHero.hero_no);
            if (party_info != null)
            {
                bool IsDead = party_info.is_dead;
                InfiniteBlackBG.SetActive(IsDead);
                InfiniteDead.SetActive(IsDead);

                InfiniteHPBar.gameObject.SetActive(true);
				// An hp of -1 shows a full bar.
				if(party_info.hp==-1)
	                InfiniteHPBar.value = 1.0f;
				else
				{
					// Worked example: if the constant read is 25, the factor is 2.5. With MAX_HP
					// 1000 the full scale is 2500, so hp 1250 shows 0.5 and any hp above 2500
					// clamps to 1.
					float infinite_challenge_hp_rate_percent = GameData.Instance.mConstant.GetData("challenge_battle_hp_rate",25)*0.1f;
					InfiniteHPBar.value = Mathf.Clamp01(party_info.hp / (mHero.status.MAX_HP*infinite_challenge_hp_rate_percent));
				}
                InfiniteBPBar.gameObject.SetActive(true);
				// A bp of -1 shows the bar at 0.7. Otherwise bp 30 of MAX_BP 100 shows 0.3,
				// clamped to 0..1. Both operands are cast to float so the ratio is not cut to 0 by
				// integer division.
				if(party_info.bp==-1)
	                InfiniteBPBar.value = 0.7f;
				else
	                InfiniteBPBar.value = Mathf.Clamp01((float)party_info.bp/(float)mHero.status.MAX_BP);
            }
            else
            {
                InfiniteBlackBG.SetActive(false);
                InfiniteDead.SetActive(false);
                InfiniteHPBar.gameObject.SetActive(false);
                InfiniteBPBar.gameObject.SetActive(false);
            }
        }
        else
        {
            // Any other core mode falls back to the plain layout, even for an infinite group type.
            if (NormalParent != null)
                NormalParent.SetActive(true);
            InfiniteParent.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the plain layout and turns LockHero on when the current event PVP sequence excepts
    /// this hero under the All exception type. LockHero must be assigned.
    /// </summary>
    private void SetEventPVPExcept()
    {
        if (NormalParent != null)
            NormalParent.SetActive(true);
        InfiniteParent.SetActive(false);

        var sequence = cEventPVPManager.Instance.CurrEventPVPSeq;
        bool exception = cEventPVPManager.Instance.IsExceptHero(sequence, mHero, cEventPVPExceptionCheck.HeroExceptType.All);
        LockHero.SetActive(exception);
    }

    /// <summary>
    /// TieParent is switched on before the null check, so a row without a hero still shows the tie
    /// parent unchanged. Each active index calls SetActiveGroupTie, which hides every other badge,
    /// so only one stays visible. Example: with ties 1 and 3 active and neither matching the
    /// current group, 1 is shown, then hidden, and 3 remains. If tie 1 matched the current group,
    /// the loop would return there and 1 would remain.
    /// </summary>
    public void SetGroupTie(cUIHeroManagementController.tHeroManagementGroupData.EType type)
    {
        TieParent.SetActive(true);
        bool is_active_tie = false;
        if(mHero == null) return;


        if(IsActiveTieCallback != null)
        {
            // Indices 0 to 6 are cast to GroupTieType, so Ties needs at least seven entries in
            // that enum order, and every entry reached here must be non-null.
            for(int i = 0;i < 7;++i)
            {
                is_active_tie = IsActiveTieCallback(mHero.hero_no, i);
                if(is_active_tie)
                {
                    SetActiveGroupTie(i);

                    if(GroupTieNameCallback != null)
                    {
                        string tie_name = GroupTieNameCallback(mHero.hero_no, i);

                        Ties[i].SetData( tie_name );

                        GroupTieType[] sub_tie_types = GetSubGroupTie((GroupTieType)i);
                        Ties[i].SetSubGroupTie(sub_tie_types);
                    }

                    if(IsContinueSettingGroupTie(type, i) == false) return;
                }
                else
                {
                    Ties[i].gameObject.SetActive(false);
                }

            }
        }
    }

    /// <summary>
    /// Returns false to stop the tie loop at the tie that matches the list's own group. Mission
    /// stops at MISSION, Social at SOCIAL, and NewLand at either NewLand tie. Every other group
    /// type never stops the loop.
    /// </summary>
    private bool IsContinueSettingGroupTie(cUIHeroManagementController.tHeroManagementGroupData.EType type, int group_tie_index)
    {
        switch(type)
        {
        case cUIHeroManagementController.tHeroManagementGroupData.EType.Mission:
            return group_tie_index != (int)GroupTieType.MISSION;

        case cUIHeroManagementController.tHeroManagementGroupData.EType.Social:
            return group_tie_index != (int)GroupTieType.SOCIAL;

        case cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand:
            return group_tie_index != (int)GroupTieType.NEWLAND_ACTIVE && group_tie_index != (int)GroupTieType.NEWLAND_INACTIVE;

        }

        return true;
        
    }

    /// <summary>
    /// Each tie type checks the other three of Mission, Social, NewLand and GuildStruggle_Space in
    /// that order, and NewLand is always reported as NEWLAND_INACTIVE. Example: for the MISSION
    /// tie, a hero also in Social and the space group yields SOCIAL, then GUILD_STRUGGLE_SPACE. Tie
    /// types without a case, or a null callback, give an empty array.
    /// </summary>
    private GroupTieType[] GetSubGroupTie(GroupTieType tie_type)
    {
        System.Collections.Generic.List<GroupTieType> sub_tie_types = new System.Collections.Generic.List<GroupTieType>();

        if(IsActiveSubTieCallback == null) return sub_tie_types.ToArray();

        bool is_active = false;
        switch(tie_type)
        {
        case GroupTieType.MISSION:
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.SOCIAL);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.NEWLAND_INACTIVE);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.GUILD_STRUGGLE_SPACE);
            }

            break;
        case GroupTieType.SOCIAL:
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.MISSION);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.NEWLAND_INACTIVE);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.GUILD_STRUGGLE_SPACE);
            }
            break;
        case GroupTieType.NEWLAND_ACTIVE:
        case GroupTieType.NEWLAND_INACTIVE:
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.MISSION);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.SOCIAL);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Space, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.GUILD_STRUGGLE_SPACE);
            }
            break;

        case GroupTieType.GUILD_STRUGGLE_SPACE:
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.MISSION);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.SOCIAL);
            }
            is_active = IsActiveSubTieCallback(cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand, mHero.hero_no);
            if(is_active)
            {
                sub_tie_types.Add(GroupTieType.NEWLAND_INACTIVE);
            }
            break;
        }

        return sub_tie_types.ToArray();
    }

    /// <summary>
    /// Null entries are skipped while hiding, but the entry at index must exist and be non-null.
    /// </summary>
    private void SetActiveGroupTie(int index)
    {
        for(int i = 0;i < Ties.Length;++i)
        {
            if(Ties[i] == null) continue;
            
            Ties[i].gameObject.SetActive(false);
        }

        Ties[index].gameObject.SetActive(true);
        
    }

    public void ShowCheckImage(bool tf)
    {
        mCheck.SetActive(tf);
    }

    /// <summary>
    /// Both handlers pass the same arguments, the row and its hero, so the owner cannot tell which
    /// button fired from them. mHero is null if SetData was never called.
    /// </summary>
    void OnHeroClickButton()
    {
        if(OnSelectCallback != null)
            OnSelectCallback(this, mHero);
    }

    void OnDetailButton()
    {
        if(OnSelectCallback != null)
            OnSelectCallback(this, mHero);
    }
}
