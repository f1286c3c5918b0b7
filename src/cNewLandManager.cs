// New land (GPS territory): keeps the player's lands, home land, searches, targets, history and hired soldiers from the NEWLAND_* replies, and sends those requests.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the client-side state of the new-land feature in one instance created on first access, and
/// wraps each NEWLAND request. Each public Query method follows the same path: BeginQuery locks the
/// screen and installs the shared Protocol.OnFinish callback, a Protocol call queues the request
/// with a force-retry receiver, and the handler checks the status with CheckResult, folds the reply
/// into the cached info objects and advances the queue with next(1) or fails it with next(0).
/// Battle starts read the local battle simulation and the target cached by an earlier search or
/// detail query, so that query must run first.
/// </summary>
public class cNewLandManager
{
	/// <summary>
	/// Outcome passed to every EResultDelegate. NetworkFailed covers any failed request and is also
	/// reported by QueryRegisterLand when no temporary land exists. The two GPS values come only
	/// from LocateGPS, before any request is sent.
	/// </summary>
	public enum EResult
	{
		Success = 0,
		NetworkFailed,
		LocationFoundFailed,
		DisabledGPS,
	}

	/// <summary>
	/// Kind of battle the player is in. It is only stored here through SetBattleType and exposed by
	/// BattleType; callers choose it.
	/// </summary>
	public enum EBattleType
	{
		Plunder,
		Occupy,
		Reclaim,
		HotLand,
	}

	/// <summary>
	/// Resource searched for in the all-area search; values follow the land types (1 water .. 4 dark).
	/// </summary>
	public enum SearchType
	{
		WATER_STONE = 1,
		FIRE_STONE,
		WOOD_STONE,
		DARK_STONE,
	}

	/// <summary>
	/// Called once per query with its outcome. Every query checks it for null before calling it.
	/// </summary>
	public delegate void EResultDelegate(EResult result);

	/// <summary>
	/// Created by the Instance getter on first access and never replaced in this class, so all
	/// callers share one cache.
	/// </summary>
	private static cNewLandManager gInstance;

	/// <summary>
	/// Starts as an empty object rather than null, so the MyInfo, DataInfo and MyHomeLandInfo
	/// getters can be read before the first NEWLAND_MY_INFO reply. BuildMyInfo swaps in a fresh
	/// object on every reply.
	/// </summary>
	private cNewLandMyInfo mNewLandMyInfo = new cNewLandMyInfo();
	/// <summary>
	/// Null until a near, all-area or hot-land search succeeds. The reserve and occupy queries read
	/// it without a null check, so a search must come first.
	/// </summary>
	private cNewLandSearchInfo mSearchInfo;
	/// <summary>
	/// Null until QuerySearchForPlunder succeeds. QueryPlunderBattleStart reads its target level.
	/// </summary>
	private cNewLandPlunderInfo mPlunderTargetInfo;
	/// <summary>
	/// Null until QueryReclaimEnemyInfo succeeds. QueryReclaimStart reads attacker_level from it as
	/// the defender's level.
	/// </summary>
	private tNewLandReClaimDetailInfo mReClaimDetailInfo;
	private tNewLandReclaimLandInfo mReclaimLandInfo;
	private cEventPlunderInfo mEventPlunderInfo = new cEventPlunderInfo();
	private cHotLandListInfo mHotLandListInfo = new cHotLandListInfo();
	private cNewLandHistoryInfo mNewLandHistory = new cNewLandHistoryInfo();

	private List<tNewLandRegisteredHireSoldierInfo> mRegisteredHireSoldierList = new List<tNewLandRegisteredHireSoldierInfo>();
	private List<tNewLandMyHireSoldierInfo> mMyHireSoldierList = new List<tNewLandMyHireSoldierInfo>();

	private EBattleType mBattleType = EBattleType.Plunder;
	/// <summary>
	/// Slot chosen for occupying or registering. -1 means no slot is chosen.
	/// </summary>
	private int mCurrLandPosition = -1;
	private int mCurrRegistLandSeq = -1;
	/// <summary>
	/// Seq of the temporary land the player is acting on. -1, or a seq that no longer matches any
	/// land, makes GetCurrentTemporaryLand fall back to MyInfo.GetTemporaryLand().
	/// </summary>
	private int mCurrTemporaryLandSeq = -1;
	private int mPrevResultLevelUpPoint;
	private SearchType mSearchItemType = SearchType.WATER_STONE;

	/// <summary>
	/// The only notification sent in this class is the land-position change in
	/// SetCurrentLandPostion.
	/// </summary>
	private cSubject mSubject = new cSubject();

	/// <summary>
	/// Replaced by a freshly built object on every successful battle start in ResultBattleStart, so
	/// it always holds the latest battle's outcome.
	/// </summary>
	public cNewLandResultInfo mResultInfo = new cNewLandResultInfo();
	public cUIPlunderLobby m_uiPlunderLobby;
	public bool mIsShowDetailMenu;
	public bool m_bEventPlunder;
	// -1 / 0: not seen yet; the lobby compares them with the new values to play its effects.
	public int m_oldAxCount = -1;
	public int m_oldHomeLandLevel;
	public int AttackLandType;

	public static cNewLandManager Instance
	{
		get
		{
			// Lazy creation on first read; there is no locking around it.
			if (gInstance == null)
			{
				gInstance = new cNewLandManager();
			}
			return gInstance;
		}
	}

