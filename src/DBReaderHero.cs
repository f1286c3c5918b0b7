/*
 * Builds a DataFormHero from each 70-column hero_info row and adds it to DataHero, skipping rows
 * marked "D". Along the way MakeData derives several values: a reference number from the face name
 * via getHeroInfoNoFromFace, a display name cleared of placeholder nicknames, stats rounded from
 * decimal text, defaults for zero or unparsable cells, and a voice list of positive ids. Rows with
 * mercenary_grade 1 have their real name wrapped and the display name rebuilt as the last step.
 * SetTest is a separate static helper that overwrites avaid and grade.
 */
using System.Collections.Generic;
using System.Globalization;

public class DBReaderHero : DBReader<DataHero>
{
	public DBReaderHero(DataHero data) : base(data) { }

    public override string file_name { get { return "hero_info"; } }

    /// <summary>
    /// Parses whatever follows the first five characters of face, so a nine-character face ending
    /// in "1234" gives 1234. Any exception, such as from a face of five or fewer characters, null,
    /// or non-digit text after position 5, is caught and -1 is returned.
    /// </summary>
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
		if (arr.Length != 70)
		{
			ShowLengthError(arr);
			return false;
		}

		
        // Status is read first, so "D" rows return true before any other column is parsed, and a
        // bad cell in such a row never throws.
        string status = arr[(int)(eHeroInfoDBType.STATUS)];

        if (status == "D") return true;

        DataFormHero form = new DataFormHero();
        form.status = status;
		form.heroInfoNo			    = int.Parse(arr[(int)(eHeroInfoDBType.HERO_INFO_NO)]);
		form.avaid				    = arr[(int)(eHeroInfoDBType.AVATOR)];
		form.face				    = arr[(int)(eHeroInfoDBType.FACE)];
        form.main_char_face         = arr[(int)(eHeroInfoDBType.MAIN_CHAR_FACE)];
        
        int infoNo = getHeroInfoNoFromFace(form.face);
        // A negative result, either -1 from a failed parse or a negative number after the prefix,
        // falls back to the hero's own heroInfoNo.
        form.ReferenceHeroInfoNo    = infoNo < 0 ? form.heroInfoNo : infoNo; // # 얼굴이미지 용 (영웅테이블번호)

        form.bossType			    = int.Parse(arr[(int)(eHeroInfoDBType.BOSS_TYPE)]);
		form.size				    = int.Parse(arr[(int)(eHeroInfoDBType.SIZE)]);
		form.immuneType			    = int.Parse(arr[(int)(eHeroInfoDBType.IMMUNE_TYPE)]);
		form.battleType			    = int.Parse(arr[(int)(eHeroInfoDBType.BATTLE_TYPE)]);
		form.tribeType			    = int.Parse(arr[(int)(eHeroInfoDBType.TRIBE_TYPE)]);

        form.mNickName              = arr[(int)(eHeroInfoDBType.NICK_NAME)];
        form.mRealName              = arr[(int)(eHeroInfoDBType.REAL_NAME)];
        // Spaces are stripped before the test, and the uppercase comparison clears a nickname that
        // is exactly "0" or contains "null" in any case. For example, " Null " becomes empty.
        string temp                 = form.mNickName.Replace(" ", string.Empty);
        if (temp == "0" || temp.ToUpper() == "NULL" || temp.ToUpper().Contains("NULL"))
        {
            form.mNickName = string.Empty;
        }

        // With an empty nickname, the display name starts with a single space followed by the real
        // name.
        form.name                   = form.mNickName + " " + form.mRealName;
        form.mDesc				    = arr[(int)(eHeroInfoDBType.INFO)];
		form.grade				    = int.Parse(arr[(int)(eHeroInfoDBType.GRADE)]);
		form.maxLv				    = int.Parse(arr[(int)(eHeroInfoDBType.MAXLV)]);

        form.mMonBookRotate         = int.Parse(arr[(int)eHeroInfoDBType.MONSTER_BOOK_ROTATE]);	//몬스터도감 가로 영웅 보는 방향

