/*
 * Guild menu popup that checks guild membership and menu locks, then loads the server data each
 * guild mode needs and changes scene once it arrives. Each button handler issues Protocol or
 * cGuildStruggleManager requests. The Result handlers store the JSON replies in
 * GlobalData.Instance.GuildDataInfo and report to the network queue through next_step_callback,
 * with 1 for success and 0 for failure. Guild raid chains two requests through Protocol.OnFinish,
 * guild battle sends two requests back to back, and guild struggle nests two query callbacks.
 */
using UnityEngine;

public class cUIChoiceGuild : PopupBase
{
    public GameObject GuildStruggleHotTime;
	
	public override void Start()
	{
		base.Start();
		
		// The hot-time marker is optional in the prefab and is shown only while the struggle
		// manager reports hot time.
		bool isHotTime = cGuildStruggleManager.Instance.IsHotTime;
		if(GuildStruggleHotTime != null) GuildStruggleHotTime.SetActive(isHotTime);
	}
	
    private void OnGuildRaid()
    {
        // A guild number of 0 means the user has no guild, and the notice popup ends the action
        // before any request.
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                       DataString.Get("UI_LABEL_GUILD_RAID_NOT_JOIN_GUILD"),
                       Popup.Type.OK);
            return;
        }
        if (cLockMenuManager.Instance.IsLock(64)) return;

        EGuildGrade guildGrade = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade();
		
        // The screen stays locked across both requests. OnFinish is assigned before GuildMyInfo is
        // sent, and on success it replaces itself with a second handler before sending SetNotify
        // with notice id 13, so the scene change waits for the second reply.
        ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success) 
		{
			if(is_success)
			{
				int guild_notice_id = 13;
		        ScreenLock.Instance.LockNetwork();
		        Protocol.OnFinish = delegate (bool is_success1) 
		        { 
					// GuildRaidSelect loads whatever the SetNotify outcome is. Success only gates
					// clearing the new-content flag for the guild boss raid and saving it locally.
					ScreenLock.Instance.UnLock();
		            if (is_success1 && cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildBossRaid))
		            {
		                cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBossRaid);
		                cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
		            }
					SceneChanger.LoadLevel("GuildRaidSelect"); 
				};
		        Protocol.SetNotify(guild_notice_id, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
			}
		};
        Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));

        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.BossClick);
    }
	
	/// <summary>
	/// Replaces MyGuildInfo with a fresh object built from the reply. A global error reports
	/// failure at once, while any other error shows the server message and reports failure only
	/// after the user presses OK.
	/// </summary>
	void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), 
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = delegate ()
            {
                next_step_callback(0);               
            };
        }
        else
        {
            LitJson.JsonData json_data = res.ResultJson;

            GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
            GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json_data);

            next_step_callback(1);
        }
    }
	
    void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            next_step_callback(0);
        }
        else
        {
            // noti_type comes from res.Input, the request that was sent, not from the reply, and
            // that notify type is then cleared from the local notify state. Failures, global or
            // not, report 0 without a popup.
            LitJson.JsonData json_data = LitJson.JsonMapper.ToObject(res.Input);
            int noti_type = (int)json_data["noti_type"];
            GlobalData.Instance.mNotifyInfo.clearNotifyType(noti_type);

            next_step_callback(1);
        }
    }

    // 길드 전투
    private void OnGuildBattle()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                       DataString.Get("UI_LABEL_GUILD_HUNT_NOT_JOIN_GUILD"),
                       Popup.Type.OK);
            return;
        }

        // 길드 배틀에서 주간일 때는 할 수 없음.
        if (cLockMenuManager.Instance.IsLock(69))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                       DataString.Get("UI_TEXT_GUILD_BATTLE_PLAYING_WEEKDAY"));
            return;
        }
        if (cLockMenuManager.Instance.IsLock(19)) return;

        // Both requests are issued back to back without waiting, and ResultGuildBattleInfo decides
        // the scene change from its own reply.
        Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GuildBattleInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildBattleInfo, cNetworkManager.ERetryType.ForceRetry));
    }
	
	void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = delegate ()
            {
                next_step_callback(0);
            };
        }
        else
        {
            LitJson.JsonData json_data = res.ResultJson;
            GuildInfo info = new GuildInfo();
            info.Build(json_data);
            // MyGuildInfo and MyGuildDetailInfo are refreshed only when the reply is the user's
            // own guild, matched against the stored MyGuildInfo.guild_no. CurrentGuildDetailInfo
            // is always set.
            if (info.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
            {
                GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json_data);
                GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = info;
            }
            GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = info;

            next_step_callback(1);
        }
    }

    void ResultGuildBattleInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        // On any failure the scene goes back to the previous level after reporting 0. On success a
        // new cGuildBattleInfo is built. If isEnterGuildBattle is set, the battle content is
        // marked unlocked, CoreType is set and the team lobby loads; otherwise a not-in-time popup
        // shows. Either way 1 is reported.
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK).clickOk = delegate ()
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };
            return;
        }
        else
        {
            LitJson.JsonData json_data = res.ResultJson;

            GlobalData.Instance.GuildDataInfo.GuildBattleInfo = new cGuildBattleInfo();
            GlobalData.Instance.GuildDataInfo.GuildBattleInfo.Build(json_data);

            if (GlobalData.Instance.GuildDataInfo.GuildBattleInfo.isEnterGuildBattle)
            {
                if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildBattle))
                {
                    cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBattle);
                    cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
                }
                GlobalData.Instance.CoreType = ECoreType.GuildBattle;
                SceneChanger.LoadLevel("GuildBattleTeamLobby");

                TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.SubjugationClick);
            }
            else
            {
                string msg = DataString.Get("UI_TEXT_GUILD_BATTLE_NOT_TIME");
                Popup.Show(msg, Popup.Type.OK);
            }
        }

        next_step_callback(1);
    }
    private void OnGuildStruggle()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                       DataString.Get("UI_LABEL_GUILD_STRUGGLE_NOT_JOIN_GUILD"),
                       Popup.Type.OK);
            return;
        }
        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.ELockMenu.MENU_GuildStruggle)) return;
		if (GlobalData.Instance.UserInfo.mGuildNo == 0) return;

        // The new-content flag is cleared and saved before the queries run, so it is saved even if
        // they fail.
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildWar))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildWar);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

        // The struggle lobby loads only when both the struggle info query and the my-info query
        // succeed. The second query is sent only after the first succeeds, and other results do
        // nothing here.
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(GlobalData.Instance.UserInfo.mGuildNo, delegate (cGuildStruggleQuery.EResult result)
            {
                if (result == cGuildStruggleQuery.EResult.Success)
                {
                    cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate (cGuildStruggleQuery.EResult result2)
                        {
                            if (result2 == cGuildStruggleQuery.EResult.Success)
                            {
                                GlobalData.Instance.CoreType = ECoreType.GuildStruggle;
                                SceneChanger.LoadLevel("GuildStruggleLobby");
                            }
                        });
                }
            });

		// The placement call runs right after the query is started, not when it completes.
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ScrambleClick);
    }
}
