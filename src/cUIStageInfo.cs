/*
 * Fills a stage info popup from one DataFormStage and handles the actions started from it. setData
 * must run first, because nearly every other method reads mData. It builds the monster list and
 * the reward list, and sets the AP cost, clear grade, scenario toggle, force clear controls and
 * the start buttons. Two cTooltip helpers, advanced in Update, show reward and monster tooltips
 * after a short delay. For elite stages, OnClickUseClearTicket chains network steps: buying a play
 * count, buying a ticket, then using it. Each step sets Protocol.OnFinish before sending, and each
 * result handler writes the server data into GlobalData before reporting 1 or 0 through
 * next_step_callback.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class cUIStageInfo : cUIStageInfoBase
{
	public UIAtlas	UIPopup;
	public UIAtlas	Hero;
	/// <summary>
	/// Atlases stored by setData and handed to every reward item entry when the reward list is
	/// built.
	/// </summary>
	private UIAtlas[] mAtlas;

	public UILabel StageName;
	public UILabel WaveCount;
    public UIDraggablePanel2 mScrollViewRewardHeros;
    /// <summary>
    /// Filled entry by entry in MonsterSet's list callback; a non-null array makes later MonsterSet
    /// calls return at once.
    /// </summary>
    cUIStageInfoRewardHero[] mRewardHeros;
    public UIDraggablePanel2 mScrollViewRewardItems;
    /// <summary>
    /// Filled by RewardItemSet's list callback; a non-null array makes later RewardItemSet calls
    /// return at once.
    /// </summary>
    cUIStageInfoRewardItem[] mRewardItems;
    public GameObject mRewardItemTooltipObject;
    public UILabel mLblRewardItemTooltip;
    public GameObject mRewardHeroTooltipObject;
    public UILabel mLblRewardHeroTooltip;

    public UIToggle mCheckScenario;
    public UILabel mNeedAp;

	private const int MonsterCountPerPage = 4;
	private DataFormStage mData;
	/// <summary>
	/// Distinct non-zero monster numbers from the stage's waves, in order of first appearance, as
	/// built by GetMonsters.
	/// </summary>
	private List<int> MonsterList;
	private int MonsterPage;

    /// <summary>
    /// Drives the delayed tooltip over the reward item panel; mRewardHeroTootip does the same for
    /// the monster panel.
    /// </summary>
    cTooltip mRewardItemTootip = new cTooltip();
    cTooltip mRewardHeroTootip = new cTooltip();

    /// <summary>
    /// Rebuilt in every setData call, kept free of duplicates by checkHasStageReward, sorted, and
    /// then used as the source for the reward list.
    /// </summary>
    List<cReward> mStageRewards;

    public GameObject ForceClearParent;
    public UILabel ForceClearSmallCount;
    public UILabel ForceClearCount;

    public GameObject OKButton;
    public GameObject OKButtonForElite;
    public UILabel OKButtonForEliteText;
    public GameObject OKButtonForEliteJewel;
    public UILabel OKButtonForEliteJewelText;
    public UILabel EliteJewelCost;
    public UnityEngine.GameObject ClearTicketButton;
    public UILabel ClearTicketLabel;

    public UnityEngine.GameObject ClearLockObject;

    public UnityEngine.GameObject[] ForceClearLockObject;
    public UnityEngine.GameObject[] ClearGradeObjects;

    /// <summary>
    /// Tooltips are bound to their panels first, and setData hides each tooltip object. Input stays
    /// locked until LocalDefine.WaitFrameDrop calls back, and only then does CreateFinished run.
    /// </summary>
    public override void Start()
    {
        base.Start();

        mRewardItemTootip.setData( mScrollViewRewardItems , mRewardItemTooltipObject , mLblRewardItemTooltip );
        mRewardHeroTootip.setData(mScrollViewRewardHeros , mRewardHeroTooltipObject, mLblRewardHeroTooltip);

        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// Moves both tooltip timers forward once per frame. A tooltip only appears through these
    /// calls.
    /// </summary>
    public override void Update()
    {
        mRewardItemTootip.update();
        mRewardHeroTootip.update();
    }

    public override void Awake()
    {
        base.Awake();
    }


    /// <summary>
    /// Call order matters. The scenario check and the sorted reward list are needed by later steps,
    /// and RewardItemSet must run after both sorts so the entries follow the sorted order.
    /// </summary>
    public void setData(UIAtlas[] in_atlas , DataFormStage stageData)
	{
		mAtlas = in_atlas;
		mData = stageData;
        {
            // If the chosen stage is the one right after the highest stage reached, the selection
            // is stored as 0. For example, the highest stage has next_stage_info_no 105 and stage
            // 105 is opened: mSelectStageNo becomes 0. Opening stage 90 stores 90.
            var mission_info = GameData.Instance.mStages.GetStage(cFieldData.mHighestStageNo);
            if( mission_info.next_stage_info_no == stageData.stage_info_no )
                cFieldData.mSelectStageNo = 0;
            else
                cFieldData.mSelectStageNo = stageData.stage_info_no;
        }

		StageName.text = DataString.Get("UI_LABEL_STAGE_INFO_TITLE" , "<>STAGENAME<>" , stageData.stage_name , "<>MISSION<>" , GameData.Instance.mMission.Get(stageData.mission_info_no).mission_name );
		// The monster list must exist before MonsterSet, which sizes its array and list from
		// MonsterList.Count.
		MonsterList = GetMonsters (stageData.waveCnt, stageData.waves);
		MonsterSet (MonsterPage);

        WaveCount.text = DataString.Get("UI_STAGE_INFO_WAVE_CNT" , "<>WAVECNT<>" , stageData.waveCnt);

        SetClearGrade();
        SetScenarioCheck();


        // checkHasStageReward reads this list, so it has to be created before the loops below.
        mStageRewards = new List<cReward>();

        // Reads exactly three entries of wave_reward_info, so that array needs at least three
        // elements.
        for (int i = 0; i < 3; ++i)
        {
            int wave_reward_no = mData.wave_reward_info[i];
            List<DataFormRewardItemInfo> wave_form_items = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(wave_reward_no);
            for (int n = 0; n < wave_form_items.Count; ++n)
            {
                if( checkHasStageReward(wave_form_items[n]) == false)
                {
                    mStageRewards.Add(new cReward(wave_form_items[n]));
                }
            }
        }

        // First clear rewards are added only for elite stages that have a positive
        // first_clear_reward_info_no. They are checked against the wave rewards for duplicates.
        if (mData.first_clear_reward_info_no > 0 && LocalDefine.IsEliteStage(mData.type))
        {
            List<DataFormRewardItemInfo> first_form_items = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mData.first_clear_reward_info_no);
            for (int n = 0; n < first_form_items.Count; ++n)
            {
                if (checkHasStageReward(first_form_items[n]) == false)
                {
                    mStageRewards.Add(new cReward(first_form_items[n]));
                }
            }
        }

        // Orders rewards by item_type_no, largest first. For example, types 1, 3, 2 become 3, 2,
        // 1. List.Sort is not stable, so rewards of equal type keep no fixed order.
        mStageRewards.Sort((s1, s2) =>
        {
            if (s1.form.item_type_no == s2.form.item_type_no)
                return 0;

            return s1.form.item_type_no > s2.form.item_type_no ? -1 : 1;
        });

        // Runs after the type sort; it compares item_type_no first as well, so the type order
        // from the previous sort is kept.
        mStageRewards.Sort((s1, s2) =>
        {
            if (s1.form.item_type_no != s2.form.item_type_no)
                return s1.form.item_type_no > s2.form.item_type_no ? -1 : 1;

            // Inside the item reward type, entries are ordered by their item's itemType, largest
            // first. If either item's data is missing, the two entries compare as equal.
            if (s1.form.item_type_no == Types.REWARD_TYPE_ITEM)
            {
                DataFormItem item1 = GameData.Instance.mItems.Get(s1.form.item_info_no);
                DataFormItem item2 = GameData.Instance.mItems.Get(s2.form.item_info_no);
                if (item1 == null || item2 == null)
                    return 0;

                if (item1.itemType == item2.itemType)
                    return 0;
                
                return item1.itemType > item2.itemType ? -1 : 1;
            }

            return 0;
        });

        RewardItemSet();

        ShowNeedAp();
        SetForceClear();

        SetOKButton();
    }

    /// <summary>
    /// Elite stages show the clear ticket button and the elite start button with remaining and
    /// maximum tries. Other stages show only the normal OK button. If no elite dungeon data exists,
    /// the method returns after showing the ticket button, and the three start buttons keep their
    /// earlier states.
    /// </summary>
    void SetOKButton()
    {
        if( IsEliteDungeon() )
        {
            this.ClearTicketButton.SetActive(true);

            var sf = GlobalData.Instance.SpecialField;
            var edd = sf.GetEliteDungeonData(mData.stage_info_no);
            if( edd == null )
                return;

            this.OKButton.SetActive(false);
            this.OKButtonForElite.SetActive(true);
            this.OKButtonForEliteJewel.SetActive(false);

            OKButtonForEliteText.text = string.Format("{0}({1}/{2})", DataString.Get("UI_LABEL_CHOICEMAP_START"), edd.remain_cnt, edd.max_try_cnt);

            // The lock shows below three stars, which matches the three-star check in
            // OnClickUseClearTicket.
            if( mData.bestStarCnt < 3 )
            {
                ClearLockObject.SetActive(true);
            }
            else
            {
                ClearLockObject.SetActive(false);
            }

            // The ticket count text is set only when ticket data exists; otherwise the label keeps
            // its earlier text.
            var tic = GlobalData.Instance.mClearTicket;
            if( tic != null )
            {
                this.ClearTicketLabel.text = string.Format(DataString.Get("UI_TEXT_USE_CLEAR_TICKET_BUTTON"), tic.mRemainCount, tic.mMaxFreeUseCount);
            }
        }
        else
        {
            this.ClearTicketButton.SetActive(false);
            this.OKButton.SetActive(true);
            this.OKButtonForElite.SetActive(false);
            this.OKButtonForEliteJewel.SetActive(false);
        }
    }



    private bool IsEliteDungeon()
    {
        return LocalDefine.IsEliteStage(mData.type);
    }

    /// <summary>
    /// Hides every grade object, then shows the one whose index equals bestStarCnt. For example,
    /// bestStarCnt 2 with four objects shows element 2. A count equal to or above the array length
    /// shows none.
    /// </summary>
    private void SetClearGrade()
    {
        foreach( var o in ClearGradeObjects )
        {
            if( o != null ) o.SetActive(false);
        }

        if( mData == null ) return;

        if( mData.bestStarCnt < ClearGradeObjects.Length && ClearGradeObjects[mData.bestStarCnt] != null )
        {
            ClearGradeObjects[mData.bestStarCnt].SetActive(true);
        }
    }

    #region Tooltip Methods
    public override void ShowTooltip(cUIStageInfoRewardItem reward_item)
    {
        mRewardItemTootip.ShowTooltip( reward_item.getRewardNameAndDesc() );
    }
    
    public override void HideTooltip()
    {
        mRewardItemTootip.HideTooltip();
    }
    #endregion

    #region hero tooltip methods
    public override void ShowTooltipHero( DataFormHero form_hero )
    {
        // The hero tooltip text has the form "name : description".
        mRewardHeroTootip.ShowTooltip( LocalDefine.GetConcatString(new object[] { form_hero.name, " : ", form_hero.mDesc }) );
    }

    public override void HideTooltipHero()
    {
        mRewardHeroTootip.HideTooltip();
    }
    #endregion



    /// <summary>
    /// A stored value of 0 or 1 sets both the toggle and the global flag. Any other value leaves
    /// both unchanged.
    /// </summary>
    void SetScenarioCheck()
    {
        switch (cCustomPrefs.GetInt(PlayerPrefsString.GetShowScenario()))
        {
            case 0:
                mCheckScenario.startsActive = false;		//시나리오 사용 안함
                GlobalData.Instance.isShowScenario = false;
                break;
            case 1:
                mCheckScenario.startsActive = true;			//시나리오 사용
                GlobalData.Instance.isShowScenario = true;
                break;
        }


        // The toggle is visible only for stages with a stage event. A stage that is not yet
        // cleared then hides it again and forces the scenario on.
        mCheckScenario.gameObject.SetActive(mData.stage_event_no > 0);

        var isClear = GlobalData.Instance.UserInfo.mField.isStageClear(mData.stage_info_no);
        if (false == isClear)
        {
            mCheckScenario.gameObject.SetActive(false);
            GlobalData.Instance.isShowScenario = true;
        }
    }

    /// <summary>
    /// A stage cost of zero hides the label. Otherwise the label shows a minus sign and the cost
    /// after the event manager's discount, so a cost of 6 with no discount reads "-6".
    /// </summary>
    void ShowNeedAp()
    {
        if (mData.stageAp == 0)
        {
            mNeedAp.gameObject.SetActive(false);
            return;
        }
        mNeedAp.gameObject.SetActive(true);
        StringBuilder ap = new StringBuilder();
        ap.Append("-");
        ap.Append(GlobalData.Instance.mEventManager.GetStageAP_DC(mData.field_info_no, mData.stage_info_no, mData.stageAp));
        mNeedAp.text = ap.ToString();
    }

    /// <summary>
    /// Returns true when a reward must be left out. Items of the STAR, HONOR, GOLD, GOLD_BOX and
    /// STAR_BOX types are always left out. Any other reward is left out only if an entry with the
    /// same item_info_no and item_type_no is already in mStageRewards.
    /// </summary>
    bool checkHasStageReward(DataFormRewardItemInfo in_form)
    {
        switch (in_form.item_type_no)
        {
            case Types.REWARD_TYPE_ITEM:
                // Get may return null for an unknown item_info_no; such a reward is not hidden.
                DataFormItem item = GameData.Instance.mItems.Get(in_form.item_info_no);
                if (item != null)
                switch (item.itemType)
                {
                    case (int)cItemInfo.EItemType.STAR:
                    case (int)cItemInfo.EItemType.HONOR:
                    case (int)cItemInfo.EItemType.GOLD:
                    case (int)cItemInfo.EItemType.GOLD_BOX:
                    case (int)cItemInfo.EItemType.STAR_BOX:
                        return true;
                }
                break;
        }

        // A linear scan over the rewards gathered so far. The pair of number and type marks a
        // duplicate.
        for (int i = 0; i < mStageRewards.Count; ++i)
        {
            if (in_form.item_info_no == mStageRewards[i].form.item_info_no && in_form.item_type_no == mStageRewards[i].form.item_type_no)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A type not listed here yields an empty string.
    /// </summary>
    string GetStageType(int type)
	{
		string tempString = string.Empty;
		
		switch (type) 
		{
		case Types._dSTAGE_TYPE_NORMAL:
			tempString = DataString.Get("UI_STAGE_INFO_NORMAL");
			break;
			
		case Types._dSTAGE_TYPE_BOSS:
			tempString = DataString.Get("UI_STAGE_INFO_BOSS");
			break;
			
		case Types._dSTAGE_TYPE_SECRET:
			tempString = DataString.Get("UI_STAGE_INFO_SECRET");
			break;

        case Types._dSTAGE_TYPE_BOSS_SMALL:
            tempString = DataString.Get("UI_STAGE_INFO_MIDDLEBOSS");
            break;
		}
		
		return tempString;
	}

	/// <summary>
	/// Walks the first waveCnt wave numbers, skips monster slots holding 0, and keeps each monster
	/// once. For example, waves {3,0,5} and {5,7} give [3,5,7]. waveNo must hold at least waveCnt
	/// entries.
	/// </summary>
	public static List<int> GetMonsters( int waveCnt , int[] waveNo)
	{
		List<int> monsters = new List<int> ();
		
		for( int i = 0 ; i < waveCnt ; i++ )
		{
			//wave 정보 가저온다.
			DataFormWave wave = GameData.Instance.mWaves.GetWave(waveNo[i]);

			for (int j = 0; j < wave.mons.Length; j++)
			{
				int monster = wave.mons[j];
				if( monster != 0 && !monsters.Contains( monster ))
				{
					monsters.Add( monster );
				}
			}
		}
		
		return monsters;
	}


    // ### MONSTER ###

    void MonsterSet(int page)
    {
        // The list is built only once per instance, so a later setData does not rebuild it.
        if (mRewardHeros!=null)
            return;

		mRewardHeros = new cUIStageInfoRewardHero[MonsterList.Count];

        // Init calls this callback once for each index. Each entry gets its monster and level, and
        // then a boss level for the field types listed below.
        mScrollViewRewardHeros.Init(MonsterList.Count, (UIListItem item, int index) =>
        {
            cUIStageInfoRewardHero uic = item.Target.GetComponent<cUIStageInfoRewardHero>();

            var level = GetLevel(MonsterList[index]);
            uic.SetMonster( this, MonsterList[index], level);
            if (mData != null)
            {
                var fieldForm = GameData.Instance.mField.Get(mData.field_info_no);
                if (fieldForm != null)
                {
                    // Field types not listed keep the level set by SetMonster.
                    switch (fieldForm.fieldType)
                    {
                        case Types.FIELD_TYPE_ELITE:
                        case Types.FIELD_TYPE_EVENT_EX:
                        case Types.FIELD_TYPE_HARD:
                        case Types.FIELD_TYPE_HERO:
                        case Types.FIELD_TYPE_NORMAL:
                            uic.UpdateBossLevel(mData.waveCnt, fieldForm.wavePerMonsterLevel);
                            break;
                    }
                }
            }

			mRewardHeros [index] = uic;
        });
        // A ratio of 0 scrolls the list back to its start.
        mScrollViewRewardHeros.ScrollRatio = 0;
    }

    // ### REWARD ITEM ###

    void RewardItemSet()
    {
        if (mRewardItems != null)
            return;
        // With no rewards the panel is emptied and the array stays null, so a later call may still
        // build it.
        if (mStageRewards.Count == 0)
        {
            mScrollViewRewardItems.RemoveAll();
            return;
        }
        mRewardItems = new cUIStageInfoRewardItem[mStageRewards.Count];

        mScrollViewRewardItems.Init(mStageRewards.Count, (UIListItem item, int index) =>
        {
            cUIStageInfoRewardItem uic = item.Target.GetComponent<cUIStageInfoRewardItem>();
            int lv = GetLevel(index);
            uic.setData(this, mAtlas , mStageRewards[index]);
            mRewardItems[index] = uic;
        });
        mScrollViewRewardItems.ScrollRatio = 0;
    }

    /// <summary>
    /// Returns monLv unless the stage is a boss or secret stage, the hero data exists and its
    /// bossType is not 1; only then is bossLv used. For example, on a boss stage a hero with
    /// bossType 0 gets bossLv, and one with bossType 1 gets monLv.
    /// </summary>
    int GetLevel(int infoNo)
    {
        if (!LocalDefine.IsBossStage(mData.type) && !LocalDefine.IsSecretStage(mData.type))
        {
            return mData.monLv;
        }
        DataFormHero form = GameData.Instance.mHeros.GetHero(infoNo);
        if (form == null)
        {
            return mData.monLv;
        }
        if (form.bossType == 1)
        {
            return mData.monLv;
        }
        return mData.bossLv;
    }

    private void DoShowScenario()
	{
		int bTemp = cCustomPrefs.GetInt(PlayerPrefsString.GetShowScenario());
		// XOR with 1 flips the stored value: 0 becomes 1 and 1 becomes 0. The global flag is then
		// set to match.
		bTemp ^= 1;

        cCustomPrefs.SetInt(PlayerPrefsString.GetShowScenario(), bTemp, false);

        if (bTemp == 1)
			GlobalData.Instance.isShowScenario = true;
		else 
			GlobalData.Instance.isShowScenario = false;
	}
	
	void OnStartButton()
	{
        // Uses the same discounted AP that ShowNeedAp displays. Too little AP opens the AP charge
        // popup instead of starting the battle.
        int apNeed = GlobalData.Instance.mEventManager.GetStageAP_DC(mData.field_info_no, mData.stage_info_no, mData.stageAp);
        if (GlobalData.Instance.UserInfo.mAp < apNeed)
        {
            LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.AP , false);
        }
        else
        {
			GlobalData.Instance.CoreType = ECoreType.Normal;
            cBattleField.stGotoBattleWithData(mData, false);
        }
	}

    /// <summary>
    /// On status 200 it stores current_star and rebuilds the special field data for the returned
    /// field type, then reports 1. A global error reports 0 at once. Any other error reports 0 only
    /// after the popup's OK is pressed.
    /// </summary>
    void ResultSpecialFieldDataVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;

        switch (statusCode)
        {
            case 200:
                JsonData jsonData = res.ResultJson;

                var userInfo = GlobalData.Instance.UserInfo;
                userInfo.mStar = (int)jsonData["current_star"];

                int field_type = (int)jsonData["field_type"];

                var sf = GlobalData.Instance.SpecialField;
                sf.BuildWithType(field_type, jsonData);

                next_step_callback(1);
                break;

            default:
                {
                    if( res.is_global_error )
                    {
                        // exit callback level
                        next_step_callback(0);
                        return;
                    }

                    Popup popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res) , Popup.Type.OK );
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                    return;
                }
        }
    }


	void OnCloseButton()
	{
		ClosePopup();
	}

    /// <summary>
    /// Chooses among four cases. If both tickets and plays are used up, it buys both. If only
    /// tickets are used up, it buys a ticket. If only plays are used up, it buys a play. If both
    /// remain, it asks and then uses a ticket. Every path needs three stars first.
    /// </summary>
    void OnClickUseClearTicket()
    {
        if( mData.bestStarCnt < 3 )
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CLEAR_TICKET_NOT_USE_FOR_CLEAR_GRADE"), Popup.Type.OK);
            return;
        }

        var tic = GlobalData.Instance.mClearTicket;
        if( tic == null ) return;

        var sf = GlobalData.Instance.SpecialField;
        if( sf == null ) return;
        
        var edd = sf.GetEliteDungeonData(mData.stage_info_no);
        if( edd == null ) return;

        // Ticket prices come from constants; the price of one more play comes from the special
        // field data.
        int ticket_need_jewel_one = cDataUtil.GetConstant("clear_ticket_buy_cost");
        int ticket_need_star = cDataUtil.GetConstant("clear_ticket_buy_real_cost");
        int dungeon_play_need_star = sf.field_buy_play_cnt_cost;

        if( tic.mRemainCount <= 0 && edd.remain_cnt <= 0 )
        {
            if (false == sf.is_possible_field_buy_play_cnt)
            {
                Popup.Show(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE_DESC"));
            }
            else if (false == tic.IsPossibleBuyTicket)
            {
                Popup.Show(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_TEXT_CLEAR_TICKET_NOT_USE_FOR_MAX"));
            }
            else
            {
                // The star cost adds the ticket and play prices. For example, a ticket at 50 and a
                // play at 30 need 80 stars.
                int needStar = ticket_need_star + dungeon_play_need_star;
                if( GlobalData.Instance.UserInfo.mStar < needStar )
                {
                    LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR, false );
                }
                else
                {
                    string message = string.Format(DataString.Get("UI_TEXT_CLEAR_TICKET_BUY_TICKET_AND_DUNGEON"), needStar);

                    // Confirming runs BuyElitePlayCount(true). Its success handler buys the
                    // ticket, and that handler then uses it.
                    LocalDefine.ShowUseJewel(ticket_need_jewel_one + dungeon_play_need_star, needStar, message, () =>
                    {
                        this.BuyElitePlayCount(true);
                    });
                }
            }
        }
        else if( tic.mRemainCount <= 0 )
        {
            if (false == tic.IsPossibleBuyTicket)
            {
                Popup.Show(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_TEXT_CLEAR_TICKET_NOT_USE_FOR_MAX"));
            }
            else if( GlobalData.Instance.UserInfo.mStar < ticket_need_star )
            {
                LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR, false );
            }
            else
            {
                // The percentage between the star price and the jewel price is truncated. For
                // example, 40 stars against 50 jewels gives 80.
                int dc = (int)((float)ticket_need_star / ticket_need_jewel_one * 100.0f);
                string message = string.Format(DataString.Get("UI_TEXT_CLEAR_TICKET_BUY_TICKET"), ticket_need_star , tic.mAddCount , tic.mMaxAddCount );

                LocalDefine.ShowUseJewel(ticket_need_jewel_one , ticket_need_star , dc , message, this.BuyClearTicket);
            }
        }
        else if( edd.remain_cnt <= 0 )
        {
            if (false == sf.is_possible_field_buy_play_cnt)
            {
                Popup.Show(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE_DESC"));
            }
            else if( GlobalData.Instance.UserInfo.mStar < dungeon_play_need_star )
            {
                LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR, false );
            }
            else
            {
                string message = string.Format(DataString.Get("UI_TEXT_CLEAR_TICKET_BUY_DUNGEON"), dungeon_play_need_star , sf.total_vip_add_cnt , 5 );

                LocalDefine.ShowUseJewel(dungeon_play_need_star , dungeon_play_need_star , message, () =>
                {
                    this.BuyElitePlayCount( false );
                });
            }
        }
        else
        {
            // Both counts remain here, so a yes/no confirmation leads straight to UseClearTicket.
            var popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CLEAR_TICKET_USE"), Popup.Type.YESNO);
            popup.clickOk = () =>
            {
                UseClearTicket();
            };
        }
    }

    /// <summary>
    /// Protocol.OnFinish is set before the request so it handles this request's outcome. It unlocks
    /// the screen and, on success, moves to the next step. On failure the chain stops.
    /// </summary>
    void BuyElitePlayCount( bool buyTicket )
    {
        var sf = GlobalData.Instance.SpecialField;
        if( sf == null ) return;

        var edd = sf.GetEliteDungeonData(mData.stage_info_no);
        if( edd == null ) return;

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (success) =>
        {
            ScreenLock.Instance.UnLock();
            if( success )
            {
                if( buyTicket )
                {
                    this.BuyClearTicket();
                }
                else
                {
                    this.UseClearTicket();
                }
            }
        };

        Protocol.SpecialFieldDataVipPlayCountBuy(edd.stage_info_no, new tNetworkReceiver( this , ResultBuyElitePlayCount , cNetworkManager.ERetryType.ForceRetry ));
    }

    /// <summary>
    /// On success this goes straight to UseClearTicket, so a bought ticket is spent at once.
    /// </summary>
    void BuyClearTicket()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (success) =>
        {
            ScreenLock.Instance.UnLock();
            if( success )
            {
                this.UseClearTicket();
            }
        };

        Protocol.ClearTicketBuy( new tNetworkReceiver( this , ResultBuyClearTicket , cNetworkManager.ERetryType.ForceRetry ) );
    }

    /// <summary>
    /// Sends the current try_cnt and the ticket's use count with the stage. On failure, if the
    /// stored result has status 420 or 421, a notice is shown and OK loads the Lobby scene.
    /// </summary>
    void UseClearTicket()
    {
        var tic = GlobalData.Instance.mClearTicket;
        if( tic == null ) return;

        var sf = GlobalData.Instance.SpecialField;
        if( sf == null ) return;

        var edd = sf.GetEliteDungeonData(mData.stage_info_no);
        if( edd == null ) return;
        ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = (success) =>
        {
            ScreenLock.Instance.UnLock();
            if( success )
            {
            }
            else
            {
                var errResult = Protocol.GetResult(3100);
                if( errResult.Status == 420 || errResult.Status == 421 )
                {
                    Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CHANGE_DUNGEON_INFO_GOTO_LOBBY"));
                    popup.clickOk = () =>
                    {
                        SceneChanger.LoadLevel("Lobby");
                    };
                }
            }
        };

        Protocol.ClearTicketUse(GlobalData.Instance.UserInfo.mCurrentLordNo, edd.stage_info_no, edd.try_cnt, tic.mUseCount, new tNetworkReceiver( this , ResultUseClearTicket , cNetworkManager.ERetryType.ForceRetry ));
    }

    /// <summary>
    /// On status 200 it stores current_star and rebuilds the special field data, then reports 1.
    /// Otherwise it reports 0 and shows the network error popup.
    /// </summary>
    void ResultBuyElitePlayCount(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        switch (statusCode)
        {
        case 200:
            JsonData jsonData = res.ResultJson;
            GlobalData.Instance.UserInfo.mStar = (int)jsonData["current_star"];

            // stage 정보 갱신
            int field_type = (int)jsonData["field_type"];
            GlobalData.Instance.SpecialField.BuildWithType(field_type, jsonData);

            next_step_callback(1);
            break;

        default:
            {
                next_step_callback(0);

                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
                return;
            }
        }
    }

    /// <summary>
    /// On success the ticket data and the star count are both taken from the response JSON.
    /// </summary>
    void ResultBuyClearTicket(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        switch (statusCode)
        {
            case 200:
                GlobalData.Instance.mClearTicket.SetData(res.ResultJson);

                // 유저 성 갱신해 줌 (비싸서 이렇게 함 원래는 유저정보 가저오는 패킷 씀)
                GlobalData.Instance.UserInfo.mStar = Util.ParseInt(res.ResultJson["current_star"]);

                next_step_callback(1);
                break;
            default:
                {
                    if (res.is_global_error)
                    {
                        // exit callback level
                        next_step_callback( 0 );
                        return;
                    }

                    Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                    break;
                }
        }
    }

    /// <summary>
    /// On success it may raise try_cnt locally, stores the reward data, opens the result popup,
    /// reports 1, and closes this popup.
    /// </summary>
    void ResultUseClearTicket(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statusCode = res.Status;
        switch (statusCode)
        {
        case 200:
            var sf = GlobalData.Instance.SpecialField;
            if( sf == null ) return;

            var edd = sf.GetEliteDungeonData(mData.stage_info_no);
            if( edd == null ) return;

            if( edd.remain_cnt > 0 )
            {
                // 서버에서 시도횟수가 계속 늘어나는 방식으로 바껴서 이렇게 해준다.
                ++edd.try_cnt;
            }

            GlobalData.Instance.mClearTicket.SetRewardData(res.ResultJson);

            // The result popup is added under the popup event handler's object, so it stays after
            // this popup closes.
            cUIPopupClearTicketResult resultPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, LocalDefine.GetPopupPrefab("Popup_Result_Clear_Ticket") ).GetComponent<cUIPopupClearTicketResult>();
            resultPopup.SetData(GlobalData.Instance.mClearTicket.RewardPack);

            // 보상 출력

            next_step_callback(1);
            ClosePopup();

            break;

        default:
            {
                if (res.is_global_error)
                {
                    // exit callback level
                    next_step_callback(0);
                    return;
                }

                // For 420 and 421 no error popup is shown; the notice comes from the OnFinish
                // handler set in UseClearTicket.
                switch( statusCode )
                {
                    case 420:
                    case 421:
                        next_step_callback(0);
                        return;
                }

                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
                return;
            }
        }
    }

    /// <summary>
    /// A tooltip state machine: 0 is hidden, 1 is waiting, 2 is shown, and 3 means cancelled
    /// because the list scrolled while waiting.
    /// </summary>
    private class cTooltip
    {
        public UIDraggablePanel2 mScrollView;
        public GameObject mTooltipObject;
        public UILabel mLblTooltip;

        int mShowState = 0;
        float mShowTime;
        float mScrollViewRatio;

        public void setData(UIDraggablePanel2 sv , GameObject obj , UILabel lbl )
        {
            mScrollView = sv;
            mTooltipObject = obj;
            mLblTooltip = lbl;

            HideTooltip();
        }

        public void ShowTooltip( string str )
        {
            mLblTooltip.text = str;
            mShowTime = 0;
            mShowState = 1;
            // The scroll position is recorded, and the object stays hidden until update decides
            // after the delay.
            mScrollViewRatio = mScrollView.ScrollRatio;
            mTooltipObject.SetActive(false);
        }
        public void HideTooltip()
        {
            mShowState = 0;
            mTooltipObject.SetActive(false);
        }

        public void update()
        {
            if( mShowState == 1 )
            {
                mShowTime += Time.deltaTime;
                // After 0.5 seconds the current ratio is compared with the recorded one. For
                // example, 0.30 recorded and 0.35 now cancels the tooltip, while 0.305 shows it.
                if( mShowTime >= 0.5f )
                {
                    if( Mathf.Abs( mScrollViewRatio - mScrollView.ScrollRatio ) > 0.01f )
                    {
                        mShowState = 3;
                        mTooltipObject.SetActive( false );
                    }
                    else
                    {
                        mShowState = 2;
                        mTooltipObject.SetActive( true );
                    }
                }
            }
        }
    }

    void OnAttribute()
    {
        GameObject attributePopup = LocalDefine.GetPopupPrefab("Popup_Attribute");
        NGUITools.AddChild(UICamera.popupEventHandler.gameObject, attributePopup);
    }

    /// <summary>
    /// When force clear is unavailable, the lock objects are shown, the count is hidden, and the
    /// method returns before setting any labels. Otherwise the locks are hidden and both labels are
    /// filled.
    /// </summary>
    void SetForceClear()
    {
        if( !Util.IsForceClearEnable(this.mData) )
        {
            for( int i = 0;i < this.ForceClearLockObject.Length;++i )
            {
                this.ForceClearLockObject[i].SetActive(true);
                this.ForceClearCount.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            for( int i = 0;i < this.ForceClearLockObject.Length;++i )
            {
                this.ForceClearLockObject[i].SetActive(false);
                this.ForceClearCount.gameObject.SetActive(true);
            }
        }

        this.ForceClearSmallCount.text = string.Format( DataString.Get("UI_TEXT_FORCE_CLEAR_COUNT_BUTTON"), cDataUtil.GetConstant("dungeon_force_clear_small_count") );

        UpdateForceClearCount();
    }

    void UpdateForceClearCount()
    {
        var fci = GlobalData.Instance.UserInfo.ForceClearInfo;
        // Shows remaining uses against the maximum, read from the user's force clear info.
        this.ForceClearCount.text = string.Format( DataString.Get("UI_TEXT_FORCE_CLEAR_REMAIN") , fci.remain_cnt , fci.forced_clear_stage_max_cnt );
    }

    void OnForceClearSmallButton()
    {
        if( !Util.IsForceClearEnable(this.mData) ) return;

        this.UseForceClear( cDataUtil.GetConstant("dungeon_force_clear_small_count") );
    }

    void OnForceClearBigButton()
    {
        if( !Util.IsForceClearEnable(this.mData) ) return;

        this.UseForceClear( cDataUtil.GetConstant("dungeon_force_clear_big_count") );
    }

    /// <summary>
    /// Checks remaining uses, then AP for the whole batch, then the mission lobby limit, before
    /// running. The AP check uses the plain stage cost times the count. For example, a cost of 6
    /// and a count of 10 need 60 AP.
    /// </summary>
    void UseForceClear( int count )
    {
        var userInfo = GlobalData.Instance.UserInfo;
        var fci = userInfo.ForceClearInfo;
        if( fci.remain_cnt < count )
        {
            Popup.Show(DataString.Get("UI_TEXT_FORCE_CLEAR_NOT_ENOUGH_COUNT"));
            return;
        }
        if( userInfo.mAp < (this.mData.stageAp * count) )
        {
            LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.AP, false );
            return;
        }

		if (cMissionLobby.IsPreventMissionBattleStart(count))
			return;

        // When the run completes, the callback refreshes the remaining count label and shows the
        // result.
        fci.RunForceClear(this.mData.stage_info_no, count, () =>
        {
            this.UpdateForceClearCount();
            fci.ShowForceClearResult();
        });
    }
}
