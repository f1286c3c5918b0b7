/*
 * Popup that lists the rewards behind one reward id, several ids, a ranking tier, or a janggumai
 * target list. Each public entry point sets the title and gathers rows. It then hands the row
 * count to ScrollView.Init with a callback that fills a cUIFriendRaidRewardDetailItem for each
 * index, and finally sets the description text. The ranking-to-janggumai path resolves the tier's
 * first reward item to its janggumai target list, may append one extra fixed entry, and passes the
 * result to SetDataForJanggumai.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIFriendRaidRewardDetail : PopupBase {
    public GameObject ItemPrefab;

    public UILabel Title;
    public UIDraggablePanel2 ScrollView;
    public UILabel Desc;

    public override void Awake()
    {
        base.Awake();
    }

    public void SetRewardListData(string title, int reward_info_no, string desc = "")
    {
        Title.text = title;

        List<DataFormRewardItemInfo> list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(reward_info_no);

        // The callback captures list, so each row fill reads list[index] from this call's data. An
        // empty list gives zero rows.
        ScrollView.Init(list.Count,
                        (item, index) => {
                            cUIFriendRaidRewardDetailItem obj = item.Target.GetComponent<cUIFriendRaidRewardDetailItem>();
                            obj.SetData(list[index]);
                        });

        // An empty or null desc falls back to the localized default text. Desc is optional and
        // skipped when unassigned, while Title must be set.
        if (string.IsNullOrEmpty(desc))
        {
            if (Desc != null) Desc.text = DataString.Get("UI_FRIEND_RAID_REWARD_DETAIL_DSC");
        }
        else
        {
            if (Desc != null) Desc.text = desc;
        }
    }

    public void SetRewardListData(string title, int[] reward_info_no, string desc = "")
    {
        Title.text = title;

        List<DataFormRewardItemInfo> list = new List<DataFormRewardItemInfo>();
        // Rows are concatenated in id order, e.g. ids {10, 20} with 2 and 3 rows give 5 rows, the
        // first 2 from id 10.
        for (int i = 0; i < reward_info_no.Length; i++)
        {
            list.AddRange(GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(reward_info_no[i]).ToArray());
        }

        ScrollView.Init(list.Count,
                        (item, index) => {
							cUIFriendRaidRewardDetailItem obj = item.Target.GetComponent<cUIFriendRaidRewardDetailItem>();
                            obj.SetData(list[index]);
                        });

        if (string.IsNullOrEmpty(desc))
        {
            if (Desc != null) Desc.text = DataString.Get("UI_FRIEND_RAID_REWARD_DETAIL_DSC");
        }
        else
        {
            if (Desc != null) Desc.text = desc;
        }
    }

    public void SetData(DataFormRankingRewardInfo info, string desc = "")
    {
        Title.text = info.ranking_name;

        List<DataFormRewardItemInfo> list = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(info.reward_info_no);

        ScrollView.Init(list.Count,
                        (item, index) => {
                            cUIFriendRaidRewardDetailItem obj = item.Target.GetComponent<cUIFriendRaidRewardDetailItem>();
                            obj.SetData(list[index]);
                        });

        if (string.IsNullOrEmpty(desc))
        {
            if (Desc != null) Desc.text = DataString.Get("UI_FRIEND_RAID_REWARD_DETAIL_DSC");
        }
        else
        {
            if (Desc != null) Desc.text = desc;
        }
    }

    public void SetDataByRankingRewardInfoToJanggumai(DataFormRankingRewardInfo info, string desc = "")
    {
        // 일단 Reward_item_info 로 FK item_info_no 을 찾아
        // reward_item_info 에서 아이템을 얻고
        // 찾은 reward_item_info로 FK item_info_no 을 조회해 jangumai 에 있는 정보를 얻는다.
        List<DataFormRewardItemInfo> rewardData = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(info.reward_info_no);
        // With no reward rows the popup is left untouched, title included.
        if (rewardData.Count <= 0)
        {
            return;
        }

        // Only the first reward row is used to find the janggumai list.
        DataFormRewardItemInfo item         = rewardData[0];
        DataFormItem           itemInfo     = GameData.Instance.mItems.Get(item.item_info_no);
        List<DataFormJanggumaiTargetInfo> list         = GameData.Instance.mJanggumaiTargetInfo.GetWithJanggumaiInfoNo(itemInfo.jangumai_info_no);

        // A positive item_info_no that resolves to an item adds one more row to the list being
        // shown.
        if (info.item_info_no > 0)
        {
            DataFormItem specialItemInfo = GameData.Instance.mItems.Get(info.item_info_no);
            if(specialItemInfo != null)
            {
                DataFormJanggumaiTargetInfo boxInfo = new DataFormJanggumaiTargetInfo();
                // The added entry uses target info number -1, level 1, the tier's item_cnt as its
                // amount and a choice_rate of 100.
                boxInfo.janggumai_target_info_no = -1;
                boxInfo.janggumai_info_no = itemInfo.jangumai_info_no;
                boxInfo.janggumai_target_type = Types.REWARD_TYPE_ITEM;
                boxInfo.target_no = info.item_info_no;
                boxInfo.level = 1;
                boxInfo.amount = info.item_cnt;

                boxInfo.choice_rate = 100;
                list.Add(boxInfo);
            }
        }

        SetDataForJanggumai(info.ranking_name, list, desc);
    }

    public void SetDataForJanggumai(string title, List<DataFormJanggumaiTargetInfo> janggumai_list, string desc = "")
    {
        Title.text = title;

        // Rows here are filled through SetDataForJanggumai rather than SetData.
        ScrollView.Init(janggumai_list.Count,
                        (item, index) => {
                            cUIFriendRaidRewardDetailItem obj = item.Target.GetComponent<cUIFriendRaidRewardDetailItem>();
                            obj.SetDataForJanggumai(janggumai_list[index]);
                        });

        if (string.IsNullOrEmpty(desc))
        {
            if (Desc != null) Desc.text = DataString.Get("UI_FRIEND_RAID_REWARD_DETAIL_DSC");
        }
        else
        {
            if (Desc != null) Desc.text = desc;
        }
    }
}
