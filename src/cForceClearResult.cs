/*
 * Parses a forced-clear response into totals and one cStageRewardInfo per cleared stage. Each
 * stage holds a list of reward rows, one first card and one reward mercenary. GetRewardList turns
 * the card and the mercenary into cRewardInfo entries with wave_no -1, so a stage's rewards can be
 * read as one flat list. GetAllReward joins those lists stage by stage. GetHuntGold and
 * GetTotalGold add up gold across stages. Build also takes a snapshot of the current global lord
 * exp for later level-up checks.
 */
using System.Collections.Generic;
using LitJson;

public class cForceClearResult
{
    public class cStageRewardInfo
    {
        public class cRewardInfo
        {
            public int wave_no;
            public int target_type;
            public int target_info_no;
            public int target_no;
            public int target_cnt;
            public int[] extra_additive_info_no;
            
            /// <summary>
            /// The extra additive numbers are optional. A two-slot array is created when the first
            /// of the two keys is seen. If only the second key is present, slot 0 stays 0. If
            /// neither key is present, the array stays null.
            /// </summary>
            public void Build(JsonData json_data)
            {
                wave_no = (int) json_data["wave_no"];
                target_type = (int) json_data["target_type"];
                target_info_no = (int) json_data["target_info_no"];
                target_no = (int) json_data["target_no"];
                target_cnt = (int) json_data["target_cnt"];

                if (json_data.ContainKey("extra_additive_info_no1"))
                {
                    if (extra_additive_info_no == null)
                        extra_additive_info_no = new int[2];
                    extra_additive_info_no[0] = (int)json_data["extra_additive_info_no1"];
                }
                if (json_data.ContainKey("extra_additive_info_no2"))
                {
                    if (extra_additive_info_no == null)
                        extra_additive_info_no = new int[2];
                    extra_additive_info_no[1] = (int)json_data["extra_additive_info_no2"];
                }
            }
        }
        
        public class cCardInfo
        {
            public int mercenary_info_no;
            public int mercenary_no;
            public int gold;

            /// <summary>
            /// mercenary_no is read only when mercenary_info_no is positive; otherwise it keeps its
            /// default of 0.
            /// </summary>
            public void Build(JsonData json_data)
            {
                mercenary_info_no = (int)json_data["mercenary_info_no"];
                if (mercenary_info_no > 0)
                {
                    mercenary_no = (int)json_data["mercenary_no"];
                }

                gold = (int)json_data["gold"];
            }

            /// <summary>
            /// A card with a mercenary becomes a type 40 reward with count 1. Otherwise it becomes
            /// a type 30 reward with the gold as its count. For example, mercenary_info_no 0 and
            /// gold 500 give type 30 with target_cnt 500.
            /// </summary>
            public cRewardInfo ParseRewardInfo()
            {
                bool is_mark_card = mercenary_info_no > 0;

                cRewardInfo reward_info = new cRewardInfo();
                reward_info.wave_no = -1;
                if (is_mark_card)
                {
                    reward_info.target_type = 40;
                    reward_info.target_info_no = mercenary_info_no;
                    reward_info.target_no = mercenary_no;
                    reward_info.target_cnt = 1;
                }
                else
                {
                    reward_info.target_type = 30;
                    reward_info.target_info_no = 0;
                    reward_info.target_no = 0;
                    reward_info.target_cnt = gold;
                }

                return reward_info;
            }
        }
        
        public class cRewardMercenaryInfo
        {
            public int mercenary_info_no;
            public int mercenary_no;

            public void Build(JsonData json_data)
            {
                mercenary_info_no = (int)json_data["mercenary_info_no"];
                if (mercenary_info_no > 0)
                {
                    mercenary_no = (int)json_data["mercenary_no"];
                }
            }

            /// <summary>
            /// Always yields a type 40 reward with count 1, using whatever mercenary numbers Build
            /// read.
            /// </summary>
            public cRewardInfo ParseRewardInfo()
            {
                cRewardInfo reward_info = new cRewardInfo();
                reward_info.wave_no = -1;
                reward_info.target_type = 40;
                reward_info.target_info_no = mercenary_info_no;
                reward_info.target_no = mercenary_no;
                reward_info.target_cnt = 1;

                return reward_info;
            }
        }

        public cRewardInfo[] reward_info;
        public cCardInfo card_info;
        public cRewardMercenaryInfo reward_mercenary_info;
        public int lord_level;
        public int lord_exp;
        public int hunt_gold;
        public int hunt_exp;
        public int add_red_ball;
        
