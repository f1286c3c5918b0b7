/*
 * Static, stateless helpers for UI widgets and display text: digit-sprite counters,
 * stat-difference labels, several second-to-text time formats, icon height capping, effect
 * spawning, digit grouping and an item-type name filter. The digit-sprite methods share one
 * scheme. The value is zero-padded to the sprite array's length with a custom format, and each
 * character picks a sprite named by a prefix followed by that digit. The time formatters split a
 * second count with integer division and modulo. Some take unit words from DataString; the
 * clock-style ones print zero-padded numbers.
 */
using UnityEngine;


public class UIUtil
{
    /// <summary>
    /// Once value reaches maxValue, the first sprite shows the fixed max sprite and every other
    /// slot is hidden. Otherwise the call falls through to the padded digit rendering. nos needs at
    /// least one element.
    /// </summary>
    public static void SetNumber(UISprite[] nos, int value, int maxValue, string noName)
    {
        if(value >= maxValue)
        {
            nos[0].spriteName = "ui_base_status_lv_max";
            nos[0].MakePixelPerfect();
            nos[0].gameObject.SetActive(true);
            
            int max = nos.Length;
            for ( int i =1; i<max; ++i )
            {
                nos[i].gameObject.SetActive(false);
            }
            
            return;
        }
        
        SetNumber(nos, value, noName);
    }
    
    /// <summary>
    /// Pads value to nos.Length digits and gives each slot the sprite noName plus its digit. For
    /// example, three slots and 7 give "007", so the names end in 0, 0 and 7. A value longer than
    /// the slots shows only its leading digits.
    /// </summary>
    public static void SetNumber(UISprite[] nos, int value, string noName)
    {
        string strValue = string.Empty;
        
        int max = nos.Length;
        
        // Builds a custom format with one '0' per slot, so ToString pads with leading zeros to
        // exactly that width.
        for( int i = 0; i < max; ++i )
            strValue += "0";
        
        string value_text = value.ToString(strValue);
        
        
        for( int i = 0; i < max; ++i )
        {
            nos[i].gameObject.SetActive(true);
            nos[i].spriteName = noName + value_text.Substring(i,1);
            nos[i].MakePixelPerfect();
        }
    }
    
    
    /// <summary>
    /// Works like SetNumber on the absolute value, but hides the slots that would hold only padding
    /// zeros. For example, four slots and 42 give nCut 2: slots 0 and 1 are hidden, and slots 2 and
    /// 3 show 4 and 2.
    /// </summary>
    public static void SetNumberDeactiveZero(UISprite[] nos, int value, string noName)
    {
        string strValue = string.Empty;
        value = Mathf.Abs(value);
        
        int max = nos.Length;
        // nCut is the number of slots in front of the first real digit. A value of 0 has length 1,
        // so the last slot stays visible showing 0.
        int nCut = max - value.ToString().Length;
        
        for( int i = 0; i < max; ++i )
            strValue += "0";
        
        string value_text = value.ToString(strValue);
        
        
        for( int i = 0; i < max; ++i )
        {
            if( i < nCut )
            {
                nos[i].gameObject.SetActive(false);
            }
            else
            {
                nos[i].gameObject.SetActive(true);
                nos[i].spriteName = noName + value_text.Substring(i,1);
                nos[i].MakePixelPerfect();
            }
        }
    }
    
    /// <summary>
    /// Puts v1 in l1 and the change v2 - v1 in l2 in parentheses, with an explicit plus for zero or
    /// growth. For example, 10 and 13 give "(+3)", and 10 and 8 give "(-2)".
    /// </summary>
    public static void SetAddStatLabel( UILabel l1, UILabel l2, int v1, int v2 )
    {
        l1.text = v1.ToString();
        
        int sub = v2 - v1;
        
        if( sub < 0 )
        {
            l2.text = "(" + sub.ToString() + ")";
        }
        else
        {
            l2.text = "(+" + sub.ToString() + ")";
        }
        
        // Places l2 10 units past l1's right end, using l1's relative width times its x scale, on
        // the same y and z.
        l2.transform.localPosition = new Vector3(l1.transform.localPosition.x + l1.relativeSize.x*l1.transform.localScale.x + 10.0f, l1.transform.localPosition.y, l1.transform.localPosition.z );
        
    }
    
    // 인게임 남은시간 리턴
    public static string GetTimeStringKor(int sec)
    {
        // Minutes appear whenever hours do, so 3605 gives 1 hour, 0 minutes and 5 seconds. Seconds
        // are always appended. When no hour comes first, the string starts with a space.
        int hour = sec / 60 / 60;
        int minute = (sec / 60) % 60;
        
        string strTime = string.Empty;
        
        sec = sec%60;
        
        if(hour != 0)
        {
            strTime = strTime + hour + DataString.Get("UI_HOUR");
        }
        
        if( hour != 0 || minute != 0 )
        {
            strTime = strTime + " " + minute + DataString.Get("UI_MINITUE");
        }
        
        strTime = strTime + " " + sec + DataString.Get("UI_SEC");
        
        return strTime;
    }
    
