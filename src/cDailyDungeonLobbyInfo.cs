/*
 * Fills the daily dungeon lobby panel from the stage that GlobalStageSetting currently holds:
 * remaining play counts, titles, the saved difficulty marker and the first-clear reward display.
 * SetData loads the stage into mStageData and calls BuildUI, which must run before anything reads
 * that field. BuildUI then calls SetRewardItems to choose between a single first-clear reward and
 * a list of reward rows, and MakeRewardItemList fills the scroll view to match. Reward cells get a
 * back reference to this panel so they can call ShowTooltip, whose timer Update advances every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class cDailyDungeonLobbyInfo : MonoBehaviour {

    /// <summary>
    /// Values stored in reward_type. REWARD_ITEM selects one cell built from the stage's
    /// first-clear fields, and REWARD_EQUIP selects one cell per entry of mStageRewards.
    /// </summary>
    private const int REWARD_ITEM = 0;
    private const int REWARD_EQUIP = 1;

    public UILabel RemainCount;
    public UILabel DungeonName;
    public UILabel DungeonTitle;

    public GameObject[] Difficulties;

    [System.Serializable]
    public class cDifficulty
    {
        public GameObject DifficultyParent;
        public GameObject None;
        public GameObject Inselect;
    }
    /// <summary>
    /// BuildUI indexes entries 0 through 4, so the inspector array needs at least five rows.
    /// </summary>
    public cDifficulty[] mDifficulty;

    [System.Serializable]
    public class cRewardInfoUI
    {
        private const int REWARD_ITEM = 0;
        private const int REWARD_EQUIP = 1;

        public GameObject HeroParent;
        public UITexture HeroIcon;
        public UISprite HeroGrade;

        public GameObject EquipParent;
        public UISprite EquipIcon;
        public UISprite EquipGrade;

        public GameObject ItemParent;
        public UISprite ItemIcon;
        public UILabel ItemCount;

        public UILabel RewardDesc;

        /// <summary>
        /// Hides all three groups, then shows at most one. A first-clear hero number above zero
        /// wins and returns early. Otherwise firstClearItemType 0 shows an item with its count, and
        /// 1 shows an equipment piece with a star grade sprite. Any other type, or an item or
        /// equipment lookup that yields nothing, leaves every group hidden and RewardDesc with its
        /// previous text.
        /// </summary>
        public void SetRewardInfo(DataFormStage data)
        {
            HeroParent.SetActive(false);
            EquipParent.SetActive(false);
            ItemParent.SetActive(false);

            cHeroInfo heroInfo = null;

            if(data.firstClearMerNo > 0)
            {
                heroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(data.firstClearMerNo));
            }

            if(heroInfo != null)
            {
                HeroParent.SetActive(true);
                HeroIcon.mainTexture = Util.getFaceTex(heroInfo.hero_data, heroInfo.CostumeInfo.costume_info_no);
                HeroGrade.spriteName = heroInfo.getUIIconGrade();
                HeroGrade.MakePixelPerfect();
                RewardDesc.text = heroInfo.hero_data.mDesc;
                return;
            }

            switch (data.firstClearItemType)
            {
                case 0:
                    DataFormItem data_itemInfo = null;
                    if (data.firstClearItemInfoNo > 0)
                    {
                        data_itemInfo = GameData.Instance.mItems.Get(data.firstClearItemInfoNo);
                    }

                    if (data_itemInfo != null)
                    {
                        ItemParent.SetActive(true);
                        ItemIcon.spriteName = data_itemInfo.icon;
                        ItemCount.text = data.firstClearItemCnt.ToString();
                        RewardDesc.text = data_itemInfo.GetItemDesc(data.firstClearItemCnt);
                    }
                    break;
                case 1:
                    cEquipInfo equipInfo = null;
                    if (data.firstClearItemInfoNo > 0)
                    {
                        equipInfo = new cEquipInfo(-1, GameData.Instance.mEquip.Get(data.firstClearItemInfoNo));
                    }
                    if (equipInfo != null)
                    {
                        EquipParent.SetActive(true);
                        EquipIcon.spriteName = equipInfo.getIcon();
                        // The grade sprite name combines the fixed prefix with the equipment's
                        // grade.
                        EquipGrade.spriteName = LocalDefine.GetConcatString("Character_Star0", equipInfo.form.mGrade);
                        EquipGrade.MakePixelPerfect();
                        RewardDesc.text = equipInfo.getSimpleDesc();
                    }
                    break;
            }
        }
    }
    public cRewardInfoUI CompleteReward;
    public UIDraggablePanel2 mRewardItemScrollView;
	public UIAtlas[] mAtlas;

    private void MakeRewardItemList()
    {
        // Item mode always builds exactly one cell, which reads the first-clear fields itself from
        // mStageData.
        if(reward_type == REWARD_ITEM)
        {
            mRewardItemScrollView.Init(1, (item, index) =>
            {
                cUIRewardInfo info = item.Target.GetComponent<cUIRewardInfo>();

                info.MakeRewardItem(mStageData);
                info.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                info.lobby = this;

            });
        }
        else
        {
            // An empty list clears the view and returns before the scroll reset below.
            if(mStageRewards.Count == 0)
            {
                mRewardItemScrollView.RemoveAll();
                return;
            }

            mRewardItemScrollView.Init(mStageRewards.Count, (item, index) =>
            {
                cUIRewardInfo info = item.Target.GetComponent<cUIRewardInfo>();

                info.MakeRewardItemList(mAtlas, mStageRewards[index]);
                info.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                info.lobby = this;
            });
        }
        // Puts the list back at its start after rebuilding.
        mRewardItemScrollView.ScrollRatio = 0f;
    }

    public GameObject mRewardTooltip_obj;
    public UILabel mTooltip_content;

    /// <summary>
    /// 1 while a tooltip is showing, 0 otherwise; mShowTime counts seconds since the last
    /// ShowTooltip.
    /// </summary>
    private int mShowToolTipState = 0;
    private float mShowTime = 0f;

    /// <summary>
    /// Calling this again while the tooltip is visible replaces the text and restarts the 0.7
    /// second window.
    /// </summary>
    public void ShowTooltip(string _content)
    {
        mShowToolTipState = 1;
        mTooltip_content.text = _content;
        mShowTime = 0f;
    }

    void Update()
    {
        WaitShowToolTip();
    }

    /// <summary>
    /// Keeps the tooltip visible for 0.7 seconds after ShowTooltip, roughly 42 frames at 60 fps,
    /// then clears the state and hides it. In state 0 the hide at the bottom runs every frame, so
    /// the tooltip object stays hidden outside that window.
    /// </summary>
    void WaitShowToolTip()
    {
        if (mShowToolTipState == 1)
        {
            mShowTime += Time.deltaTime;

            if (mShowTime < 0.7f)
            {
                mRewardTooltip_obj.SetActive(true);
                return;
            }
        }

        mShowToolTipState = 0;
        mRewardTooltip_obj.SetActive(false);
    }

    /// <summary>
    /// Filled only in REWARD_EQUIP mode; in REWARD_ITEM mode it keeps whatever a previous build
    /// left.
    /// </summary>
    List<cUIStageInfoBase.cReward> mStageRewards;
    int reward_type;

    void SetRewardItems()
    {
        // Item mode is chosen for a first-clear hero, for item type 0 with a positive item number,
        // or for any type 1 even when its number is zero. Everything else builds the reward list
        // from first_clear_reward_info_no.
        if (mStageData.firstClearMerNo > 0 ||
            (mStageData.firstClearItemType == 0 && mStageData.firstClearItemInfoNo > 0) ||
            mStageData.firstClearItemType == 1)
        {
            reward_type = REWARD_ITEM;
        }
        else
        {
            reward_type = REWARD_EQUIP;

            // Created before the loop because CheckHasStageReward scans it to skip duplicates.
            mStageRewards = new List<cUIStageInfoBase.cReward>();

            List<DataFormRewardItemInfo> rewardList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mStageData.first_clear_reward_info_no);
            for (int i = 0; i < rewardList.Count; i++)
            {
                if (!CheckHasStageReward(rewardList[i]))
                {
                    mStageRewards.Add(new cUIStageInfoBase.cReward(rewardList[i]));
                }
            }
        }
    }

    /// <summary>
    /// Returns true for rows to leave out: items whose type is star, honor, gold or one of the two
    /// box types, and any row whose item number and type both match a row already added. Example:
    /// of two rows with the same item number and type, only the first is kept. An item number with
    /// no item data is not filtered by type.
    /// </summary>
    bool CheckHasStageReward(DataFormRewardItemInfo in_form)
    {
        switch (in_form.item_type_no)
        {
            case Types.REWARD_TYPE_ITEM:
                DataFormItem itemData = GameData.Instance.mItems.Get(in_form.item_info_no);
                if (itemData != null)
                switch (itemData.itemType)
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

        for (int i = 0; i < mStageRewards.Count; i++)
        {
            if (in_form.item_info_no == mStageRewards[i].form.item_info_no && in_form.item_type_no == mStageRewards[i].form.item_type_no)
            {
                return true;
            }
        }

        return false;
    }

    DataFormStage mStageData;

    public void SetData()
    {
        mStageData = GlobalStageSetting.Instance().GetStage();
        BuildUI();
    }

    void BuildUI()
    {
        // Gold and exp dungeons each have their own counters; a field of neither type leaves
        // RemainCount unchanged.
        if(mStageData.type == Types._dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON)
        {
            DataFormField _fieldData = GameData.Instance.mField.Get(GlobalStageSetting.Instance().GetStage().field_info_no);
            if (_fieldData.fieldType == Types.FIELD_TYPE_GOLD_DUNGEON)
            {
                int current = GlobalData.Instance.SpecialField.remain_gold_dungeon_play_cnt;
                int max = GlobalData.Instance.SpecialField.possible_gold_dungeon_field_max_play_cnt;
                // The label is built from current, a slash and max.
                RemainCount.text = LocalDefine.GetConcatString(current, "/", max);
            }
            else if (_fieldData.fieldType == Types.FIELD_TYPE_EXP_DUNGEON)
            {
                int current = GlobalData.Instance.SpecialField.remain_exp_dungeon_play_cnt;
                int max = GlobalData.Instance.SpecialField.possible_exp_dungeon_field_max_play_cnt;
                RemainCount.text = LocalDefine.GetConcatString(current, "/", max);
            }
            DungeonTitle.text = DataString.Get("UI_LABEL_EVERYDAY_DUNGEON_INFO");
        }
        else
        {
            int current = GlobalData.Instance.SpecialField.remain_day_field_play_cnt;
            int max = GlobalData.Instance.SpecialField.possible_day_field_max_play_cnt;
            RemainCount.text = LocalDefine.GetConcatString(current, "/", max);
            DungeonTitle.text = DataString.Get("UI_LABEL_TODAYDUNGEON_INFO");
        }

        DungeonName.text = mStageData.stage_name;

        // Saved difficulty index, defaulting to 0. Only rows 0 to 3 get markers, so a saved value
        // outside that range marks none as selected.
        int diff_index = cCustomPrefs.GetInt(PlayerPrefsString.GetDailyDungeonDifficultyIndex(), 0);
        for(int i=0; i < 4; i++)
        {
            mDifficulty[i].Inselect.SetActive(i == diff_index);
            mDifficulty[i].None.SetActive(i != diff_index);
        }
        // Field numbers 301 to 307 show row 3 and hide row 4; all other fields do the opposite.
        if (mStageData.field_info_no > 300 && mStageData.field_info_no < 308)
        {
            mDifficulty[4].DifficultyParent.SetActive(false);
            mDifficulty[3].DifficultyParent.SetActive(true);
        }
        else
        {
            mDifficulty[4].DifficultyParent.SetActive(true);
            mDifficulty[3].DifficultyParent.SetActive(false);
        }

        // Order matters: SetRewardItems sets reward_type and mStageRewards, which
        // MakeRewardItemList reads.
        SetRewardItems();
        MakeRewardItemList();
    }
}
