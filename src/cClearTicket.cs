/*
 * Tracks a daily clear ticket: how many free uses remain and how many extra tickets may still be
 * bought. It also applies the rewards returned after a ticket is used. SetData fills the four
 * counters from a server reply, and ResultClearTicketInfo calls it when the ticket-info request
 * sent by NextDayCheck succeeds. SetRewardData parses the reward reply into a
 * cClearTicketRewardPackage, counts the use, then writes gold, experience, level and each reward
 * item into GlobalData. The package must be built before GlobalData's lord experience is
 * overwritten, because its exp gain is measured against that stored value.
 */
using System;
using System.Collections.Generic;

public class cClearTicket {
    /// <summary>
    /// Parsed reward reply. totalRewardItems holds every wave reward followed by the first-clear
    /// reward, so after construction it has at least one entry.
    /// </summary>
    public class cClearTicketRewardPackage {
        public int currentGold { get; set; }
        public int currentExp { get; set; }
        public int level { get; set; }

        public int exp { get; set; }
        public int gold { get; set; }

        public List<cClearTicketRewardItem> rewardItems = new List<cClearTicketRewardItem>();
        public List<cClearTicketRewardItemBase> totalRewardItems = new List<cClearTicketRewardItemBase>();

        public cClearTicketRewardItemBase firstClearRewardItem { get; set; }

        /// <summary>
        /// Experience before the reward, floored at 0: with currentExp 650 and exp 150 it gives
        /// 500.
        /// </summary>
        public int PrevExp {
            get {
                int expValue = currentExp - exp;
                if (expValue < 0) {
                    return 0;
                } else {
                    return expValue;
                }
            }
        }

        public cClearTicketRewardPackage(LitJson.JsonData data) {
            currentGold = Util.ParseInt(data["current_gold"]);
            currentExp = Util.ParseInt(data["hero_exp"]);
            level = Util.ParseInt(data["hero_level"]);
            gold = Util.ParseInt(data["hunt_gold"]);
            // Gain is the new total minus the lord experience still held in GlobalData, e.g. 650 -
            // 500 = 150. A lower new total, such as hero_exp 100 against 500, clamps the gain to
            // 0.
            exp = currentExp - GlobalData.Instance.LordInfo.Exp;
            if (exp < 0) {
                exp = 0;
            }


            // Each reward_info entry goes into both lists, while the first-clear reward is
            // appended to totalRewardItems only.
            for (int ii = 0; ii < data["reward_info"].Count; ++ii) {
                cClearTicketRewardItem item = new cClearTicketRewardItem(data["reward_info"][ii]);
                rewardItems.Add(item);
                totalRewardItems.Add(item);
            }

            firstClearRewardItem = new cClearTicketRewardItemBase(data["first_clear_reward_info"]);
            totalRewardItems.Add(firstClearRewardItem);
        }
    }

    /// <summary>
    /// Reward read from target_* keys. Build is virtual so a subclass can read other key names
    /// through this same constructor.
    /// </summary>
    public class cClearTicketRewardItemBase {
        public int targetType { get; set; }
        public int targetNo { get; set; }
        public int targetInfoNo { get; set; }
        public int targetCount { get; set; }

        public int[] extraAdditiveInfoNo { get; set; }

        public cClearTicketRewardItemBase(LitJson.JsonData data) {
            Build(data);
        }

        public virtual void Build(LitJson.JsonData data) {
            targetType = Util.ParseInt(data["target_type"]);
            targetNo = Util.ParseInt(data["target_no"]);
            targetInfoNo = Util.ParseInt(data["target_info_no"]);
            targetCount = Util.ParseInt(data["target_cnt"]);
            // Works on a copy of the default extras so writes to slots 0 and 1 leave the shared
            // cEquipInfo array untouched; a slot with no matching key keeps its default value.
            extraAdditiveInfoNo = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();

            if (data.ContainKey("extra_additive_info_no1"))
                extraAdditiveInfoNo[0] = Util.ParseInt(data["extra_additive_info_no1"]);
            if (data.ContainKey("extra_additive_info_no2"))
                extraAdditiveInfoNo[1] = Util.ParseInt(data["extra_additive_info_no2"]);
        }
    }

    /// <summary>
    /// Wave reward read from the type, info_no and cnt keys. The base constructor calls this Build
    /// override, so it runs before this class's constructor body.
    /// </summary>
    public class cClearTicketRewardItem : cClearTicketRewardItemBase {
        public int waveNo { get; set; }

        public cClearTicketRewardItem(LitJson.JsonData data) :
            base(data) {
        }

