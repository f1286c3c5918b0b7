/// <summary>
/// Decides whether the current user, a hero or the current time falls outside an event PVP entry's
/// limits, and builds the localized text that lists those limits. The limits come from a
/// tEventPVPData: user level bounds where 0 means no bound, bit masks where a set bit admits a
/// nation, grade, attribute, tribe or attack type, three excluded hero numbers, and start and end
/// Unix timestamps compared with cTime.Now_Unix. Public IsExcept methods pick a private check from
/// an enum, and each All value ORs its group's checks. GetExceptDesc joins per-limit lines, and
/// GetRemainSecond gives countdowns clamped at zero.
/// </summary>
public class cEventPVPExceptionCheck
{
    /// <summary>
    /// Selects which user check IsExceptUser runs; All runs both.
    /// </summary>
    public enum UserExceptType
    {
        LordLevel,
        Nation,

        All,
    }

    /// <summary>
    /// Selects which hero check IsExceptHero runs; All runs all five in the declared order.
    /// </summary>
    public enum HeroExceptType
    {
        Grade,
        Attribute,
        Type,
        AttackType,
        ExceptionHero,

        All,
    }

    /// <summary>
    /// Selects the phase IsRemainTime tests; All is true while either waiting or playing.
    /// </summary>
    public enum TimeExceptType
    {
        Wait,
        Play,

        All,
    }

    /// <summary>
    /// Selects the section GetExceptDesc builds; Date has no case there, so it yields the no-limits
    /// label.
    /// </summary>
    public enum ExceptMenu
    {
        User,
        Hero,
        Date,
        All,
    }

