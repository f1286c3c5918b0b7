/*
 * Stores per-field clear-count reward state parsed from JSON, keyed by field_info_no. Add creates
 * an entry or rebuilds the existing one in place. The two Update methods overwrite either the
 * clear counters or the reward target of an entry already present, and return false when the field
 * is unknown. Each entry's nested FieldClearReward holds the reward target and is zeroed when its
 * JSON carries no target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class DataFieldClearCountReward
{
    public Dictionary<int, cFieldClearCountRewardInfo> list = new Dictionary<int, cFieldClearCountRewardInfo>();

    public DataFieldClearCountReward()
    {

    }

    public void Add(LitJson.JsonData data)
    {
        int key = Util.ParseInt(data["field_info_no"]);

        // A repeated field_info_no rebuilds the existing object instead of adding, so the
        // dictionary never receives a duplicate key and references held elsewhere see the new
        // values.
        if (list.ContainsKey(key))
        {
            list[key].Build(data);
            return;
        }

        cFieldClearCountRewardInfo Info = new cFieldClearCountRewardInfo();
        Info.Build(data);

        list.Add(key, Info);
    }

    public cFieldClearCountRewardInfo GetFieldClearCountRewardInfo(int field_info_no)
    {
        // Linear scan over the dictionary, returning null when the field is absent.
        foreach (var pair in list)
        {
            if (pair.Key == field_info_no)
            {
                return pair.Value;
            }
        }
        return null;
    }

    public bool UpdateFieldClearCountRewardInfoByCount(int field_info_no, LitJson.JsonData data)
    {
        if (list.ContainsKey(field_info_no))
        {
            list[field_info_no].field_clear_cnt = Util.ParseInt(data["field_clear_cnt"]);
            list[field_info_no].field_clear_reward_cnt = Util.ParseInt(data["field_clear_reward_cnt"]);
            return true;
        }
        return false;
    }

    public bool UpdateFieldClearCountRewardInfoByTarget(int field_info_no, LitJson.JsonData data)
    {
        if (list.ContainsKey(field_info_no))
        {
            // Writes into the existing reward object rather than replacing it.
            list[field_info_no].field_clear_reward.target_type = Util.ParseInt(data["target_type"]);
            list[field_info_no].field_clear_reward.target_info_no = Util.ParseInt(data["target_info_no"]);
            list[field_info_no].field_clear_reward.target_cnt = Util.ParseInt(data["target_cnt"]);
            return true;
        }
        return false;
    }

}


public class cFieldClearCountRewardInfo
{
    public class FieldClearReward
    {
        public int target_type;
        public int target_info_no;
        public int target_cnt;

        public FieldClearReward()
        {

        }

        public void Build(LitJson.JsonData j_data)
        {
            // The LitJson data is checked as an IDictionary for the key. With no target_type, all
            // three fields become 0.
            if (((IDictionary)j_data).Contains("target_type"))
            {
                target_type = Util.ParseInt(j_data["target_type"]);
                target_info_no = Util.ParseInt(j_data["target_info_no"]);
                target_cnt = Util.ParseInt(j_data["target_cnt"]);
            }
            else
            {
                target_cnt = target_info_no = target_type = 0;                                
            }
        }
    }


    public int field_info_no;
    public int field_clear_cnt;
    public int field_clear_reward_cnt;
    public FieldClearReward field_clear_reward;

    public cFieldClearCountRewardInfo()
    {

    }

    public void Build(LitJson.JsonData json_data)
    {
        field_info_no = Util.ParseInt(json_data["field_info_no"]);
        field_clear_cnt = Util.ParseInt(json_data["field_clear_cnt"]);
        field_clear_reward_cnt = Util.ParseInt(json_data["field_clear_reward_cnt"]);

        LitJson.JsonData j_data = json_data["field_clear_reward"];
        // With no field_clear_reward in the reply, the previous reward object is kept, or null
        // stays for a new entry.
        if (j_data != null)
        {
            field_clear_reward = new FieldClearReward();
            field_clear_reward.Build(j_data);
        }
    }
}
