/*
 * Shows the guild raid boss list for one difficulty and sends a tapped boss on to the next scene.
 * Start adds the guild shop point top bar and calls BuildUI. BuildUI fills the nether bar and
 * builds the scroll list from GlobalData's boss list, filtered by mDifficultyType. Each row's
 * select callback checks the guild level, then stores a new cRaidBossInfo as
 * GlobalData.Instance.RaidInfo.CurrentRaid before loading a scene; the raid lobby and prepare
 * screens read that value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildRaidList : MonoBehaviour
{
    public UIProgressBar NetherBar;
    public UIDraggablePanel2 RaidScrollView;
    public GameObject mTopInfoObject;

    /// <summary>
    /// Not assigned before the first build, so it holds its default Easy (0) and the first list
    /// shows easy bosses.
    /// </summary>
    private eDifficultyType mDifficultyType;

    
    private enum eDifficultyType
    {
        Easy = 0,
        Hard,
    }

    private void SetDifficultyType(eDifficultyType type)
    {
        mDifficultyType = type;
    }

    // Use this for initialization.
    private void Start()
    {
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true);

        BuildUI();
    }

    private void doBack()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    private void BuildUI()
    {
        // 타이틀 및 내전 포인트.
        float per = (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point / (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.limit_point;
        // Both counts are cast to float before dividing so the ratio is not truncated by integer
        // division; now_point 30 of limit_point 120 gives 0.25.
        NetherBar.value = per;

        MakeRaidScrollView();
    }

    private void MakeRaidScrollView()
    {
        var boss_list = GetScrollBossList();
        // The row callback captures boss_list and binds the entry at index to each item target the
        // panel hands over.
        RaidScrollView.Init(boss_list.Count, (item, index) =>
        {
			cUIGuildRaidBossListItem temp_item_script = item.Target.GetComponent<cUIGuildRaidBossListItem>();
			temp_item_script.SetData(boss_list[index]);
			temp_item_script.SelectCallback = new cUIGuildRaidBossListItem.SelectDelegate(SelectCallback);
        });

        RaidScrollView.ScrollRatio = 0.0f;
    }

    /// <summary>
    /// Splits all bosses into easy and hard lists by LocalDefine.IsEasyGuildBoss, keeping their
    /// order, and returns only the list that matches mDifficultyType; for [A easy, B hard, C easy]
    /// the Easy result is [A, C].
    /// </summary>
    private List<cGuildRaidBossListAllInfo> GetScrollBossList()
    {
        List<cGuildRaidBossListAllInfo> all_boss = GlobalData.Instance.RaidInfo.GuildRaidBossListAll;
        List<cGuildRaidBossListAllInfo> easy_boss = new List<cGuildRaidBossListAllInfo>();
        List<cGuildRaidBossListAllInfo> hard_boss = new List<cGuildRaidBossListAllInfo>();
        
        // 쉬움, 어려움 난이도 구분.
        for(int i = 0; i < all_boss.Count; ++i)
        {
            if(LocalDefine.IsEasyGuildBoss(all_boss[i].boss_info_no))
            {
                easy_boss.Add(all_boss[i]);
            }
            else
            {
                hard_boss.Add(all_boss[i]);
            }
        }

        return (mDifficultyType == eDifficultyType.Easy) ? easy_boss : hard_boss;
    }

    private void SelectCallback(cGuildRaidBossListAllInfo info)
    {
        // A guild below need_guild_level only gets a notice popup; no raid is stored and the scene
        // does not change.
        if(GlobalData.Instance.GuildDataInfo.MyGuildInfo.level < info.need_guild_level)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_POPUP_GUILD_LEVEL_LIMIT"));
            return;
        }
        CheckBossOpenState(info);
    }

    private void CheckBossOpenState(cGuildRaidBossListAllInfo info)
    {
        cRaidBossInfo raidBossInfo = new cRaidBossInfo();
        raidBossInfo.raid_boss_seq = info.raid_boss_seq;
        raidBossInfo.boss_info_no = info.boss_info_no;
        raidBossInfo.need_point = info.need_guild_point;
        
        GlobalData.Instance.RaidInfo.CurrentRaid = raidBossInfo;

        // Status 0 leads to the prepare scene; any other value goes straight to the team lobby.
        if (info.status == 0)
        {
            SceneChanger.LoadLevel("GuildRaidPrepare");
        }
        else
        {
            SceneChanger.LoadLevel("GuildRaidTeamLobby");
        }
    }

    private void OnEasy()
    {
        // The difficulty must be set before the rebuild, since GetScrollBossList reads it.
        SetDifficultyType(eDifficultyType.Easy);
        MakeRaidScrollView();
    }

    private void OnHard()
    {
        SetDifficultyType(eDifficultyType.Hard);
        MakeRaidScrollView();
    }
}
