/*
 * Raid boss list screen. Start sets up the honor and AP top bar and the nether progress bar, then
 * builds the list from the global raid data. BuildUI filters and sorts the global boss list and
 * binds it to a recycled scroll view. Each row's prepare callback asks the server for the full
 * raid list again. When that request succeeds, the result handler replaces all the global raid
 * lists, and the finish callback rebuilds the screen. Selecting a guild boss stores it as the
 * current raid and loads a prepare or lobby scene depending on its status.
 */
using System;
using System.Collections.Generic;
using LitJson;
using static MetaData;
using UnityEngine;

public class cUIRaidList : MonoBehaviour
{
    public UIProgressBar NetherBar;

    public UIDraggablePanel2 RaidScrollView;

    public GameObject TopInfoObject;

    private void Start()
    {
        Util.makeTopAdd(this.TopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
        // The float cast avoids integer division, so 30 of 120 points gives 0.25; a limit of 0
        // gives Infinity or NaN rather than an exception.
        this.NetherBar.value = (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point / GlobalData.Instance.GuildDataInfo.NetherWorldValue.limit_point;
        this.BuildUI();
    }

    private void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    private void BuildUI()
    {
        this.BuildJoinRequestUserList();
    }

    private void BuildJoinRequestUserList()
    {
        List<cRaidBossListBase> allRaidBossList = GlobalData.Instance.RaidInfo.AllRaidBossList;
        List<cRaidBossListBase> show_boss_list = new List<cRaidBossListBase>();
        for (int i = 0; i < allRaidBossList.Count; i++)
        {
            // Other-guild and reserved bosses are always listed, while guild bosses are listed
            // only with status 1.
            if (allRaidBossList[i] is cReservedOtherBossListAllInfo || allRaidBossList[i] is cOtherRaidBossListAllInfo || (allRaidBossList[i] is cGuildRaidBossListAllInfo && allRaidBossList[i].status == 1))
            {
                show_boss_list.Add(allRaidBossList[i]);
            }
        }
        // Orders rows by status group (status 1, then status 0, then any other status) and by
        // start time within each group; statuses [2, 0, 1] end up as [1, 0, 2].
        show_boss_list.Sort(delegate(cRaidBossListBase x, cRaidBossListBase y)
        {
            if (x.status == 1)
            {
                if (y.status != 1)
                {
                    return -1;
                }
                return x.start_dt.CompareTo(y.start_dt);
            }
            else
            {
                if (x.status == 0)
                {
                    if (y.status == 1)
                    {
                        return 1;
                    }
                    if (y.status != 0)
                    {
                        return -1;
                    }
                    if (y.status == 0)
                    {
                        return x.start_dt.CompareTo(y.start_dt);
                    }
                }
                else
                {
                    if (y.status == 1)
                    {
                        return 1;
                    }
                    if (y.status == 0)
                    {
                        return 1;
                    }
                    return x.start_dt.CompareTo(y.start_dt);
                }
                return x.start_dt.CompareTo(y.start_dt);
            }
        });
        // The scroll view creates rows on demand and calls this delegate with a row and its index,
        // which indexes into the captured show_boss_list.
        this.RaidScrollView.Init(show_boss_list.Count, delegate(UIListItem item, int index)
        {
            cUIRaidBossListItem listItem = item.Target.GetComponent<cUIRaidBossListItem>();
            listItem.SetData(show_boss_list[index]);
            listItem.SelectCallback = new cUIRaidBossListItem.SelectDelegate(this.SelectCallback);
            listItem.OnPrepareCallback = new cUIRaidBossListItem.RaidBossListItemDelegate(this.QueryGuildRaidListAll);
        });
        // Resets the scroll position to ratio 0 whenever the list is rebuilt.
        this.RaidScrollView.ScrollRatio = 0f;
    }

    private void QueryGuildRaidListAll()
    {
        // The network lock stays on until OnFinish unlocks it, which happens whether or not the
        // request succeeded.
        ScreenLock.Instance.LockNetwork();
        // The finish handler is set before the request is sent, so it is in place when the request
        // finishes.
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                this.BuildUI();
            }
        };
        Protocol.GuildRaidListAll(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGuildRaidListAll), cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultGuildRaidListAll(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        // On a global error, the handler moves the queue on with 0 and returns to the previous
        // scene; on other errors, it shows a popup and moves the queue on only after OK.
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate
                {
                    next_step_callback(0);
                };
            }
        }
        else
        {
            JsonData resultJson = res.ResultJson;
            // All four lists are replaced, not appended to, so bosses missing from this response
            // drop out of the screen.
            GlobalData.Instance.RaidInfo.GuildRaidBossListAll = new List<cGuildRaidBossListAllInfo>();
            GlobalData.Instance.RaidInfo.OtherRaidBossListAll = new List<cOtherRaidBossListAllInfo>();
            GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll = new List<cReservedOtherBossListAllInfo>();
            GlobalData.Instance.RaidInfo.AllRaidBossList = new List<cRaidBossListBase>();
            JsonData otherBossList = resultJson["other_boss_list"];
            if (otherBossList.Count > 0)
            {
                for (int i = 0; i < otherBossList.Count; i++)
                {
                    cOtherRaidBossListAllInfo otherBoss = new cOtherRaidBossListAllInfo();
                    otherBoss.Build(otherBossList[i]);
                    GlobalData.Instance.RaidInfo.OtherRaidBossListAll.Add(otherBoss);
                    GlobalData.Instance.RaidInfo.AllRaidBossList.Add(otherBoss);
                }
            }
            // Each typed list is sorted by its own key: appear zone for other bosses, required
            // guild level for guild bosses, and start date for reserved bosses.
            GlobalData.Instance.RaidInfo.OtherRaidBossListAll.Sort(delegate(cOtherRaidBossListAllInfo x, cOtherRaidBossListAllInfo y)
            {
                return x.boss_appear_zone.CompareTo(y.boss_appear_zone);
            });
            JsonData guildBossList = resultJson["guild_boss_list"];
            for (int j = 0; j < guildBossList.Count; j++)
            {
                cGuildRaidBossListAllInfo guildBoss = new cGuildRaidBossListAllInfo();
                guildBoss.Build(guildBossList[j]);
                GlobalData.Instance.RaidInfo.GuildRaidBossListAll.Add(guildBoss);
                GlobalData.Instance.RaidInfo.AllRaidBossList.Add(guildBoss);
            }
            GlobalData.Instance.RaidInfo.GuildRaidBossListAll.Sort(delegate(cGuildRaidBossListAllInfo x, cGuildRaidBossListAllInfo y)
            {
                return x.need_guild_level.CompareTo(y.need_guild_level);
            });
            JsonData reservedBossList = resultJson["reserved_other_boss_list"];
            for (int k = 0; k < reservedBossList.Count; k++)
            {
                cReservedOtherBossListAllInfo reservedBoss = new cReservedOtherBossListAllInfo();
                reservedBoss.Build(reservedBossList[k]);
                GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll.Add(reservedBoss);
                GlobalData.Instance.RaidInfo.AllRaidBossList.Add(reservedBoss);
            }
            GlobalData.Instance.RaidInfo.ReservedOtherRaidBossListAll.Sort(delegate(cReservedOtherBossListAllInfo x, cReservedOtherBossListAllInfo y)
            {
                return x.start_dt.CompareTo(y.start_dt);
            });
            // The combined list puts other bosses first by zone, then guild bosses by required
            // level, and falls back to the type rank; two reserved bosses compare as equal, and
            // List.Sort is not stable, so their order is not guaranteed.
            GlobalData.Instance.RaidInfo.AllRaidBossList.Sort(delegate(cRaidBossListBase x, cRaidBossListBase y)
            {
                if (x is cOtherRaidBossListAllInfo && y is cOtherRaidBossListAllInfo)
                {
                    return ((cOtherRaidBossListAllInfo)x).boss_appear_zone.CompareTo(((cOtherRaidBossListAllInfo)y).boss_appear_zone);
                }
                if (x is cOtherRaidBossListAllInfo && y is cGuildRaidBossListAllInfo)
                {
                    return -1;
                }
                if (x is cGuildRaidBossListAllInfo && y is cGuildRaidBossListAllInfo)
                {
                    return ((cGuildRaidBossListAllInfo)x).need_guild_level.CompareTo(((cGuildRaidBossListAllInfo)y).need_guild_level);
                }
                return RaidBossTypeOrder(x).CompareTo(RaidBossTypeOrder(y));
            });
            // Passing 1 reports success to the network queue.
            next_step_callback(1);
        }
    }

    /// <summary>
    /// Ranks boss types for the combined sort: other 0, guild 1, and anything else 2.
    /// </summary>
    public static int RaidBossTypeOrder(cRaidBossListBase boss)
    {
        if (boss is cOtherRaidBossListAllInfo)
        {
            return 0;
        }
        if (boss is cGuildRaidBossListAllInfo)
        {
            return 1;
        }
        return 2;
    }

    private void SelectCallback(cGuildRaidBossListAllInfo info)
    {
        this.CheckBossOpenState(info);
    }

    private void CheckBossOpenState(cGuildRaidBossListAllInfo info)
    {
        // Only the sequence number, boss number and required points are copied into the new
        // current raid record that the next scene reads.
        cRaidBossInfo raidBossInfo = new cRaidBossInfo();
        raidBossInfo.raid_boss_seq = info.raid_boss_seq;
        raidBossInfo.boss_info_no = info.boss_info_no;
        raidBossInfo.need_point = info.need_guild_point;
        GlobalData.Instance.RaidInfo.CurrentRaid = raidBossInfo;
        // Status 0 opens the prepare scene; any other status opens the team lobby.
        if (info.status == 0)
        {
            SceneChanger.LoadLevel("GuildRaidPrepare");
        }
        else
        {
            SceneChanger.LoadLevel("GuildRaidTeamLobby");
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        this.PlayBGSound();
    }

    private void PlayBGSound()
    {
        // The background track is chosen by whether the nether gate is open.
        if (GlobalData.Instance.HellGateOpen.is_nether_open)
        {
            ESoundManager.Instance.Play(8, false);
        }
        else
        {
            ESoundManager.Instance.Play(11, false);
        }
    }
}
