/*
 * Holds the reward limits a server response reports, one tLimitReward per limited target. Build
 * replaces the whole list from the JSON's list array. The two lookups find an entry by its target
 * type and target number pair.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cRaidItemLimit
{
    // 아이템 보상 제한
    public class tLimitReward
    {
        // 제한 번호
        public int reward_limit_info_no;

        // 대상 보상 타입
        public int target_type;

        // 대상 보상 번호
        public int target_info_no;

        // 제한 횟수
        public int limit_cnt;

        // 현재 제한 횟수
        public int current_cnt;

        // 제한 횟수 초기화 타입
        public int reset_type;

        // 제한 횟수 초기화 값
        public int reset_value;

        // 제한 횟수 초기화 시간 유닉스
        public int reset_time_unix;

        /// <summary>
        /// True once the reset time has been reached. Example: reset_time_unix 1000 with
        /// cTime.Now_Unix 1200 gives -200, so true; with Now_Unix 900 it gives 100, so false.
        /// </summary>
        public bool is_reset_time
        {
            get
            {
                return ((reset_time_unix - cTime.Now_Unix) <= 0);
            }
        }

        public void Build(JsonData data)
        {
            // Every key is read without a presence check, so each entry must carry all eight.
            reward_limit_info_no = (int)data["reward_limit_info_no"];
            target_type = (int)data["target_type"];
            target_info_no = (int)data["target_info_no"];
            limit_cnt = (int)data["limit_cnt"];
            current_cnt = (int)data["current_cnt"];
            reset_type = (int)data["reset_type"];
            reset_value = (int)data["reset_value"];
            reset_time_unix = (int)data["reset_time_unix"];
        }

    }

    // 아이템 보상 제한 리스트
    public List<tLimitReward> limit_reward_list = new List<tLimitReward>();

    // 보상 제한 빌드
    public void Build(JsonData data)
    {
        // Clearing first drops any entry that is absent from the new response.
        limit_reward_list.Clear();

        var list_data = data["list"];
        for (var list_idx = 0; list_idx < list_data.Count; list_idx++)
        {
            var limit_reward = new tLimitReward();
            limit_reward.Build(list_data[list_idx]);
            limit_reward_list.Add(limit_reward);
        }
    }

    // 제한 보상 조회
    public tLimitReward GetLimitRewardData(int target_type, int target_info_no)
    {
        // Returns the first entry matching both values, or null. If a pair appears twice, the
        // later entries are never returned.
        for (var limit_reward_list_idx = 0; limit_reward_list_idx < limit_reward_list.Count; limit_reward_list_idx++)
        {
            if (limit_reward_list[limit_reward_list_idx].target_type == target_type && limit_reward_list[limit_reward_list_idx].target_info_no == target_info_no)
            {
                return limit_reward_list[limit_reward_list_idx];
            }
        }

        return null;
    }

    // 보상 제한 존재 여부
    public bool IsExistLimitReward(int target_type, int target_info_no)
    {
        // Uses the same match rule as GetLimitRewardData but returns only whether an entry exists.
        for (var limit_reward_list_idx = 0; limit_reward_list_idx < limit_reward_list.Count; limit_reward_list_idx++)
        {
            if (limit_reward_list[limit_reward_list_idx].target_type == target_type && limit_reward_list[limit_reward_list_idx].target_info_no == target_info_no)
            {
                return true;
            }
        }

        return false;
    }
}