        // Stats are parsed as invariant-culture decimals and rounded by Mathf.Round, which sends
        // halves to the even neighbour. For example, "12.5" gives 12 and "13.5" gives 14.
        form.baseHp				    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.HP)], CultureInfo.InvariantCulture));
        form.baseSp				    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.SP)], CultureInfo.InvariantCulture));
        form.baseStr			    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.STR)], CultureInfo.InvariantCulture));
        form.baseDef			    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.DEF)], CultureInfo.InvariantCulture));
        form.baseInt			    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.INTEL)], CultureInfo.InvariantCulture));
        form.baseDex			    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.DEX)], CultureInfo.InvariantCulture));
        form.baseSpd			    = (int)UnityEngine.Mathf.Round(float.Parse(arr[(int)(eHeroInfoDBType.SPD)], CultureInfo.InvariantCulture));
        form.baseCount			    = int.Parse(arr[(int)(eHeroInfoDBType.COUNT)]);
        form.baseHpW			    = int.Parse(arr[(int)(eHeroInfoDBType.HP_W)]);
        form.baseSpW			    = int.Parse(arr[(int)(eHeroInfoDBType.SP_W)]);

        // A STR_W cell that fails to parse is swallowed, leaving baseStrW at the new form's value.
        // The neighbouring weight columns throw instead.
        try
        {
            form.baseStrW = int.Parse(arr[(int)(eHeroInfoDBType.STR_W)]);
        }
        catch (System.Exception)
        {
        }
        
        form.baseDefW			    = int.Parse(arr[(int)(eHeroInfoDBType.DEF_W)]);
        form.baseIntW			    = int.Parse(arr[(int)(eHeroInfoDBType.INT_W)]);
        form.baseDexW			    = int.Parse(arr[(int)(eHeroInfoDBType.DEX_W)]);
        form.baseSpdW			    = int.Parse(arr[(int)(eHeroInfoDBType.SPD_W)]);
        form.attackType			    = int.Parse(arr[(int)(eHeroInfoDBType.ATTACK_TYPE)]);
        form.rangeType			    = int.Parse(arr[(int)(eHeroInfoDBType.RANGE_TYPE)]);
		form.levelUpPattern		    = int.Parse(arr[(int)(eHeroInfoDBType.LV_UP_PATTERN)]);
		form.levelUpExpRate		    = int.Parse(arr[(int)(eHeroInfoDBType.LV_UP_EXP)]);
        // A zero rate is replaced by 100.
        if (form.levelUpExpRate == 0) form.levelUpExpRate = 100;
		form.evo					= int.Parse(arr[(int)(eHeroInfoDBType.CAN_EVO)]);
		form.huntExp				= int.Parse(arr[(int)(eHeroInfoDBType.HUNT_EXP)]);
		form.huntExpRate			= int.Parse(arr[(int)(eHeroInfoDBType.HUNT_EXP_RATE)]);

        form.discharge_reward_gold_cnt = int.Parse(arr[(int)(eHeroInfoDBType.DISCHARGE_GOLD)]);

        form.attack_sound           = arr[(int)(eHeroInfoDBType.ATTACK_SOUND)];
        form.attack_effect          = arr[(int)(eHeroInfoDBType.ATTACK_EFFECT)];
        form.hit_effect             = arr[(int)(eHeroInfoDBType.HIT_EFFECT)];
        form.hit_critical_effect    = arr[(int)(eHeroInfoDBType.HIT_CRITICAL_EFFECT)];
        form.character_no           = int.Parse(arr[(int)(eHeroInfoDBType.CHARACTER_NO)]);

        // A zero character_no falls back to the row's own number, so hero 1201 with character_no 0
        // is stored with 1201.
        if (form.character_no == 0)
            form.character_no = form.heroInfoNo;

        form.mercenary_exp          = int.Parse(arr[(int)eHeroInfoDBType.MERCENARY_EXP]);
        form.attack_position_dt     = float.Parse(arr[(int)eHeroInfoDBType.ATTACK_POSITION_DT], CultureInfo.InvariantCulture);
        form.defence_position_dt    = float.Parse(arr[(int)eHeroInfoDBType.DEFENCE_POSITION_DT], CultureInfo.InvariantCulture);
        form.animation_name         = arr[(int)eHeroInfoDBType.ANIMATION_NAME];
        form.animation_info_no      = int.Parse(arr[(int)eHeroInfoDBType.ANIMATION_INFO_NO]);

        // An empty or non-numeric cell gets a random value from 1 to 9999, because the integer
        // Random.Range excludes its upper bound. The value can therefore differ on each load.
        if (!int.TryParse(arr[(int)eHeroInfoDBType.MONBOOK_SORT_NO], out form.monbook_sort_no))
        {
            form.monbook_sort_no = UnityEngine.Random.Range(1, 10000);
        }

        form.strengthen_exp_rate    = int.Parse(arr[(int)eHeroInfoDBType.STRENGTHEN_EXP_RATE]);
        form.cast_type = int.Parse(arr[(int)eHeroInfoDBType.CAST_TYPE]);
        // bp_ratio is fixed at 100 for hero rows; no column is read for it.
        form.bp_ratio = 100;
        form.skill2_camera = int.Parse(arr[(int)eHeroInfoDBType.SKILL2_CAMERA]);
        form.skill2_floor = int.Parse(arr[(int)eHeroInfoDBType.SKILL2_FLOOR]);
        int voice_sound_attack = int.Parse(arr[(int)eHeroInfoDBType.VOICE_SOUND_ATTACK]);
        int voice_sound_sleep = int.Parse(arr[(int)eHeroInfoDBType.VOICE_SOUND_SLEEP]);
        // Only positive ids are added, attack first and then sleep, so the list has zero, one or
        // two entries.
        form.voice_sound = new List<int>();
        if (voice_sound_attack > 0) form.voice_sound.Add(voice_sound_attack);
        if (voice_sound_sleep > 0) form.voice_sound.Add(voice_sound_sleep);
        form.custom_clip_info_no = int.Parse(arr[(int)eHeroInfoDBType.CUSTOM_CLIP_INFO_NO]);
        form.reward_use_info = int.Parse(arr[(int)(eHeroInfoDBType.REWARD_USE_INFO)]);
        form.monbook_always_new = int.Parse(arr[(int)(eHeroInfoDBType.MONBOOK_ALWAYS_NEW)]);
        form.only_type = int.Parse(arr[(int)eHeroInfoDBType.ONLY_TYPE]);
        form.mercenary_grade = int.Parse(arr[(int)eHeroInfoDBType.MERCENARY_GRADE]);

        form.char_sdk_index = int.Parse(arr[(int)eHeroInfoDBType.CHAR_SDK_INDEX]);

        // This step must follow the first build of name, which is then rebuilt so that it carries
        // the wrapped real name.
        if (form.mercenary_grade == 1) // 신화 영웅들은 별명(또는 실명) 색상을 다르게 한다 해!
        {
            form.mRealName = LocalDefine.GetConcatString("<ffc334>", form.mRealName, "<->");
            form.name = form.mNickName + " " + form.mRealName;
        }

        return mData.Add(form);
    }

    /// <summary>
    /// Overwrites avaid and grade from a fixed list indexed by heroInfoNo modulo its length. For
    /// example, heroInfoNo 23 picks index 3, "nachal_3".
    /// </summary>
    public static void SetTest(DataFormHero form)
    {
        string[] avatars = new string[]
        {
            "kwan_en_byung_6",
            "nachal_1",
            "nachal_2",
            "nachal_3",
            "nachal_5",
            "satgot_3",
            "yaman_3",
            "yaman_4",
            "yaman_5",
            "yaman_6",
        };

        int section = form.heroInfoNo % avatars.Length;

        string letter = avatars[section];
        // The last two characters are cut off for the avatar id, and the final character is parsed
        // as the grade, so "nachal_3" gives avaid "nachal" and grade 3. Each entry therefore needs
        // one separator and a one-digit grade at its end.
        string avc = letter.Remove(letter.Length - 2, 2);
        int grade = int.Parse(letter.Remove(0, letter.Length - 1));

        form.avaid = avc;
        form.grade = grade;
    }
}
