/*
 * Row in a scrollable guild list, filled from either a recommended guild entry or a search result
 * with the same field handling. It keeps the guild number and join type: the info button requests
 * that guild's details over the network, and QueryComplete uses the join type to choose between
 * two refresh callbacks set by the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIRecommendGuildListItem : cUIScrollListBase {
	#region ETC
    public GameObject FreeJoin;
	public UILabel GuildLevel;
	public UILabel GuildName;
	public UILabel MasterName;
    public UILabel JoinType;
	public UILabel MemberCount;
    public UITexture GuildIcon;

    private int mGuildNo;
    private int mGuildJoinType;
	#endregion

    public void SetData(GuildRecommendList.List data) {
        mGuildNo = data.guild_no;
        mGuildJoinType = data.join_type;

        var level = data.level;
        var guildName = data.guild_name;
        var masterName = data.master_nick_name;

        GuildLevel.text = "Lv."+level;
        GuildName.text = guildName;
        MasterName.text = masterName;
        // Only join type 1 shows the free join badge, with its label from a key built from the
        // type, e.g. UI_TEXT_GUILD_JOIN_TYPE_1; other types hide the badge and leave JoinType's
        // text unchanged.
        if (data.join_type == 1) {
            FreeJoin.SetActive(true);
            JoinType.text = DataString.Get("UI_TEXT_GUILD_JOIN_TYPE_" + data.join_type);
        } else {
            FreeJoin.SetActive(false);
        }
        // Shown as current over maximum, e.g. 12/30.
        MemberCount.text = data.member_cnt+"/"+data.max_member_cnt;
        GuildIcon.mainTexture = Util.getGuildSymbolTex(data.guild_icon);
    }

    public void SetData(GuildSearchList.List data) {
        mGuildNo = data.guild_no;
        mGuildJoinType = data.join_type;

        var level = data.level;
        var guildName = data.guild_name;
        var masterName = data.master_nick_name;

        GuildLevel.text = "Lv." + level;
        GuildName.text = guildName;
        MasterName.text = masterName;
        if (data.join_type == 1) {
            FreeJoin.SetActive(true);
            JoinType.text = DataString.Get("UI_TEXT_GUILD_JOIN_TYPE_" + data.join_type);
        } else {
            FreeJoin.SetActive(false);
        }
        MemberCount.text = data.member_cnt + "/" + data.max_member_cnt;

        GuildIcon.mainTexture = Util.getGuildSymbolTex(data.guild_icon);
    }

    /// <summary>
    /// Returns true when there is no join request list at all; otherwise scans it for an entry with
    /// the same guild number.
    /// </summary>
    private bool ContainsJoinRequestList(int guildNo) {

        if (GlobalData.Instance.GuildDataInfo.JoinRequestList == null) {
            return true;
        }

        var count = GlobalData.Instance.GuildDataInfo.JoinRequestList.list.Count;
        for (int i = 0; i < count; i++) {
            if (GlobalData.Instance.GuildDataInfo.JoinRequestList.list[i].guild_no == guildNo) {
                return true;
            }
        }
        return false;
    }
    public delegate void RefreshDelegate();
    public RefreshDelegate RefreshJoinRequestListCallback;
    public RefreshDelegate RefreshReBuildUICallback;

    void OnInfoButton() {
        // OnFinish is set before the request; it unlocks the screen whatever the outcome and opens
        // the guild info scene only on success.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = is_success => {
            ScreenLock.Instance.UnLock();
            if (is_success) {
                SceneChanger.LoadLevel("GuildInfo");
            }
        };

        Protocol.GuildInfo(mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        var nResultCode = res.Status;
        switch (nResultCode) {
            case 200:
                break;

            // Any status other than 200 ends here: global errors go straight to
            // next_step_callback(0), and others first show an error popup and pass 0 once OK is
            // pressed.
            default:
                if (res.is_global_error) {
                    next_step_callback(0);
                } else {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
                        next_step_callback(0);
                    };
                }
                return;
        }

        var guildInfo = new GuildInfo();
        guildInfo.Build(res.ResultJson);

        // When the fetched guild is the player's own, the same JSON also rebuilds MyGuildInfo and
        // replaces MyGuildDetailInfo; CurrentGuildDetailInfo is set either way.
        if (guildInfo.guild_no == GlobalData.Instance.UserInfo.mGuildNo) {
            GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);

            GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildInfo;
        }

        GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildInfo;

        next_step_callback(1);
    }

    void QueryComplete() {
        // Join type 1 triggers the rebuild callback and any other type the join request refresh;
        // an unset callback is skipped.
        if (mGuildJoinType == 1) {
            if (RefreshReBuildUICallback != null) {
                RefreshReBuildUICallback();
            }
        } else {
            if (RefreshJoinRequestListCallback != null) {
                RefreshJoinRequestListCallback();
            }
        }
    }
}
