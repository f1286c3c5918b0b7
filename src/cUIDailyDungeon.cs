/*
 * Runs the special-dungeon stage popup. For a chosen field and difficulty it looks up the stage,
 * lists the stage's distinct enemies and its first-clear rewards in two scroll views, marks the
 * day and difficulty tabs, shows the remaining entry count and starts the battle. SetData stores
 * the opened field and tab and then calls RefreshData, which rebuilds everything from the stage
 * list; day tabs, difficulty selection and the dungeon-type handlers all come back through
 * RefreshData. mOpenFieldInfo keeps the field the popup was opened with while mFieldInfoNo follows
 * the field being shown, and OnStartButton compares the two.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cUIDailyDungeon : cUIStageInfoBase
{
	private const int DIFFICULTY_EASY = 0;
	private const int DIFFICULTY_NORMAL = 1;
	private const int DIFFICULTY_HARD = 2;

	/// <summary>
	/// field_info_no values of the daily fields; GetDailyDungeonIdxFromFieldInfoNo and
	/// GetDailyDungeonFieldInfoNoFromIdx map them to tab slots, with Saturday and Sunday sharing
	/// one slot.
	/// </summary>
	private const int F_MON = 301;
	private const int F_TUE = 302;
	private const int F_WED = 303;
	private const int F_THU = 304;
	private const int F_FRI = 305;
	private const int F_SAT = 306;
	private const int F_SUN = 307;

	/// <summary>
	/// Values of reward_type: REWARD_ITEM shows one first-clear reward cell, REWARD_EQUIP shows one
	/// cell per entry of mStageRewards.
	/// </summary>
	private const int REWARD_ITEM = 0;
	private const int REWARD_EQUIP = 1;

	
	public cUIDailyTap[] mDailyTap;
	public cUIDailyDifficultyTap[] mDifficultyTap;

	public UIAtlas[] mAtlas;
	public UIDraggablePanel2 mRewardItemScrollView;
	public UIDraggablePanel2 mAppearEnemyScrollView;
	public GameObject mCompleteRewardHeroParent;
	public UITexture mCompleteRewardHero;
	public UISprite mCompleteRewardHeroGrade;
	
	public GameObject mCompleteRewardEquipParent;
	public UISprite mCompleteRewardEquip;
	public UISprite mCompleteRewardEquipGrade;
	
	public GameObject mCompleteRewardItemParent;
	public UISprite mCompleteRewardItem;
	public UILabel mCompleteRewardItemCount;
	
	public UILabel mCompleteRewardDesc;
	public UILabel mLblBattleStart;

	public GameObject mRewardItemTooltipObject;
	public UILabel mLblRewardItemTooltip;

	public GameObject mNonHellMode;

	public GameObject mRewardTooltip_obj;
	public UILabel mTooltip_content;

	/// <summary>
	/// Field passed to SetData; its field_type picks the entry counter, tab locking and start
	/// checks even while another daily field is shown.
	/// </summary>
	private MetaData.cSpecialFieldDataInfo mOpenFieldInfo;
	/// <summary>
	/// Field currently displayed; set by RefreshData, so a day tab can move it away from
	/// mOpenFieldInfo.field_info_no.
	/// </summary>
	private int mFieldInfoNo;
	private DataFormStage mData;
	
	/// <summary>
	/// Stages of mFieldInfoNo indexed by difficulty; mData is the entry at mDifficultyIdx.
	/// </summary>
	private List<DataFormStage> mStageList;
	private List<cUIStageInfoBase.cReward> mStageRewards;

	private List<int> MonsterList;
	
	private int m_nCurrentSelectTab = 0;
	public int CurrentSelectTab { get { return m_nCurrentSelectTab; } }

	private int mDifficultyIdx;
	/// <summary>
	/// 1 while the timed tooltip of ShowTooltip(string) is running, 0 otherwise; read and reset by
	/// WaitShowToolTip every frame.
	/// </summary>
	private int mShowToolTipState;
	private float mShowTime;
	private float mScrollViewRewardItemsRatio;

	public override void Update()
	{
		WaitShowToolTip();
	}

	public void SetData(MetaData.cSpecialFieldDataInfo fieldInfo, int difficulty_idx = 0, int nSelectTab = 0)
	{
		// Stored before RefreshData because cUIDailyTap.onSelect only reacts while this is 0.
		m_nCurrentSelectTab = nSelectTab;

		// Must be set before RefreshData: ShowJoinCount and CheckSelectDailyDungeonUI read its
		// field_type.
		mOpenFieldInfo = fieldInfo;
		
		RefreshData(fieldInfo.field_info_no, difficulty_idx);
		CheckOpenDailyDungeonUI();
	}
	
	public override void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null)
	{
		MakeAppearEnemyList();
		
		// The callback runs as soon as Play starts, not when the clip ends.
		GetComponent<Animation>().Play("popup_02choicemap");
		if(callback != null)
		{
			callback(this);
		}
	}
	
	
	/// <summary>
	/// Rebuilds the whole popup for one field and difficulty. difficulty_idx must be a valid index
	/// into the field's stage list. Reward data is built and sorted before the reward list is made,
	/// because MakeRewardItemList reads reward_type and mStageRewards; the difficulty taps get
	/// their data before their selection state is set.
	/// </summary>
	public void RefreshData(int field_info_no, int difficulty_idx = 0)
	{
		mFieldInfoNo = field_info_no;

		mStageList = GameData.Instance.mStages.GetStages(field_info_no);
		mDifficultyIdx = difficulty_idx;

		mData = mStageList[difficulty_idx];
		
		MonsterList = GetMonsters(mData.waveCnt, mData.waves);
		
		SetRewardItems();
		SortRewardItems();

		SetDifficultyData();

		MakeRewardItemList();
		MakeAppearEnemyList();

		CheckSelectDailyDungeonUI();
		CheckSelectDifficultyUI(difficulty_idx);

		ShowJoinCount();
	}
	
	#region make data
	
	private int reward_type = REWARD_ITEM;
	
	/// <summary>
	/// In item mode a single cell renders the stage's own first-clear reward from mData; otherwise
	/// each cell renders mStageRewards[index]. An empty reward list clears the view and returns
	/// before the scroll reset.
	/// </summary>
	private void MakeRewardItemList()
	{
		if(reward_type == REWARD_ITEM)
		{	
			mRewardItemScrollView.Init(1, delegate(UIListItem item, int index)
	            {
					var cellData = item.Target.GetComponent<cUIRewardInfo>();
					cellData.MakeRewardItem(mData);
					cellData.popup = this;
	            });
		}
		else
		{
			if(mStageRewards.Count == 0)
			{
				mRewardItemScrollView.RemoveAll();
				return;
			}
			
			mRewardItemScrollView.Init(mStageRewards.Count, delegate(UIListItem item, int index)
	            {
					var cellData = item.Target.GetComponent<cUIRewardInfo>();
					cellData.MakeRewardItemList(mAtlas, mStageRewards[index]);
					cellData.popup = this;
	            });
		}
		
		mRewardItemScrollView.ScrollRatio = 0f;
	}

	private void MakeAppearEnemyList()
    {
		// Cell index matches MonsterList order, so GetLevel(0) gives the first listed monster its
		// level.
		mAppearEnemyScrollView.Init(MonsterList.Count, delegate(UIListItem item, int index)
		{
			var cellData = item.Target.GetComponent<cUIStageInfoRewardHero>();
			
			int level = GetLevel(index);
			cellData.SetMonster(this, MonsterList[index], level);

		});

		// Resets the view to its start so a new stage is not shown scrolled from the previous one.
		mAppearEnemyScrollView.ScrollRatio = 0;

    }
	
	/// <summary>
	/// A hero reward, an item reward with an item number (type 0), or any type-1 reward keeps the
	/// single-cell display. Otherwise the rewards come from the reward info table for
	/// first_clear_reward_info_no, and CheckHasStageReward drops currency-like items and repeats.
	/// In item mode mStageRewards keeps its previous contents.
	/// </summary>
	private void SetRewardItems()
	{
		if(mData.firstClearMerNo > 0 || ((mData.firstClearItemType == 0 && mData.firstClearItemInfoNo > 0) || mData.firstClearItemType == 1))
		{
			reward_type = REWARD_ITEM;
		}
		else
		{
			reward_type = REWARD_EQUIP;

			mStageRewards = new List<cReward>();

			List<DataFormRewardItemInfo> rewardInfo = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mData.first_clear_reward_info_no);
			for(int i = 0; i < rewardInfo.Count; i++)
			{
				if(!CheckHasStageReward(rewardInfo[i]))
				{
					mStageRewards.Add(new cReward(rewardInfo[i]));
				}
			}
		}
	}

	/// <summary>
	/// Two passes: first by item_type_no descending (heroes 3, then equipment 2, then items 1),
	/// then items by itemType descending. The second pass also compares item_type_no, so it keeps
	/// the type order on its own.
	/// </summary>
	private void SortRewardItems()
	{
		// Null until a stage first takes the REWARD_EQUIP branch of SetRewardItems.
		if(mStageRewards == null) return;

		// List.Sort is not stable, so entries that compare equal may change order between these
		// calls and between refreshes.
		mStageRewards.Sort((s1, s2) =>
		{
			if(s1.form.item_type_no == s2.form.item_type_no) return 0;

			return s1.form.item_type_no > s2.form.item_type_no ? -1 :1;
		});

		mStageRewards.Sort((s1, s2) =>
		{
			if(s1.form.item_type_no != s2.form.item_type_no)
				return s1.form.item_type_no > s2.form.item_type_no ? -1 : 1;

			if(s1.form.item_type_no == Types.REWARD_TYPE_ITEM)
			{
				DataFormItem item1 = GameData.Instance.mItems.Get(s1.form.item_info_no);
				DataFormItem item2 = GameData.Instance.mItems.Get(s2.form.item_info_no);

				// Items missing from the item table compare equal and stay in whatever place the
				// sort leaves them.
				if(item1 == null || item2 == null) return 0;

				if(item1.itemType == item2.itemType) return 0;

				return item1.itemType > item2.itemType ? -1 : 1;
			}

			return 0;
		});
	}

	/// <summary>
	/// Returns true when the entry should be left out of mStageRewards. Items whose itemType is
	/// STAR, HONOR, GOLD, GOLD_BOX or STAR_BOX are always left out. Any other entry is left out
	/// only if an earlier one has the same item_info_no and item_type_no. An item missing from the
	/// table skips the type check and only gets the repeat check.
	/// </summary>
	private bool CheckHasStageReward(DataFormRewardItemInfo in_form)
	{
		if(in_form.item_type_no == Types.REWARD_TYPE_ITEM)
		{
			DataFormItem item_form = GameData.Instance.mItems.Get(in_form.item_info_no);

			if(item_form != null)
			switch(item_form.itemType)
			{
			case (int)cItemInfo.EItemType.STAR:
			case (int)cItemInfo.EItemType.HONOR:
			case (int)cItemInfo.EItemType.GOLD:
			case (int)cItemInfo.EItemType.GOLD_BOX:
			case (int)cItemInfo.EItemType.STAR_BOX:
				return true;
			}
		}

		for(int i = 0;i < mStageRewards.Count;i++)
		{
			if(in_form.item_info_no == mStageRewards[i].form.item_info_no && 
				in_form.item_type_no == mStageRewards[i].form.item_type_no)
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// Collects distinct non-zero monster numbers from the first waveCnt waves, in first-seen
	/// order; waveNo must hold at least waveCnt entries. Example: waves {5,0,7} and {7,9} give
	/// [5,7,9].
	/// </summary>
	private List<int> GetMonsters(int waveCnt, int[] waveNo)
	{
		List<int> monNos = new List<int>();
		
		for(int i=0;i<waveCnt;i++)
		{
			DataFormWave wave = GameData.Instance.mWaves.GetWave(waveNo[i]);
			for(int j=0;j<wave.mons.Length;j++)
			{
				int monNO = wave.mons[j];
				if(monNO != 0 && !monNos.Contains(monNO))
				{
					monNos.Add(monNO);
				}
			}
		}
		
		return monNos;
	}

	private int GetLevel(int index)
	{
		// On a boss stage only the first entry of the enemy list, the first monster met in the
		// first wave, gets bossLv; every other entry uses monLv.
		if(LocalDefine.IsBossStage(mData.type) && index == 0) 
			return mData.bossLv;
		else
			return mData.monLv;
	}
	
	#endregion
	
	#region Stage Complete Reward
	
	/// <summary>
	/// Hides all three reward holders, then shows only the one matching the stage's first-clear
	/// reward: a hero if firstClearMerNo is set, otherwise item (type 0) or equipment (type 1). An
	/// equipment reward without an item number, or an item missing from the table, leaves all three
	/// hidden.
	/// </summary>
	private void MakeRewardItem()
	{
		mCompleteRewardHeroParent.SetActive(false);
		mCompleteRewardEquipParent.SetActive(false);
		mCompleteRewardItemParent.SetActive(false);
		
        cHeroInfo heroInfo = null;
        
        if(mData.firstClearMerNo > 0)
        {
        	heroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.firstClearMerNo));
        }
        
        if(heroInfo != null)
        {
        	mCompleteRewardHeroParent.SetActive(true);
        	mCompleteRewardHero.mainTexture = Util.getFaceTex(heroInfo.hero_data, heroInfo.CostumeInfo.costume_info_no);
			mCompleteRewardHeroGrade.spriteName = heroInfo.getUIIconGrade();
			mCompleteRewardHeroGrade.MakePixelPerfect();
        	mCompleteRewardDesc.text = heroInfo.hero_data.mDesc;
        }
		else
		{
			switch(mData.firstClearItemType)
			{
				
				case 0:
					DataFormItem item_data = null;
					
					if(mData.firstClearItemInfoNo > 0)
					{
						item_data = GameData.Instance.mItems.Get(mData.firstClearItemInfoNo);
					}
					else 
					{
						// With no item number, the reward info number itself is used as the item
						// key.
						item_data = GameData.Instance.mItems.Get(mData.first_clear_reward_info_no);
					}
					
					if(item_data != null)
					{
						mCompleteRewardItemParent.SetActive(true);
						mCompleteRewardItem.spriteName = item_data.icon;
						mCompleteRewardItemCount.text = mData.firstClearItemCnt.ToString();
						mCompleteRewardDesc.text = item_data.GetItemDesc(mData.firstClearItemCnt);
					}
					
					break;
				case 1:
					cEquipInfo equipInfo = null;

					if(mData.firstClearItemInfoNo > 0)
					{
						equipInfo = new cEquipInfo(-1, 
							GameData.Instance.mEquip.Get(mData.firstClearItemInfoNo),
							0,
							0,
							0, 
							0,
							null,
							0,
							0,
							cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
							cEquipInfo.INIT_EXTRA_ADDITIVE,
							true
						);
					}
					if(equipInfo != null)
					{
						mCompleteRewardEquipParent.SetActive(true);

						mCompleteRewardEquip.spriteName = equipInfo.getIcon();
						mCompleteRewardEquipGrade.spriteName = equipInfo.getIconGrade6();
						mCompleteRewardEquipGrade.MakePixelPerfect();
						
						mCompleteRewardDesc.text = equipInfo.getSimpleDesc();
					}
					
					break;
			}
		}
        
	}
	
	/// <summary>
	/// Same selection and display as MakeRewardItem: hero first, then item or equipment by
	/// firstClearItemType, and everything hidden when nothing matches.
	/// </summary>
	private void ShowCompleteReward()
	{
		mCompleteRewardHeroParent.SetActive(false);
		mCompleteRewardEquipParent.SetActive(false);
		mCompleteRewardItemParent.SetActive(false);


		
        cHeroInfo heroInfo = null;
        
        if(mData.firstClearMerNo > 0)
        {
        	heroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.firstClearMerNo));
        }
        
        if(heroInfo != null)
        {
        	mCompleteRewardHeroParent.SetActive(true);
        	mCompleteRewardHero.mainTexture = Util.getFaceTex(heroInfo.hero_data, heroInfo.CostumeInfo.costume_info_no);
			mCompleteRewardHeroGrade.spriteName = heroInfo.getUIIconGrade();
			mCompleteRewardHeroGrade.MakePixelPerfect();
        	mCompleteRewardDesc.text = heroInfo.hero_data.mDesc;
        }
		else
		{
			switch(mData.firstClearItemType)
			{
				
				case 0:
					DataFormItem item_data = null;
					
					if(mData.firstClearItemInfoNo > 0)
					{
						item_data = GameData.Instance.mItems.Get(mData.firstClearItemInfoNo);
					}
					else 
					{
						item_data = GameData.Instance.mItems.Get(mData.first_clear_reward_info_no);
					}
					
					if(item_data != null)
					{
						mCompleteRewardItemParent.SetActive(true);
						mCompleteRewardItem.spriteName = item_data.icon;
						mCompleteRewardItemCount.text = mData.firstClearItemCnt.ToString();
						mCompleteRewardDesc.text = item_data.GetItemDesc(mData.firstClearItemCnt);
					}
					
					break;
				case 1:
					cEquipInfo equipInfo = null;

					if(mData.firstClearItemInfoNo > 0)
					{
						equipInfo = new cEquipInfo(-1, 
							GameData.Instance.mEquip.Get(mData.firstClearItemInfoNo),
							0,
							0,
							0, 
							0,
							null,
							0,
							0,
							cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
							cEquipInfo.INIT_EXTRA_ADDITIVE,
							true
						);
					}
					if(equipInfo != null)
					{
						mCompleteRewardEquipParent.SetActive(true);

						mCompleteRewardEquip.spriteName = equipInfo.getIcon();
						mCompleteRewardEquipGrade.spriteName = equipInfo.getIconGrade6();
						mCompleteRewardEquipGrade.MakePixelPerfect();
						
						mCompleteRewardDesc.text = equipInfo.getSimpleDesc();
					}
					
					break;
			}
		}
        
	}
	
	#endregion
	
	#region [UI Logic]
	/// <summary>
	/// Daily entries are max minus used, clamped to 0..max. Example: max 3 and used 5 give -2,
	/// shown as "0/3". Gold and exp dungeons show their remaining and max counts unclamped. Any
	/// other field type leaves the label unchanged.
	/// </summary>
	private void ShowJoinCount()
	{
		int nBalance = 0;
		int nCount = 0;

		cSpecialFieldInfo specialField = GlobalData.Instance.SpecialField;
		if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_DAILY)
		{
			nBalance = specialField.max_day_field_play_cnt - specialField.use_day_field_play_cnt;
			nCount = specialField.max_day_field_play_cnt;

			mLblBattleStart.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_TODAYDUNGEON_START"), " ", Mathf.Clamp(nBalance, 0, nCount), "/", nCount);
		}
		else if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_GOLD_DUNGEON)
		{
			nBalance = specialField.remain_gold_dungeon_play_cnt;
			nCount = specialField.possible_gold_dungeon_field_max_play_cnt;

			mLblBattleStart.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_GOLD_DUNGEON_START"), " ", nBalance, "/", nCount);
		}
		else if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_EXP_DUNGEON)
		{
			nBalance = specialField.remain_exp_dungeon_play_cnt;
			nCount = specialField.possible_exp_dungeon_field_max_play_cnt;

			mLblBattleStart.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_EXP_DUNGEON_START"), " ", nBalance, "/", nCount);
		}
	}

	/// <summary>
	/// For daily fields each day tab gets the field number of its slot. While free plays remain
	/// only the slot of the opened field is unlocked; once they are used up every tab is unlocked.
	/// Gold and exp dungeons disable all day tabs without calling SetData, so DisableButton relies
	/// on the lock state left by the last LockActive.
	/// </summary>
	private void CheckOpenDailyDungeonUI()
	{
		int daily_dungeon_idx = GetDailyDungeonIdxFromFieldInfoNo(mOpenFieldInfo.field_info_no);

		if(mOpenFieldInfo.field_type == Types.FIELD_TYPE_DAILY)
		{
			for(int i = 0;i < mDailyTap.Length;i++)
			{
				mDailyTap[i].SetData(this, GetDailyDungeonFieldInfoNoFromIdx(i));

				if(!GlobalData.Instance.SpecialField.IsUserUsedAllFreeDailyDungeon())
				{
					mDailyTap[i].LockActive(i == daily_dungeon_idx ? false : true);
				}
				else
				{
					mDailyTap[i].LockActive(false);
				}
			}
		} 
		else if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_GOLD_DUNGEON || mOpenFieldInfo.field_type == Types.FIELD_TYPE_EXP_DUNGEON) //Gold, Exp Dungeon.
		{
			for (int i = 0; i < mDailyTap.Length; i++)
			{
				mDailyTap[i].DisableButton();
			}
		}
	}

	private void CheckSelectDailyDungeonUI()
	{
		int daily_dungeon_idx = GetDailyDungeonIdxFromFieldInfoNo(mFieldInfoNo);

		// Day tab selection only applies to the daily field type; other types leave the tabs as
		// CheckOpenDailyDungeonUI set them.
		if (mOpenFieldInfo.field_type != Types.FIELD_TYPE_DAILY) return;

		for (int i = 0; i < mDailyTap.Length; i++)
		{
			// A field number outside the daily set maps to slot 0, so the first tab would be
			// marked.
			mDailyTap[i].SelectActive(i == GetDailyDungeonIdxFromFieldInfoNo(mFieldInfoNo) ? true : false);
		}
	}
	
	private void SetDifficultyData()
	{
		for(int i=0;i<mDifficultyTap.Length;i++)
		{
			mDifficultyTap[i].SetData(this, mFieldInfoNo, i);
		}
	}

	private void CheckSelectDifficultyUI(int difficulty_idx)
	{
		for(int i=0;i<mDifficultyTap.Length;i++)
		{
			// NoneActive and SelectActive get opposite flags, so exactly the chosen tab shows as
			// selected.
			mDifficultyTap[i].NoneActive(i == difficulty_idx ? false : true);
			mDifficultyTap[i].SelectActive(i == difficulty_idx ? true : false);
		}
	}

	private void doSelectDifficultyEasy()
	{
        SelectDifficulty(DIFFICULTY_EASY);
    }

    private void doSelectDifficultyNormal()
	{
		SelectDifficulty(DIFFICULTY_NORMAL);
    }

    private void doSelectDifficultyHard()
    {
		SelectDifficulty(DIFFICULTY_HARD);
	}

	private void SelectDifficulty(int difficulty_idx)
	{
		RefreshData(mFieldInfoNo, difficulty_idx);
	}
	
	/// <summary>
	/// Six tab slots: Monday to Friday take 0 to 4, and both weekend fields share slot 5. Unknown
	/// numbers fall back to slot 0.
	/// </summary>
	private int GetDailyDungeonIdxFromFieldInfoNo(int field_info_no)
	{
		switch(field_info_no)
		{
		case F_MON: return 0;
		case F_TUE: return 1;
		case F_WED: return 2;
		case F_THU: return 3;
		case F_FRI: return 4;
		case F_SAT: return 5;
		case F_SUN: return 5;
		default: return 0;
		}
	}

	private int GetDailyDungeonFieldInfoNoFromIdx(int daily_idx)
	{
		switch(daily_idx)
		{
		case 0: return F_MON;
		case 1: return F_TUE;
		case 2: return F_WED;
		case 3: return F_THU;
		case 4: return F_FRI;
		// The shared weekend slot picks F_SAT when the current cTime date is a Saturday and F_SUN
		// on any other day.
		case 5:
			DateTime now = cTime.ToDateTime( cTime.Now_Unix );
			
			if (now.DayOfWeek == DayOfWeek.Saturday) return F_SAT;
			else return F_SUN;
		default: return F_MON;
		}
	}

    private void OnStartButton()
    {
		// Daily: once free plays are used up, entry needs a paid play left. While free plays
		// remain, only the field the popup opened with may start, and the warning's OK reloads
		// that field at difficulty 0. After these checks the entry time is saved to prefs.
		if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_DAILY)
		{
			cSpecialFieldInfo specialField = GlobalData.Instance.SpecialField;

			if (specialField.IsUserUsedAllFreeDailyDungeon()) //무료입장가능횟수 소진했을 경우
			{
				if (!specialField.CanUserEnterDailyDungeon())//유료입장가능횟수 소진했을 경우
				{
					Popup.Show(DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE_DESC"));
					return;
				}
			}
			else
			{
				if (!IsTodayDailyDungeon())
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_TODAYDUNGEON_WARNING"), Popup.Type.OK).clickOk = delegate()
					{
						RefreshData(mOpenFieldInfo.field_info_no, 0);
					};

					return;
				}
			}

			cCustomPrefs.SetInt(PlayerPrefsString.GetDailyDungeonActionTime(), cTime.Now_Unix, true);
	        
		}
		else
		{
			cSpecialFieldInfo specialField = GlobalData.Instance.SpecialField;

			// Gold and exp dungeons start only while their remaining play count is above 0.
			if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_GOLD_DUNGEON)
			{
				if (specialField.remain_gold_dungeon_play_cnt <= 0)
				{
					Popup.Show(DataString.Get("UI_LABEL_GOLD_DUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_GOLD_DUNGEON_PLAY_IMPOSSIBLE_DESC"));
					return;
				}
			}
			else if (mOpenFieldInfo.field_type == Types.FIELD_TYPE_EXP_DUNGEON)
			{
				if (specialField.remain_exp_dungeon_play_cnt <= 0)
				{
					Popup.Show(DataString.Get("UI_LABEL_EXP_DUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_EXP_DUNGEON_PLAY_IMPOSSIBLE_DESC"));
					return;
				}
			}

		}
		
        // The chosen difficulty is saved before leaving for battle so it can be read back later.
        SaveDifficultyIndex();

		cBattleField.stGotoBattleWithData(mData, false);
    }

    #region network request

    /// <summary>
    /// Handles the reply to a paid play-count purchase. On 200 it stores the new star count,
    /// rebuilds the special-field counters for the returned field_type, re-applies day tab locks
    /// and reports 1. A global error reports 0 at once; other errors report 0 after the user closes
    /// the popup, and a 404 then loads the Lobby scene.
    /// </summary>
    private void ResultSpecialFieldDataVipPlayCountBuy( tResult res,  cNetworkManager.NextQueueDelegate next_step_callback )
    {
		switch(res.Status)
		{
			case 200:
				LitJson.JsonData jsonData = res.ResultJson;
				
				GlobalData.Instance.UserInfo.mStar = (int)jsonData["current_star"];
				
				int field_type = (int)jsonData["field_type"];
				
				GlobalData.Instance.SpecialField.BuildWithType(field_type, jsonData);

				CheckOpenDailyDungeonUI();
				
				next_step_callback.Invoke(1);
				break;
			default:
				if(res.is_global_error)
				{
					next_step_callback.Invoke(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() 
					{
						next_step_callback.Invoke(0);
						
						if(res.Status == 404)
						{
							SceneChanger.LoadLevel("Lobby");
						}
					};
				}
				break;
		}
    }

    #endregion

	//localstorage

	private void SaveDifficultyIndex()
	{
		cCustomPrefs.SetInt(PlayerPrefsString.GetDailyDungeonDifficultyIndex(), mDifficultyIdx, true);
	}

    /// <summary>
    /// True when the displayed field is the one the popup was opened with, the only day tab left
    /// unlocked while free plays remain.
    /// </summary>
    private bool IsTodayDailyDungeon()
	{
		if(mOpenFieldInfo.field_info_no == mFieldInfoNo) return true;
		return false;
	}

	/// <summary>
	/// Same warning and reload as the one OnStartButton shows for a non-matching day tab.
	/// </summary>
	private void ShowPopupDailyAlert()
	{
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_LABEL_TODAYDUNGEON_WARNING"), Popup.Type.OK).clickOk = delegate()
        {
			RefreshData(mOpenFieldInfo.field_info_no, 0);
        };
    }

	//tooltip

	private void WaitShowToolTip()
	{
		if(mShowToolTipState == 1)
		{
			mShowTime += Time.deltaTime;
			if( mShowTime < 0.7f )
			{
				mRewardTooltip_obj.SetActive(true);
				return;
			}
		}

		mShowToolTipState = 0;
		mRewardTooltip_obj.SetActive(false);
	}
	
	public void ShowTooltip(string _content)
	{
		mShowToolTipState = 1;
		mTooltip_content.text = _content;
		mShowTime = 0f;
	}

	/// <summary>
	/// Resets the timed state so the string tooltip hides on the next Update, and records the
	/// reward list's scroll ratio at the moment the item tooltip opens.
	/// </summary>
	public override void ShowTooltip(cUIStageInfoRewardItem reward_item)
	{
		mLblRewardItemTooltip.text = reward_item.getRewardNameAndDesc();
		
		mShowTime = 0f;
		mShowToolTipState = 0;
		mScrollViewRewardItemsRatio = mRewardItemScrollView.ScrollRatio;

		mRewardItemTooltipObject.SetActive(true);
	}

	public override void HideTooltip()
	{
		mShowToolTipState = 0;
		
		mRewardItemTooltipObject.SetActive(false);
	}

	public override void ShowTooltipHero(DataFormHero form_hero)
	{}

	public override void HideTooltipHero()
	{}


	/// <summary>
	/// Switches to the daily tab: re-enables the fourth difficulty tap and reloads the daily field
	/// at the current difficulty. If several fields share the type, the last one in the list wins,
	/// and with none the tab stays unchanged after the toggles.
	/// </summary>
	public void onDailyDungeon()
	{
		if (m_nCurrentSelectTab == 0) return;

		mNonHellMode.SetActive(false);
		mDifficultyTap[3].gameObject.SetActive(true);

		var fieldInfos = MetaData.SpecialFieldDataList;

		MetaData.cSpecialFieldDataInfo dailyField = null;

		for (int i = 0; i < fieldInfos.Count; i++)
		{
			if (fieldInfos[i].field_type == Types.FIELD_TYPE_DAILY)//Daily
			{
				dailyField = fieldInfos[i];
			}
		}

		if (dailyField == null)
			return;

		this.SetData(dailyField, mDifficultyIdx, 0);
	}

	public void onExpDungeon()
	{
		if (m_nCurrentSelectTab == 1) return;

		mNonHellMode.SetActive(true);
		mDifficultyTap[3].gameObject.SetActive(false);

		var fieldInfos = MetaData.SpecialFieldDataList;

		MetaData.cSpecialFieldDataInfo expField = null;

		for (int i = 0; i < fieldInfos.Count; i++)
		{
			if (fieldInfos[i].field_type == Types.FIELD_TYPE_EXP_DUNGEON)//Exp
			{
				expField = fieldInfos[i];
			}
		}

		if (expField == null)
			return;

		// The exp dungeon has no fourth difficulty tab, so a saved index of 3 is first reloaded at
		// 2, which sets mDifficultyIdx to 2. Example: 3 becomes 2, and SetData then loads the exp
		// field at 2.
		if (mDifficultyIdx > 2)
		{
			RefreshData(expField.field_info_no, 2);
		}

		this.SetData(expField, mDifficultyIdx, 1);
	}

	public void onGoldDungeon()
	{
		if (m_nCurrentSelectTab == 2) return;

		mNonHellMode.SetActive(true);
		mDifficultyTap[3].gameObject.SetActive(false);

		var fieldInfos = MetaData.SpecialFieldDataList;

		MetaData.cSpecialFieldDataInfo goldField = null;

		for (int i = 0; i < fieldInfos.Count; i++)
		{
			if (fieldInfos[i].field_type == Types.FIELD_TYPE_GOLD_DUNGEON)//Gold
			{
				goldField = fieldInfos[i];
			}
		}

		if (goldField == null)
			return;

		// Same clamp as the exp tab: an index above 2 is reloaded at 2 so SetData receives a
		// difficulty that has a visible tab.
		if (mDifficultyIdx > 2)
		{
			RefreshData(goldField.field_info_no, 2);
		}

		this.SetData(goldField, mDifficultyIdx, 2);
	}
	#endregion
}