	#region state
	public cNewLandMyInfo NewLandMyInfo { get { return mNewLandMyInfo; } }
	/// <summary>
	/// Can be null if a reply lacked the land data, which is why the land helpers test MyInfo
	/// before use.
	/// </summary>
	public cNewLandInfo MyInfo { get { return mNewLandMyInfo.m_landInfo; } }
	public cHomeLandBaseInfo MyHomeLandInfo { get { return mNewLandMyInfo.m_baseInfo; } }
	public tNewLandDataInfo DataInfo { get { return mNewLandMyInfo.m_landData; } }
	public cNewLandSearchInfo SearchInfo { get { return mSearchInfo; } }
	public cNewLandPlunderInfo PlunderTargetInfo { get { return mPlunderTargetInfo; } }
	public tNewLandReClaimDetailInfo ReClaimDetailInfo { get { return mReClaimDetailInfo; } }
	public tNewLandReclaimLandInfo ReclaimLandInfo { get { return mReclaimLandInfo; } }
	public cEventPlunderInfo EventPlunderInfo { get { return mEventPlunderInfo; } }
	public cHotLandListInfo HotLandListInfo { get { return mHotLandListInfo; } }
	public cNewLandHistoryInfo NewLandHistory { get { return mNewLandHistory; } }

	public EBattleType BattleType { get { return mBattleType; } }
	public int CurrLandPosition { get { return mCurrLandPosition; } }
	public int CurrRegistLandSeq { get { return mCurrRegistLandSeq; } }
	public int PrevResultLevelUpPoint { get { return mPrevResultLevelUpPoint; } }

	public int remain_land_plunder_cnt { get { return mNewLandMyInfo.remain_plunder_cnt; } }
	/// <summary>
	/// Read from DataInfo, so it reflects the data of the last my-info reply.
	/// </summary>
	public int max_plunder_cnt { get { return DataInfo.land_plunder_max_cnt; } }

	public void SetBattleType(EBattleType battle_type)
	{
		mBattleType = battle_type;
	}

	/// <summary>
	/// The chosen slot of my lands (-1: none); the slot views observing the manager follow it.
	/// </summary>
	public void SetCurrentLandPostion(int land_position)
	{
		mCurrLandPosition = land_position;
		mSubject.Notify(new cNewLandLandPositionParam(land_position));
	}

	public void SetCurrentRegistLandSeq(int land_seq)
	{
		mCurrRegistLandSeq = land_seq;
	}

	public void SetCurrentTemporaryLandSeq(int land_seq)
	{
		mCurrTemporaryLandSeq = land_seq;
	}

	public void SetCurrentReclaimLandInfo(tNewLandReclaimLandInfo reclaim_info)
	{
		mReclaimLandInfo = reclaim_info;
	}

	public void SetPrevResultLevelUpPoint(int level_up_point)
	{
		mPrevResultLevelUpPoint = level_up_point;
	}

	public void SetSearchItemType(SearchType search_type)
	{
		mSearchItemType = search_type;
	}

