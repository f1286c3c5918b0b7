// Event PVP: keeps the event list, the chosen event, its detail, rank, enemy list and my parties from the replies, and answers the event's limits through cEventPVPExceptionCheck.
using System.Collections.Generic;
using LitJson;

public class cEventPVPManager
{
	/// <summary>
	/// Opponents offered for the current event.
	/// </summary>
	public class tEventPVPEnemyList
	{
		/// <summary>
		/// Build refills this same list object, so any code holding a reference to enemy_list sees
		/// the new opponents after a later reply.
		/// </summary>
		public List<tEventPVPEnemyData> enemy_list = new List<tEventPVPEnemyData>();

		public void Build(JsonData data)
		{
			// The list is cleared before the key check, so a reply without enemy_list leaves it
			// empty and drops the previous opponents.
			enemy_list.Clear();
			if (!data.ContainKey("enemy_list"))
				return;

			JsonData list = data["enemy_list"];
			// Each entry is parsed by tEventPVPEnemyData.Build and appended in the order the reply
			// lists them.
			for (int i = 0; i < list.Count; ++i)
			{
				tEventPVPEnemyData enemy = new tEventPVPEnemyData();
				enemy.Build(list[i]);
				enemy_list.Add(enemy);
			}
		}
	}

	/// <summary>
	/// Instance creates this on first access; it is a plain object, not a scene component.
	/// </summary>
	private static cEventPVPManager gInstance;

	private cEventPVPExceptionCheck mExceptionCheck = new cEventPVPExceptionCheck();
	/// <summary>
	/// Event seqs marked as joined through SetParticipate. Because it is a set, marking the same
	/// seq twice keeps one entry.
	/// </summary>
	private HashSet<int> mParticipate = new HashSet<int>();
	private bool mIsChangeParty;

	/// <summary>
	/// Stays -1 until SetCurrEventPVPSeq is first called.
	/// </summary>
	private int mCurrEventPVPSeq = -1;
	private int mTargetIndex;
	private int mTargetUserNo;

	/// <summary>
	/// EventPVPList, EventPVPDetail and EventPVPRank are null until their Build call. Each Build
	/// call then replaces the object. Every limit check below reads EventPVPList through GetData.
	/// </summary>
	public tEventPVPDataList EventPVPList;
	public tEventPVPDetailInfo EventPVPDetail;
	public tEventPVPRank EventPVPRank;
	/// <summary>
	/// The enemy list and the party are created once here and then rebuilt in place by their Build
	/// methods.
	/// </summary>
	public tEventPVPEnemyList EventPVPEnemyList = new tEventPVPEnemyList();
	public tEventPVPParty EventPVPParty = new tEventPVPParty();
	public JsonData EventPVPCompleteResult;

	public static cEventPVPManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cEventPVPManager();
			}
			return gInstance;
		}
	}

	public int CurrEventPVPSeq { get { return mCurrEventPVPSeq; } }
	public int TargetIndex { get { return mTargetIndex; } }
	public int TargetUserNo { get { return mTargetUserNo; } }

	public void SetCurrEventPVPSeq(int event_pvp_seq)
	{
		mCurrEventPVPSeq = event_pvp_seq;
	}

	public void SetBattleTargetIndex(int index)
	{
		mTargetIndex = index;
	}

	public void SetBattleTargetUserNo(int user_no)
	{
		mTargetUserNo = user_no;
	}

	public void SetChangeParty(bool is_change)
	{
		mIsChangeParty = is_change;
	}

	#region build
	public void BuildPVPList(JsonData data)
	{
		// The list is built in a new object and only then assigned. Readers never see a
		// half-filled list, and if Build throws, the previous list stays.
		tEventPVPDataList list = new tEventPVPDataList();
		list.Build(data);
		EventPVPList = list;
	}

	public void BuildPVPDetail(JsonData data)
	{
		tEventPVPDetailInfo detail = new tEventPVPDetailInfo();
		detail.Build(data);
		EventPVPDetail = detail;
	}

	public void BuildPVPRank(JsonData data)
	{
		tEventPVPRank rank = new tEventPVPRank();
		rank.Build(data);
		EventPVPRank = rank;
	}

	public void BuildPVPEnemyList(JsonData data)
	{
		EventPVPEnemyList.Build(data);
	}

	public void BuildPVPParty(JsonData data)
	{
		EventPVPParty.Build(data);
	}

	/// <summary>
	/// The rank is read again the next time it is shown.
	/// </summary>
	public void ClearEventPVPRank()
	{
		// After this, EventPVPRank reads null until the next BuildPVPRank.
		EventPVPRank = null;
	}
	#endregion

	#region participate
	/// <summary>
	/// Joined this event: joined in this session or holding a party for it.
	/// </summary>
	public bool IsParticipate(int event_pvp_seq)
	{
		// A party held for the event counts as joining even when SetParticipate was never called
		// for that seq.
		return mParticipate.Contains(event_pvp_seq) || EventPVPParty.IsContainParty(event_pvp_seq);
	}

	public void SetParticipate(int event_pvp_seq, bool is_participate)
	{
		// Removing a seq that was never added changes nothing.
		if (is_participate)
			mParticipate.Add(event_pvp_seq);
		else
			mParticipate.Remove(event_pvp_seq);
	}
	#endregion

	#region limits of an event
	private tEventPVPData GetData(int event_pvp_seq)
	{
		// Returns null while no list has been built or when the seq is not in it. Every limit
		// method below turns that null into a neutral answer.
		return EventPVPList == null ? null : EventPVPList.GetEventPVPData(event_pvp_seq);
	}

	public bool IsExceptUser(int event_pvp_seq, cEventPVPExceptionCheck.UserExceptType except_type)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		// For an unknown seq this returns false, so such an event is never reported as excluding
		// the user. The same short-circuit guards the hero, date and remaining-time checks below.
		return data != null && mExceptionCheck.IsExceptUser(data, except_type);
	}

	public bool IsExceptHero(int event_pvp_seq, cHeroInfo hero_info, cEventPVPExceptionCheck.HeroExceptType except_type)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		return data != null && mExceptionCheck.IsExceptHero(data, hero_info, except_type);
	}

	public bool IsExceptDate(int event_pvp_seq, bool is_join)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		return data != null && mExceptionCheck.IsExceptDate(data, is_join);
	}

	public bool IsRemainTime(int event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType type)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		return data != null && mExceptionCheck.IsRemainTime(data, type);
	}

	/// <summary>
	/// Seconds until the event starts (is_start_time) or ends.
	/// </summary>
	public int GetRemainDate(int event_pvp_seq, bool is_start_time)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		// An unknown event gives 0 seconds.
		return data == null ? 0 : mExceptionCheck.GetRemainSecond(data, is_start_time);
	}

	public string GetExceptDesc(int event_pvp_seq, cEventPVPExceptionCheck.ExceptMenu except_menu)
	{
		tEventPVPData data = GetData(event_pvp_seq);
		// An unknown event gives an empty description.
		return data == null ? string.Empty : mExceptionCheck.GetExceptDesc(data, except_menu);
	}
	#endregion
}
