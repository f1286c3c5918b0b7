/*
 * Holds achievement records keyed by infoNo and answers lookups over them. Add registers each key
 * once, while the query methods scan every entry and filter by group number, by achievement type,
 * or by group and level together, with GetNextAchieve building on GetGroupNoList. Format discards
 * all records by replacing the dictionary.
 */
using UnityEngine;

using System.Collections.Generic;

public class DataAchieve
{
    public Dictionary<int, DataFormAchieve> list = new Dictionary<int, DataFormAchieve>();

    public DataAchieve()
    {
    }

    public bool Add(DataFormAchieve form)
    {
        // A duplicate infoNo is rejected and the first record stays in place.
        if (list.ContainsKey(form.infoNo))
        {
            return false;
        }
        list.Add(form.infoNo, form);
        return true;
    }

    public DataFormAchieve Get(int infoNo)
    {
        // An unknown number makes the indexer throw KeyNotFoundException, unlike the additive
        // tables' Get, which returns null.
        return list[infoNo];
    }

    public List<DataFormAchieve> GetGroupNoList(int group_no)
    {
        List<DataFormAchieve> ret_list = new List<DataFormAchieve>();
        foreach (KeyValuePair<int, DataFormAchieve> kp in list)
        {
            if (kp.Value.groupNo == group_no)
            {
                ret_list.Add(kp.Value);
            }
        }
        return ret_list;
    }

    public List<DataFormAchieve> ToListByAchieveType(cAchieveItem.EType achieve_type)
    {
        List<DataFormAchieve> ret_list = new List<DataFormAchieve>();
        foreach (KeyValuePair<int, DataFormAchieve> kp in list)
        {
            // Records store type as an int, so the enum is cast before comparing.
            if (kp.Value.type == (int)achieve_type)
            {
                ret_list.Add(kp.Value);
            }
        }
        return ret_list;
    }

    public DataFormAchieve GetNextAchieve(int group_no, int next_level)
    {
        DataFormAchieve ret_ach = null;
        List<DataFormAchieve> group_list = GetGroupNoList(group_no);
        for (int i = 0; i < group_list.Count; i++)
        {
            DataFormAchieve ach = group_list[i];
            // If several records in the group share the level, the last one found in the scan is
            // kept; null means none matched.
            if (ach.achieve_level == next_level)
            {
                ret_ach = ach;
            }
        }
        return ret_ach;
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormAchieve>();
    }
}