    // 인게임 남은시간 리턴
    public static string GetTimeStringShort(long sec)
    {
        // Returns only the largest nonzero unit, truncated. For example, 90000 is 25 hours and
        // gives 1 day, and 7200 gives 2 hours. Anything under an hour gives whole minutes, so 59
        // seconds shows 0.
        long minute = (sec % 3600)/ 60;
        long hour = sec / 3600 ;
        long day = hour / 24 ;
        
        if(day > 0) 
            return day.ToString() + DataString.Get("UI_DAY");
        
        if(hour > 0) 
            return hour + DataString.Get("UI_HOUR");
        
        return minute + DataString.Get("UI_MINITUE");
    }
    
    // 중간 시간표기 범위 1일 1분 30초 => 메인메뉴 시간 표시용
    public static string GetTimeStringMiddle(int sec)
    {
        // Shows two units: days with leftover hours, hours with minutes, or mm:ss under an hour.
        // For example, 90061 gives 1 day 1 hour, and 3725 gives 1 hour 2 minutes.
        int minute = (sec % 3600)/ 60;
        int hour = sec / 3600 ;
        int day = hour / 24 ;

        sec = sec%60;
        // Hour is wrapped modulo 24 only after day has been taken from the full hour count.
        hour = hour%24;

        if(day > 0) 
            return day.ToString() + DataString.Get("UI_DAY") + hour + DataString.Get("UI_HOUR");
        
        if(hour > 0) 
            return hour + DataString.Get("UI_HOUR") + minute + DataString.Get("UI_MINITUE");

        return minute.ToString("00") + ":" + sec.ToString("00");
    }
    
    // 분초 출력으로만 사용함
    public static string GetTimeStringMMSS(int sec)
    {
        // Negative input is clamped to 00:00. Hours are dropped, so 3725 shows 02:05.
        if(sec < 0)
            sec = 0;
        
        int minute = (sec % 3600)/ 60;
        sec = sec%60;
        return minute.ToString("00") + ":" + sec.ToString("00");
    }
    
    
    // 시분초 출력
    public static string GetTimeStringHHMMSS(int sec)
    {
        // Hours are not wrapped into days, so 90061 gives 25:01:01. "00" only pads, so 100 or more
        // hours print three digits.
        int hour = sec / 3600;
        int minute = (sec - (hour*3600) )/ 60 ;
        
        sec = sec - ((hour*3600) + (minute*60) );
        
        return hour.ToString("00") + ":" + minute.ToString("00") + ":" + sec.ToString("00");
    }
    
    // 시분 출력
    public static string GetTimeStringHHMM(int sec)
    {
        // Seconds are truncated away, so 3659 gives 01:00.
        int hour = sec / 3600;
        int minute = (sec - (hour*3600) )/ 60 ;
        
        return hour.ToString("00") + ":" + minute.ToString("00");
    }
    
    // 일시분초 출력
    public static string GetTimeStringCustom(int sec, int show_cnt = 3, string separator = "")
    {
        // Splits sec into days, hours, minutes and seconds, then emits at most show_cnt nonzero
        // units, largest first. Zero units are skipped without counting. One unit is incremented
        // by one, and an hour or minute that reaches 24 or 60 wraps to 0.
        int day = sec / (60*60*24);
        int total_day_sec = day*60*60*24;
        
        int hour = (sec - total_day_sec) / (60*60);  // 순수 남은 시간 sec에서 day를 빼고
        int total_hour_sec = hour*60*60;
        
        int minute = (sec - total_day_sec - total_hour_sec) / 60;
        int total_minute_sec = minute*60;
        
        sec = sec - total_day_sec - total_hour_sec - total_minute_sec;
        
        // With no separator, each unit goes to DataString.Get with the "<>TIME<>" key and its
        // number. The unit at zero-based position show_cnt - 1 is incremented. For example, 90061
        // with show_cnt 3 gives 1 day, 1 hour and 2 minutes, and the seconds are dropped.
        if(string.IsNullOrEmpty(separator) == true) 
        {
            string str = string.Empty;
            int cnt = 0;
            
            if(day > 0 && cnt < show_cnt)
            {
                if(cnt == show_cnt - 1) 
                {
                    day++;
                }
                
                if(day > 0)
                {
                    str += DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new object[] { "<>TIME<>", day });
                }
            
                cnt++;
            }
        
            
            if(hour > 0 && cnt < show_cnt)
            {
                if(cnt == show_cnt - 1)
                {
                    hour++;
                    
                    if(hour >= 24)
                    {
                        hour -= 24;
                    }
                }
                
                // This recheck skips an hour that wrapped to 0, though it still uses up a count.
                if(hour > 0)
                {
                    str += DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new object[] { "<>TIME<>", hour });
                }
                cnt++;
            }
        
