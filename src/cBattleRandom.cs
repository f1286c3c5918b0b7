/*
 * Supplies seeded pseudo-random numbers for battle logic through separate System.Random streams,
 * one per purpose: general, damage, target, float range, critical, command, action and mission. It
 * also keeps per-condition streams for additive effects, grouped by the sender's side.
 * makeBattleRandom builds every stream from one shared seed plus fixed offsets, so a given seed
 * reproduces each stream's sequence, and drawing from one stream never advances another. Every
 * accessor calls makeBattleRandom when its stream is missing, and that call picks a fresh random
 * seed. A caller that wants a known sequence must therefore call SetRandomSeed before the first
 * draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cBattleRandom
{
    /// <summary>
    /// All streams stay null until makeBattleRandom runs; each accessor checks only its own stream
    /// but rebuilds the whole set when it is null.
    /// </summary>
    static System.Random mBattleRandom = null;
    static System.Random mBattleActionRandom = null;
    static System.Random mBattleCommandRandom = null;
    static System.Random mBattleRandomRange = null;
    static System.Random mBattleRandomCri = null;
    static System.Random mBattleRandomDMG = null;
    static System.Random mBattleRandomTarget = null;
    static System.Random mBattleRandomMission = null;

    /// <summary>
    /// Per-condition additive streams. The User, Enemy and None groups are chosen by the sender's
    /// team, and the Remove, Add and plain variants by which *AdditiveRange method draws; keys are
    /// conditions cast from 0 through 23.
    /// </summary>
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicUserRemoveAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicUserAddAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicUserAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();

    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicNoneRemoveAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicNoneAddAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicNoneAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();

    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicEnemyRemoveAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicEnemyAddAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();
    static Dictionary<cAdditiveManager.ECondition, System.Random> m_dicEnemyAdditiveRandom = new Dictionary<cAdditiveManager.ECondition, System.Random>();


    /// <summary>
    /// Base seed that every stream offsets from; it starts at 1 and is replaced by SetRandomSeed or
    /// by makeBattleRandom with bMakeSeed true.
    /// </summary>
    static int nSeedValue = 1;
    static int cnt = 0;
    public static void Init()
    {
        // In simulation modes the streams are left unbuilt here, so a seed given through
        // SetRandomSeed decides the sequence; if none is given, the first draw builds them from a
        // fresh random seed.
        if (GlobalData.Instance.IsUseSimulateData() || GlobalData.Instance.IsSimulateBattle)
        {
            return;
        }

        makeBattleRandom();
    }

    public static void makeBattleRandom(bool bMakeSeed = true)
    {
        if (bMakeSeed)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the new
            // seed is 0 to 9999.
            nSeedValue = UnityEngine.Random.Range(0,10000);
        }

        // Clearing first lets this method run again when reseeding without Add throwing on keys
        // already present.
        m_dicUserAdditiveRandom.Clear();
        m_dicUserAddAdditiveRandom.Clear();
        m_dicUserRemoveAdditiveRandom.Clear();

        m_dicEnemyAdditiveRandom.Clear();
        m_dicEnemyAddAdditiveRandom.Clear();
        m_dicEnemyRemoveAdditiveRandom.Clear();

        m_dicNoneAdditiveRandom.Clear();
        m_dicNoneAddAdditiveRandom.Clear();
        m_dicNoneRemoveAdditiveRandom.Clear();

        // Each stream is the base seed plus its own offset: seed 42 gives 42 for general draws,
        // 1043 for damage, 2043 for targets and 8043 for missions, so the same seed always
        // rebuilds the same sequences.
        mBattleRandom = new System.Random(nSeedValue);
        mBattleRandomDMG = new System.Random(nSeedValue+1001);
        mBattleRandomTarget = new System.Random(nSeedValue+2001);
        mBattleRandomRange = new System.Random(nSeedValue+3001);
        mBattleRandomCri = new System.Random(nSeedValue+4001);
        mBattleCommandRandom = new System.Random(nSeedValue+5001);
        mBattleActionRandom = new System.Random(nSeedValue+6001);
        mBattleRandomMission = new System.Random(nSeedValue+8001);
        // Conditions 0 through 23 each get nine streams; with seed 42, condition 3 gets 7045 for
        // user plain, 7145 for user add, 7245 for user remove, and so on in steps of 100 up to
        // 7845 for None remove.
        for (int i = 0; i <= 23; ++i)
        {
            m_dicUserAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7000 + i));
            m_dicUserAddAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7100 + i));
            m_dicUserRemoveAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7200 + i));
            m_dicEnemyAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7300 + i));
            m_dicEnemyAddAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7400 + i));
            m_dicEnemyRemoveAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7500 + i));
            m_dicNoneAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7600 + i));
            m_dicNoneAddAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7700 + i));
            m_dicNoneRemoveAdditiveRandom.Add((cAdditiveManager.ECondition)i, new System.Random(nSeedValue + 7800 + i));
        }
    }

    /// <summary>
    /// Rebuilds every stream from the given seed and keeps that seed rather than drawing a new one.
    /// </summary>
    public static void SetRandomSeed(int nSeed)
    {
        nSeedValue = nSeed;
        makeBattleRandom(false);
    }

    /// <summary>
    /// Feeding this value back into SetRandomSeed restarts every stream from the beginning of its
    /// sequence.
    /// </summary>
    public static int GetRandomSeed()
    {
        return nSeedValue;
    }

    public static float value
    {
        get {

            if (mBattleRandom == null)
            {
                makeBattleRandom();
            }

            // Next(0, 10000000) excludes its upper bound, so the result lies between 0 and
            // 0.9999999 in steps of 0.0000001.
            float value = mBattleRandom.Next(0, 10000000) / 10000000.0f;
            return value;
        }
    }

    public static float criticalValue
    {
        get {
            if (mBattleRandomCri == null)
            {
                makeBattleRandom();
            }

            // Yields one of 100 values from 0.00 to 0.99, from its own stream so critical checks
            // do not move the general sequence.
            float value = mBattleRandomCri.Next(0, 100) / 100.0f;
            return value;
        }
    }

    /// <summary>
    /// Shares the general stream with value; the upper bound is exclusive, equal bounds return min,
    /// and Next throws if min exceeds max.
    /// </summary>
    public static int Range(int min, int max)
    {
        if (mBattleRandom == null)
        {
            makeBattleRandom();
        }

        int value = mBattleRandom.Next(min, max);
        return value;
    }

    public static int ActionRange(int min, int max)
    {
        if (mBattleActionRandom == null)
        {
            makeBattleRandom();
        }

        int value = mBattleActionRandom.Next(min, max);
        return value;
    }

    /// <summary>
    /// Picks the stream by sender and condition: no sender or no team uses the None group, a
    /// user-team sender the User group, and any other sender the Enemy group. A missing key
    /// triggers makeBattleRandom, which reseeds every stream with a new random seed, not just this
    /// one.
    /// </summary>
    public static int RemoveAdditiveRange(cAdditiveBase additiveBase, int min, int max)
    {
        int value;
        if (additiveBase.AdditiveSender == null || additiveBase.AdditiveSender.Team == null)
        {
            if (!m_dicNoneRemoveAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicNoneRemoveAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else if (additiveBase.AdditiveSender.Team.IsUserTeam)
        {
            if (!m_dicUserRemoveAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicUserRemoveAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else
        {
            if (!m_dicEnemyRemoveAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicEnemyRemoveAdditiveRandom[additiveBase.Condition].Next(min, max);
        }

        return value;
    }

    /// <summary>
    /// Same choice of stream as RemoveAdditiveRange but over the Add groups, so adding and removing
    /// effects of one condition consume separate sequences.
    /// </summary>
    public static int AddAdditiveRange(cAdditiveBase additiveBase, int min, int max)
    {
        int value;
        if (additiveBase.AdditiveSender == null || additiveBase.AdditiveSender.Team == null)
        {
            if (!m_dicNoneAddAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicNoneAddAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else if (additiveBase.AdditiveSender.Team.IsUserTeam)
        {
            if (!m_dicUserAddAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicUserAddAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else
        {
            if (!m_dicEnemyAddAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicEnemyAddAdditiveRandom[additiveBase.Condition].Next(min, max);
        }

        return value;
    }

    /// <summary>
    /// Same choice of stream over the plain additive groups.
    /// </summary>
    public static int AdditiveRange(cAdditiveBase additiveBase, int min, int max)
    {
        int value;
        if (additiveBase.AdditiveSender == null || additiveBase.AdditiveSender.Team == null)
        {
            if (!m_dicNoneAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicNoneAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else if (additiveBase.AdditiveSender.Team.IsUserTeam)
        {
            if (!m_dicUserAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicUserAdditiveRandom[additiveBase.Condition].Next(min, max);
        }
        else
        {
            if (!m_dicEnemyAdditiveRandom.ContainsKey(additiveBase.Condition))
            {
                makeBattleRandom();
            }

            value = m_dicEnemyAdditiveRandom[additiveBase.Condition].Next(min, max);
        }

        return value;
    }


    public static int CommandRange(int min, int max)
    {
        if (mBattleCommandRandom == null)
        {
            makeBattleRandom();
        }

        int value = mBattleCommandRandom.Next(min, max);
        return value;
    }

    /// <summary>
    /// Draws a float between min and max with seven significant digits relative to max. Both bounds
    /// are divided by the power of ten at or above |max|, keeping the multiplication by 10000000
    /// within int range, and the draw is scaled back. Example: min 50, max 250 gives log10 2.398,
    /// ceiling 3, power 1000, bounds 0.05 and 0.25, Next(500000, 2500000), and a result from 50 to
    /// under 250 in steps of 0.0001.
    /// </summary>
    public static float Range(float min, float max)
    {
        if (mBattleRandomRange == null)
        {
            makeBattleRandom();
        }

        int powerCut = Mathf.CeilToInt(Mathf.Log10(Mathf.Abs(max)));

        int power = (int)(Mathf.Pow(10, powerCut));
        // For |max| below 0.1 the power is a fraction that the int cast turns into 0, e.g. max
        // 0.05 gives 10^-1 and then 0, so the bounds stay unscaled and power becomes 1.
        if (power > 0)
        {
            min /= power;
            max /= power;
        }
        else
        {
            power = 1;
        }

        // Swapping keeps Next from receiving a lower bound above the upper one, which it rejects
        // with an exception, and lets callers pass the bounds in either order.
        if (min > max)
        {
            float temp = max;
            max = min;
            min = temp;
        }

        // The int casts truncate toward zero and Next excludes its upper bound, so max is only
        // returned when both bounds are equal.
        float value = (mBattleRandomRange.Next((int)(min * 10000000), (int)(max * 10000000)) / 10000000.0f) * power;
        return value;
    }
    
    public static int TargetRandom(int min, int max)
    {
        if (mBattleRandomTarget == null)
        {
            makeBattleRandom();
        }

        int value = mBattleRandomTarget.Next(min, max);
        return value;
    }

    public static int MissionRandom(int min, int max)
    {
        if (mBattleRandomMission == null)
        {
            makeBattleRandom();
        }

        int value = mBattleRandomMission.Next(min, max);
        return value;
    }

    public static int DamageRandom(int min, int max)
    {
        if (mBattleRandomDMG == null)
        {
            makeBattleRandom();
        }

        int value = mBattleRandomDMG.Next(min, max);
        return value;
    }

    /// <summary>
    /// Same scaling as Range(float, float), but the draw uses the damage stream, so int and float
    /// damage rolls advance one shared sequence.
    /// </summary>
    public static float DamageRandom(float min, float max)
    {
        if (mBattleRandomDMG == null)
        {
            makeBattleRandom();
        }

        int powerCut = Mathf.CeilToInt(Mathf.Log10(Mathf.Abs(max)));

        int power = (int)(Mathf.Pow(10, powerCut));
        if (power > 0)
        {
            min /= power;
            max /= power;
        }
        else
        {
            power = 1;
        }

        if (min > max)
        {
            float temp = max;
            max = min;
            min = temp;
        }

        float value = (mBattleRandomDMG.Next((int)(min * 10000000), (int)(max * 10000000)) / 10000000.0f) * power;
        return value;
    }
}
