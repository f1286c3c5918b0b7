/*
 * Lets the player pick a battle mode. On Start it turns the "new" badges on or off from the
 * navigation manager's new-content flags, then locks the screen until a frame drop has passed and
 * calls CreateFinished. Each button handler may first check a gate (menu lock or guild
 * membership). It then clears that battle type's new flag and saves the Battle category. Last, it
 * sets GlobalData.CoreType (in some handlers only) and LevelName, closes the popup and invokes
 * clickOk. The boss raid path first sends a set-notify request, and the navigation steps run in
 * its OnFinish callback.
 */
using System;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

[Obsolete("이 UI는 사용되지 않습니다.")]
public class cUIBattleTypeChoice : PopupBase
{
    /// <summary>
    /// Each handler writes the target scene name here just before clickOk runs, so it holds the
    /// last chosen destination.
    /// </summary>
    public string LevelName;
    public GameObject GuildWarIcon;
    public GameObject[] NewIcon;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        var nManager = cNavigationManager.Instance;
        
        // This badge reads the Guild category with the GuildBattle index, while the NewIcon badges
        // below read the Battle category.
        GuildWarIcon.SetActive(nManager.IsNewContent(cNavNewContentManager.EContent.Guild, (int)cNavNewContentManager.EBattleType.GuildBattle));
        
        // Each array position i is passed as a Battle content index, so the order of NewIcon must
        // follow the integer values of the battle type enum.
        for (var i = 0; i < NewIcon.Length; i++)
        {
            NewIcon[i].SetActive (nManager.IsNewContent(cNavNewContentManager.EContent.Battle, i));
        }
        
        // Input stays locked until the WaitFrameDrop callback unlocks it and reports creation as
        // finished.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public override void Update()
    {
        base.Update();
    }

    private void OnColosseumButton()
    {
        // The lock check uses menu id 31 outside the tutorial and 18 during it. Either way a
        // locked menu shows the same message and aborts before any state changes.
        if (!cTutorialManager.Instance.IsTutorial())
        {
            if (cLockMenuManager.Instance.IsLock(31))
            {
                Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_COLOSSEUM"));
                return;   
            }    
        }
        else
        {
            if (cLockMenuManager.Instance.IsLock(18))
            {
                Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_COLOSSEUM"));
                return;    
            } 
        }

	    // The flag is cleared only while it is still set. SetBattleUnlock changes it and
	    // SaveLocalNewContent stores the Battle category so the badge stays off.
	    if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.Colosseum))
	    {
		    cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.Colosseum);
		    cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
	    }
	    
        // CoreType is set before clickOk so the callback sees the colosseum mode.
        GlobalData.Instance.CoreType = ECoreType.Colosseum;
        LevelName = "ColosseumLobby";

        ClosePopupDecreasDepths();

        clickOk();
    }

    private void OnSuppernssion()
    {
        // A guild number of 0 is treated as having no guild, and entry stops with an alert.
        if (GlobalData.Instance.UserInfo.mGuildNo == 0)
        {
            Popup.Show(DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD"));
            return;
        }

        // This clears the Battle-category GuildBattle flag, not the Guild-category flag that Start
        // reads for GuildWarIcon.
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildBattle))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBattle);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }

        GlobalData.Instance.CoreType = ECoreType.GuildBattle;
        LevelName = "GuildBattleTeamLobby";

        ClosePopupDecreasDepths();

        clickOk();
    }

    private void OnBossRaidButton()
    {
        var notify_type = cLobby._dNOTIFY_OBJ_BOSS_RAID;
        
        // OnFinish is assigned before the request is sent so it runs when the request completes.
        // The lambda ignores is_success, so it unlocks and navigates after failures too.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            
            if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.GuildBossRaid))
            {
                cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBossRaid);
                cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
            }
            
            LevelName = "FriendRaidList";
            ClosePopupDecreasDepths();
            clickOk();
        };
        Protocol.SetNotify(notify_type, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
    }
    
    /// <summary>
    /// A 200 status parses res.Input, reads "noti_type" and clears that notify flag locally, then
    /// continues with 1. Other statuses pass 0 only for global errors and 1 otherwise. For example,
    /// a non-global error still lets the queue go on, so OnFinish navigates.
    /// </summary>
    private void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                var result_wis = JsonMapper.ToObject(res.Input);

                int notify_type = (int)result_wis["noti_type"];
                GlobalData.Instance.mNotifyInfo.clearNotifyType(notify_type);
                
                next_step_callback(1);
                break;
                
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// The siege and alliance buttons only show an update notice and never navigate.
    /// </summary>
    private void OnSiegeButton()
    {
        Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_GUILD_WAR"));
    }

    private void OnTowerButton()
    {
        // This handler leaves CoreType unchanged.
        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.InfinityTower))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.InfinityTower);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }
        
        // The tower button opens a sub-popup under the popup event handler. That popup's two
        // callbacks choose between two scene names, and both close this popup and call clickOk.
        var script = LocalDefine.GetPopupPrefab("Popup_Infinity_Select");
        var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, script);
        var comp = obj.GetComponent<cPopupInfiniteTowerChoice>();

        comp.OnOrdealSelectCallback = () =>
        {
            LevelName = "InfiniteOrdeal";
            ClosePopupDecreasDepths();
            clickOk();
        };

        comp.OnChallengeSelectCallback = () =>
        {
            LevelName = "InfiniteChallenge";
            ClosePopupDecreasDepths();
            clickOk();
        };
    }

    private void OnAllianceButton()
    {
        Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_ALLIANCE_WAR"));
    }

    private void OnMissionButton()
    {
        // The mission button resets CoreType to Normal. It has no lock or membership check.
        LevelName = "BattleField";
        GlobalData.Instance.CoreType = ECoreType.Normal;
        
        ClosePopupDecreasDepths();

        clickOk();
    }
}
