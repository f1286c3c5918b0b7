/*
 * Picks how many fury objects a hit spawns, which kinds they are and what each kind is worth.
 * InitValue fills TYPE_VALUE from constants and must run before Point is read. GetObjectCount
 * rolls a count from constants and additives, Make scales a count by hit ratio and attack spread,
 * and makeType chooses the kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class cFuryObjectData 
{
	/// <summary>
	/// 怒濤オブジェクトの種類
	/// </summary>
	public enum EType
	{
		A = 0,
		B,
		C,
		D,
		E,

		Count,
	}

    public static float[] TYPE_VALUE;

    private EType mType;

	public cFuryObjectData(EType type)
	{
		mType = type;
	}

    /// <summary>
    /// Scratch list shared by all makeType calls; each call clears it and returns a copy.
    /// </summary>
    private static List<EType> g_RetType = new List<EType>();

    public static void InitValue()
	{
		TYPE_VALUE = new float[(int)EType.Count];
		string prefix_key = "fury_object_value_type_";

        for (int i = 0; i < TYPE_VALUE.Length; i++)
        {
			// Keys are the prefix plus the lowercased type name, e.g. fury_object_value_type_c;
			// the constant is a percentage, so 150 becomes 1.5.
			int val = cDataUtil.GetConstant(prefix_key + ((EType)i).ToString().ToLower());
            TYPE_VALUE[i] = val / 100.0f;
        }
    }

    public float Point
    {
        get 
        {
			int index = (int)mType;
			// Out-of-range types such as Count are worth 0.
			if (index < 0 || index >= TYPE_VALUE.Length)
			{
				return 0;
			}
			return TYPE_VALUE[(int)mType];
		}
	}

	public EType Type { get { return mType; } }

    public static cFuryObjectData[] Make(bool isNormalAttack, bool isCri, int target_count, int add_count, float ratio)
    {
		// e.g. add_count 6 and ratio 0.5 give 3; 2 or 3 targets halve that to 1 and 4 or more
		// divide it by 3 to 1, both floored at 1 and both lowering the fever chance. With at most
		// one target there is no floor, so a count of 0 yields an empty array.
		int cnt = Mathf.CeilToInt(add_count * ratio);
		int good_object_minus = 0;

        //攻撃範囲が広いと出にくくする
        if (target_count > 1 && target_count <= 3)
        {
            cnt = Mathf.Max(1, cnt / 2);
            good_object_minus += -15;
        }
        else if (target_count > 3)
        {
            cnt = Mathf.Max(1, cnt / 3);
            good_object_minus += -30;
        }

        cFuryObjectData[] ret = new cFuryObjectData[cnt];

        // makeType can return one entry more than cnt when cnt is 0 and fever hits; only the first
        // cnt entries are used.
        EType[] type_list = makeType(cnt, isNormalAttack, isCri, ratio, good_object_minus);

        for (int i = 0; i < cnt; i++)
        {
            ret[i] = new cFuryObjectData(type_list[i]);
        }

        return ret;
    }

    public static int GetObjectCount(cHeroInfo attacker, bool isNormalAttack, bool isCri)
    {
        List<cAdditive214> l = attacker.HeroAdditiveManager.GetAdditives<cAdditive214>();

        int add_object_count = 0;
        for (int i = 0; i < l.Count; i++)
        {
            // Each attached cAdditive214 adds its extra objects to the random roll.
            add_object_count += l[i].GetAddFuryObjectCount();
        }

        int min;
        int max;
        if (isNormalAttack)
        {
            if (isCri)
            {
                min = cDataUtil.GetConstant("fury_object_cnt_normal_cri_min");
                max = cDataUtil.GetConstant("fury_object_cnt_normal_cri_max");
            }
            else
            {
                min = cDataUtil.GetConstant("fury_object_cnt_normal_min");
                max = cDataUtil.GetConstant("fury_object_cnt_normal_max");
            }
        }
        else
        {
            if (isCri)
            {
                min = cDataUtil.GetConstant("fury_object_cnt_skill_cri_min");
                max = cDataUtil.GetConstant("fury_object_cnt_skill_cri_max");
            }
            else
            {
                min = cDataUtil.GetConstant("fury_object_cnt_skill_min");
                max = cDataUtil.GetConstant("fury_object_cnt_skill_max");
            }
        }

        return cBattleRandom.ActionRange(min, max) + add_object_count;
    }

    private static EType[] makeType(int cnt, bool isNormalAttack, bool isCri, float ratio, int good_object_minus)
    {
        g_RetType.Clear();

        EType[] good_object = null;
        EType[] normal_object = null;

        if (isNormalAttack)
        {
            if (isCri)
            {
                good_object = new EType[] { EType.B, EType.C };
                normal_object = new EType[] { EType.D, EType.E };
            }
            else
            {
                good_object = new EType[] { EType.C };
                normal_object = new EType[] { EType.D, EType.E };
            }
        }
        else
        {
            if (isCri)
            {
                good_object = new EType[] { EType.A, EType.B, EType.C };
                normal_object = new EType[] { EType.D, EType.E };
            }
            else
            {
                good_object = new EType[] { EType.B, EType.C };
                normal_object = new EType[] { EType.D, EType.E };
            }
        }

        // good_object_minus is zero or negative, so adding it lowers rate; the result is
        // clamped at 0.
        int rate = Mathf.Max(0, cDataUtil.GetConstant("fury_object_fever") + good_object_minus);

        // fever
        bool isFever = Random.Range(0, 100) < rate;
        // Unity's int Random.Range excludes 100, so a rate of 30 means a 30 in 100 chance; a fever
        // puts one random good kind first.
        if (isFever)
        {
            EType g_type = good_object[Random.Range(0, good_object.Length)];
            g_RetType.Add(g_type);
        }

        // The rest, or everything without fever, is filled with random normal kinds up to cnt.
        while (g_RetType.Count < cnt)
        {
            EType retType = normal_object[Random.Range(0, normal_object.Length)];
            g_RetType.Add(retType);
        }

        return g_RetType.ToArray();
    }
}
