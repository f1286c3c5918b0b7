/*
 * Holds the player's attendance state and builds the attendance popups. setData turns the server's
 * reward table into a list sorted by day. On its first successful call it also subscribes
 * NextDayCheck to the new-date event, guarded by the static IsAddNextDayCheck flag. When the day
 * changes, NextDayCheck sends the attendance and monthly-shop requests again. Their result
 * handlers update the counters through BuildSetAttendanceData and set mSkipMakePopup. makePopup
 * reads mbGetAttendanceInfoSuccess, mSkipMakePopup and the new/return counters to choose between a
 * daily or return popup that opens the attendance board when closed, or the board alone.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;


/// <summary>
/// Orders reward entries by day_n ascending. Entries with the same day compare as 0, and List.Sort
/// is unstable, so such entries may end up in any order.
/// </summary>
public class IComparersAttendance : IComparer<sAttendanceInfo>
{
    public int Compare(sAttendanceInfo s1, sAttendanceInfo s2)
    {
        if (s1.day_n == s2.day_n) return 0;
        return s1.day_n < s2.day_n ? -1 : 1;
    }
}

public class cAttendance
{
    /// <summary>
    /// Reward entries sorted by day_n. Null until setData gets non-null data, and replaced with a
    /// new list on each such call.
    /// </summary>
    public List<sAttendanceInfo> mList;
    /// <summary>
    /// Set from "attendance_cnt" both by setData and by BuildSetAttendanceData.
    /// </summary>
    public int mAttendanceCount;
    /// <summary>
    /// -1 means the server never sent this counter. IsFirstNewAttendance treats any other value as
    /// set, including 0.
    /// </summary>
    public int mAttendanceNewCount = -1;
    public int mAttendanceReturnCount = -1;

    /// <summary>
    /// Returns 0 while mList is null, for example before the first successful setData.
    /// </summary>
    public int MaxAttendanceCount => this.mList == null ? 0 : this.mList.Count;

    public bool IsFirstNewAttendance => this.mAttendanceNewCount != -1;
    public bool IsFirstReturnAttendance => this.mAttendanceReturnCount != -1;

    /// <summary>
    /// Static, so every instance shares it. makePopup refuses to build anything while it is false.
    /// </summary>
    public static bool mbGetAttendanceInfoSuccess = false;

    /// <summary>
    /// Set to true once a popup is built or when SetAttendance fails without a global error.
    /// makePopup skips while it is true unless noSkip is passed.
    /// </summary>
    public bool mSkipMakePopup = false;

    public void setData(JsonData data)
    {
        // Assigned before the null check so that a null response also clears a success left over
        // from an earlier call.
        mbGetAttendanceInfoSuccess = data != null;

        if (data == null)
        {
            return;
        }
        
        // The static guard means the handler is added only once across all calls and instances;
        // the delegate stays bound to the instance that got here first.
        if (cAttendance.IsAddNextDayCheck == false)
        {
            cAttendance.IsAddNextDayCheck = true;

            cNewDateCheckManager.Instance.NewDateEvent += NextDayCheck;
        }

        mAttendanceCount = Util.ParseInt(data["attendance_cnt"]);

        // Numeric fields of each entry go through Util.ParseInt, while icon_sprite_name is cast
        // straight to string.
        JsonData attendanceReward = data["attendance_reward"];
        int count = attendanceReward.Count;

        // A fresh list on every call, so repeated responses replace the entries instead of
        // appending to them.
        mList = new List<sAttendanceInfo>();
        for (int i = 0; i < count; i++)
        {
            int day_n = Util.ParseInt(attendanceReward[i]["day_n"]);
            int target_type = Util.ParseInt(attendanceReward[i]["target_type"]);
            int target_info_no = Util.ParseInt(attendanceReward[i]["target_info_no"]);
            int target_cnt = Util.ParseInt(attendanceReward[i]["target_cnt"]);
            string icon_sprite_name = (string)attendanceReward[i]["icon_sprite_name"];

            mList.Add(new sAttendanceInfo(day_n, target_type, target_info_no, target_cnt, icon_sprite_name));
        }
        // Index order follows day order whatever order the server sends; for example days 3, 1, 2
        // become 1, 2, 3.
        mList.Sort(new IComparersAttendance());
    }

    /// <summary>
    /// Updates only the counters whose keys are present; any missing key keeps its earlier value,
    /// which may still be -1.
    /// </summary>
    public void BuildSetAttendanceData(LitJson.JsonData data)
    {
        if (data.ContainKey("attendance_cnt") == true)
        {
            this.mAttendanceCount = (int) data["attendance_cnt"];
        }
        if (data.ContainKey("attendance_new_cnt") == true)
        {
            this.mAttendanceNewCount = (int) data["attendance_new_cnt"];
        }
        if (data.ContainKey("attendance_return_cnt") == true)
        {
            this.mAttendanceReturnCount = (int) data["attendance_return_cnt"];
        }
    }

    public void UpdateAttendanceNewCount(int count)
    {
        this.mAttendanceNewCount = count;
    }
    
    public void UpdateAttendanceReturnCount(int count)
    {
        this.mAttendanceReturnCount = count;
    }

    /// <summary>
    /// Day of month recorded when the last new-date sequence finished; it is static and shared by
    /// all instances.
    /// </summary>
    public static int mLastDay;
    public static bool IsAddNextDayCheck = false;

    /// <summary>
    /// Compares only the day-of-month number of the stored last connection time, not the full date.
    /// </summary>
    void NextDayCheck()
    {
        if (mLastDay == cTime.ToDateTime(cNewDateCheckManager.Instance.GetLastConnectionTime()).Day)
        {
            return;
        }
        
        GlobalData.Instance.UserInfo.mAchieve.ClearRepeatAchieveNotiData();

        // Runs whether or not the sequence succeeded. It records today's day and stores the
        // current time as the last connection, which the check at the top compares against next
        // time.
        cNetworkManager.OnNewDateFinish += (is_success) =>
        {
            mLastDay = cTime.ToDateTime(cTime.Now_Unix).Day;

            cNewDateCheckManager.Instance.SetLastConnectionTime(cTime.Now_Unix);
        };
        
        // Cleared before the request so the popup can show again; ResultSetAttendance sets it back
        // to true on a non-global failure.
        GlobalData.Instance.mAttendance.mSkipMakePopup = false;
        Protocol.SetAttendance(new tNetworkReceiver(this, ResultSetAttendance, cNetworkManager.ERetryType.NoRetry));
        Protocol.GetMyMonthlyShopInfo(new tNetworkReceiver(this, ResultGetMyMonthlyShopInfo, cNetworkManager.ERetryType.NoRetry));
        
        // Reads whatever MyMonthlyShopInfoData holds when this line runs; the GetMyMonthlyShopInfo
        // handler rebuilds that object separately.
        if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null)
        {
            Protocol.MonthlyShopItemDailyReward(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no, new tNetworkReceiver(this, ResultMonthlyShopItemDailyReward, cNetworkManager.ERetryType.NoRetry));
        }
        cVIPManager.Instance.GetEventRewardInfo(null);
    }

    public delegate void AttendanceDelegate();

    /// <summary>
    /// On 200 the popup may show and the counters are applied. Other non-global failures block the
    /// automatic popup, but 402 and 403 responses still have their counters applied. A global error
    /// reports 0 and leaves the flag unchanged.
    /// </summary>
    void ResultSetAttendance(tResult res, cNetworkManager.NextQueueDelegate nextStepCallback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                nextStepCallback(0);
            }
            else
            {
                GlobalData.Instance.mAttendance.mSkipMakePopup = true;
                
                if (status == 402 || status == 403)
                {
                    BuildSetAttendanceData(res.ResultJson);
                }
                nextStepCallback(1);
            }
        }
        else
        {
            GlobalData.Instance.mAttendance.mSkipMakePopup = false;
            BuildSetAttendanceData(res.ResultJson);
            nextStepCallback(1);
        }
    }

 
    
    /// <summary>
    /// Success replaces MyMonthlyShopInfoData with a newly built object; any failure leaves the
    /// previous value in place.
    /// </summary>
    void ResultGetMyMonthlyShopInfo(tResult res, cNetworkManager.NextQueueDelegate nextStepCallback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                nextStepCallback(0);
            }
            else
            {
                nextStepCallback(1);
            }
        }
        else
        {
            LitJson.JsonData data = res.ResultJson;
            GlobalData.Instance.UserInfo.MyMonthlyShopInfoData = new MetaData.tMyMonthlyShopInfoData();
            GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.Build(data);

            nextStepCallback(1);
        }
    }
    
    /// <summary>
    /// On success the response JSON goes to the shop manager's daily-reward builder. Failures
    /// report 0 only for global errors and 1 otherwise.
    /// </summary>
    void ResultMonthlyShopItemDailyReward(tResult res, cNetworkManager.NextQueueDelegate nextStepCallback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                nextStepCallback(0);
            }
            else
            {
                nextStepCallback(1);
            }
        }
        else
        {
            LitJson.JsonData data = res.ResultJson;
            
            GameInfo.Instance.netShopManager.BuildMonthlyItemDailyRewardDataList(data);
            nextStepCallback(1);
        }
    }
    
    /// <summary>
    /// Gates are checked in order: a failed attendance fetch, then the skip flag unless noSkip is
    /// set. Each gate calls callback at once and returns null. Once past the gates, the skip flag
    /// is set, so a later call without noSkip does nothing. noSkip also makes the board use
    /// SetDataByTouchAttendance instead of setData.
    /// </summary>
    public GameObject makePopup(GameObject parent = null, bool noSkip = false, AttendanceDelegate callback = null)
    {
        if (mbGetAttendanceInfoSuccess == false)
        {
            if (callback != null)
            {
                callback();
            }
            return null;
        }

        if (noSkip == false && this.mSkipMakePopup == true)
        {
            if (callback != null)
            {
                callback();
            }
            return null;
        }
        
        this.mSkipMakePopup = true;
        
        if (parent == null)
        {
            parent = UICamera.popupEventHandler.gameObject;
        }

        // The new-attendance counter is checked before the return counter, so when both are set
        // only the daily popup path runs. The method returns the first popup; the board is created
        // in that popup's closedCallback, and callback fires only when the board closes.
        if (GlobalData.Instance.mAttendance.IsFirstNewAttendance == true)
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Attendance_Daily");
            GameObject popup = NGUITools.AddChild(parent, prefab);
            cAttendanceDaily uidaily = popup.GetComponent<cAttendanceDaily>();
            uidaily.SetData();
            uidaily.closedCallback = delegate()
            {
                GameObject prefabBoard = LocalDefine.GetPopupPrefab("Popup_Attendance");
                GameObject popupBoard = NGUITools.AddChild(parent, prefabBoard);
                cAttendanceBoard uiboard = popupBoard.GetComponent<cAttendanceBoard>();
                if (noSkip == false)
                {
                    uiboard.setData(this);
                }
                else
                {
                    uiboard.SetDataByTouchAttendance(this);    
                }

                uiboard.closedCallback = delegate()
                {
                    if (callback != null)
                    {
                        callback();
                    }
                };
                
                LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupBoard, uiboard, false, a =>
                {
                    
                });
            };
            
            LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, uidaily, false, a =>
            {
                                
            });
            return popup;
        }
        else if (GlobalData.Instance.mAttendance.IsFirstReturnAttendance == true)
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Attendance_Return");
            GameObject popup = NGUITools.AddChild(parent, prefab);
            cUIAttendanceReturn uidaily = popup.GetComponent<cUIAttendanceReturn>();
            uidaily.closedCallback = delegate()
            {
                GameObject prefabBoard = LocalDefine.GetPopupPrefab("Popup_Attendance");
                GameObject popupBoard = NGUITools.AddChild(parent, prefabBoard);
                cAttendanceBoard uiboard = popupBoard.GetComponent<cAttendanceBoard>();
                
                if (noSkip == false)
                {
                    uiboard.setData(this);
                }
                else
                {
                    uiboard.SetDataByTouchAttendance(this);
                }

                uiboard.closedCallback = delegate()
                {
                    if (callback != null)
                    {
                        callback();
                    }
                };
                
                LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupBoard, uiboard, false, a =>
                {
                    
                });
            };
            
            LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, uidaily, false, a =>
            {
                                
            });
            
            return popup;
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Attendance");
            GameObject popup = NGUITools.AddChild(parent, prefab);
            cAttendanceBoard uiboard = popup.GetComponent<cAttendanceBoard>();
                
            if (noSkip == false)
            {
                uiboard.setData(this);
            }
            else
            {
                uiboard.SetDataByTouchAttendance(this);
            }
            
            uiboard.closedCallback = delegate()
            {
                if (callback != null)
                {
                    callback();
                }
            };
                
            LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, uiboard, false, a =>
            {
                    
            });
            
            return popup;
        }
    }
}

/// <summary>
/// Plain reward entry; the constructor's five parameters map in order to day_n, target_type,
/// target_info_no, target_cnt and icon_sprite_name.
/// </summary>
public struct sAttendanceInfo
{
    public int day_n;
    public int target_type;
    public int target_info_no;
    public int target_cnt;
    public string icon_sprite_name;

    public sAttendanceInfo(int a, int b, int c, int d, string e)
    {
        this.day_n = a;
        this.target_type = b;
        this.target_info_no = c;
        this.target_cnt = d;
        this.icon_sprite_name = e;
    }
}