            if(minute > 0 && cnt < show_cnt)
            {
                if(cnt == show_cnt - 1) 
                {
                    minute++;

                    if(minute >= 60)
                    {
                        minute -= 60;
                    }
                }

                if(minute > 0)
                {
                    str += DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new object[] { "<>TIME<>", minute });
                }
                cnt++;
            }
            
            if(sec > 0 && cnt < show_cnt)
            {
                str += DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", new object[] { "<>TIME<>", sec });
                cnt++;
            }
            
            return str;
        }
        
        // With a separator, bare numbers are joined by it, and seperate_flag places it only
        // between emitted units. Here the counter advances before the check, so 3725 with ":" and
        // show_cnt 3 gives "1:3:5".
        string number_str = string.Empty;
        int number_cnt = 0;
        bool seperate_flag = false;
        
        if(day > 0 && number_cnt < show_cnt)
        {
            if(seperate_flag == true)
            {
                number_str += separator;
                seperate_flag = false;
            }
            
            ++number_cnt;
            if(number_cnt == show_cnt - 1) 
            {
                day++;
            }
            
            seperate_flag = true;
            number_str += day.ToString();
        }
        
        
        if(hour > 0 && number_cnt < show_cnt)
        {
            if(seperate_flag == true)
            {
                number_str += separator;
                seperate_flag = false;
            }
         
            ++number_cnt;
            if(number_cnt == show_cnt - 1)
            {
                hour++;
                
                if(hour >= 24)
                {
                    hour -= 24;
                }
            }
            
            seperate_flag = true;
            number_str += hour.ToString();
        }
        
        if(minute > 0 && number_cnt < show_cnt)
        {
            if(seperate_flag == true)
            {
                number_str += separator;
                seperate_flag = false;
            }
         
            ++number_cnt;
            if(number_cnt == show_cnt - 1) 
            {
                minute++;

                if(minute >= 60)
                {
                    minute -= 60;
                }
            }

            seperate_flag = true;
            number_str += minute.ToString();
        }
        
        if(sec > 0 && number_cnt < show_cnt)
        {
            if(seperate_flag == true)
            {
                number_str += separator;
                seperate_flag = false;
            }

            ++number_cnt;
            
            seperate_flag = true;
            number_str += sec.ToString();
        }
        
        return number_str;
    }
    
    /// <summary>
    /// Treats localScale as the sprite's size after MakePixelPerfect. A sprite taller than height
    /// is scaled down in proportion to exactly height; for example, 200x100 with height 50 gives
    /// rate 0.5 and 100x50. Shorter sprites keep their size.
    /// </summary>
    public static void SetIconStaticSize(int height, UISprite sprite)
    {
        sprite.MakePixelPerfect();

        if(sprite.transform.localScale.y > height)
        {
            float rate = height / sprite.transform.localScale.y;

            Vector3 now_scale = new Vector3(sprite.transform.localScale.x * rate, height, 1);

            sprite.transform.localScale = now_scale;
        }
    }
    
    /// <summary>
    /// Loads the prefab from "effect_FX/", instantiates it, parents it under parent at local
    /// (0,0,-10) and returns the new instance.
    /// </summary>
    public static GameObject MakeEffectFX(string effName, GameObject parent)
    {
        GameObject effPrefab = LocalDefine.ResourceLoad("effect_FX/" + effName);
        GameObject eff = (GameObject)GameObject.Instantiate(effPrefab);
        
        eff.transform.parent = parent.transform;
        eff.transform.localPosition = new Vector3(0,0, -10);
        
        return eff;
    }

    /// <summary>
    /// Inserts cipher every cipherCount digits from the right, walking right to left so earlier
    /// indexes stay valid. For example, 1234567 inserts at 4 and then 1, giving "1,234,567". A null
    /// or empty cipher returns the plain digits.
    /// </summary>
    public static string GetCommaNumber(long number, string cipher = ",", int cipherCount = 3)
    {
        string strNumber = number.ToString();

        string strView = number.ToString();
        // Stopping at index 1 for negatives keeps a separator out of the spot after the minus, so
        // -123456 gives "-123,456".
        int firstDigit = number < 0 ? 1 : 0;
        
        if (!string.IsNullOrEmpty(cipher))
            for (int i = strNumber.Length - 1 - cipherCount; i >= firstDigit; i = i - cipherCount)
                strView = strView.Insert(i + 1, cipher);

        return strView;
    }

    public static bool isShowName(int item_type)
    {
        // Returns false only for these five item types and true for any other value.
        int[] except_show_equip_type = { (int)cItemInfo.EItemType.STAR, (int)cItemInfo.EItemType.HONOR, (int)cItemInfo.EItemType.AP, (int)cItemInfo.EItemType.GOLD, (int)cItemInfo.EItemType.GOLD_BOX };

        for (int i = 0; i < except_show_equip_type.Length; i++)
        {
            if (item_type == except_show_equip_type[i])
                return false;
        }

        return true;
    }
    
}
