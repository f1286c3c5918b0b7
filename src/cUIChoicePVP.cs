/*
 * Offers the PVP modes. On Start it locks the screen until a frame drop passes and sets the
 * colosseum "new" badge. Regular PVP is gated and then loads the colosseum lobby directly. Event
 * PVP first fetches the event list and opens the info list popup only when at least one event is
 * running. One-on-one only shows a notice.
 */
using UnityEngine;

public class cUIChoicePVP : PopupBase
{
    public GameObject[] NewIcon;

    public enum ChoiceType
    {
        PVP = 0,
        EventPVP,
        OneOnOne
    }

    public override void Start()
    {
        base.Start();
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });

        // BuildUI runs right away, not inside the frame-drop callback, so the badge is set while
        // input is still locked.
        BuildUI();
    }

    private void BuildUI()
    {
        // Only the first badge is driven here, and it is tied to the Colosseum flag.
        NewIcon[0].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.Colosseum));
    }
    
    private void DoEnterPVP()
    {
        // During the tutorial the gate is skipped. Otherwise menu 31 must be unlocked and stage
        // 10111 must be open in the user's field.
        if (!cTutorialManager.Instance.IsTutorial())
        {
            var stageform = GameData.Instance.mStages.GetStage(10111);
            
            if (cLockMenuManager.Instance.IsLock(31) || !GlobalData.Instance.UserInfo.mField.IsOpenStage(stageform))
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_COLOSSEUM"));
                return;   
            }
        }

        if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, (int)cNavNewContentManager.EBattleType.Colosseum))
        {
            cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.Colosseum);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
        }
        
        GlobalData.Instance.CoreType = ECoreType.Colosseum;
        // The scene loads directly instead of going through clickOk as the battle type chooser
        // does.
        SceneChanger.LoadLevel("ColosseumLobby");
    }

    private void ShowEventPVPInfoList()
    {
        var script = LocalDefine.GetPopupPrefab("Popup_EventPVPInfoList");
        NGUITools.AddChild(UICamera.popupEventHandler.gameObject, script);
    }

    private void DoEnterEventPVP()
    {
        // The callback does nothing on failure. On success, a null list or an empty list shows a
        // notice instead of opening the popup.
        Protocol.OnFinish = (bool is_success) =>
        {
            if (is_success)
            {
                if (cEventPVPManager.Instance.EventPVPList == null || cEventPVPManager.Instance.EventPVPList.event_pvp_list.Count <= 0)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVENT_PVP_NOTHING_PROGRESS"));
                    return;
                }
                ShowEventPVPInfoList();
            }
        };

        Protocol.EventPVPGetList(new tNetworkReceiver(this, ResultEventPVPGetList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// A 200 status rebuilds the manager's event list from the result JSON and continues with 1. A
    /// global error passes 0 and then returns to the previous scene. Other errors wait for the
    /// player to press OK before passing 0.
    /// </summary>
    private void ResultEventPVPGetList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                var resultWus = res.ResultJson;
                cEventPVPManager.Instance.BuildPVPList(resultWus);
                next_step_callback(1);
                break;
                
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    private void DoEnterOneOnOne()
    {
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_MENU_LOCK_DEV"));
    }
}
