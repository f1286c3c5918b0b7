/*
 * Tracks the points a player has spent on talents, grouped by group_name and then by
 * talent_info_no, and decides whether a talent can take another point. Points come in through
 * AddTalent, SubTalent and SetReplayTalent, and SetReplayTalent records each talent's earlier
 * points once so SetOrigTalent can restore them. RemainPoint, the group sums and the IsPossible
 * checks all read the same nested dictionaries. Most lookups go through GetTalentGroup, which
 * creates an empty group for any name it has not seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class cTalentManager
{
    /// <summary>
    /// Only SubTalent removes entries, so talents left at 0 by AddTalent, SetReplayTalent or
    /// SetOrigTalent stay listed.
    /// </summary>
    private Dictionary<string, Dictionary<int, cTalent>> mTalentDict = new Dictionary<string, Dictionary<int, cTalent>>();

    /// <summary>
    /// Maps talent_info_no to its points before the first SetReplayTalent call on it, or to 0 for
    /// talents that did not exist then.
    /// </summary>
    Dictionary<int, int> m_dicOrigTalent = new Dictionary<int, int>();

    public int RemainPoint
    {
        get
        {
            // For example, a total of 20 with 7 points spent across groups leaves 13.
            return GlobalData.Instance.UserInfo.TalentSectionManager.TotalPoint - SubmitPoint;
        }
    }

    public int SubmitPoint
    {
        get
        {
            int point = 0;
            foreach (KeyValuePair<string, Dictionary<int, cTalent>> _Key in mTalentDict)
            {
                point += GetGroupPoint(_Key.Key);
            }
            return point;
        }
    }

    public void Init()
    {
        RemoveAll();
    }

    public int GetNeedPoint(int talent_info_no)
    {
        DataFormTalent talent = cDataUtil.GetTalent(talent_info_no);
        return talent.need_point;
    }

    /// <summary>
    /// An unseen group name is created empty and sums to 0.
    /// </summary>
    public int GetGroupPoint(string group_name)
    {
        int point = 0;
        Dictionary<int, cTalent> talents = GetTalentGroup(group_name);
        foreach (KeyValuePair<int, cTalent> _Key in talents)
        {
            point += _Key.Value.CurrentPoint;
        }

        return point;
    }

    /// <summary>
    /// Sums the table's max_point for the group, so talents not yet taken count too.
    /// </summary>
    public int GetGroupMaxPoint(string group_name)
    {
        int max_point = 0;
        List<DataFormTalent> list = GameData.Instance.mTalent.ToList();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].group_name == group_name)
            {
                max_point += list[i].max_point;
            }
        }

        return max_point;
    }



    /// <summary>
    /// New talents start at point and existing ones gain it. Both paths go through the CurrentPoint
    /// setter, so the result stops at max_point. Unknown numbers are ignored.
    /// </summary>
    public void AddTalent(int talent_info_no, int point = 1)
    {
        DataFormTalent form = cDataUtil.GetTalent(talent_info_no);
        if (form == null)
        {
            return;
        }

        Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
        cTalent talent = null;
        if (!group.TryGetValue(talent_info_no, out talent))
        {
            talent = new cTalent(form);
            talent.CurrentPoint = point;
            group.Add(talent_info_no, talent);
        }
        else
        {
            talent.CurrentPoint += point;
        }
    }

    /// <summary>
    /// Overwrites a talent's points but remembers only the first earlier value per talent, so
    /// repeated calls keep the oldest value; a talent created here remembers 0.
    /// </summary>
    public void SetReplayTalent(int talent_info_no, int point)
    {
        DataFormTalent form = cDataUtil.GetTalent(talent_info_no);
        if (form == null)
        {
            return;
        }

        Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
        cTalent talent = null;
        if (!group.TryGetValue(talent_info_no, out talent))
        {
            talent = new cTalent(form);
            talent.CurrentPoint = point;
            group.Add(talent_info_no, talent);

            if( !m_dicOrigTalent.ContainsKey( talent_info_no ) )
            {
                m_dicOrigTalent.Add(talent_info_no, 0);
            }
        }
        else
        {
            if( !m_dicOrigTalent.ContainsKey( talent_info_no ) )
            {
                m_dicOrigTalent.Add( talent_info_no, talent.CurrentPoint );
            }

            talent.CurrentPoint = point;
        }
    }

    /// <summary>
    /// Restores every remembered value and clears the record. Talents created by SetReplayTalent
    /// come back with 0 points and stay in their group.
    /// </summary>
    public void SetOrigTalent()
    {
        Dictionary<int, int>.Enumerator en = m_dicOrigTalent.GetEnumerator();
        cTalent talent = null;
        while ( en.MoveNext() )
        {
            DataFormTalent form = cDataUtil.GetTalent( en.Current.Key );
            if( form != null )
            {
                Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
                if (!group.TryGetValue(en.Current.Key, out talent))
                {
                    talent = new cTalent(form);
                    talent.CurrentPoint = en.Current.Value;
                    group.Add(en.Current.Key, talent);
                }
                else
                {
                    talent.CurrentPoint = en.Current.Value;
                }
            }
        }

        m_dicOrigTalent.Clear();
    }

    /// <summary>
    /// An entry at or below 0 after subtracting is removed, and GetTalent then reports a fresh
    /// 0-point talent.
    /// </summary>
    public void SubTalent(int talent_info_no, int point)
    {
        DataFormTalent form = cDataUtil.GetTalent(talent_info_no);

        Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
        cTalent talent = null;
        if (group.TryGetValue(talent_info_no, out talent))
        {
            talent.CurrentPoint -= point;
            if (talent.CurrentPoint <= 0)
            {
                group.Remove(talent_info_no);
            }
        }
    }

    public int GetTalentCurrentPoint(int talent_info_no)
    {
        DataFormTalent form = cDataUtil.GetTalent(talent_info_no);
        Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
        cTalent talent = null;
        if (group.TryGetValue(talent_info_no, out talent))
        {
            return talent.CurrentPoint;
        }

        return 0;
    }

    /// <summary>
    /// Drops all points spent in the group; missing names are ignored.
    /// </summary>
    public void RemoveGroup(string group_name)
    {
        if (mTalentDict.ContainsKey(group_name))
        {
            mTalentDict.Remove(group_name);
        }
    }

    /// <summary>
    /// Stores a new empty group for an unseen name, so read-only callers such as GetGroupPoint also
    /// add groups.
    /// </summary>
    private Dictionary<int, cTalent> GetTalentGroup(string group_name)
    {
        Dictionary<int, cTalent> talents = null;

        if (!mTalentDict.TryGetValue(group_name, out talents))
        {
            talents = new Dictionary<int, cTalent>();
            mTalentDict.Add(group_name, talents);
        }

        return talents;
    }

    public void RemoveAll()
    {
        m_dicOrigTalent.Clear();
        mTalentDict.Clear();
    }

    /// <summary>
    /// Creates the group if it is missing.
    /// </summary>
    public List<cTalent> GetTalentList(string group_name)
    {
        List<cTalent> result = new List<cTalent>();
        Dictionary<int, cTalent> group = GetTalentGroup(group_name);
        result = LocalDefine.ToList(group);

        return result;
    }

    public List<cTalent> GetAllTalentList()
    {
        List<cTalent> result = new List<cTalent>();
        foreach (KeyValuePair<string, Dictionary<int, cTalent>> row in mTalentDict)
        {
            List<cTalent> arr = GetTalentList(row.Key);

            result.AddRange(arr);
        }
        return result;
    }

    /// <summary>
    /// Returns the stored talent, or else a new 0-point cTalent that is not added to any group, so
    /// changing its points has no lasting effect. Returns null only for unknown numbers.
    /// </summary>
    public cTalent GetTalent(int talent_info_no)
    {
        DataFormTalent form = cDataUtil.GetTalent(talent_info_no);
        if (form == null)
        {
            return null;
        }

        Dictionary<int, cTalent> group = GetTalentGroup(form.group_name);
        cTalent talent = null;
        if (group.ContainsKey(talent_info_no))
        {
            talent = group[talent_info_no];
        }
        else
        {
            talent = new cTalent(form);
            talent.CurrentPoint = 0;
        }
        return talent;
    }

    /// <summary>
    /// The level must be reached, the talent must be below max, parent requirements must be met and
    /// enough points must already be spent in its group; evaluation stops at the first failed
    /// check.
    /// </summary>
    public bool IsPossible(int talentInfoNo)
    {
        return IsLevel(talentInfoNo) && !IsMaxLevel(talentInfoNo) && IsPrevTalent(talentInfoNo) && IsNeedPoint(talentInfoNo);
    }

    /**
     * 레벨제한 체크
     */
    private bool IsLevel(int talentInfoNo)
    {
        // Without lord info or a talent row, the level check passes.
        if (GlobalData.Instance.LordInfo == null)
        {
            return true;
        }

        DataFormTalent form = cDataUtil.GetTalent(talentInfoNo);
        if (form == null)
        {
            return true;
        }

        return GlobalData.Instance.LordInfo.Level >= form.open_level;
    }

    // 지금 선택되어있는 기술이 최고사용횟수인지 체크
    public bool IsMaxLevel(int talentInfoNo)
    {
        // Returns true, which blocks IsPossible, when lord info or the talent row is missing.
        if (GlobalData.Instance.LordInfo == null)
        {
            return true;
        }

        cTalent talent = this.GetTalent(talentInfoNo);
        if (talent == null)
        {
            return true;
        }

        DataFormTalent form = cDataUtil.GetTalent(talentInfoNo);
        if (form == null)
        {
            return true;
        }

        return talent.CurrentPoint >= form.max_point;
    }

    /**
     * 부모기술 최소사용횟수 체크
     */
    private bool IsPrevTalent(int talentInfoNo)
    {
        DataFormTalent form = cDataUtil.GetTalent(talentInfoNo);
        if (form == null)
        {
            return false;
        }

        // A talent has up to three parents, and a parent number of 0 means none. For example,
        // parent1_no 101 with a need count of 3 passes only when talent 101 holds 3 or more
        // points.
        int[] parent_no = { form.parent1_no, form.parent2_no, form.parent3_no };
        int[] parent_need_count = { form.parent1_need_count, form.parent2_need_count, form.parent3_need_count };

        for (int i = 0; i < parent_no.Length; ++i)
        {
            if (parent_no[i] == 0)
            {
                continue;
            }

            cTalent talent = GetTalent(parent_no[i]);
            if (talent.CurrentPoint < parent_need_count[i])
            {
                return false;
            }
        }

        return true;
    }
    
    /**
     * 그룹 필요 포인트 체크
     */
    private bool IsNeedPoint(int talentInfoNo)
    {
        DataFormTalent form = cDataUtil.GetTalent(talentInfoNo);
        int groupPoint = GetGroupPoint( form.group_name );

        // For example, need_point 5 with 3 points spent in the group fails.
        return groupPoint >= form.need_point;
    }
}