	public void AddObserver(IObserver observer)
	{
		mSubject.Attach(observer);
	}

	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch(observer);
	}
	#endregion

	#region build
	/// <summary>
	/// Builds into a new object and assigns it only after Build returns. If Build throws, the
	/// previous info stays in place, and observers are not notified.
	/// </summary>
	public void BuildMyInfo(JsonData json_data)
	{
		cNewLandMyInfo my_info = new cNewLandMyInfo();
		my_info.Build(json_data);
		mNewLandMyInfo = my_info;
	}

	public void BuildPlunderTargetInfo(JsonData json_data)
	{
		cNewLandPlunderInfo info = new cNewLandPlunderInfo();
		info.Build(json_data);
		mPlunderTargetInfo = info;
		// Called after the target is stored. The hold time goes into DataInfo, the data object of
		// the current my-info.
		SetPriorityLeftSeconds(json_data);
	}

	/// <summary>
	/// A target offered is held for the player priority_left_sec seconds (its popup closes after).
	/// </summary>
	private void SetPriorityLeftSeconds(JsonData json_data)
	{
		// A reply without the key leaves the previous hold time in DataInfo untouched.
		if (json_data.ContainKey("priority_left_sec"))
			DataInfo.SetPriorityLeftSeconds((int)json_data["priority_left_sec"]);
	}

	/// <summary>
	/// Guild members' soldiers that can be hired.
	/// </summary>
	public void BuildHireSoldierList(JsonData json_data)
	{
		// The list is replaced before the key check, so a reply without hire_soldier_list leaves
		// an empty list rather than the old entries.
		mRegisteredHireSoldierList = new List<tNewLandRegisteredHireSoldierInfo>();
		if (!json_data.ContainKey("hire_soldier_list"))
			return;

		JsonData list = json_data["hire_soldier_list"];
		for (int i = 0; i < list.Count; ++i)
		{
			tNewLandRegisteredHireSoldierInfo info = new tNewLandRegisteredHireSoldierInfo();
			info.Build(list[i]);
			mRegisteredHireSoldierList.Add(info);
		}
	}

	/// <summary>
	/// My heroes that I registered for the guild to hire.
	/// </summary>
	public void BuildMyHireSoldierList(JsonData json_data)
	{
		// As in BuildHireSoldierList, a reply without the key empties the list, so
		// GetMyHireSoldierCount returns 0.
		mMyHireSoldierList = new List<tNewLandMyHireSoldierInfo>();
		if (!json_data.ContainKey("hire_soldier_list"))
			return;

		JsonData list = json_data["hire_soldier_list"];
		for (int i = 0; i < list.Count; ++i)
		{
			tNewLandMyHireSoldierInfo info = new tNewLandMyHireSoldierInfo();
			info.Build(list[i]);
			mMyHireSoldierList.Add(info);
		}
	}

	public void ClearRegisteredHireSoldierList()
	{
		mRegisteredHireSoldierList.Clear();
	}

	public void ResetHistoryData()
	{
		mNewLandHistory.Reset();
	}
	#endregion

	#region my lands
	/// <summary>
	/// My lands without the temporary one still being explored.
	/// </summary>
	public List<tNewLandInfo> GetMyLandList()
	{
		// Always returns a new list, so callers may change it without touching MyInfo.land_list.
		// It is empty when no land info has arrived yet.
		List<tNewLandInfo> list = new List<tNewLandInfo>();
		if (MyInfo == null || MyInfo.land_list == null)
			return list;

		List<tNewLandInfo> temporary = MyInfo.GetTemporaryLandList();
		for (int i = 0; i < MyInfo.land_list.Count; ++i)
		{
			// Compares against the entries that GetTemporaryLandList returns, so an entry is
			// dropped only when that list contains it.
			if (!temporary.Contains(MyInfo.land_list[i]))
				list.Add(MyInfo.land_list[i]);
		}
		return list;
	}

	public tNewLandInfo GetMyLand(int land_seq)
	{
		if (MyInfo == null || MyInfo.land_list == null)
			return null;
		return MyInfo.GetLand(land_seq);
	}

	public tNewLandInfo GetMyLandByLandPosition(int land_position)
	{
		// Searches only the non-temporary lands, so a temporary land never occupies a slot here,
		// and the first land found at the position wins.
		List<tNewLandInfo> list = GetMyLandList();
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].land_position == land_position)
				return list[i];
		}
		return null;
	}

	public bool IsNullLandPosition(int land_position)
	{
		// True when no registered land sits at the slot, including when no land info has arrived
		// yet.
		return GetMyLandByLandPosition(land_position) == null;
	}

	public List<tNewLandInfo> GetTemporaryLandList()
	{
		return MyInfo.GetTemporaryLandList();
	}

	public tNewLandInfo GetCurrentTemporaryLand()
	{
		if (MyInfo == null || MyInfo.land_list == null)
			return null;

		List<tNewLandInfo> list = MyInfo.GetTemporaryLandList();
		for (int i = 0; i < list.Count; ++i)
		{
			// Prefers the land picked by the last explore. When mCurrTemporaryLandSeq is -1 or
			// stale, the loop finds nothing and the MyInfo fallback decides.
			if (list[i].land_seq == mCurrTemporaryLandSeq)
				return list[i];
		}
		return MyInfo.GetTemporaryLand();
	}

	public List<tNewLandPostingHeroInfo> GetMyPostingHeroWithLandSeq(int land_seq)
	{
		return MyInfo.GetPostingHeroList(land_seq);
	}

	public bool IsContainPostingHero(int hero_no)
	{
		if (MyInfo == null || MyInfo.hero_list == null)
			return false;
		return MyInfo.GetPostingHero(hero_no) != null;
	}

	public void SetPostingHero(int land_seq, int[][] party)
	{
		MyInfo.SetPostingHero(land_seq, party);
	}

	public void RemovePosingHero(int land_seq)
	{
		MyInfo.RemovePostingHero(land_seq);
	}

	/// <summary>
	/// The posted defenders of a land; empty slots get the land type's stand-in heroes
	/// (temp_posting_hero), the first one leading when no posted hero leads.
	/// </summary>
	public List<tNewLandPostingHeroInfo> GetLandPostHeroWithTempHero(List<tNewLandPostingHeroInfo> posting_hero_list, int land_type)
	{
		List<tNewLandPostingHeroInfo> list = new List<tNewLandPostingHeroInfo>(posting_hero_list);
		DataFormTempPostingHero posting = GameData.Instance.mTempPostingHero.Get(land_type);
		if (posting == null)
			return list;

		bool has_leader = false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].is_leader == 1)
				has_leader = true;
		}

		for (int slot = 0; slot < posting.heros.Length; ++slot)
		{
			if (list.Exists(obj => obj.slot_no == slot))
				continue;

			DataFormHero hero = cDataUtil.GetDataFormHero(posting.heros[slot]);
			if (hero == null)
				continue;

			tNewLandPostingHeroInfo info = new tNewLandPostingHeroInfo();
			info.slot_no = slot;
			info.hero_info_no = posting.heros[slot];
			info.hero_level = hero.maxLv;
			info.is_leader = (!has_leader && slot == 0) ? 1 : 0;
			list.Add(info);
		}
		return list;
	}

	public List<tNewLandHireSoldierInfo> GetMyHireSoldierWithLandSeq(int land_seq)
	{
		return MyInfo.GetHireSoldierList(land_seq);
	}

	public List<tNewLandRegisteredHireSoldierInfo> GetRegisteredHireSoldierList()
	{
		return mRegisteredHireSoldierList;
	}

	public tNewLandMyHireSoldierInfo[] GetMyHireSoldierList()
	{
		// Returns a copy as an array, so callers cannot change the cached list.
		return mMyHireSoldierList.ToArray();
	}

	public int GetMyHireSoldierCount()
	{
		return mMyHireSoldierList.Count;
	}

	public bool IsMyHireSoldier(int hire_soldier_seq)
	{
		return mMyHireSoldierList.Exists(obj => obj.hire_soldier_seq == hire_soldier_seq);
	}

	/// <summary>
	/// Already hired onto one of my lands or my home land.
	/// </summary>
	public bool IsAlreadyHireSoldier(int hire_soldier_seq)
	{
		if (MyInfo == null || MyInfo.hire_soldier_list == null)
			return false;
		return MyInfo.hire_soldier_list.Exists(obj => obj.hire_soldier_seq == hire_soldier_seq);
	}

	public List<cNewLandHistoryData> GetHistoryData()
	{
		return mNewLandHistory.GetHistoryData();
	}

	public List<cNewLandHistoryData> GetDamageHistoryData()
	{
		// Returns null rather than an empty list when no history reply has been read yet.
		if (mNewLandHistory.GetHistoryData() == null)
			return null;
		return mNewLandHistory.GetDamageHistoryData();
	}

	/// <summary>
	/// Land-piece exchanges (item_exchange_info of type NEW_LAND) whose material is the stone of
	/// this resource.
	/// </summary>
	public List<cExchangeItemInfoList.cExchangeItemInfo> GetExchangeItemInfoListByLandResourceType(NewLandDefine.LandResourceType resource_type)
	{
		List<cExchangeItemInfoList.cExchangeItemInfo> list = new List<cExchangeItemInfoList.cExchangeItemInfo>();
		// Scans every exchange row each call; nothing is cached between calls.
		List<DataFormItemExchangeInfo> forms = GameData.Instance.mItemExchangeInfo.ToList();
		for (int i = 0; i < forms.Count; ++i)
		{
			DataFormItemExchangeInfo form = forms[i];
			// Keeps only NEW_LAND exchanges whose material maps to the asked resource through
			// NewLandDefine.GetLandResourceType. Rows of other exchange types are skipped even
			// when their material matches.
			if (form.item_exchange_type != (int)ItemExchangeType.NEW_LAND || NewLandDefine.GetLandResourceType(form.material_item_info_no) != resource_type)
				continue;

			cExchangeItemInfoList.cExchangeItemInfo info = new cExchangeItemInfoList.cExchangeItemInfo();
			info.item_exchange_info_no = form.item_exchange_info;
			info.material_item_info_no = form.material_item_info_no;
			info.material_item_cnt = form.material_item_cnt;
			info.target_type = form.target_type;
			info.target_info_no = form.target_info_no;
			info.target_cnt = form.target_cnt;
			info.world_no = form.world_no;
			list.Add(info);
		}
		return list;
	}

	public void SetLandImageSprite(UISprite sprite, string land_icon)
	{
		// A null sprite or an empty icon name leaves the sprite as it was.
		if (sprite == null || string.IsNullOrEmpty(land_icon))
			return;
		sprite.spriteName = land_icon;
	}

	/// <summary>
	/// Icon of what the land mines: gold first, then its stone.
	/// </summary>
	public string GetResourceUIName(tNewLandInfo land_info)
	{
		// Gold wins: a land mining both gold and stones shows the gold icon.
		if (land_info.mining_gold_cnt_by_min > 0)
			return "cs_icon_money";
		// Returns an empty string when the land mines neither gold nor items.
		if (land_info.mining_item_cnt_by_min <= 0)
			return string.Empty;

		switch (land_info.mining_item_info_no)
		{
			case MetaData.STRENGTHEN_STONE_PIECE_FIRE: return "cs_icon_fire";
			case MetaData.STRENGTHEN_STONE_PIECE_WATER: return "cs_icon_water";
			case MetaData.STRENGTHEN_STONE_PIECE_EARTH: return "cs_icon_green";
		}
		// Any mined item other than the three listed pieces gets this icon.
		return "cs_icon_mu";
	}
	#endregion

	#region network common
	private tNetworkReceiver Receiver(cNetworkManager.ResultDelegate handler)
	{
		// Every request here uses ForceRetry, so the network layer handles resending. Handlers see
		// only the final result.
		return new tNetworkReceiver(this, handler, cNetworkManager.ERetryType.ForceRetry);
	}

	/// <summary>
	/// Locks the screen until the queued requests end, then reports Success or NetworkFailed.
	/// </summary>
	private void BeginQuery(EResultDelegate callback)
	{
		// Must run before the Protocol call is queued. OnFinish is one shared slot, so a second
		// BeginQuery before the first query finishes replaces the first callback, and only the
		// later caller is told.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			// The lock is released on both success and failure, before the caller hears the
			// outcome.
			ScreenLock.Instance.UnLock();
			if (callback != null)
				callback(is_success ? EResult.Success : EResult.NetworkFailed);
		};
	}

	/// <summary>
	/// True on 200. Otherwise the step fails: at once for a global error (already shown), after the
	/// error popup for the others.
	/// </summary>
	private bool CheckResult(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (res.Status == 200)
			return true;

		// Global errors are failed at once with no popup of their own, so the queue ends and
		// OnFinish reports NetworkFailed.
		if (res.is_global_error)
		{
			next_step_callback(0);
			return false;
		}

		// The queue stays paused, with the screen still locked, until the player presses OK. Only
		// then does next(0) fail the step.
		Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
		{
			next_step_callback(0);
		};
		return false;
	}

	/// <summary>
	/// A reply carrying land_info updates that land of mine (or adds it).
	/// </summary>
	private void UpdateMyLand(JsonData json_data)
	{
		// Replies without land_info, and calls made before my land info exists, change nothing.
		if (!json_data.ContainKey("land_info") || MyInfo == null)
			return;

		tNewLandInfo land = new tNewLandInfo();
		land.Build(json_data["land_info"]);

		if (MyInfo.land_list == null)
			MyInfo.land_list = new List<tNewLandInfo>();

		// Matches by land_seq. A known land is updated in place, so references held elsewhere see
		// the change; an unknown seq is appended.
		tNewLandInfo mine = MyInfo.GetLand(land.land_seq);
		if (mine == null)
			MyInfo.land_list.Add(land);
		else
			mine.UpdateInfo(land);
	}

	private void ResultSimple(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (!CheckResult(res, next_step_callback))
			return;

		// The only effect of these replies is currency, so the handler serves any request that
		// needs nothing else stored.
		Util.ApplyCurrency(res.ResultJson);
		next_step_callback(1);
	}

	private void ResultMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (!CheckResult(res, next_step_callback))
			return;

		// The whole my-info is rebuilt from this reply, which replaces the lands, hero postings
		// and hired soldiers together.
		BuildMyInfo(res.ResultJson);
		next_step_callback(1);
	}

	private void ResultMyHireSoldierList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (!CheckResult(res, next_step_callback))
			return;

		BuildMyHireSoldierList(res.ResultJson);
		next_step_callback(1);
	}

	/// <summary>
	/// Battle starts send the simulated outcome; the reply is the battle result.
	/// </summary>
	private void ResultBattleStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (!CheckResult(res, next_step_callback))
			return;

		JsonData json_data = res.ResultJson;
		Util.ApplyCurrency(json_data);
		cNewLandResultInfo result = new cNewLandResultInfo();
		// Builds into a fresh object, so a failed battle start keeps the previous mResultInfo.
		result.Build(json_data);
		mResultInfo = result;
		next_step_callback(1);
	}

	/// <summary>
	/// Read when the battle-start call is made. The local battle simulation must already be
	/// finished, since its win flag (1 win, 0 loss) and both side snapshots go to the server.
	/// </summary>
	private int BattleResult { get { return GlobalData.Instance.BattleSimulateDataManager.IsUserWin ? 1 : 0; } }
	private int AttackerLevel { get { return GlobalData.Instance.UserInfo.LordInfo.Level; } }
	private string AttackerInfo { get { return GlobalData.Instance.BattleSimulateDataManager.AttackerInfo; } }
	private string DefenderInfo { get { return GlobalData.Instance.BattleSimulateDataManager.DefenderInfo; } }

	/// <summary>
	/// Finds the device position first; reports DisabledGPS or LocationFoundFailed when it cannot.
	/// </summary>
	private void LocateGPS(EResultDelegate callback, System.Action<cGPSManager.tGPSResult> on_found)
	{
		// The screen is not locked during the GPS lookup. Callers start BeginQuery only inside
		// on_found.
		cGPSManager.Instance.RequestLocation(delegate(cGPSManager.tGPSResult gps)
		{
			if (!gps.is_enabled)
			{
				if (callback != null)
					callback(EResult.DisabledGPS);
				return;
			}
			if (!gps.is_found)
			{
				if (callback != null)
					callback(EResult.LocationFoundFailed);
				return;
			}
			// on_found runs only with an enabled and found position. In the two failure cases the
			// callback fires and no request is sent.
			on_found(gps);
		});
	}
	#endregion

	#region my land queries
	public void QueryGetMyLandList(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandMyInfo(Receiver(ResultMyInfo));
	}

	public void QueryGPSAgree(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.GpsSwitch(1, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// The local agree flag is set only after the server accepts, so a failed request
			// leaves it false.
			GlobalData.Instance.UserInfo.gpsAgree = true;
			next(1);
		}));
	}

	/// <summary>
	/// Explores around the device position for a new (temporary) land.
	/// </summary>
	public void QueryExplorer(bool is_use_gold, EResultDelegate callback)
	{
		LocateGPS(callback, delegate(cGPSManager.tGPSResult gps)
		{
			// Coordinates go through as the GPS manager gives them; QueryExplorerImpl takes them
			// as ints.
			QueryExplorerImpl(gps.gps_longitude, gps.gps_latitude, is_use_gold, callback);
		});
	}

	/// <summary>
	/// Public so a caller that already has coordinates can explore without a GPS lookup.
	/// </summary>
	public void QueryExplorerImpl(int lon, int lat, bool is_use_gold, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandExplorer(lon, lat, is_use_gold, false, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			JsonData json_data = res.ResultJson;
			Util.ApplyCurrency(json_data);

			tNewLandInfo land = new tNewLandInfo();
			// Indexes land_info without a key check, unlike UpdateMyLand.
			land.Build(json_data["land_info"]);

			// The new temporary land replaces the one explored before.
			if (MyInfo.land_list == null)
				MyInfo.land_list = new List<tNewLandInfo>();
			// Every temporary land found is removed before the new one is added, so at most one
			// temporary land stays after a successful explore.
			List<tNewLandInfo> old_temporary = MyInfo.GetTemporaryLandList();
			for (int i = 0; i < old_temporary.Count; ++i)
				MyInfo.land_list.Remove(old_temporary[i]);
			MyInfo.land_list.Add(land);
			// Points GetCurrentTemporaryLand at the land just added.
			mCurrTemporaryLandSeq = land.land_seq;
			next(1);
		}));
	}

	/// <summary>
	/// Registers the temporary land on the chosen slot.
	/// </summary>
	public void QueryRegisterLand(int land_position, EResultDelegate callback)
	{
		// Chosen before any request. The land is captured by the handler, so a later explore
		// cannot change which land this reply is applied to.
		tNewLandInfo land = GetCurrentTemporaryLand();
		if (land == null)
		{
			// With no temporary land, no request is sent and the failure is reported directly,
			// without BeginQuery.
			if (callback != null)
				callback(EResult.NetworkFailed);
			return;
		}

		BeginQuery(callback);
		Protocol.NewLandRegister(land.land_name, land.land_seq, land.land_type, land_position, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			// Only the seq fields change here. land_list is not edited, so the registered land
			// keeps its entry until the next my-info reply rebuilds it.
			mCurrRegistLandSeq = land.land_seq;
			// Reset to -1 so GetCurrentTemporaryLand falls back to MyInfo's own temporary land.
			mCurrTemporaryLandSeq = -1;
			next(1);
		}));
	}

	public void QueryChangeLandName(int land_seq, string land_name, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandChangeName(land_seq, land_name, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			UpdateMyLand(res.ResultJson);	// is_rename: the next rename costs, asked first
			next(1);
		}));
	}

	public void QueryDiscardLand(int land_seq, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandDiscard(land_seq, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// Removes the land locally only after the server confirms. No currency is applied from
			// this reply.
			MyInfo.DiscardLand(land_seq);
			next(1);
		}));
	}

	/// <summary>
	/// Raises one tower (attack / defense / hp) of a land.
	/// </summary>
	public void QueryUpgradeLand(int land_seq, int upgrade_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandUpgrade(land_seq, upgrade_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			// The reply's land_info carries the raised tower level, merged into the cached land.
			UpdateMyLand(res.ResultJson);
			next(1);
		}));
	}

	public void QueryBuyProtectLand(int land_seq, int protect_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandProtectLand(land_seq, protect_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			UpdateMyLand(res.ResultJson);
			next(1);
		}));
	}

	public void QuerySetProvocationMessage(string provocation_message, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandSetProvocationMessage(provocation_message, Receiver(ResultSimple));
	}

	public void QueryReceiveLandReward(int land_seq, int land_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReceiveLandReward(land_seq, land_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			// Only the home-land storage is rebuilt from this reply; the rest of the home-land
			// info stays as it was.
			MyHomeLandInfo.BuildStorage(res.ResultJson);
			next(1);
		}));
	}

	public void QueryReceiveHomeLandReward(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReceiveHomeLandReward(Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			MyHomeLandInfo.BuildStorage(res.ResultJson);
			next(1);
		}));
	}

	public void QueryHomeLandUpgrade(int home_land_upgrade_info_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandHomeLandUpgrade(home_land_upgrade_info_no, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// Rebuilds the whole home-land info from the reply. Unlike the reset, no currency is
			// applied here.
			MyHomeLandInfo.Build(res.ResultJson);
			next(1);
		}));
	}

	public void QueryResetHomeLandUpgrade(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandHomeLandUpgradeReset(Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			MyHomeLandInfo.Build(res.ResultJson);
			next(1);
		}));
	}

	public void QueryReceiveAxReward(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReceiveAxReward(Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			JsonData json_data = res.ResultJson;
			Util.ApplyCurrency(json_data);
			// A reply without ax_reward_cnt sets the count to 0.
			DataInfo.ax_reward_cnt = json_data.ContainKey("ax_reward_cnt") ? (int)json_data["ax_reward_cnt"] : 0;
			// The baseline is moved to the new count, so the lobby's compare finds no change and
			// plays no effect for this claim.
			m_oldAxCount = DataInfo.ax_reward_cnt;
			next(1);
		}));
	}
	#endregion

	#region plunder
	public void QuerySearchForPlunder(EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandSearchForPlunder(Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			// Applies currency before building the target, so any search cost is shown together
			// with the new target.
			BuildPlunderTargetInfo(res.ResultJson);
			next(1);
		}));
	}

	public void QueryPlunderBattleStart(int buy_buff_type, bool is_use_star, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Needs QuerySearchForPlunder to have succeeded first, because it reads the target's level
		// from mPlunderTargetInfo.
		Protocol.NewLandPlunderStart(buy_buff_type, is_use_star, BattleResult, cBattleRandom.GetRandomSeed(), AttackerLevel,
			mPlunderTargetInfo.m_targetInfo.target_user_level, AttackerInfo, DefenderInfo, Receiver(ResultBattleStart));
	}

	/// <summary>
	/// event_type: 1 event area, 2 Trion society.
	/// </summary>
	public void QueryNewLandGetEventPlunderInfo(int event_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandGetEventPlunderInfo(event_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			mEventPlunderInfo.Build(res.ResultJson);
			// Stored after Build, so the kind requested wins over anything Build may have set.
			mEventPlunderInfo.m_nEventTypeIndex = event_type;
			next(1);
		}));
	}

	public void QueryNewLandStartEventPlunder(int buy_buff_type, bool is_use_star, int event_home_land_info_no, int play_cnt, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Sends 0 as the defender level, as there is no target-user level here.
		Protocol.NewLandStartEventPlunder(buy_buff_type, is_use_star, event_home_land_info_no, play_cnt, BattleResult, cBattleRandom.GetRandomSeed(), AttackerLevel,
			0, AttackerInfo, DefenderInfo, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			// The try count goes up before the shared handler runs, and only on status 200. A
			// failed start leaves it unchanged.
			if (res.Status == 200)
				mEventPlunderInfo.m_tryCount++;
			ResultBattleStart(res, next);
		}));
	}
	#endregion

	#region occupy
	/// <summary>
	/// Lands around the device position within search_range.
	/// </summary>
	public void QuerySearchNearLandList(int search_range, EResultDelegate callback)
	{
		LocateGPS(callback, delegate(cGPSManager.tGPSResult gps)
		{
			BeginQuery(callback);
			Protocol.NewLandSearchForNearOccupy(gps.gps_longitude, gps.gps_latitude, search_range, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
			{
				if (!CheckResult(res, next))
					return;
				Util.ApplyCurrency(res.ResultJson);
				cNewLandSearchInfo info = new cNewLandSearchInfo();
				// The true flag marks this as the near-area search. The all-area and hot-land
				// builds pass false.
				info.Build(res.ResultJson, true);
				mSearchInfo = info;
				next(1);
			}));
		});
	}

	public void QuerySearchAllArea(int search_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandSearchAllAreaOccupy(search_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			Util.ApplyCurrency(res.ResultJson);
			cNewLandSearchInfo info = new cNewLandSearchInfo();
			info.Build(res.ResultJson, false);
			mSearchInfo = info;
			// Records which resource was searched for, next to the hold time set just after.
			DataInfo.previous_search_type = search_type;
			SetPriorityLeftSeconds(res.ResultJson);
			next(1);
		}));
	}

	/// <summary>
	/// Holds the chosen near land for me; the reply is that land's detail.
	/// </summary>
	public void QueryReserveForNearOccupy(int land_seq, int land_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReserveForNearOccupy(land_seq, land_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// Adds the reserved land's detail to the current search result instead of replacing
			// it, so one of the searches must have run first.
			mSearchInfo.BuildDetail(res.ResultJson);
			next(1);
		}));
	}

	public void QueryDetailInfoHotLand(int land_hot_stage_seq, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandDetailInfoHotLand(land_hot_stage_seq, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// Builds a new search result, which the hot-land reserve and battle-start queries then
			// read.
			cNewLandSearchInfo info = new cNewLandSearchInfo();
			info.Build(res.ResultJson, false);
			mSearchInfo = info;
			next(1);
		}));
	}

	public void QueryReserveForHotLandOccupy(int land_hot_stage_seq, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReserveForHotLandOccupy(land_hot_stage_seq, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// The extra true flag tells BuildDetail this detail is for a hot land.
			mSearchInfo.BuildDetail(res.ResultJson, true);
			next(1);
		}));
	}

	/// <summary>
	/// Occupies the searched land onto my chosen slot (CurrLandPosition).
	/// </summary>
	public void QueryOccupyBattleStart(int buy_buff_type, bool is_use_star, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Occupies the first land of the current search result. CurrLandPosition must already be
		// set through SetCurrentLandPostion, or -1 is sent as the slot.
		Protocol.NewLandOccupyStart(mSearchInfo.GetLandList()[0].land_seq, mCurrLandPosition, buy_buff_type, is_use_star, BattleResult, cBattleRandom.GetRandomSeed(), AttackerLevel,
			mSearchInfo.m_targetInfo.target_user_level, AttackerInfo, DefenderInfo, Receiver(ResultBattleStart));
	}

	public void QueryHotLandBattleStart(int land_hot_stage_seq, int buy_buff_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Sends the hot-land stage seq with the current slot and reads the target level from the
		// search result of QueryDetailInfoHotLand.
		Protocol.NewLandStartHotLandOccupy(land_hot_stage_seq, mCurrLandPosition, buy_buff_type, BattleResult, cBattleRandom.GetRandomSeed(), AttackerLevel,
			mSearchInfo.m_targetInfo.target_user_level, AttackerInfo, DefenderInfo, Receiver(ResultBattleStart));
	}
	#endregion

	#region reclaim
	public void QueryReclaimEnemyInfo(int land_seq, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReclaimEnemyInfo(land_seq, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			tNewLandReClaimDetailInfo info = new tNewLandReClaimDetailInfo();
			info.Build(res.ResultJson);
			mReClaimDetailInfo = info;
			SetPriorityLeftSeconds(res.ResultJson);
			next(1);
		}));
	}

	public void QueryReclaimStart(bool is_use_star, int land_seq, int buy_buff_type, EResultDelegate callback)
	{
		BeginQuery(callback);
		// QueryReclaimEnemyInfo must succeed first, because mReClaimDetailInfo is read here
		// without a null check.
		Protocol.NewLandReclaimStart(land_seq, buy_buff_type, is_use_star, BattleResult, cBattleRandom.GetRandomSeed(), AttackerLevel,
			mReClaimDetailInfo.attacker_level, AttackerInfo, DefenderInfo, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			// Reclaim data is rebuilt before the shared result handler runs, and only on status
			// 200.
			if (res.Status == 200)
				mNewLandMyInfo.BuildReclaimInfo(res.ResultJson);
			ResultBattleStart(res, next);
		}));
	}

	/// <summary>
	/// Gives up taking back the land lost from this slot.
	/// </summary>
	public void QueryReclaimGiveUp(int land_position, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReclaimGiveUp(land_position, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			// After the server confirms, every reclaim entry for that slot is removed. A null
			// reclaim list is left alone.
			List<tNewLandReclaimLandInfo> list = MyInfo.GetReclaimLandList();
			if (list != null)
				list.RemoveAll(obj => obj.land_position == land_position);
			next(1);
		}));
	}
	#endregion

	#region history
	/// <summary>
	/// history_type: 1 plunder, 2 occupy. is_damage_report adds to the list read before instead of
	/// replacing it.
	/// </summary>
	public void QueryGetHistory(int history_type, bool is_damage_report, EResultDelegate callback)
	{
		// Both flags are set before the request, so mNewLandHistory.Build can read them when the
		// reply arrives.
		mNewLandHistory.isSerachForDamageReport = is_damage_report;
		// Any type other than 2 is treated as plunder.
		mNewLandHistory.emSearchHistoryType = history_type == 2 ? cNewLandHistoryData.HistoryType.OccupyDefenceSuccess : cNewLandHistoryData.HistoryType.PlunderDefenceSuccess;

		BeginQuery(callback);
		Protocol.NewLandGetHistory(history_type, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			mNewLandHistory.Build(res.ResultJson);
			next(1);
		}));
	}

	/// <summary>
	/// Replay data of the selected history entry; it becomes GlobalData.CurrentHistory.
	/// </summary>
	public void QueryGetHistoryData(int land_plunder_history_seq, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandGetHistoryData(land_plunder_history_seq, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			cBattleHistoryInfo history = new cBattleHistoryInfo();
			// Uses the entry selected in mNewLandHistory and the type chosen by the last
			// QueryGetHistory, so the history list must be read and an entry selected first.
			history.BuildForNewLand(res.ResultJson, mNewLandHistory.GetSelectHistoryData(), GetReplayType(mNewLandHistory.emSearchHistoryType));
			GlobalData.Instance.CurrentHistory = history;
			next(1);
		}));
	}

	private cBattleHistoryInfo.HistoryType GetReplayType(cNewLandHistoryData.HistoryType history_type)
	{
		// Maps every occupy or reclaim history type to its replay type. Every other type,
		// including all plunder types, falls back to Plunder.
		switch (history_type)
		{
			case cNewLandHistoryData.HistoryType.OccupyAttackSuccess:
			case cNewLandHistoryData.HistoryType.OccupyAttackFailed:
			case cNewLandHistoryData.HistoryType.OccupyDefenceSuccess:
			case cNewLandHistoryData.HistoryType.OccupyDefenceFailed:
				return cBattleHistoryInfo.HistoryType.Occupy;
			case cNewLandHistoryData.HistoryType.ReclaimSuccess:
			case cNewLandHistoryData.HistoryType.ReclaimFailed:
			case cNewLandHistoryData.HistoryType.ReclaimEncounter:
			case cNewLandHistoryData.HistoryType.ReclaimEncounterDeffence:
				return cBattleHistoryInfo.HistoryType.Reclaim;
		}
		return cBattleHistoryInfo.HistoryType.Plunder;
	}

	public void QueryReceiveHistoryReward(int[] land_plunder_history_seq_list, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandReceiveHistoryReward(land_plunder_history_seq_list, Receiver(ResultSimple));
	}
	#endregion

	#region hire soldier
	public void QueryGetRegisteredHireSoldierList(EResultDelegate callback)
	{
		BeginQuery(callback);
		// The 0 is passed as the request's first argument, as shown.
		Protocol.NewLandGetHireSoldierList(0, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;
			BuildHireSoldierList(res.ResultJson);
			next(1);
		}));
	}

	/// <summary>
	/// Hires a guild member's soldier onto my land (land_seq) or my home land.
	/// </summary>
	public void QueryHireSoldier(int land_seq, int hire_soldier_seq, bool is_home_land, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.NewLandSetHireSoldier(land_seq, 0, hire_soldier_seq, 0, 0, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			JsonData json_data = res.ResultJson;
			Util.ApplyCurrency(json_data);

			// The hired soldier is taken off the hireable list, so it cannot be offered twice in
			// this session.
			tNewLandRegisteredHireSoldierInfo registered = mRegisteredHireSoldierList.Find(obj => obj.hire_soldier_seq == hire_soldier_seq);
			if (registered != null)
				mRegisteredHireSoldierList.Remove(registered);

			if (MyInfo.hire_soldier_list == null)
				MyInfo.hire_soldier_list = new List<tNewLandHireSoldierInfo>();
			// Clears the soldier already placed at the target (the home land, or land_seq) before
			// adding the new one, so each target holds one hired soldier at a time.
			if (is_home_land)
				MyInfo.RemoveHireSoldierByHomeLand();
			else
				MyInfo.RemoveHireSoldier(land_seq);

			tNewLandHireSoldierInfo soldier = new tNewLandHireSoldierInfo();
			// Prefers the server's soldier info. Without it, the hero falls back to the registered
			// entry found above; if neither exists, only the seq fields below are filled.
			if (json_data.ContainKey("hire_soldier_info"))
				soldier.Build(json_data["hire_soldier_info"]);
			else if (registered != null)
				soldier.hero_info = registered.hero;
			// These fields are set after Build, so they override whatever the reply said.
			soldier.land_seq = land_seq;
			soldier.hire_soldier_seq = hire_soldier_seq;
			soldier.is_home_land = is_home_land;
			MyInfo.SetHireSoldier(soldier);
			next(1);
		}));
	}

	public void QueryRegisterHireSoldier(int hero_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Two requests are queued under one BeginQuery. The callback is called when the queue
		// finishes, after the list refresh.
		Protocol.NewLandRegisterHireSoldier(hero_no, Receiver(ResultSimple));
		Protocol.NewLandGetMyHireSoldierList(Receiver(ResultMyHireSoldierList));
	}

	public void QueryUnregisterHireSoldier(int mercenary_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		// Same pairing as registering: the unregister is followed by a refresh of my registered
		// soldiers, and the caller hears one result.
		Protocol.NewLandUnregisterHireSoldier(mercenary_no, Receiver(ResultSimple));
		Protocol.NewLandGetMyHireSoldierList(Receiver(ResultMyHireSoldierList));
	}
	#endregion
}
