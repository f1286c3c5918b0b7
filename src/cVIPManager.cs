// The player's VIP state (level, paid stars) from the server, the VIP bonuses of the vip_bonus_info table, and the event reward info query.
using System.Collections.Generic;
using LitJson;

public class cVIPManager
{
	/// <summary>
	/// vip_type of vip_bonus_info.
	/// </summary>
	public enum EType
	{
		APMax = 1,
		FriendHelperTimeReduce = 2,
		ExplorerCompleteImmediately = 3,
		HeroUpgradeSuccessLevel1Rate = 4,
		EquipUpgradeSuccessRate = 5,
		RaidWeaponCompleteImmediately = 6,
		ColosseumRemainTime = 9,
	}

	public delegate void EventRewardInfoDelegate();

	private static cVIPManager gInstance;

	private int mVipLevel;
	private int mTotalPaidStar;

	private EventRewardInfoDelegate mEventRewardCallback;
	// Detail requests are answered in the order they were sent.
	private Queue<int> mEventRewardDetailTypes = new Queue<int>();

	public static cVIPManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cVIPManager();
			}
			return gInstance;
		}
	}

	public void Init()
	{
		mVipLevel = 0;
		mTotalPaidStar = 0;
	}

	/// <summary>
	/// VIP info, purchase and reward replies all carry the VIP state; keys that are absent keep the
	/// old values.
	/// </summary>
	public void Build(JsonData json_data)
	{
		if (json_data == null)
			return;

		if (json_data.ContainKey("vip_level"))
			mVipLevel = (int)json_data["vip_level"];

		if (json_data.ContainKey("total_paid_star"))
			mTotalPaidStar = (int)json_data["total_paid_star"];
	}

	public int GetMyVipLevel()
	{
		return mVipLevel;
	}

	public void SetMyVipLevel(int vip_level)
	{
		mVipLevel = vip_level;
	}

	public int GetMyTotalPaidStar()
	{
		return mTotalPaidStar;
	}

	#region bonus
	/// <summary>
	/// The bonus row of this type that applies at my VIP level (the highest level not above mine),
	/// or null.
	/// </summary>
	public DataFormVipBonusInfo GetVipType(EType type)
	{
		DataFormVipBonusInfo found = null;
		List<DataFormVipBonusInfo> list = GameData.Instance.mVipBonusInfo.ToList();
		for (int i = 0; i < list.Count; ++i)
		{
			DataFormVipBonusInfo form = list[i];
			if (form.vip_type != (int)type || form.vip_level > mVipLevel)
				continue;

			if (found == null || form.vip_level > found.vip_level)
				found = form;
		}
		return found;
	}

	public int GetVipBonusMaxCount(EType type)
	{
		DataFormVipBonusInfo form = GetVipType(type);
		return form == null ? 0 : form.bonus_cnt;
	}

	/// <summary>
	/// The lowest VIP level at which this bonus is given; 0 when no level gives it.
	/// </summary>
	public int GetVipNeedLevel(EType type)
	{
		int need_level = 0;
		List<DataFormVipBonusInfo> list = GameData.Instance.mVipBonusInfo.ToList();
		for (int i = 0; i < list.Count; ++i)
		{
			DataFormVipBonusInfo form = list[i];
			if (form.vip_type != (int)type || form.bonus_cnt <= 0)
				continue;

			if (need_level == 0 || form.vip_level < need_level)
				need_level = form.vip_level;
		}
		return need_level;
	}

	/// <summary>
	/// The menu lock that opens at the VIP level this bonus needs; 0 (no lock) when there is none.
	/// </summary>
	public int GetLockMenuInfoNoWithVipType(EType type)
	{
		int need_level = GetVipNeedLevel(type);
		List<DataFormLockMenu> list = GameData.Instance.mLockMenuInfo.ToList();
		for (int i = 0; i < list.Count; ++i)
		{
			DataFormLockMenu form = list[i];
			for (int j = 0; j < form.condition.Length; ++j)
			{
				if (form.condition[j] == (int)cLockMenuManager.ECondition.VipLevel && form.value[j] == need_level)
					return form.info_no;
			}
		}
		return 0;
	}
	#endregion

	#region event reward
	/// <summary>
	/// Reads which reward events are open, then the rewards of each open one, and calls back when
	/// all have answered, also after a failure.
	/// </summary>
	public void GetEventRewardInfo(EventRewardInfoDelegate callback)
	{
		mEventRewardCallback = callback;
		mEventRewardDetailTypes.Clear();

		Protocol.GetEventRewardInfo(new tNetworkReceiver(this, ResultGetEventRewardInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultGetEventRewardInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (res.Status != 200)
		{
			next_step_callback(0);
			FinishEventRewardInfo();
			return;
		}

		cRewardInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo;
		reward_info.ParseDetailInfo(res.ResultJson);

		JsonData attend_list = res.ResultJson["attendance_event_list"];
		for (int i = 0; i < attend_list.Count; ++i)
		{
			int type = (int)attend_list[i]["attendance_type"];
			if (!reward_info.IsPossible((cRewardInfo.EType)type))
				continue;

			mEventRewardDetailTypes.Enqueue(type);
			Protocol.GetEventRewardDetail(type, new tNetworkReceiver(this, ResultGetEventRewardDetail, cNetworkManager.ERetryType.ForceRetry));
		}

		next_step_callback(1);

		if (mEventRewardDetailTypes.Count == 0)
			FinishEventRewardInfo();
	}

	void ResultGetEventRewardDetail(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int type = mEventRewardDetailTypes.Count > 0 ? mEventRewardDetailTypes.Dequeue() : 0;
		if (res.Status == 200)
		{
			GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo((cRewardInfo.EType)type).Parse(res.ResultJson);
			next_step_callback(1);
		}
		else
		{
			next_step_callback(0);
		}

		if (mEventRewardDetailTypes.Count == 0)
			FinishEventRewardInfo();
	}

	private void FinishEventRewardInfo()
	{
		EventRewardInfoDelegate callback = mEventRewardCallback;
		mEventRewardCallback = null;
		if (callback != null)
			callback();
	}
	#endregion
}
