/*
 * Reads 54-column boss_info rows into the same DataFormHero shape used for heroes and adds them to
 * a DataHero, skipping rows whose status is "D". Fields that have no boss column get fixed values:
 * bossType 3, maxLv int.MaxValue, levelUpExpRate 100, evo 0 and reward_use_info 0. The reference
 * number for the face comes from its own column. The stun restore times, pivots and skill pattern
 * distance are parsed as invariant-culture decimals.
 */
using System.Collections.Generic;
using System.Globalization;

public class DBReaderHugeBoss : DBReader<DataHero>
{
    public DBReaderHugeBoss(DataHero data) : base(data) { }

    public override string file_name { get { return "boss_info"; } }

    private int getHeroInfoNoFromFace(string face)
    {
        try
        {
            int size = face.Length;
            string strInfoNo = face.Substring(5, size - 5);

            int infoNo = int.Parse(strInfoNo);

            return infoNo;
        }
        catch (System.Exception)
        {
        }

        return -1;
    }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 54)
        {
            ShowLengthError(arr);
            return false;
        }

        // The status check runs before any parsing, so a "D" row returns true even if its other
        // cells are malformed.
        string status = arr[(int)(eXHeroInfoDBType.STATUS)];

        if (status == "D") return true;

        DataFormHero form = new DataFormHero();
        form.heroInfoNo = int.Parse(arr[(int)eXHeroInfoDBType.BOSS_INFO_NO]);
        form.avaid = arr[(int)eXHeroInfoDBType.AVATOR];
        form.face = arr[(int)eXHeroInfoDBType.FACE];
        form.size = int.Parse(arr[(int)eXHeroInfoDBType.SIZE]);
        // Unlike the hero table, this number is read directly from a column rather than derived
        // from the face name. No fallback is applied when it is 0 or negative.
        form.ReferenceHeroInfoNo = int.Parse(arr[(int)eXHeroInfoDBType.BOSS_REFERENCE_HERO_INFO_NO]); // # 얼굴이미지 용 (영웅테이블번호)

        form.bossType = 3;

        form.immuneType = int.Parse(arr[(int)eXHeroInfoDBType.IMMUNE_TYPE]);
        form.battleType = int.Parse(arr[(int)eXHeroInfoDBType.BATTLE_TYPE]);
        form.tribeType = int.Parse(arr[(int)eXHeroInfoDBType.TRIBE_TYPE]);

        form.mNickName = arr[(int)eXHeroInfoDBType.NICK_NAME];
        form.mRealName = arr[(int)eXHeroInfoDBType.REAL_NAME];
        // Spaces are stripped and the test ignores case, so a nickname of "0", or one containing
        // "null", is cleared. name is then a leading space plus the real name.
        string nickName = form.mNickName.Replace(" ", string.Empty);
        if (nickName == "0" || nickName.ToUpper() == "NULL" || nickName.ToUpper().Contains("NULL"))
        {
            form.mNickName = string.Empty;
        }

        form.name = form.mNickName + " " + form.mRealName;
        form.mDesc = arr[(int)eXHeroInfoDBType.INFO];
        form.grade = int.Parse(arr[(int)eXHeroInfoDBType.GRADE]);
        // maxLv is set to int.MaxValue, the largest value an int can hold, rather than read from a
        // column.
        form.maxLv = int.MaxValue;

        // Boss stats are parsed directly as integers, so decimal text such as "12.5" throws a
        // FormatException here, where the hero table would round it.
        form.baseHp = int.Parse(arr[(int)eXHeroInfoDBType.HP]);
        form.baseSp = int.Parse(arr[(int)eXHeroInfoDBType.SP]);
        form.baseStr = int.Parse(arr[(int)eXHeroInfoDBType.STR]);
        form.baseDef = int.Parse(arr[(int)eXHeroInfoDBType.DEF]);
        form.baseInt = int.Parse(arr[(int)eXHeroInfoDBType.INTEL]);
        form.baseDex = int.Parse(arr[(int)eXHeroInfoDBType.DEX]);
        form.baseSpd = int.Parse(arr[(int)eXHeroInfoDBType.SPD]);
        form.baseCount = int.Parse(arr[(int)eXHeroInfoDBType.COUNT]);
        form.baseHpW = int.Parse(arr[(int)eXHeroInfoDBType.HP_W]);
        form.baseSpW = int.Parse(arr[(int)eXHeroInfoDBType.SP_W]);
        form.baseStrW = int.Parse(arr[(int)eXHeroInfoDBType.STR_W]);
        form.baseDefW = int.Parse(arr[(int)eXHeroInfoDBType.DEF_W]);
        form.baseIntW = int.Parse(arr[(int)eXHeroInfoDBType.INT_W]);
        form.baseDexW = int.Parse(arr[(int)eXHeroInfoDBType.DEX_W]);
        form.baseSpdW = int.Parse(arr[(int)eXHeroInfoDBType.SPD_W]);
        form.attackType = int.Parse(arr[(int)eXHeroInfoDBType.ATTACK_TYPE]);
        form.rangeType = int.Parse(arr[(int)eXHeroInfoDBType.RANGE_TYPE]);
        form.levelUpPattern = int.Parse(arr[(int)eXHeroInfoDBType.LV_UP_PATTERN]);
        form.levelUpExpRate = 100;
        form.evo = 0;

        form.attack_sound = arr[(int)(eXHeroInfoDBType.ATTACK_SOUND)];
        form.attack_effect = arr[(int)(eXHeroInfoDBType.ATTACK_EFFECT)];
        form.hit_effect = arr[(int)(eXHeroInfoDBType.HIT_EFFECT)];
        form.hit_critical_effect = arr[(int)(eXHeroInfoDBType.HIT_CRITICAL_EFFECT)];
        form.animation_name = arr[(int)eXHeroInfoDBType.ANIMATION_NAME];
        form.animation_info_no = int.Parse(arr[(int)eXHeroInfoDBType.ANIMATION_INFO_NO]);
        form.attack_position_dt = float.Parse(arr[(int)eXHeroInfoDBType.ATTACK_POSITION_DT], CultureInfo.InvariantCulture);
        form.defence_position_dt = float.Parse(arr[(int)eXHeroInfoDBType.DEFENCE_POSITION_DT], CultureInfo.InvariantCulture);

        form.boss_stun_start = int.Parse(arr[(int)eXHeroInfoDBType.BOSS_STUN_START]);
        form.boss_stun_end = int.Parse(arr[(int)eXHeroInfoDBType.BOSS_STUN_END]);
        // Restore times and pivots are decimals parsed with the invariant culture, so "1.5" means
        // one and a half under every device locale.
        form.boss_stun_restore_time_start = float.Parse(arr[(int)eXHeroInfoDBType.BOSS_STUN_START_RESTORE_TIME], CultureInfo.InvariantCulture);
        form.boss_stun_restore_time_end = float.Parse(arr[(int)eXHeroInfoDBType.BOSS_STUN_END_RESTORE_TIME], CultureInfo.InvariantCulture);
        form.pivot_x = float.Parse(arr[(int)eXHeroInfoDBType.PIVOT_X], CultureInfo.InvariantCulture);
        form.pivot_y = float.Parse(arr[(int)eXHeroInfoDBType.PIVOT_Y], CultureInfo.InvariantCulture);
        form.pivot_z = float.Parse(arr[(int)eXHeroInfoDBType.PIVOT_Z], CultureInfo.InvariantCulture);
        form.cast_type = int.Parse(arr[(int)eXHeroInfoDBType.CAST_TYPE]);
        // bp_ratio is read from its own column, whereas the hero table fixes it at 100.
        form.bp_ratio = int.Parse(arr[(int)eXHeroInfoDBType.BP_RATIO]);
        form.skill2_camera = int.Parse(arr[(int)eXHeroInfoDBType.SKILL2_CAMERA]);
        form.skill2_floor = int.Parse(arr[(int)eXHeroInfoDBType.SKILL2_FLOOR]);
        int voice_sound_attack = int.Parse(arr[(int)eXHeroInfoDBType.VOICE_SOUND_ATTACK]);
        int voice_sound_sleep = int.Parse(arr[(int)eXHeroInfoDBType.VOICE_SOUND_SLEEP]);
        // Only positive voice ids are kept, attack before sleep, giving a list of zero to two
        // entries.
        form.voice_sound = new List<int>();
        if (voice_sound_attack > 0) form.voice_sound.Add(voice_sound_attack);
        if (voice_sound_sleep > 0) form.voice_sound.Add(voice_sound_sleep);
        form.custom_clip_info_no = int.Parse(arr[(int)eXHeroInfoDBType.CUSTOM_CLIP_INFO_NO]);

        form.reward_use_info = 0;
        form.skill_pattern_distance = float.Parse(arr[(int)(eXHeroInfoDBType.SKILL_PATTERN_DISTANCE)], CultureInfo.InvariantCulture);
        return mData.Add(form);
    }
}
