/*
 * Shows a popup of raid ranking rewards: a list of ranking bands, plus up to four tabs of reward
 * items for the selected band. SetData loads the boss row and its four ranking reward group lists,
 * selects the first band of group 1, builds both scroll views, names the tabs and opens the first
 * tab. Touching a band calls SelectRankingRewardData, which rebuilds the reward tabs and moves the
 * check mark. Bands in groups 2 to 4 are paired with the selected band by an equal
 * target_start_ranking.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUINetherRaidRewardDetail : PopupBase
{
    public UILabel Title;

    public UIDraggablePanel2    RankScrollView;
    /// <summary>
    /// One scroll view per tab, indexed like TapParent. MakeRewardScrollView fills them in order
    /// starting at index 0.
    /// </summary>
    public UIDraggablePanel2[]  RewardScrollView;

    /// <summary>
    /// TapName and CheckTapName are filled in parallel from a four-entry array. TapName may hold at
    /// most four labels, and CheckTapName must be at least as long as TapName.
    /// </summary>
    public GameObject[]   TapParent;
    public UILabel[]      TapName;
    public UILabel[]      CheckTapName;

    private DataFormBossBattleInfo       mBossBattleInfo       = null;
    /// <summary>
    /// Lists for ranking reward groups 0 to 3 of the boss row. List 1 drives the rank list, and the
    /// other three are searched for bands that match the selection.
    /// </summary>
    private List<DataFormRankingRewardInfo>  mRankingRewardList1   = null;
    private List<DataFormRankingRewardInfo>  mRankingRewardList2   = null;
    private List<DataFormRankingRewardInfo>  mRankingRewardList3   = null;
    private List<DataFormRankingRewardInfo>  mRankingRewardList4   = null;
    private List<UIListItem>    mRankListItem      = null;
    /// <summary>
    /// The band of list 1 that is currently selected. It starts at the list's first entry and
    /// changes only through SelectRankingRewardData.
    /// </summary>
    private DataFormRankingRewardInfo        mSelectRankingData = null;

    /// <summary>
    /// For event bosses, the gold and star rewards of all groups are gathered into a first tab of
    /// their own instead of staying with each group's items.
    /// </summary>
    private bool mIsEventBoss = false;

    public void SetTitle(string title)
    {
        Title.text = title;
    }

    /// <summary>
    /// When no row exists for that boss level, any row for the boss number is used instead.
    /// ranking_reward_group_no must hold at least four group numbers, and list 1 must have at least
    /// one band.
    /// </summary>
    public void SetData(int boss_info_no, int boss_level, bool is_event_boss = false)
    {
        mIsEventBoss = is_event_boss;

        mBossBattleInfo = GameData.Instance.mBossBattleInfo.GetWithBossInfoNoAndBossLevel(boss_info_no, boss_level);
        if (mBossBattleInfo == null)
        {
            mBossBattleInfo = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss_info_no);
        }

        mRankingRewardList1 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[0]);
        mRankingRewardList2 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[1]);
        mRankingRewardList3 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[2]);
        mRankingRewardList4 = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(mBossBattleInfo.ranking_reward_group_no[3]);

        // The selection is set before the views are built, so the rank list marks its first row
        // and the reward tabs have a band to show.
        mSelectRankingData  = mRankingRewardList1[0];

        MakeRankScrollView();
        MakeRewardScrollView();

        SetTapName(boss_info_no);

        // Opening the first tab hides every other reward scroll view.
        OnReward1();
    }

    /// <summary>
    /// Chooses tab labels by boss kind: boss number 900004 gets its own four labels, event bosses
    /// get a star tab followed by three reward tabs, and all others get four numbered reward
    /// labels. The boss number is checked first, so it wins even for an event boss.
    /// </summary>
    private void SetTapName(int boss_info_no)
    {
        if (boss_info_no == 900004)
        {
            string [] tap_name = { DataString.Get("UI_TEXT_ETC"),
                                    LocalDefine.GetConcatString(DataString.Get("UI_LABEL_EQUIP_ITEM"), "(", DataString.Get("UI_LABEL_MATERIAL"), ")"),
                                    DataString.Get("UI_LABEL_JEWEL_STONE"),
			                        DataString.Get("UI_LABEL_REWARD") 
                                   };

            for (int i = 0; i < TapName.Length; ++i)
            {
                TapName[i].text = tap_name[i];
                CheckTapName[i].text = tap_name[i];
            }
        }
        else if (mIsEventBoss == true)
        {
            string[] tap_name = { DataString.Get("UI_LABEL_STAR"),
                                    DataString.Get("UI_LABEL_REWARD1"),
                                    DataString.Get("UI_LABEL_REWARD2"),
			                        DataString.Get("UI_LABEL_REWARD3")
                                   };

            for (int i = 0; i < TapName.Length; ++i)
            {
                TapName[i].text = tap_name[i];
                CheckTapName[i].text = tap_name[i];
            }
        }
        else
        {
            string[] tap_name = { DataString.Get("UI_LABEL_REWARD1"),
                                    DataString.Get("UI_LABEL_REWARD2"),
                                    DataString.Get("UI_LABEL_REWARD3"),
			                        DataString.Get("UI_LABEL_REWARD4")
                                   };

            for (int i = 0; i < TapName.Length; ++i)
            {
                TapName[i].text = tap_name[i];
                CheckTapName[i].text = tap_name[i];
            }
        }      
    }

    private void MakeRankScrollView()
    {
        // Init takes the row count and a fill delegate that binds a band index to a row, and the
        // returned row items are kept for SetActiveRankListItem. Each row's touch callback is
        // SelectRankingRewardData, and its check mark is on when its start ranking equals the
        // selection's.
        mRankListItem = RankScrollView.Init(mRankingRewardList1.Count, delegate(UIListItem item, int index)
        {
            cUINetherRaidRankingItem script = item.Target.GetComponent<cUINetherRaidRankingItem>();
            script.SetData(mRankingRewardList1[index]);

            script.TouchItemCallback = SelectRankingRewardData;

            if (mSelectRankingData != null)
            {
                script.ActiveCheck(mSelectRankingData.target_start_ranking == mRankingRewardList1[index].target_start_ranking);
            }
        }
        );

        RankScrollView.ScrollRatio = 0.0f;
    }

    //-----------------------------------------------------
    // UI control
    //-----------------------------------------------------
    private void SetActiveRankListItem()
    {
        // Only rows bound to data are updated. Empty slots, rows without the script, and rows with
        // no ranking data or index -1 are skipped. The selected row is recognised by an equal
        // target_start_ranking, not by reference.
        for (int i = 0; i < mRankListItem.Count; ++i)
        {
            if (mRankListItem[i] == null)
                continue;

            cUINetherRaidRankingItem script = mRankListItem[i].Target.GetComponent<cUINetherRaidRankingItem>();
            if (script == null)
                continue;

            if (script.RankingData == null || script.ListItem.Index == -1)
                continue;

            script.ActiveCheck(mSelectRankingData.target_start_ranking == script.RankingData.target_start_ranking);
        }
    }

    //-----------------------------------------------------
    // UI Event
    //-----------------------------------------------------
    public void SelectRankingRewardData(DataFormRankingRewardInfo data)
    {
        // The reward tabs are rebuilt before the check marks move, and both read the new
        // selection.
        mSelectRankingData = data;
        
        MakeRewardScrollView();
        SetActiveRankListItem();
    }

    //-----------------------------------------------------
    // UI Make
    //-----------------------------------------------------
    private void MakeRewardScrollView()
    {
        // Nothing is rebuilt until a band is selected.
        if (mSelectRankingData == null)
            return;

        // temp_reward_list holds the item lists of groups that have items, and
        // temp_group_index_list holds, side by side, the group index (0 to 3) each list came from.
        List<List<DataFormRewardItemInfo>> temp_reward_list = new List<List<DataFormRewardItemInfo>>();
        List<int> temp_group_index_list = new List<int>();

        //0
        List<DataFormRewardItemInfo> temp_list1 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mSelectRankingData.reward_info_no);

        // Each search stops at the first band in its list whose start ranking equals the selected
        // band's. Until a match is found, the variable holds a freshly constructed row.
        DataFormRankingRewardInfo data2 = new DataFormRankingRewardInfo();
        DataFormRankingRewardInfo data3 = new DataFormRankingRewardInfo();
        DataFormRankingRewardInfo data4 = new DataFormRankingRewardInfo();

        for (int i = 0; i < mRankingRewardList2.Count; ++i)
        {
            if (mRankingRewardList2[i].target_start_ranking == mSelectRankingData.target_start_ranking)
            {
                data2 = mRankingRewardList2[i];
                break;
            }
        }

        for (int i = 0; i < mRankingRewardList3.Count; ++i)
        {
            if (mRankingRewardList3[i].target_start_ranking == mSelectRankingData.target_start_ranking)
            {
                data3 = mRankingRewardList3[i];
                break;
            }
        }

        for (int i = 0; i < mRankingRewardList4.Count; ++i)
        {
            if (mRankingRewardList4[i].target_start_ranking == mSelectRankingData.target_start_ranking)
            {
                data4 = mRankingRewardList4[i];
                break;
            }
        }

        //0
        if (temp_list1.Count > 0)
        {
            // Group 0's items come from the selected band itself.
            temp_reward_list.Add(temp_list1);
            temp_group_index_list.Add(0);
        }

        //1
        if (data2 != null)
        {
            List<DataFormRewardItemInfo> temp_list2 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(data2.reward_info_no);
            if (temp_list2.Count > 0)
            {
                temp_reward_list.Add(temp_list2);
                temp_group_index_list.Add(1);
            }
        }

        //2
        if (data3 != null)
        {
            List<DataFormRewardItemInfo> temp_list3 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(data3.reward_info_no);
            if (temp_list3.Count > 0)
            {
                temp_reward_list.Add(temp_list3);
                temp_group_index_list.Add(2);
            }
        }

        //3
        if (data4 != null)
        {
            List<DataFormRewardItemInfo> temp_list4 = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(data4.reward_info_no);
            if (temp_list4.Count > 0)
            {
                temp_reward_list.Add(temp_list4);
                temp_group_index_list.Add(3);
            }
        }

        // When no group has items, the tabs and scroll views are left as they were.
        if (temp_reward_list.Count <= 0)
            return;

        // One reward list per tab, in group order.
        List<List<MetaData.tRaidRewardData>> raid_reward_list_list = new List<List<MetaData.tRaidRewardData>>();

        // Collects the gold and star rewards of every group, for event bosses.
        List<MetaData.tRaidRewardData> special_reward_data_list = new List<MetaData.tRaidRewardData>();
        for (int i = 0; i < temp_reward_list.Count; ++i)
        {
            // Items are first merged by type and number into count ranges, then the gold and star
            // entries are added, then the list is sorted.
            List<MetaData.tRaidRewardData> raid_reward_list = GetMakeRaidRewardList(temp_reward_list[i]);

            List<DataFormRankingRewardInfo> temp_ranking_reward_list = new List<DataFormRankingRewardInfo>();
            // This switch uses the group index recorded for entry i, so the gold and star entries
            // come from the same group as the items even when an earlier group was dropped.
            switch (temp_group_index_list[i])
            {
                case 0: temp_ranking_reward_list.Add(mSelectRankingData); break;
                case 1: temp_ranking_reward_list.Add(data2); break;
                case 2: temp_ranking_reward_list.Add(data3); break;
                case 3: temp_ranking_reward_list.Add(data4); break;
            }

            // Event bosses collect the gold and star entries separately, while other bosses mix
            // them into the group's own list.
            if (mIsEventBoss == true)
            {
                special_reward_data_list.AddRange(GetMakeRaidRewardGoldAndStarList(temp_ranking_reward_list));
            }
            else
            {
                raid_reward_list.AddRange(GetMakeRaidRewardGoldAndStarList(temp_ranking_reward_list));
            }
            
            SortingRaidRewardList(raid_reward_list);

            raid_reward_list_list.Add(raid_reward_list);
        }

        if (mIsEventBoss == true)
        {
            // The gathered entries become the first tab, shifting each group's tab one place
            // right. RewardScrollView and TapParent therefore need as many entries as lists built
            // here.
            raid_reward_list_list.Insert(0, special_reward_data_list);
        }
        
        // Ends as the number of tabs filled, and every tab from there on is hidden.
        int tap_count = 0;

        for (int i = 0; i < raid_reward_list_list.Count; ++i)
        {
            tap_count = i + 1;

            // Held in a local declared inside the loop, so each fill delegate captures its own
            // list rather than a shared variable.
            List<MetaData.tRaidRewardData> reward_list = raid_reward_list_list[i];
            RewardScrollView[i].Init(reward_list.Count, delegate(UIListItem item, int index)
            {
                cUINetherRaidRewardDetailItem script = item.Target.GetComponent<cUINetherRaidRewardDetailItem>();
                script.SetData(reward_list[index]);
            }
            );

            RewardScrollView[i].ScrollRatio = 0.0f;

            TapParent[i].SetActive(true);
        }

        // Example: with three lists filled, tap_count is 3, so TapParent[3] onward is hidden.
        for (int i = tap_count; i < TapParent.Length; ++i)
        {
            TapParent[i].SetActive(false);
        }
    }

    /// <summary>
    /// Sorts in place. Equipment (type 2) is ordered by grade and then special value, and heroes
    /// (type 3) by grade, each highest first. Entries of different types, other types, or items
    /// with a missing table row compare as equal. List.Sort is not stable, so equal entries may
    /// change order.
    /// </summary>
    private void SortingRaidRewardList(List<MetaData.tRaidRewardData> raid_reward_list)
    {
        raid_reward_list.Sort((x, y) =>
        {
            if (x.item_type_no != y.item_type_no)
                return 0;

            switch (x.item_type_no)
            {
                case 2:
                    {
                        DataFormEquip info_x = GameData.Instance.mEquip.Get(x.item_info_no);
                        DataFormEquip info_y = GameData.Instance.mEquip.Get(y.item_info_no);

                        if (info_x == null || info_y == null)
                            return 0;

                        if (info_x.mGrade == info_y.mGrade)
                        {
                            // For equal grades, the higher special value comes first, because y is
                            // compared to x.
                            return info_y.mSpecial.CompareTo(info_x.mSpecial);
                        }
                        else
                        {
                            return info_y.mGrade.CompareTo(info_x.mGrade);
                        }
                    }
                case 3:
                    {
                        DataFormHero info_x = GameData.Instance.mHeros.GetHero(x.item_info_no);
                        DataFormHero info_y = GameData.Instance.mHeros.GetHero(y.item_info_no);

                        if (info_x == null || info_y == null)
                            return 0;

                        return info_y.grade.CompareTo(info_x.grade);	// Grade가 높은 순	
                    }
                default:
                    return 0;
            }
        });
    }

    /// <summary>
    /// Merges reward rows with the same type and item number into one entry that holds a count
    /// range. Rows after the first for the same item only widen that range, through UpdateMinCount
    /// or UpdateMaxCount. The output keeps the order in which each item first appears.
    /// </summary>
    private List<MetaData.tRaidRewardData> GetMakeRaidRewardList(List<DataFormRewardItemInfo> reward_list)
    {
        List<MetaData.tRaidRewardData> raid_reward_list = new List<MetaData.tRaidRewardData>();
        for (int i = 0; i < reward_list.Count; ++i)
        {
            bool is_new = true;
            for (int j = 0; j < raid_reward_list.Count; ++j)
            {
                if (reward_list[i].item_type_no == raid_reward_list[j].item_type_no && reward_list[i].item_info_no == raid_reward_list[j].item_info_no)
                {
                    is_new = false;

                    // A count below the minimum lowers it; otherwise a count above the maximum
                    // raises it. Counts inside the range change nothing.
                    if (reward_list[i].item_cnt < raid_reward_list[j].min_count)
                    {
                        raid_reward_list[j].UpdateMinCount(reward_list[i].item_cnt);
                    }
                    else if (reward_list[i].item_cnt > raid_reward_list[j].max_count)
                    {
                        raid_reward_list[j].UpdateMaxCount(reward_list[i].item_cnt);
                    }
                }
            }

            if (is_new == true)
            {
                MetaData.tRaidRewardData raid_reward_data = new MetaData.tRaidRewardData();
                raid_reward_data.Build(reward_list[i]);

                // A built entry whose item number is zero or below is not added.
                if (raid_reward_data.item_info_no <= 0)
                    continue;

                raid_reward_list.Add(raid_reward_data);
            }
        }

        return raid_reward_list;
    }

    /// <summary>
    /// Turns each ranking band's own item_info_no and item_cnt into a reward entry, but only when
    /// the item table types the item as star or gold. Unknown items and other types are skipped.
    /// </summary>
    private List<MetaData.tRaidRewardData> GetMakeRaidRewardGoldAndStarList(List<DataFormRankingRewardInfo> ranking_reward_list)
    {
        List<MetaData.tRaidRewardData> raid_reward_list = new List<MetaData.tRaidRewardData>();
        for (int i = 0; i < ranking_reward_list.Count; ++i)
        {
            DataFormItem data = GameData.Instance.mItems.Get(ranking_reward_list[i].item_info_no);
            if (data == null)
                continue;

            cItemInfo.EItemType type = data.GetItemType();

            switch (type)
            {
                case cItemInfo.EItemType.STAR:
                case cItemInfo.EItemType.GOLD:
                    {
                        MetaData.tRaidRewardData raid_reward_data = new MetaData.tRaidRewardData();
                        raid_reward_data.BuildByItemInfoNo(ranking_reward_list[i].item_info_no, ranking_reward_list[i].item_cnt);
                        raid_reward_list.Add(raid_reward_data);
                    }
                    break;
            }
        }

        return raid_reward_list;
    }

    //-----------------------------------------------------
    // Button Event
    //-----------------------------------------------------

    private void OnReward1()
    {
        // The four tab buttons map to scroll views 0 to 3.
        ShowRewardScrollView(0);
    }

    private void OnReward2()
    {
        ShowRewardScrollView(1);
    }

    private void OnReward3()
    {
        ShowRewardScrollView(2);
    }

    private void OnReward4()
    {
        ShowRewardScrollView(3);
    }

    /// <summary>
    /// Shows only the scroll view at index. An index past the end of the array hides all of them.
    /// </summary>
    private void ShowRewardScrollView(int index)
    {
        for (int i = 0; i < RewardScrollView.Length; ++i)
        {
            RewardScrollView[i].gameObject.SetActive(i == index);
        }
    }
}
