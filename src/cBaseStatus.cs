/*
 * Works out a hero's base stats on each read, from its hero data, level-up pattern, current level,
 * strengthen level and buffs. Each stat computes base + pattern × 0.1 × (level − 1) × weight ×
 * 0.01, multiplies that by a buff factor when the factor is positive, then adds 10% per strengthen
 * level and floors the result. The buff factor combines the hero's event buff entry with the team
 * buff percentages set through AddTeamBuff. The constructor resolves the event buff once through
 * UpdateHeroBuff, so that method must be called again to pick up later event changes. The
 * GetStatus…ByStrengthenLevel methods skip buffs and take the strengthen level as an argument.
 */
using UnityEngine;

/// <summary>
/// 영웅 자체의 기본 능력치를 관리한다.
/// </summary>
public class cBaseStatus
{
    /// <summary>
    /// Every stat getter reads through this reference: the hero data, hero_info_no and upgrade
    /// level come from HeroInfo, and the level from Level, so results track its current state.
    /// </summary>
    private cHeroStatus mHeroStatus;

    /// <summary>
    /// Set by UpdateHeroBuff and replaced with the shared default when no event entry exists, so it
    /// is not null after construction.
    /// </summary>
    private cEventManager.cHeroBuffEventData mBuffData;
    public cEventManager.cHeroBuffEventData BuffData
    {
        get { return mBuffData; }
    }

    /// <summary>
    /// Static, so one lazily created default instance is shared by every cBaseStatus whose hero has
    /// no event buff entry.
    /// </summary>
    static private cEventManager.cHeroBuffEventData mDefaultBuffData;

    //영웅 추가 버프
    int add_team_buff_hp;
    /// <summary>
    /// These six team buff values are percentage points on top of 100. They start at 0, and 0 or
    /// negative values leave the factor at 1.0 unless an individual event buff is applied.
    /// </summary>
    int add_team_buff_str;
    int add_team_buff_def;
    int add_team_buff_int;
    int add_team_buff_dex;
    int add_team_buff_spd;
    



