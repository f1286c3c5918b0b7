/*
 * Converts between Unix seconds and DateTime values, taking the game's current Unix time as now.
 * ToDateTime and the reset helpers work in a clock shifted nine hours ahead of UTC but still
 * tagged Utc. ToDateTimeByRevertNationTime shifts back before seconds are computed, so shop reset
 * times come out as true Unix instants.
 */
using System;
using UnityEngine;

public class cTime
{
    protected static DateTime basis = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    //표준 시 차이 제거
    public static int Now_Unix { get { return ToTimestamp(); } }

    /// <summary>
    /// Splits a count of seconds into days, hours, minutes and seconds; 90061 gives 1, 1, 1, 1.
    /// </summary>
    public class cInfo
    {
        public int day;
        public int hour;
        public int minute;
        public int second;

        public cInfo(int timestamp)
        {
            Set(timestamp);
        }

        public void Set(int timestamp)
        {
            TimeSpan t = new TimeSpan(0, 0, 0, timestamp);
            Set(t);
        }

        public void Set(TimeSpan ts)
        {
            day = ts.Days;
            hour = ts.Hours;
            minute = ts.Minutes;
            second = ts.Seconds;
        }
    }

    public static int ToTimestamp()
    {
        return GameInfo.Instance.GetCurrentUnixTime();
    }

    public static int ToTimestamp(DateTime datetime)
    {
        return GetTotalSeconds(datetime - basis);
    }

    /// <summary>
    /// The result keeps Kind Utc while holding the shifted wall time, so timestamp 0 gives 1
    /// January 1970 09:00.
    /// </summary>
    public static DateTime ToDateTime(int timestamp)
    {
        DateTime ret = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        ret += new TimeSpan(0, 0, 0, timestamp);
        ret = ret.AddHours(9.0);
        return ret;
    }

    public static DateTime ToDateTimeByServerTime(int timestamp)
    {
        DateTime ret = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        ret += new TimeSpan(0, 0, 0, timestamp);
        return ret;
    }

    public static DateTime ToDateTimeByRevertNationTime(DateTime date_time)
    {
        date_time = date_time.AddHours(-9.0);
        return date_time;
    }

    /// <summary>
    /// Finds the UTC instant of midnight in the shifted clock: timestamp 0 becomes 09:00 on 1
    /// January, then midnight of that day, then 15:00 on 31 December 1969.
    /// </summary>
    public static DateTime ToDateTimeMidNightWithGMT(int timestamp)
    {
        DateTime ret = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        ret += new TimeSpan(0, 0, 0, timestamp);
        ret += new TimeSpan(0, 9, 0, 0);
        DateTime mid_night = new DateTime(ret.Year, ret.Month, ret.Day, 0, 0, 0, DateTimeKind.Utc);
        return ToDateTimeByRevertNationTime(mid_night);
    }

    public static DateTime ToDateTimeMidNight(int timestamp)
    {
        DateTime ret = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        ret += new TimeSpan(0, 0, 0, timestamp);
        DateTime mid_night = new DateTime(ret.Year, ret.Month, ret.Day, 0, 0, 0, DateTimeKind.Utc);
        return mid_night;
    }

    /// <summary>
    /// Sums the parts as int, so spans longer than about 24855 days overflow; negative spans give
    /// negative totals.
    /// </summary>
    public static int GetTotalSeconds(TimeSpan timespan)
    {
        int totalSeconds = timespan.Days * 24 * 3600;
        totalSeconds += timespan.Hours * 3600;
        totalSeconds += timespan.Minutes * 60;
        totalSeconds += timespan.Seconds;
        return totalSeconds;
    }

    public static long GetTotalMilliseconds(TimeSpan timespan)
    {
        // Only the day term is long; the smaller terms fit in int even at their largest values.
        long totalMilliseconds = timespan.Days * 24 * 3600000L;
        totalMilliseconds += timespan.Hours * 3600000;
        totalMilliseconds += timespan.Minutes * 60000;
        totalMilliseconds += timespan.Seconds * 1000;
        totalMilliseconds += timespan.Milliseconds;
        return totalMilliseconds;
    }

    public static int GetShopResetUnixTime(int reset_type, int reset_value)
    {
        DateTime time = cTime.ToDateTime(cTime.Now_Unix);
        switch (reset_type)
        {
            // Daily reset at hour reset_value: at shifted 14:30 with reset 5 the hour has passed,
            // so 05:00 of the next day is used, and reverting gives 20:00 UTC of the day before.
            case 1: //한국시간대 기준으로 리셋시간 변경
                {
                    if (time.Hour >= reset_value)
                        time = time.AddDays(1);

                    time = new DateTime(time.Year, time.Month, time.Day, reset_value, 0, 0, DateTimeKind.Utc);
                    time = ToDateTimeByRevertNationTime(time);
                    return ToTimestamp(time);
                }
            case 2: //한국시간대 기준으로 리셋 주기 변경
                {
                    // Weekly reset at 00:00 on weekday reset_value, where Sunday is 0: Wednesday
                    // with reset 1 gives -2 + 7 = 5 days ahead, and the same weekday gives 7.
                    int re_day = reset_value - (int)time.DayOfWeek;
                    if(re_day <= 0)
                        re_day += 7;
                    time = time.AddDays(re_day);
                    time = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, DateTimeKind.Utc);
                    
                    time = ToDateTimeByRevertNationTime(time);
                    return ToTimestamp(time);
                }
            case 3: //한국시간대 기준으로 리셋 주기 변경
                {
                    // Monthly reset on day reset_value; a value larger than the length of the
                    // target month throws from the DateTime constructor.
                    if (time.Day >= reset_value)
                        time = time.AddMonths(1);

                    time = new DateTime(time.Year, time.Month, reset_value, 0, 0, 0, DateTimeKind.Utc);
                    time = ToDateTimeByRevertNationTime(time);
                    return ToTimestamp(time);
                }
        }

        // Any other reset_type gives 0.
        return 0;
    }
}