        public override void Build(LitJson.JsonData data) {
            // Not read from the data, so it stays 0.
            waveNo = 0;
            targetType = Util.ParseInt(data["type"]);
            targetNo = Util.ParseInt(data["target_no"]);
            targetInfoNo = Util.ParseInt(data["info_no"]);
            targetCount = Util.ParseInt(data["cnt"]);
            extraAdditiveInfoNo = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();

            if (data.ContainKey("extra_additive_info_no1"))
                extraAdditiveInfoNo[0] = Util.ParseInt(data["extra_additive_info_no1"]);
            if (data.ContainKey("extra_additive_info_no2"))
                extraAdditiveInfoNo[1] = Util.ParseInt(data["extra_additive_info_no2"]);
        }
    }

    int _mUseCount, _mAddCount, _mMaxFreeUseCount, _mMaxAddCount;

    public int mUseCount {
        get { return _mUseCount; }
        set { _mUseCount = value; }
    }

    public int mAddCount {
        get { return _mAddCount; }
        set { _mAddCount = value; }
    }

    public int mMaxFreeUseCount {
        get { return _mMaxFreeUseCount; }
        set { _mMaxFreeUseCount = value; }
    }

    public int mMaxAddCount {
        get { return _mMaxAddCount; }
        set { _mMaxAddCount = value; }
    }

    /// <summary>
    /// Free uses left, floored at 0: a max of 5 with 2 used gives 3, and 7 used gives 0. Bought
    /// tickets in mAddCount are not counted here.
    /// </summary>
    public int mRemainCount {
        get {
            int remainCount = mMaxFreeUseCount - mUseCount;
            if (remainCount < 0)
                return 0;
            else
                return remainCount;
        }
    }

    //추가 이용권을 구매할 수 있느냐?
    public bool IsPossibleBuyTicket {
        get {
            // Buying stops once the bought count reaches the cap, e.g. 3 of 3.
            if (mAddCount >= mMaxAddCount)
                return false;//No more Buy
            return true;
        }
    }

    public cClearTicketRewardPackage RewardPack { get; set; }

    public void SetData(LitJson.JsonData data) {
        // A null reply leaves all counters unchanged.
        if (data == null) return;

        mUseCount = Util.ParseInt(data["today_use_cnt"]);
        mAddCount = Util.ParseInt(data["add_cnt"]);
        mMaxFreeUseCount = Util.ParseInt(data["max_free_use_cnt"]);
        mMaxAddCount = Util.ParseInt(data["max_add_cnt"]);
    }

    public void SetRewardData(LitJson.JsonData data) {
        // Built before the lord experience below is overwritten, since the package measures its
        // exp gain against the old value.
        RewardPack = new cClearTicketRewardPackage(data);
        // Counts the used ticket locally, and a negative result is floored at 0.
        mUseCount++;
        if (mUseCount < 0) {
            mUseCount = 0;
        }

        GlobalData.Instance.UserInfo.mGold = RewardPack.currentGold;
        GlobalData.Instance.LordInfo.Exp = RewardPack.currentExp;
        GlobalData.Instance.LordInfo.Level = RewardPack.level;

        // Type 1 adds item count, 2 adds equipment with default sockets and the reward's extras,
        // and 3 adds a hero; any other type is not applied here. Gold and experience come from the
        // totals set above, not from this loop.
        foreach (var reward in RewardPack.totalRewardItems) {
            switch (reward.targetType) {
                case 1:

                    GlobalData.Instance.UserInfo.AddItemAddCount(reward.targetNo, reward.targetInfoNo, reward.targetCount);
                    break;

                case 2:

                    GlobalData.Instance.UserInfo.AddEquip(reward.targetNo, reward.targetInfoNo, 0, 0, 0, reward.targetCount, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, reward.extraAdditiveInfoNo, true);
                    break;

                case 3:

                    GlobalData.Instance.UserInfo.AddNewHero(reward.targetNo, reward.targetInfoNo);
                    break;

            }
        }
    }

    private void NextDayCheck() {
        // Requests ticket info without retry, and the reply is handled by ResultClearTicketInfo.
        Protocol.ClearTicketInfo(new tNetworkReceiver(this, ResultClearTicketInfo, cNetworkManager.ERetryType.NoRetry));
    }

    //통신해서 가져온 갯수 적용
    public void ResultClearTicketInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int status = res.Status;

        // Status 200 stores the counters and reports 1 to the next queue step. A global error
        // reports 0 at once. Any other error shows an OK popup and reports 0 only when the popup
        // is dismissed.
        switch (status) {
            case 200:

                SetData(res.ResultJson);
                next_step_callback(1);
                break;

            default:
                if (res.is_global_error == true) {
                    next_step_callback(0);
                    return;
                }

                //Popup
                var p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                p.clickOk = delegate () {
                    next_step_callback(0);
                };
                break;
        }
    }
}