    /// <summary>
    /// Returns true when the logged-in user is barred by the chosen limit; a value with no case
    /// returns false.
    /// </summary>
    public bool IsExceptUser(tEventPVPData data, UserExceptType except_type)
    {
        switch (except_type)
        {
            case UserExceptType.LordLevel:
                return IsExceptLordLevel(data);
            case UserExceptType.Nation:
                return IsExceptNation(data);
            case UserExceptType.All:
                return IsExceptLordLevel(data) || IsExceptNation(data);
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true when hero_info is barred by the chosen limit; with All the || chain stops at
    /// the first barring check, so later checks are not evaluated.
    /// </summary>
    public bool IsExceptHero(tEventPVPData data, cHeroInfo hero_info, HeroExceptType except_type)
    {
        switch (except_type)
        {
            case HeroExceptType.Grade:
                return IsExceptHeroGrade(data, hero_info);
            case HeroExceptType.Attribute:
                return IsExceptHeroAttribute(data, hero_info);
            case HeroExceptType.Type:
                return IsExceptHeroType(data, hero_info);
            case HeroExceptType.AttackType:
                return IsExceptHeroAttackType(data, hero_info);
            case HeroExceptType.ExceptionHero:
                return IsExceptHeroExceptionHero(data, hero_info);
            case HeroExceptType.All:
                return IsExceptHeroGrade(data, hero_info) || IsExceptHeroAttribute(data, hero_info) || IsExceptHeroType(data, hero_info) || IsExceptHeroAttackType(data, hero_info) || IsExceptHeroExceptionHero(data, hero_info);
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// When joining, the user is barred only after the event has ended; otherwise the user is
    /// barred whenever the event is not currently running. Example: start 1000, end 2000 and now
    /// 500 make IsWaitingDate true, so a join is allowed but a non-join action is barred.
    /// </summary>
    public bool IsExceptDate(tEventPVPData data, bool is_join)
    {
        if (is_join)
        {
            return !IsWaitingDate(data) && !IsPlayingDate(data);
        }
        else
        {
            return !IsPlayingDate(data);
        }
    }

    /// <summary>
    /// Returns true while the chosen phase is still running.
    /// </summary>
    public bool IsRemainTime(tEventPVPData data, TimeExceptType type)
    {
        switch (type)
        {
            case TimeExceptType.Wait:
                return IsWaitingDate(data);
            case TimeExceptType.Play:
                return IsPlayingDate(data);
            case TimeExceptType.All:
                return IsWaitingDate(data) || IsPlayingDate(data);
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Waiting means the start timestamp is still in the future; at exactly the start second it
    /// counts as playing instead.
    /// </summary>
    private bool IsWaitingDate(tEventPVPData data)
    {
        int waiting = data.event_start_unix_timestamp - cTime.Now_Unix;
        return waiting > 0;
    }

    /// <summary>
    /// Playing runs from start inclusive to end exclusive: with start 1000 and end 2000, now 1000
    /// is playing and now 2000 is not.
    /// </summary>
    private bool IsPlayingDate(tEventPVPData data)
    {
        int waiting = data.event_start_unix_timestamp - cTime.Now_Unix;
        int remain = data.event_end_unix_timestamp - cTime.Now_Unix;
        return waiting <= 0 && remain > 0;
    }

    /// <summary>
    /// A bound of 0 switches that side off, so min 10 with max 0 bars only lords below level 10.
    /// </summary>
    private bool IsExceptLordLevel(tEventPVPData data)
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        int min_value = data.min_user_level;
        int max_value = data.max_user_level;

        if (min_value != 0 && userInfo.LordInfo.Level < min_value)
        {
            return true;
        }

        if (max_value != 0 && userInfo.LordInfo.Level > max_value)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the lord's lordInfoNo to one bit of the nation mask (1001 to bit 0, 1000 to bit 1, 1002
    /// to bit 2) and bars the user when that bit is clear; any other lordInfoNo is not barred.
    /// GetExceptNationDesc reads the same three bit positions.
    /// </summary>
    private bool IsExceptNation(tEventPVPData data)
    {
        int dataValue = data.nation;
        int lordInfoNo = GlobalData.Instance.LordInfo.Form.lordInfoNo;

        switch (lordInfoNo)
        {
            case 1000:
                return ((dataValue >> 1) & 0x00000001) == 0;
            case 1001:
                return (dataValue & 0x00000001) == 0;
            case 1002:
                return ((dataValue >> 2) & 0x00000001) == 0;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Grade g is tested at bit g-1, so mask 0b110000 admits grades 5 and 6 and bars a grade 3
    /// hero.
    /// </summary>
    private bool IsExceptHeroGrade(tEventPVPData data, cHeroInfo hero_info)
    {
        int dataValue = data.mercenary_grade;
        int grade = hero_info.hero_data.grade;
        int bit_shift = grade - 1;

        return ((dataValue >> bit_shift) & 0x00000001) == 0;
    }

    /// <summary>
    /// Fire, Water, Wood and Special map to bits 0 to 3, the same order as the titles in
    /// GetExceptHeroAttribute; any other battle type is not barred.
    /// </summary>
    private bool IsExceptHeroAttribute(tEventPVPData data, cHeroInfo hero_info)
    {
        int dataValue = data.attribute;
        cBattleType.EBattleType battle_type  = hero_info.BattleType;

        switch (battle_type)
        {
            case cBattleType.EBattleType.Fire:
                return (dataValue & 0x00000001) == 0;
            case cBattleType.EBattleType.Water:
                return ((dataValue >> 1) & 0x00000001) == 0;
            case cBattleType.EBattleType.Wood:
                return ((dataValue >> 2) & 0x00000001) == 0;
            case cBattleType.EBattleType.Special:
                return ((dataValue >> 3) & 0x00000001) == 0;
        }

        return false;
    }

    /// <summary>
    /// The tribe enum value minus one picks the bit, so value 1 reads bit 0.
    /// </summary>
    private bool IsExceptHeroType(tEventPVPData data, cHeroInfo hero_info)
    {
        int dataValue = data.type;
        cBattleType.ETribeType tribe_type = hero_info.TribeType;
        int bit_shift = (int)tribe_type - 1;

        return ((dataValue >> bit_shift) & 0x00000001) == 0;
    }

    /// <summary>
    /// attackType 1 reads bit 0 and 2 reads bit 1, in line with the two titles in
    /// GetExceptHeroAttackType.
    /// </summary>
    private bool IsExceptHeroAttackType(tEventPVPData data, cHeroInfo hero_info)
    {
        int dataValue = data.attack_type;
        int attack_type = hero_info.hero_data.attackType;
        int bit_shift = attack_type - 1;

        return ((dataValue >> bit_shift) & 0x00000001) == 0;
    }
    
    /// <summary>
    /// Bars the hero when its hero_info_no equals any of the three excluded numbers.
    /// </summary>
    private bool IsExceptHeroExceptionHero(tEventPVPData data, cHeroInfo hero_info)
    {
        int[] hero_info_no_data = new int[3]
        {
            data.except_mercenary_info_no_1,
            data.except_mercenary_info_no_2,
            data.except_mercenary_info_no_3
        };

        for (int i = 0; i < hero_info_no_data.Length; ++i)
        {
            if (hero_info.hero_info_no == hero_info_no_data[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Every non-empty section built below ends in a newline. Once the chosen sections are joined,
    /// the text is cut at its last newline. If no section produced text, the no-limits label is
    /// returned instead.
    /// </summary>
    public string GetExceptDesc(tEventPVPData data, ExceptMenu except_menu)
    {
        string desc = string.Empty;

        switch (except_menu)
        {
            case ExceptMenu.User:
                desc = GetExceptUserDesc(data);
                break;
            case ExceptMenu.Hero:
                desc = GetExceptHeroDesc(data);
                break;
            case ExceptMenu.All:
                desc = GetExceptUserDesc(data);
                desc = LocalDefine.GetConcatString(desc, GetExceptHeroDesc(data));
                break;
        }

        if (!string.IsNullOrEmpty(desc))
        {
            // Keeps everything before the last newline, so "A\nB\n" becomes "A\nB".
            desc = desc.Substring(0, desc.LastIndexOf("\n"));
        }
        else
        {
            desc = DataString.Get("UI_LABEL_EVENT_PVP_EXCEPT_NONE");
        }

        return desc;
    }

    /// <summary>
    /// Appends the lord-level line and then the nation line, each only when it has text; each
    /// builder runs twice, once for the test and once for the value.
    /// </summary>
    private string GetExceptUserDesc(tEventPVPData data)
    {
        string desc = string.Empty;

        if (!string.IsNullOrEmpty(GetExceptLordLevelDesc(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptLordLevelDesc(data));
        }

        if (!string.IsNullOrEmpty(GetExceptNationDesc(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptNationDesc(data));
        }

        return desc;
    }

    /// <summary>
    /// Same pattern for the five hero lines in fixed order: grade, attribute, type, attack type,
    /// excluded heroes.
    /// </summary>
    private string GetExceptHeroDesc(tEventPVPData data)
    {
        string desc = string.Empty;

        if (!string.IsNullOrEmpty(GetExceptHeroGrade(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptHeroGrade(data));
        }

        if (!string.IsNullOrEmpty(GetExceptHeroAttribute(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptHeroAttribute(data));
        }

        if (!string.IsNullOrEmpty(GetExceptHeroType(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptHeroType(data));
        }

        if (!string.IsNullOrEmpty(GetExceptHeroAttackType(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptHeroAttackType(data));
        }

        if (!string.IsNullOrEmpty(GetExceptHeroExceptionHero(data)))
        {
            desc = LocalDefine.GetConcatString(desc, GetExceptHeroExceptionHero(data));
        }

        return desc;
    }

    /// <summary>
    /// Builds one line such as " &lt;min label&gt; 10 &lt;max label&gt; 30" followed by the
    /// all-lords label and a newline; a bound of 0 or below is left out, and with both left out the
    /// result is empty.
    /// </summary>
    private string GetExceptLordLevelDesc(tEventPVPData data)
    {
        string desc = string.Empty;
        int min_level = data.min_user_level;
        int max_level = data.max_user_level;

        if (min_level > 0)
        {
            desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_LABEL_MIN_LEVEL"), " ", min_level);
        }

        if (max_level > 0)
        {
            desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_LABEL_MAX_LEVEL"), " ", max_level);
        }

        if (!string.IsNullOrEmpty(desc))
        {
            desc = LocalDefine.GetConcatString(desc, DataString.Get("UI_LABEL_EVENT_PVP_IN_ALL_LORD"), "\n");
        }

        return desc;
    }

    /// <summary>
    /// Phrases the nation mask the shorter way: with two or three of the three bits clear it lists
    /// the admitted nations plus the all-lords label, otherwise it lists the barred ones plus the
    /// except-lord label. Example: 0b001 has two clear bits, so only WI is listed as admitted;
    /// 0b011 has one clear bit, so OH is listed as barred. Mask 0 lists nothing and returns empty.
    /// </summary>
    private string GetExceptNationDesc(tEventPVPData data)
    {
        string desc = string.Empty;
        int nation_data = data.nation;
        int false_count = 0;

        for (int i = 0; i < 3; ++i)
        {
            int flag = (nation_data >> i) & 0x00000001;
            if (flag == 0)
            {
                false_count++;
            }
        }

        if (false_count >= 2)
        {
            if ((nation_data & 0x00000001) == 1)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_WI"));
            }

            if (((nation_data >> 1) & 0x00000001) == 1)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_CHOK"));
            }

            if (((nation_data >> 2) & 0x00000001) == 1)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_OH"));
            }

            if (!string.IsNullOrEmpty(desc))
            {
                desc = LocalDefine.GetConcatString(desc, DataString.Get("UI_LABEL_EVENT_PVP_IN_ALL_LORD"), "\n");
            }
        }
        else
        {
            if ((nation_data & 0x00000001) == 0)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_WI"));
            }

            if (((nation_data >> 1) & 0x00000001) == 0)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_CHOK"));
            }

            if (((nation_data >> 2) & 0x00000001) == 0)
            {
                desc = LocalDefine.GetConcatString(desc, " ", DataString.Get("UI_TEXT_NATION_OH"));
            }

            if (!string.IsNullOrEmpty(desc))
            {
                // The suffix from HangulJongsungChecker depends on the text built so far, so it is
                // fetched after all names are appended.
                string eul_reul = HangulJongsungChecker.Get(desc, EHangulJongsungChecker.Eul_Reul);
                desc = LocalDefine.GetConcatString(desc, eul_reul, " ", DataString.Get("UI_LABEL_EVENT_PVP_EXCEPT_LORD"), "\n");
            }
        }

        return desc;
    }

    /// <summary>
    /// Title i describes bit i, that is grade i+1, matching the shift in IsExceptHeroGrade.
    /// </summary>
    private string GetExceptHeroGrade(tEventPVPData data)
    {
        int flag_data = data.mercenary_grade;
        string[] title_arr = new string[6]
        {
            DataString.Get("UI_TEXT_GRADE1"),
            DataString.Get("UI_TEXT_GRADE2"),
            DataString.Get("UI_TEXT_GRADE3"),
            DataString.Get("UI_TEXT_GRADE4"),
            DataString.Get("UI_TEXT_GRADE5"),
            DataString.Get("UI_TEXT_GRADE6"),
        };

        return GetExceptHeroBitFlagDesc(flag_data, title_arr);
    }

    /// <summary>
    /// Title order must stay Fire, Water, Wood, Special to match the bits tested in
    /// IsExceptHeroAttribute.
    /// </summary>
    private string GetExceptHeroAttribute(tEventPVPData data)
    {
        int flag_data = data.attribute;

        string[] title_arr = new string[4]
        {
            DataString.Get("UI_LABEL_BATTLE_TYPE_FIRE"),
            DataString.Get("UI_LABEL_BATTLE_TYPE_WATER"),
            DataString.Get("UI_LABEL_BATTLE_TYPE_WOOD"),
            DataString.Get("UI_LABEL_BATTLE_TYPE_SPECIAL")
        };

        return GetExceptHeroBitFlagDesc(flag_data, title_arr);
    }

    /// <summary>
    /// Five titles, so bits 0 to 4 are described and the phrasing switches at 5 / 2 = 2 clear bits.
    /// </summary>
    private string GetExceptHeroType(tEventPVPData data)
    {
        int flag_data = data.type;

        string[] title_arr = new string[]{
            DataString.Get("UI_LABEL_BATTLETYPE_ATT"),
            DataString.Get("UI_LABEL_BATTLETYPE_DEF"),
            DataString.Get("UI_LABEL_BATTLETYPE_MAG"),
            DataString.Get("UI_LABEL_BATTLETYPE_SUP"),
            DataString.Get("UI_LABEL_BATTLETYPE_REC"),
        };

        return GetExceptHeroBitFlagDesc(flag_data, title_arr);
    }

    /// <summary>
    /// Two titles give a threshold of 1: one clear bit lists the set type as the only one admitted,
    /// and no clear bits yield an empty string.
    /// </summary>
    private string GetExceptHeroAttackType(tEventPVPData data)
    {
        int flag_data = data.attack_type;

        string[] title_arr = new string[2] 
        {
            DataString.Get("UI_TEXT_APPROACH"),
            DataString.Get("UI_TEXT_LONG_DISTANCE")
        };

        return GetExceptHeroBitFlagDesc(flag_data, title_arr);
    }

    /// <summary>
    /// Lists each excluded hero as its grade, the grade label and its name; slots of 0 or below,
    /// and numbers with no hero data, are skipped.
    /// </summary>
    private string GetExceptHeroExceptionHero(tEventPVPData data)
    {
        string desc = string.Empty;
        int[] except_hero_no_data = new int[3]
        {
            data.except_mercenary_info_no_1,
            data.except_mercenary_info_no_2,
            data.except_mercenary_info_no_3,
        };

        for (int i = 0; i < except_hero_no_data.Length; ++i)
        {
            if (except_hero_no_data[i] > 0)
            {
                DataFormHero hero_data = cDataUtil.GetDataFormHero(except_hero_no_data[i]);
                if (hero_data != null)
                {
                    desc = LocalDefine.GetConcatString(desc, " ", hero_data.grade, DataString.Get("UI_TEXT_GRADE"), " ", hero_data.mRealName);
                }
            }
        }

        if (!string.IsNullOrEmpty(desc))
        {
            string eul_reul = HangulJongsungChecker.Get(desc, EHangulJongsungChecker.Eul_Reul);
            desc = LocalDefine.GetConcatString(desc, eul_reul, " ", DataString.Get("UI_LABEL_EVENT_PVP_EXCEPT_CHARACTER"), "\n");
        }

        return desc;
    }

    /// <summary>
    /// Shared phrasing for a mask whose bit i is described by strings[i]. When at least half
    /// (integer division) of the bits are clear, it lists the set bits as the only ones admitted.
    /// Otherwise it lists the clear bits as excluded. Example with the four attribute titles:
    /// 0b0001 has three clear bits, so Fire alone is admitted; 0b1110 has one clear bit, so Fire is
    /// excluded. A mask of 0 gives an empty string, and bits at or above strings.Length are
    /// ignored.
    /// </summary>
    private string GetExceptHeroBitFlagDesc(int flag_data, params string[] strings)
    {
        string desc = string.Empty;

        int false_count = 0;
        for (int i = 0; i < strings.Length; ++i)
        {
            int flag = (flag_data >> i) & 0x00000001;
            if (flag == 0)
            {
                false_count++;
            }
        }

        if (false_count >= strings.Length / 2)
        {
            for (int i = 0; i < strings.Length; ++i)
            {
                if (((flag_data >> i) & 0x00000001) == 1)
                {
                    desc = LocalDefine.GetConcatString(desc, " ", strings[i]);
                }
            }

            if (!string.IsNullOrEmpty(desc))
            {
                desc = LocalDefine.GetConcatString(desc, DataString.Get("UI_LABEL_EVENT_PVP_IN_ALL_CHARACTER"), "\n");
            }
        }
        else
        {
            for (int i = 0; i < strings.Length; ++i)
            {
                if (((flag_data >> i) & 0x00000001) == 0)
                {
                    desc = LocalDefine.GetConcatString(desc, " ", strings[i]);
                }
            }

            if (!string.IsNullOrEmpty(desc))
            {
                string eul_reul = HangulJongsungChecker.Get(desc, EHangulJongsungChecker.Eul_Reul);
                desc = LocalDefine.GetConcatString(desc, eul_reul, " ", DataString.Get("UI_LABEL_EVENT_PVP_EXCEPT_CHARACTER"), "\n");
            }
        }

        return desc;
    }

    /// <summary>
    /// Returns the seconds until start when is_start_time is true, else the seconds until end,
    /// never below 0; with start 1000, end 2000 and now 1500 this gives 0 and 500.
    /// </summary>
    public int GetRemainSecond(tEventPVPData data, bool is_start_time)
    {
        int waiting_time = data.event_start_unix_timestamp - cTime.Now_Unix;
        int remain_time = data.event_end_unix_timestamp - cTime.Now_Unix;

        if (is_start_time)
        {
            if (waiting_time > 0)
            {
                return waiting_time;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (remain_time > 0)
            {
                return remain_time;
            }
            else
            {
                return 0;
            }
        }
    }
}