        /// <summary>
        /// The JSON keys hero_level and hero_exp fill lord_level and lord_exp. The card and
        /// mercenary objects are always created here, so GetRewardList adds two entries after the
        /// reward rows. For example, 3 reward_info rows give a list of 5.
        /// </summary>
        public void Build(JsonData json_data)
        {
            lord_level = (int) json_data["hero_level"];
            lord_exp = (int) json_data["hero_exp"];
            hunt_gold = (int) json_data["hunt_gold"];
            hunt_exp = (int) json_data["hunt_exp"];
            add_red_ball = (int) json_data["add_red_ball"];

            card_info = new cCardInfo();
            card_info.Build(json_data["first_card_info"]);

            reward_mercenary_info = new cRewardMercenaryInfo();
            reward_mercenary_info.Build(json_data["reward_mercenary_info"]);

            JsonData reward_info_list = json_data["reward_info"];
            reward_info = new cRewardInfo[reward_info_list.Count];

            for (int i = 0; i < reward_info_list.Count; ++i)
            {
                reward_info[i] = new cRewardInfo();
                reward_info[i].Build(reward_info_list[i]);
            }
        }

        public List<cRewardInfo> GetRewardList()
        {
            List<cRewardInfo> list = new List<cRewardInfo>();

            if (reward_info != null)
            {
                for (int i = 0; i < reward_info.Length; ++i)
                {
                    list.Add(reward_info[i]);
                }
            }
            
            if (card_info != null)
            {
                list.Add(card_info.ParseRewardInfo());
            }
            
            if (reward_mercenary_info != null)
            {
                list.Add(reward_mercenary_info.ParseRewardInfo());
            }

            return list;
        }
    }
    
    public cStageRewardInfo[] reward_list;
    public int current_gold;	
    public int current_ap;			
    public int ap_charge_dt;		
    public int max_ap;
    public int current_honor;	
    public int honor_item_no;
    public int current_red_ball_no;
    public int current_red_ball;

    public int lord_level;
    public int lord_exp;
    public int prev_lord_exp;
    
    /// <summary>
    /// prev_lord_exp is read from the global LordInfo at parse time. This must happen before
    /// UpdateData writes the new exp, or the level-up check there would compare against the new
    /// value.
    /// </summary>
    public void Build(JsonData json_data)
    {
        current_gold = (int) json_data["current_gold"];	
        current_ap = (int) json_data["current_ap"];			
        ap_charge_dt = (int) json_data["ap_charge_dt"];		
        max_ap = (int) json_data["max_ap"];
        current_honor = (int)json_data["current_honor"];	
        honor_item_no = (int)json_data["honor_item_no"];
        
        current_red_ball_no = (int)json_data["current_red_ball_no"];
        current_red_ball = (int)json_data["current_red_ball"];

        lord_level = (int) json_data["hero_level"];
        lord_exp = (int) json_data["hero_exp"];
        prev_lord_exp = GlobalData.Instance.UserInfo.LordInfo.Exp;
        
        // One cStageRewardInfo is built per element of stage_reward_list, in server order.
        JsonData res_list = json_data["stage_reward_list"];
        reward_list = new cStageRewardInfo[res_list.Count];

        for (int i = 0; i < res_list.Count; ++i)
        {
            reward_list[i] = new cStageRewardInfo();
            reward_list[i].Build(res_list[i]);
        }
    }

    public int RewardListCount 
    { 
        get
        {
            return null == reward_list ? 0 : reward_list.Length;
        }
    }
    
    /// <summary>
    /// Returns null both when there is no list and when number is outside 0 to Length-1.
    /// GetAllReward instead returns an empty list when there is no list.
    /// </summary>
    public List<cStageRewardInfo.cRewardInfo> GetReward(int number)
    {
        if (null == reward_list)
        {
            return null;
        }

        if (number < 0 || number >= reward_list.Length)
        {
            return null;
        }

        return reward_list[number].GetRewardList();
    }

    /// <summary>
    /// Rewards keep stage order. Within each stage, the reward rows come first, then the card
    /// entry, then the mercenary entry.
    /// </summary>
    public List<cStageRewardInfo.cRewardInfo> GetAllReward()
    {
        List<cStageRewardInfo.cRewardInfo> list = new List<cStageRewardInfo.cRewardInfo>();
        if (null == reward_list)
        {
            return list;
        }

        for (int i = 0; i < reward_list.Length; ++i)
        {
            List<cStageRewardInfo.cRewardInfo> it_list = reward_list[i].GetRewardList();
            list.AddRange(it_list);
        }

        return list;
    }

    public int GetHuntGold()
    {
        int sum = 0;
        for(int i = 0; i < RewardListCount; ++i)
        {
            sum += reward_list[i].hunt_gold;
        }

        return sum;
    }

    /// <summary>
    /// Adds each stage's card gold on top of the hunt gold. Card gold is counted even for a
    /// mercenary card, because Build always reads it. For example, hunt 100 and 200 with card gold
    /// 50 and 0 give 350.
    /// </summary>
    public int GetTotalGold()
    {
        int sum = GetHuntGold();
        for (int i = 0; i < RewardListCount; ++i)
        {
            sum += reward_list[i].card_info.gold;
        }

        return sum;
    }

}
