/*
 * Watches the game clock once a second while a user is logged in, and raises NewDateEvent when the
 * calendar day has moved past the day of the stored last connection time. Days are read in the
 * nine-hour-shifted time from cTime.ToDateTime, and the switch is delayed by an amount that
 * depends on the user number. On each switch the last connection time becomes now and the elapsed
 * keep-alive value becomes zero, so GetElapsedKeepAliveTime then returns the moment of that
 * switch.
 */
using UnityEngine;
using System;

public class cNewDateCheckManager : MonoBehaviour
{
    private static cNewDateCheckManager gInstance;

    public delegate void NewDateEventDelegate();

    /// <summary>
    /// Realtime at which the next day check may run; Update moves it one second ahead each time it
    /// checks.
    /// </summary>
    private float mLastCheckTime = 0.0f; //마지막 체크 시간
    /// <summary>
    /// Unix seconds; it starts at 0, which ToDateTime turns into 1 January 1970 09:00, day 1.
    /// </summary>
    private int mLastConnectionTime = 0;
    private int mElapsedKeepAliveTime = 0;

    public event NewDateEventDelegate NewDateEvent;

    public static cNewDateCheckManager Instance
    {
        get
        {
            if (gInstance == null)
            {
                string objName = "NewDateCheckManager";
                GameObject go = GameObject.Find(objName);
                if (go == null)
                    go = new GameObject(objName);

                gInstance = go.GetComponent<cNewDateCheckManager>();
                if (gInstance == null)
                    gInstance = go.AddComponent<cNewDateCheckManager>();
            }

            return gInstance;
        }
    }

    void Update()
    {
        if (GlobalData.Instance.UserInfo == null || GlobalData.Instance.UserInfo.mUserNo <= 0)
            return;

        if (mLastCheckTime < TimeHelper.realtimeSinceStartup)
        {
            mLastCheckTime = TimeHelper.realtimeSinceStartup + 1.0f;
            Notify();
        }
    }

    void Notify()
    {
        if (IsNewDate() == false)
            return;

        SetNewDate();
    }

    void SetNewDate()
    {
        SetLastConnectionTime(cTime.Now_Unix);
        SetElapsedKeepAliveTime(0);

        if (NewDateEvent != null)
            NewDateEvent();
    }

    bool IsNewDate()
    {
        DateTime now_time = cTime.ToDateTime(cTime.Now_Unix);
        DateTime last_time = cTime.ToDateTime(GetLastConnectionTime());
        bool bNew = (now_time.Day != last_time.Day);
        if (bNew)
        {
            int divide_count = cDataUtil.GetConstant("new_date_divide_count");
            int interval_time = cDataUtil.GetConstant("new_date_interval_time");
            // Per-user delay: with divide_count 10, interval_time 60 and user number 23,
            // add_seconds is 3 * 60 = 180, so the new day is reported three minutes after the day
            // boundary; a divide_count of 0 throws.
            int add_seconds = (GlobalData.Instance.UserInfo.mUserNo % divide_count) * interval_time;
            if (cTime.ToDateTime(cTime.Now_Unix - add_seconds).Day == last_time.Day)
                return false;
        }

        return bNew;
    }

    public bool IsOriginalNewDate()
    {
        DateTime now_time = cTime.ToDateTime(cTime.Now_Unix);
        DateTime last_time = cTime.ToDateTime(GetLastConnectionTime());
        bool bNew = (now_time.Day != last_time.Day);

        return bNew;
    }

    public bool IsRealNewDate()
    {
        DateTime now_time = cTime.ToDateTime(cTime.Now_Unix);
        DateTime last_time = cTime.ToDateTime(GetLastConnectionTime());
        bool bNew = (now_time.Day != last_time.Day);

        return bNew;
    }

    public void SetLastConnectionTime(int unix_time)
    {
        mLastConnectionTime = unix_time;
    }

    public int GetLastConnectionTime()
    {
        return mLastConnectionTime;
    }

    public void SetElapsedKeepAliveTime(int time_sec)
    {
        mElapsedKeepAliveTime = time_sec;
    }

    /// <summary>
    /// Returns the last connection time minus the stored value, so right after SetNewDate stores 0
    /// this is the moment of the day switch.
    /// </summary>
    public int GetElapsedKeepAliveTime()
    {
        return mLastConnectionTime - mElapsedKeepAliveTime;
    }
}