    /// <summary>
    /// Team buffs start at their default of 0, and the event buff is looked up here once.
    /// </summary>
    public cBaseStatus(cHeroStatus heroStatus)
    {
        mHeroStatus = heroStatus;

        UpdateHeroBuff();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: the buff type must be individual,
    /// LocalDefine must allow it, and the hero detail popup must not be on top. Field and Stage
    /// buffs also need the Normal core type and a current stage whose field or stage number matches
    /// map_info_no. All, and any map type not listed, reach return true.
    /// </summary>
    private bool is_apply_individual_buff
    {
        get {
            if (BuffData.get_buff_type != cEventManager.cHeroBuffEventData.EBuffType.individual) { return false; }
            if (!LocalDefine.IsRecommendHeroBuffBattle()) { return false; }
            
            //히어로 상세 팝업이 최상단일 경우 버프 적용 패스
            var topPopup = PopupBase.GetTopPopup();
            // While that popup is on top, the individual event buff is left out of every stat
            // getter.
            if (topPopup != null && topPopup.name == "Popup_HeroDetailRenewal_New") { return false; }

            switch (this.BuffData.get_map_type)
            {
                case cEventManager.cHeroBuffEventData.EMapType.Field:
                    {
                        if (GlobalData.Instance.CoreType != ECoreType.Normal) { return false; }

                        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
                        // With no current stage the map cannot be matched, so the buff is not
                        // applied.
                        if (stage == null) { return false; }
                        if (stage.field_info_no != this.BuffData.map_info_no) { return false; }
                    }
                    break;
                case cEventManager.cHeroBuffEventData.EMapType.Stage:
                    {
                        if (GlobalData.Instance.CoreType != ECoreType.Normal) { return false; }

                        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
                        if (stage == null) { return false; }
                        if (stage.stage_info_no != this.BuffData.map_info_no) { return false; }
                    }
                    break;
                case cEventManager.cHeroBuffEventData.EMapType.All:
                    {
                        
                    }
                    break;
            }
            
            return true;
        }
    }

    /// <summary>
    /// Returns a multiplier. If the individual buff applies and hp_buff &gt; 0, the event value
    /// counts as a full percentage, so hp_buff 120 with team 10 gives (120+10)×0.01 = 1.30.
    /// Otherwise team 10 gives (10+100)×0.01 = 1.10, and a team value of 0 gives 1.0.
    /// Non-individual buff types use only the team part.
    /// </summary>
    private float buff_hp_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.hp_buff > 0)
                            ? ((this.BuffData.hp_buff + add_team_buff_hp) * 0.01f)
                            : ((add_team_buff_hp > 0)
                            ? ((add_team_buff_hp + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_hp > 0)
                            ? ((add_team_buff_hp + 100) * 0.01f)
                            : (1.0f);

                    }
                default:
                    {
                        return (add_team_buff_hp > 0)
                            ? ((add_team_buff_hp + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    /// <summary>
    /// buff_str_rate and the def, int, dex and spd rates below use the same formula as
    /// buff_hp_rate, each with its own event field and team field.
    /// </summary>
    private float buff_str_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.str_buff > 0)
                            ? ((this.BuffData.str_buff + add_team_buff_str) * 0.01f)
                            : ((add_team_buff_str > 0)
                            ? ((add_team_buff_str + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_str > 0)
                            ? ((add_team_buff_str + 100) * 0.01f)
                            : (1.0f);
                    }
                default:
                    {
                        return (add_team_buff_str > 0)
                            ? ((add_team_buff_str + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    private float buff_def_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.def_buff > 0)
                            ? ((this.BuffData.def_buff + add_team_buff_def) * 0.01f)
                            : ((add_team_buff_def > 0)
                            ? ((add_team_buff_def + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_def > 0)
                            ? ((add_team_buff_def + 100) * 0.01f)
                            : (1.0f);
                    }
                default:
                    {
                        return (add_team_buff_def > 0)
                            ? ((add_team_buff_def + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    private float buff_int_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.int_buff > 0)
                            ? ((this.BuffData.int_buff + add_team_buff_int) * 0.01f)
                            : ((add_team_buff_int > 0)
                            ? ((add_team_buff_int + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_int > 0)
                            ? ((add_team_buff_int + 100) * 0.01f)
                            : (1.0f);
                    }
                default:
                    {
                        return (add_team_buff_int > 0)
                            ? ((add_team_buff_int + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    private float buff_dex_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.dex_buff > 0)
                            ? ((this.BuffData.dex_buff + add_team_buff_dex) * 0.01f)
                            : ((add_team_buff_dex > 0)
                            ? ((add_team_buff_dex + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_dex > 0)
                            ? ((add_team_buff_dex + 100) * 0.01f)
                            : (1.0f);
                    }
                default:
                    {
                        return (add_team_buff_dex > 0)
                            ? ((add_team_buff_dex + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    private float buff_spd_rate
    {
        get {
            switch (this.BuffData.get_buff_type)
            {
                case cEventManager.cHeroBuffEventData.EBuffType.individual:
                    {
                        return (is_apply_individual_buff) ? (this.BuffData.spd_buff > 0)
                            ? ((this.BuffData.spd_buff + add_team_buff_spd) * 0.01f)
                            : ((add_team_buff_spd > 0)
                            ? ((add_team_buff_spd + 100) * 0.01f)
                            : (1.0f))
                            : (add_team_buff_spd > 0)
                            ? ((add_team_buff_spd + 100) * 0.01f)
                            : (1.0f);
                    }
                default:
                    {
                        return (add_team_buff_spd > 0)
                            ? ((add_team_buff_spd + 100) * 0.01f)
                            : (1.0f);
                    }
            }
        }
    }

    /// <summary>
    /// Looks up the event buff by hero_info_no and falls back to the shared default instance when
    /// none is found; the buff getters read the result on each stat access.
    /// </summary>
    public void UpdateHeroBuff()
    {
        if (cBaseStatus.mDefaultBuffData == null) { cBaseStatus.mDefaultBuffData = new cEventManager.cHeroBuffEventData(); }

        cEventManager.cHeroBuffEventData current_buff_data;

        current_buff_data = GlobalData.Instance.mEventManager.GetDicHeroBuff(this.mHeroStatus.HeroInfo.hero_info_no);
        current_buff_data = (current_buff_data == null)
            ? (cBaseStatus.mDefaultBuffData)
            : (current_buff_data);

        mBuffData = current_buff_data;
    }

    //영웅 추가 버프 관련 -----------
    public void InitTeamBuff() {
        add_team_buff_hp = 0;
        add_team_buff_str = 0;
        add_team_buff_def = 0;
        add_team_buff_int = 0;
        add_team_buff_dex = 0;
        add_team_buff_spd = 0;
        
    }

    /// <summary>
    /// Overwrites rather than accumulates: calling with hp 10 and then hp 5 leaves 5.
    /// </summary>
    public void AddTeamBuff(int add_hp, int add_str, int add_def, int add_int, int add_dex, int add_spd)
    {
        add_team_buff_hp = add_hp;
        add_team_buff_str = add_str;
        add_team_buff_def = add_def;
        add_team_buff_int = add_int;
        add_team_buff_dex = add_dex;
        add_team_buff_spd = add_spd;
    }
    //----------------------------------------------

    private DataFormHero getHero()
    {
        return mHeroStatus.HeroInfo.hero_data;
    }

    private DataFormLevelUpPattern getLvUpPattern()
    {
        // Looked up through cDataUtil on every call, so each stat read fetches the pattern again.
        return cDataUtil.GetLvUpPattern(getHero().levelUpPattern);
    }



    //강화, 각성, 전직
    private int getCurrStrengthenLevelValue(float val)
    {
        // Multiplies by (1 + 0.1 × current strengthen level) and floors. Example: 200 at level 3
        // becomes 200 + 60 = 260; 155.5 at level 1 becomes 171.05, which floors to 171.
        return Mathf.FloorToInt(val + val * (mHeroStatus.HeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel * 0.1f));
    }

    //강화, 각성, 전직
    private int getCustomStrengthenLevelValue(float val, int strengthen_level)
    {
        // Same scaling, but the caller supplies the strengthen level instead of reading the hero's
        // current one.
        return Mathf.FloorToInt(val + val * (strengthen_level * 0.1f));
    }



    //강화레벨에 의한 능력치 증가
    public int HP
    {
        get {

            float temp;
            // Example: baseHp 1000, pattern hp 50, Level 11, baseHpW 80 gives 1000 + 5 × 10 × 0.8
            // = 1040. A factor of 1.1 makes that 1144, and strengthen level 2 gives 1144 × 1.2 =
            // 1372.8, which floors to 1372. At level 1 only baseHp remains before buffs.
            temp = getHero().baseHp + (getLvUpPattern().hp * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseHpW * 0.01f;

            // A non-positive multiplier is skipped, which leaves the unbuffed value instead of
            // zeroing or negating the stat; DEF, INT, DEX and SPD use the same guard.
            if (this.buff_hp_rate > 0.0f)
            {
                temp = temp * this.buff_hp_rate;
            }

            return getCurrStrengthenLevelValue(temp);
        }
    }

    public int SP
    {
        get {
            // Returns baseSp with no level growth, buff or strengthen scaling, unlike
            // GetStatusSPByStrengthenLevel.
            return getHero().baseSp;
        }
    }

    //강화레벨에 의한 능력치 증가
    public int STR
    {
        get {

            float temp;
            temp = getHero().baseStr + (getLvUpPattern().str * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseStrW * 0.01f;

            if (this.buff_str_rate > 0.0f)
            {
                temp = temp * this.buff_str_rate;
            }

            return getCurrStrengthenLevelValue(temp);
        }
    }

    //강화레벨에 의한 능력치 증가
    public int DEF
    {
        get {

            float temp;
            temp = getHero().baseDef + (getLvUpPattern().def * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseDefW * 0.01f;

            if (this.buff_def_rate > 0.0f)
            {
                temp = temp * this.buff_def_rate;
            }

            return getCurrStrengthenLevelValue(temp);
        }
    }

    //강화레벨에 의한 능력치 증가
    public int INT
    {
        get {

            float temp;
            // The level-up pattern stores this stat in its intel field.
            temp = getHero().baseInt + (getLvUpPattern().intel * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseIntW * 0.01f;

            if (this.buff_int_rate > 0.0f)
            {
                temp = temp * this.buff_int_rate;
            }

            return getCurrStrengthenLevelValue(temp);
        }
    }

    //강화레벨에 의한 능력치 증가
    public int DEX
    {
        get {
            float temp;
            temp = getHero().baseDex + (getLvUpPattern().dex * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseDexW * 0.01f;

            if (this.buff_dex_rate > 0.0f)
            {
                temp = temp * this.buff_dex_rate;
            }

            return getCurrStrengthenLevelValue(temp);
            
        }
    }

    //강화레벨에 의한 능력치 증가
    public int SPD
    {
        get {

            float temp;
            temp = getHero().baseSpd + (getLvUpPattern().spd * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseSpdW * 0.01f;

            if (this.buff_spd_rate > 0.0f)
            {
                temp = temp * this.buff_spd_rate;
            }

            return getCurrStrengthenLevelValue(temp);
        }
    }


    //최대치 툴팁에 의해서 '특정' 강화레벨의 능력치 반환
    public int GetStatusHPByStrengthenLevel(int strengthen_level)
    {
        // Leaves out the buff factor, so the result is the level-scaled stat with only the
        // requested strengthen level applied; level 0 returns the floored level-scaled value.
        float temp;
        temp = getHero().baseHp + (getLvUpPattern().hp * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseHpW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }

    public int GetStatusSPByStrengthenLevel(int strengthen_level)
    {
        float temp;
        // Scales SP with the pattern's sp and baseSpW, which the SP property does not do, so the
        // two can disagree even at the current strengthen level.
        temp = getHero().baseSp + (getLvUpPattern().sp * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseSpW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }

    public int GetStatusSTRByStrengthenLevel(int strengthen_level)
    {
        float temp;
        temp = getHero().baseStr + (getLvUpPattern().str * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseStrW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }

    public int GetStatusDEFByStrengthenLevel(int strengthen_level)
    {
        float temp;
        temp = getHero().baseDef + (getLvUpPattern().def * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseDefW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }

    public int GetStatusINTByStrengthenLevel(int strengthen_level)
    {
        float temp;
        temp = getHero().baseInt + (getLvUpPattern().intel * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseIntW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }

    public int GetStatusDEXByStrengthenLevel(int strengthen_level)
    {
        float temp;
        temp = getHero().baseDex + (getLvUpPattern().dex * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseDexW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }
    public int GetStatusSPDByStrengthenLevel(int strengthen_level)
    {
        float temp;
        temp = getHero().baseSpd + (getLvUpPattern().spd * 0.1f) * (mHeroStatus.Level - 1) * getHero().baseSpdW * 0.01f;
        return getCustomStrengthenLevelValue(temp, strengthen_level);
    }
    //------------------------------------------------------------------


    //파티 공격 횟수
    public int COUNTER
    {
        get {
            // Taken straight from hero data, without level, buff or strengthen scaling.
            return this.getHero().baseCount;
        }
    }

    //보통 공격 2번 할 확률
    public  float DOUBLE_ATK_RATE
    {
        // Fixed at 0 for every hero here, as SP_RATE is fixed at 1.
        get { return 0f; }
    }

    //SP 게이지 증감 비율
    public float SP_RATE
    {
        get { return 1f; }
    }
}
