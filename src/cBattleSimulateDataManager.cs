/*
 * Stores what a battle simulation records and a later playback consumes. During simulation,
 * results are pushed in: attack steps go into a list, damage values into one queue per hero
 * position, and evasion, double attack, critical and counter outcomes into shared boolean queues.
 * Playback then takes them out in the same order. Each dequeue method returns null, 0 or false
 * when nothing is left, and each successful take bumps a private counter. Clear resets the battle
 * results between runs, while animation clips are released separately through EndMakeSimulate.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class cBattleSimulateDataManager
{
    /// <summary>
    /// Per-side maps from slot to whether the hero there is dead. SetRemainDeadCheck swaps in the
    /// caller's dictionary rather than copying it.
    /// </summary>
    private System.Collections.Generic.Dictionary<Point2D, bool> m_dicUserRemainDeadCheck = new Dictionary<Point2D, bool>();
    private System.Collections.Generic.Dictionary<Point2D, bool> m_dicEnemyRemainDeadCheck = new Dictionary<Point2D, bool>();

    /// <summary>
    /// Animation clips loaded for the simulation, one entry per slot and side. Entries are unloaded
    /// only by ClearActorAnimateClipForSimulate.
    /// </summary>
    private Dictionary<Point2D, cActorManager.cActorAnimateClipForSimulate> m_dicUserAnimateSimulateData = new Dictionary<Point2D, cActorManager.cActorAnimateClipForSimulate>();
    private Dictionary<Point2D, cActorManager.cActorAnimateClipForSimulate> m_dicEnemyAnimateSimulateData = new Dictionary<Point2D, cActorManager.cActorAnimateClipForSimulate>();

    private List<cBattleSimulateData> m_listBattleSimulData = new List<cBattleSimulateData>(); //연출용 전투결과
    /// <summary>
    /// Keeps one queue per target position, so damage for different heroes can be recorded
    /// interleaved and still replayed per hero in order.
    /// </summary>
    private Dictionary<Point2D, Queue<long>> m_dicQueueDamageValue = new Dictionary<Point2D, Queue<long>>(); //데미지 결과값을 저장하는 변수
    private Queue<bool> m_queueCounterValue = new Queue<bool>(); //반격 결과값을 저장하는 변수
    private Queue<bool> m_queueDoubleAtkValue = new Queue<bool>(); //추가타 결과값을 저장하는 변수
    private Queue<bool> m_queueEvasionValue = new Queue<bool>(); //회피 결과값을 저장하는 변수
    private Queue<bool> m_queueCriticalValue = new Queue<bool>(); //치명타 결과값을 저장하는 변수

    public static readonly int MAX_TURN = 600;
    
    public int mUserDeadCnt = 0;
	public int mEnemyDeadCnt = 0;

	bool m_bSimulateGame = false;

    float m_fUserDamageHP = 0f;
    float m_fEnemyDamageHP = 0f;

    /// <summary>
    /// Count successful dequeues of each result kind; Clear resets them to zero.
    /// </summary>
    int nDamageCnt = 0;
    int nEvasionCnt = 0;
    int nDoubleAttakCnt = 0;
    int nCounterCnt = 0;
    int nCriticalCnt = 0;

    bool mIsUserWin = false;

    public bool IsUserWin
    {
        get { return mIsUserWin; }
        set { mIsUserWin = value; }
    }


    public float UserDamageHP
    {
        get { return m_fUserDamageHP; }
        set { m_fUserDamageHP = value; }
    }

    public float EnemyDamageHP
    {
        get { return m_fEnemyDamageHP; }
        set { m_fEnemyDamageHP = value; }
    }

    private string m_attackerInfo;
    private string m_defenderInfo;
    
    public string AttackerInfo
    {
        get { return m_attackerInfo; }
    }

    public string DefenderInfo
    {
        get { return m_defenderInfo; }
        set { m_defenderInfo = value; }
    }

    /// <summary>
    /// m_attackerInfo is JSON built from the hero list plus the current user's talent list, and
    /// m_defenderInfo is the target serialized with ToJson. Clear nulls both, so this call must run
    /// after it.
    /// </summary>
    public void CreateSimulateInfo(List<cHeroInfo> listHeroInfo, LitJson.JsonData targetInfo)
    {
        m_attackerInfo = LocalDefine.GetHeroJsonData(listHeroInfo, GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.GetAllTalentList());
        m_defenderInfo = targetInfo.ToJson();
    }

    public void EndMakeSimulate()
    {
        ClearActorAnimateClipForSimulate();
    }

    /// <summary>
    /// Uses Dictionary.Add, so registering the same position twice for one side throws
    /// ArgumentException until the clips are cleared.
    /// </summary>
    public void AddActorAnimateClipForSimulate(bool isUser, Point2D heroPosition, cActorManager.cActorAnimateClipForSimulate animateClip)
    {
        if (isUser)
            m_dicUserAnimateSimulateData.Add(heroPosition, animateClip);
        else
            m_dicEnemyAnimateSimulateData.Add(heroPosition, animateClip);
    }

    /// <summary>
    /// Returns null when the slot has no clip set. What GetClip returns for an unknown name depends
    /// on cActorAnimateClipForSimulate.
    /// </summary>
    public AnimationClip GetActorAnimateClipForSimulate(bool isUser, Point2D heroPosition, string strAnimName)
    {
        if(isUser)
        {
            if (m_dicUserAnimateSimulateData.ContainsKey(heroPosition) == true)
            {
                return m_dicUserAnimateSimulateData[heroPosition].GetClip(strAnimName);
            }
        }
        else
        {
            if (m_dicEnemyAnimateSimulateData.ContainsKey(heroPosition) == true)
            {
                return m_dicEnemyAnimateSimulateData[heroPosition].GetClip(strAnimName);
            }
        }

        return null;
    }

    /// <summary>
    /// Unloads each clip set before emptying both maps. Clear does not call this; EndMakeSimulate
    /// does.
    /// </summary>
    public void ClearActorAnimateClipForSimulate()
    {
        foreach(var data in m_dicUserAnimateSimulateData)
        {
            data.Value.Unload();
        }

        m_dicUserAnimateSimulateData.Clear();

        foreach (var data in m_dicEnemyAnimateSimulateData)
        {
            data.Value.Unload();
        }

        m_dicEnemyAnimateSimulateData.Clear();
    }

    /// <summary>
    /// Stores the given dictionary itself, so a later Clear also empties the caller's instance.
    /// </summary>
    public void SetRemainDeadCheck(bool isUser, Dictionary<Point2D, bool> data)
    {
        if (isUser)
            m_dicUserRemainDeadCheck = data;
        else
            m_dicEnemyRemainDeadCheck = data;
    }

    /// <summary>
    /// A position with no entry counts as alive.
    /// </summary>
    public bool IsDead(bool isUser, Point2D position)
    {
        if(isUser)
        {
            if (m_dicUserRemainDeadCheck.ContainsKey(position) == false)
                return false;

            return m_dicUserRemainDeadCheck[position];
        }
        else
        {
            if (m_dicEnemyRemainDeadCheck.ContainsKey(position) == false)
                return false;

            return m_dicEnemyRemainDeadCheck[position];
        }
    }

    //연출용 전투결과 설정함수들
    public void Enqueue(Point2D AttackPoint, Point2D TargetPoint, cBattleSimulateData.AttackType nAttackType, bool isAttackerUserTeam, bool isTargetUserTeam)
    {
        // Appends to the end of the playback list. Dequeue takes from the front, so steps replay
        // in the order they were recorded.
        cBattleSimulateData SimulateData = new cBattleSimulateData(AttackPoint, TargetPoint, nAttackType, isAttackerUserTeam, isTargetUserTeam);
        m_listBattleSimulData.Add(SimulateData);
    }

	public bool IsSimulateGame()
	{
		return m_bSimulateGame;
	}

	public void SetSimulateGame(bool bSimulate)
	{
		m_bSimulateGame = bSimulate;
	}

    //시뮬레이션 데이터 클리어
    public void Clear()
    {
        // Also drops the attacker and defender info. The win flag, HP damage totals, dead counts,
        // simulate flag and animation clips are left untouched.
        m_attackerInfo = null;
        m_defenderInfo = null;
        m_dicUserRemainDeadCheck.Clear();
        m_dicEnemyRemainDeadCheck.Clear();


        m_listBattleSimulData.Clear();
        m_dicQueueDamageValue.Clear();
        m_queueCounterValue.Clear();
        m_queueDoubleAtkValue.Clear();
        m_queueEvasionValue.Clear();
        m_queueCriticalValue.Clear();

        nCriticalCnt = 0;
        nDamageCnt = 0;
        nEvasionCnt = 0;
        nDoubleAttakCnt = 0;
        nCounterCnt = 0;
    }

    /// <summary>
    /// Removes and returns the oldest step, or null when the list is empty. RemoveAt(0) shifts the
    /// remaining entries on each call.
    /// </summary>
    public cBattleSimulateData Dequeue()
    {
        if (m_listBattleSimulData.Count == 0)
            return null;

        cBattleSimulateData data = m_listBattleSimulData[0];
        m_listBattleSimulData.RemoveAt(0);
        return data;
    }
	    
    public int SimulateCount()
    {
        return m_listBattleSimulData.Count;
    }

    public int RemainDamageCount(Point2D point)
    {
        if (m_dicQueueDamageValue.ContainsKey(point) == false)
            return 0;

        return m_dicQueueDamageValue[point].Count;
    }

    public int RemainCounterCount()
    {
        return m_queueCounterValue.Count;
    }

    public int RemainDoubleAtkCount()
    {
        return m_queueDoubleAtkValue.Count;
    }

    public int RemainEvasionCount()
    {
        return m_queueEvasionValue.Count;
    }

    public int RemainCriticalCount()
    {
        return m_queueCriticalValue.Count;
    }

    public string ToData()
    {
        return string.Empty;
    }

    /// <summary>
    /// Creates a position's queue on first use. Example: DamageEnqueue(p, 120) then
    /// DamageEnqueue(p, 80) makes DamageDequeue(p) return 120, then 80, then 0.
    /// </summary>
    public void DamageEnqueue(Point2D point, long Value)
    {
        if (m_dicQueueDamageValue.ContainsKey(point) == true)
        {
            m_dicQueueDamageValue[point].Enqueue(Value);
        }
        else
        {
            Queue<long> queue = new Queue<long>();
            queue.Enqueue(Value);
            m_dicQueueDamageValue.Add(point, queue);
        }
    }

    /// <summary>
    /// Returns 0 for an unknown position or an empty queue without counting it; only a real dequeue
    /// increments nDamageCnt.
    /// </summary>
    public long DamageDequeue(Point2D point)
    {
        if (m_dicQueueDamageValue.Count == 0)
            return 0;

        if (m_dicQueueDamageValue.ContainsKey(point) == false)
            return 0;

        if (m_dicQueueDamageValue[point].Count == 0)
            return 0;

        long data = m_dicQueueDamageValue[point].Dequeue();
        ++nDamageCnt;
        return data;
    }

    public void EvasionEnqueue(bool bValue)
    {
        m_queueEvasionValue.Enqueue(bValue);
    }
    /// <summary>
    /// All heroes share each of the four boolean queues, so values must be taken in exactly the
    /// order they were enqueued. An exhausted queue yields false, which reads as no evasion.
    /// </summary>
    public bool EvasionDequeue()
    {
        if (m_queueEvasionValue.Count == 0)
            return false;

        bool data = m_queueEvasionValue.Dequeue();
        ++nEvasionCnt;
        return data;
    }
    public void DoubleAttackEnqueue(bool bValue)
    {
        m_queueDoubleAtkValue.Enqueue(bValue);
    }
    public bool DoubleAttackDequeue()
    {
        if (m_queueDoubleAtkValue.Count == 0)
            return false;

        bool data = m_queueDoubleAtkValue.Dequeue();
        ++nDoubleAttakCnt;
        return data;
    }
    public void CriticalEnqueue(bool bValue)
    {
        m_queueCriticalValue.Enqueue(bValue);
    }
    public bool CriticalDequeue()
    {
        if (m_queueCriticalValue.Count == 0)
            return false;

        bool data = m_queueCriticalValue.Dequeue();
        ++nCriticalCnt;
        return data;
    }
    public void CounterAttackEnqueue(bool bValue)
    {
        m_queueCounterValue.Enqueue(bValue);
    }
    public bool CounterAttackDequeue()
    {
        if (m_queueCounterValue.Count == 0)
            return false;

        bool data = m_queueCounterValue.Dequeue();
        ++nCounterCnt;
        return data;
    }
}
