/*
 * Sends a ping once PingTime seconds of realtime pass without any Connector query, and after a
 * resume also polls keep-alive rewards every five seconds. The time of the last query comes from
 * Connector.LastQueryEvent. _SessionCheck waits, pings once and ends, and ResultSendPing starts
 * the next wait. The reward poll is started only on resume, and it asks the server for keep-alive
 * reward details once the minute mark of a waiting reward has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cSessionManager : MonoBehaviour
{
    public float PingTime = 300.0f;

    int mPingCheckCount = 0;
    float mLastCheckTime;
    Coroutine mSessionCheckRoutine;
    Coroutine mKeepAliveRoutine;

    void Start()
    {
        mSessionCheckRoutine = StartCoroutine(_SessionCheck());
    }

    void OnEnable()
    {
        Connector.LastQueryEvent += QueryEventCallback;
    }

    void OnDisable()
    {
        Connector.LastQueryEvent -= QueryEventCallback;
    }

    void OnApplicationPause(bool pause)
    {
        // On resume the session check and the reward poll restart, replacing any loops already
        // running.
        if (pause == false)
        {
            if (mSessionCheckRoutine != null)
                StopCoroutine(mSessionCheckRoutine);
            if (mKeepAliveRoutine != null)
                StopCoroutine(mKeepAliveRoutine);
            mSessionCheckRoutine = StartCoroutine(_SessionCheck());
            mKeepAliveRoutine = StartCoroutine(_KeepAliveRewardCheck());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void QueryEventCallback(float time)
    {
        mLastCheckTime = time;
    }

    IEnumerator _SessionCheck()
    {
        while (
            GlobalData.Instance.UserInfo.mUserNo <= 0
            || string.IsNullOrEmpty(GlobalData.Instance.UserInfo.mSession)
            || (mLastCheckTime + PingTime) > TimeHelper.realtimeSinceStartup)
        {
            yield return new WaitForSeconds(1f);
        }

        // Example: with PingTime 300 and the last query at realtime 100, the loop exits at 400 or
        // later; this stamp makes the next wait count from the ping.
        mLastCheckTime = TimeHelper.realtimeSinceStartup;
        SendPing();
    }

    void SendPing()
    {
        // The counter blocks overlapping pings, so a call made while a ping is in flight does
        // nothing.
        if (mPingCheckCount > 0)
            return;

        ++mPingCheckCount;
        Protocol.Ping(new tNetworkReceiver(this, ResultSendPing, cNetworkManager.ERetryType.NoRetry));
    }

    void ResultSendPing(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        --mPingCheckCount;
        if (mPingCheckCount > 0)
        {
            next_step_callback(0);
            return;
        }

        // Whatever the ping's status, the wait loop restarts here and reports 1 to the queue.
        mSessionCheckRoutine = StartCoroutine(_SessionCheck());
        next_step_callback(1);
    }

    IEnumerator _KeepAliveRewardCheck() {

        while(true)
        {
            bool send_protocol = false;
            tEventRewardDatailInfo keep_alive_detail_info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
            if (GlobalData.Instance.UserInfo.mUserNo > 0 && keep_alive_detail_info.reward_list != null)
            {
                List<tEventRewardDatailInfo.tReward> reward_list = keep_alive_detail_info.reward_list;
                // These are the seconds since the last day switch, because GetElapsedKeepAliveTime
                // returns that switch time. A reward's idx counts minutes, so idx 5 is due once
                // 300 seconds have passed.
                int cur_time = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetElapsedKeepAliveTime();
                for (int i = 0; i < reward_list.Count; ++i)
                {
                    if (reward_list[i].RewardStaus == tEventRewardDatailInfo.ERewardStatus.RewardWait && (reward_list[i].idx * 60) <= cur_time)
                    {
                        send_protocol = true;
                        break;
                    }
                }
            }
            
            if (send_protocol)
            {
                var keep_alive_event_reward_info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
                QueryGetKeepAliveEventRewardInfo();
            }

            yield return new WaitForSeconds(5f);
        }
    }

    //KeepAlive 보상 정보 가져오기
    public void QueryGetKeepAliveEventRewardInfo()
    {
        // Sent without retry; each poll tick that still finds a due reward sends another request.
        Protocol.GetEventRewardDetail((int)cRewardInfo.EType.KeepAlive, new tNetworkReceiver(this, ResultGetKeepAliveEventRewardInfo, cNetworkManager.ERetryType.NoRetry));
    }

    //KeepAlive 보상 정보 가져오기
    void ResultGetKeepAliveEventRewardInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int ack = res.Status;
        switch (ack)
        {
            // Only status 200 parses the reply into the stored keep-alive detail; any other status
            // leaves it unchanged and reports 0 to the queue.
            case 200:
                {
                    JsonData result = res.ResultJson;
                    var reward_info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
                    reward_info.Parse(result);
                    next_step_callback(1);
                }
                break;
            default:
                {
                    next_step_callback(0);
                }
                break;
        }
    }
}
