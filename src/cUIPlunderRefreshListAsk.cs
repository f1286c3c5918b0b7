/*
 * Popup that asks whether to refresh the plunder target list. It counts down to the next free
 * refresh, closes itself, and then reports the choice through clickOk or clickCancel. A separate
 * path requests the colosseum enemy list and opens the enemy list popup when that request
 * finishes.
 */
using System;
using UnityEngine;

public class cUIPlunderRefreshListAsk : PopupBase
{
    public UILabel mRemainTime;

    private float mNextUpdateTime;

    void Start()
    {
        BuildRemainTime();
    }

    void Update()
    {
        // mNextUpdateTime starts at 0, so the first Update refreshes the text, and later refreshes
        // come every half second.
        if (mNextUpdateTime < Time.time)
        {
            mNextUpdateTime = Time.time + 0.5f;
            BuildRemainTime();
        }
    }

    void doRestartTime()
    {
        // The popup closes before the callback runs.
        ClosePopup();
        if (clickOk != null)
        {
            clickOk();
        }
    }

    void doCancel()
    {
        ClosePopup();
        if (clickCancel != null)
        {
            clickCancel();
        }
    }


    void GetPVPEnemyList()
    {
        // OnFinish ignores is_success, so the enemy list popup opens after a failed request too.
        Protocol.OnFinish = delegate( bool is_success ) 
        {
            GameObject mCameraObject = LocalDefine.GetPopupPrefab("Popup_PVPGetEnemyList");
            GameObject miscSummonObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, mCameraObject);
            cPopupPVPGetEnemyList script = miscSummonObject.GetComponent<cPopupPVPGetEnemyList>();
            script.SetData();
        };

        Protocol.NewColosseumGetEnemyList( new tNetworkReceiver( this, ResultColosseumGetEnemyList, cNetworkManager.ERetryType.ForceRetry ) );
    }

    void ResultColosseumGetEnemyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    GlobalData.Instance.ColosseumEnemyList.Build(res.ResultJson);

                    next_step_callback(1);
                    break;
                }
            default:
                {
                    if (res.is_global_error == true)
                    {
                        next_step_callback(0);
                        break;
                    }
                    else
                    {
                        Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                        {
                            next_step_callback(0);
                        };
                    }
                }
                break;
        }
    }


    void BuildRemainTime()
    {
        // next_reflash_left_secs is treated as a point in time: 1000 with a timestamp of 940
        // leaves 60 seconds, and zero or less shows the refresh as available.
        int left_secs = cPlunderManager.Instance.Data.TargetList.next_reflash_left_secs - cTime.ToTimestamp();
        if( left_secs <= 0 )
            mRemainTime.text = DataString.Get("UI_LABEL_PLUNDER_POSSIBLE");
        else
            mRemainTime.text = Util.GetRemainTime(left_secs) + DataString.Get("UI_LABEL_PLUNDER_REFRESH_LIST_DESC");
    }
}
