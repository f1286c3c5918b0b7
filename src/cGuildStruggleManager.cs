// Guild struggle (castle territory war): holds every reply's data (cGuildStruggleQuery fills it), the current castle / space, the attack party, the play periods and the space events.
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class cGuildStruggleManager
{
	/// <summary>
	/// The party that attacks other spaces; kept on the client until the battle starts.
	/// </summary>
	public class tAttackParty
	{
		public List<tStruggleMercenaryData> hero_list = new List<tStruggleMercenaryData>();
		public int TalentSection;

		public int LeaderHeroNo
		{
			get
			{
				tStruggleMercenaryData leader = hero_list.Find(obj => obj.is_leader == 1);
				return leader == null ? -1 : leader.mercenary_no;
			}
		}

		public void ClearParty()
		{
			hero_list.Clear();
		}

		/// <summary>
		/// Rows are [group_no, slot_no, is_leader, hero_no, talent_section].
		/// </summary>
		public void UpdateParty(int[][] party, int talent_section)
		{
			hero_list.Clear();
			for (int i = 0; i < party.Length; ++i)
			{
				tStruggleMercenaryData data = new tStruggleMercenaryData();
				data.slot_no = party[i][1];
				data.is_leader = party[i][2];
				data.mercenary_no = party[i][3];
				hero_list.Add(data);
			}
			TalentSection = talent_section;
		}

		public void UpdateTalentSection(int talent_section)
		{
			TalentSection = talent_section;
		}

		public List<cHeroInfo> GetAttackHeroList()
		{
			List<cHeroInfo> list = new List<cHeroInfo>();
			for (int i = 0; i < hero_list.Count; ++i)
			{
				cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_list[i].mercenary_no);
				if (hero == null)
					continue;
				int place = LocalDefine.PositionIndex[hero_list[i].slot_no];	// the party's slot, as the battle reads it back (slot_no)
				hero.position = new Point2D(place % 3, place / 3);
				list.Add(hero);
			}
			return list;
		}
	}

	/// <summary>
	/// Whether a finished season's reward is waiting.
	/// </summary>
	public class tCheckReward
	{
		public bool is_reward_flag;

		public void Build(JsonData data)
		{
			is_reward_flag = data.ContainKey("is_reward_flag") && (int)data["is_reward_flag"] == 1;
		}

		public void UpdateRewardFlag(bool is_reward)
		{
			is_reward_flag = is_reward;
		}
	}

	public delegate void SpaceEventDelegate();

	public event SpaceEventDelegate ev_GiveUpSpaceSender;
	public event SpaceEventDelegate ev_Move2SpaceStageSender;

	private static cGuildStruggleManager gInstance;

	public cGuildStruggleQuery FuncQuery;
	public tGuildStruggleInfo Info;
	public tGuildStruggleRank Rank;
	public tGuildStruggleSearch Search;
	public tGuildStruggleSpaceSearch SpaceSearch;
	public tGuildStruggleEnemyInfo EnemyInfo;
	public tGuildStruggleMyInfo MyInfo;
	public tGuildStruggleOccupyRank OccupyRank;
	public tGuildStruggleHistory MyHistory;
	public tGuildStruggleHistory GuildHistory;
	public tGuildStruggleReplayData ReplayData;
	public tGuildStruggleGetOksae OksaeRewardData;
	public tGuildStruggleGetReward RewardData;
	public tCheckReward CheckReward;
	public tStruggleRegisteredHireSoldier RegisterHireSoldier;
	public tAttackParty MyAttackParty;

	public DataFormGuildCastleInfo CurrCastleInfo;
	public tGuildStruggleHistory.tHistoryData CurrentHistoryData;
	public JsonData BattleCompleteResult;

	private DataFormGuildCastleSpaceInfo mCurrCastleSpace;

	public static cGuildStruggleManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cGuildStruggleManager();
				gInstance.Init();
			}
			return gInstance;
		}
	}

	/// <summary>
	/// Forgets everything (new login).
	/// </summary>
	public void Init()
	{
		FuncQuery = new cGuildStruggleQuery();
		Info = new tGuildStruggleInfo();
		Rank = new tGuildStruggleRank();
		Search = new tGuildStruggleSearch();
		SpaceSearch = new tGuildStruggleSpaceSearch();
		EnemyInfo = new tGuildStruggleEnemyInfo();
		MyInfo = new tGuildStruggleMyInfo();
		OccupyRank = new tGuildStruggleOccupyRank();
		MyHistory = new tGuildStruggleHistory();
		GuildHistory = new tGuildStruggleHistory();
		ReplayData = new tGuildStruggleReplayData();
		OksaeRewardData = new tGuildStruggleGetOksae();
		RewardData = new tGuildStruggleGetReward();
		CheckReward = new tCheckReward();
		RegisterHireSoldier = new tStruggleRegisteredHireSoldier();
		MyAttackParty = new tAttackParty();

		CurrCastleInfo = null;
		CurrentHistoryData = null;
		BattleCompleteResult = null;
		mCurrCastleSpace = null;
	}

	#region current space
	public DataFormGuildCastleSpaceInfo CurrCastleSpace { get { return mCurrCastleSpace; } }

	public void SetCurrentCastleSpace(DataFormGuildCastleSpaceInfo castle_space)
	{
		mCurrCastleSpace = castle_space;
	}

	/// <summary>
	/// A space was given up: the screens showing it close or refresh.
	/// </summary>
	public void OnGiveUpSpace()
	{
		if (ev_GiveUpSpaceSender != null)
			ev_GiveUpSpaceSender();
	}

	/// <summary>
	/// The player goes to a space's stage: the open space screens close.
	/// </summary>
	public void OnMoveToSpaceStage()
	{
		if (ev_Move2SpaceStageSender != null)
			ev_Move2SpaceStageSender();
	}
	#endregion

	#region periods
	/// <summary>
	/// Inside the event period of the castles (start_event_dt .. end_event_dt of the search).
	/// </summary>
	public bool IsPossiblePlayDate
	{
		get
		{
			int now = cTime.Now_Unix;
			for (int i = 0; i < Search.castle_list.Count; ++i)
			{
				tGuildStruggleSearch.tCastleDataBase castle = Search.castle_list[i];
				if (castle.start_event_dt <= now && now < castle.end_event_dt)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Outside the event period: no battles, no ranking, cold occupy points.
	/// </summary>
	public bool IsColdTime
	{
		get { return !IsPossiblePlayDate; }
	}

	/// <summary>
	/// The bonus hours of a play day (constants guild_struggle_hot_time_start / _end, hours).
	/// </summary>
	public bool IsHotTime
	{
		get
		{
			if (!IsPossiblePlayDate)
				return false;

			int hour = cTime.ToDateTime(cTime.Now_Unix).Hour;
			return cDataUtil.GetConstant("guild_struggle_hot_time_start") <= hour && hour < cDataUtil.GetConstant("guild_struggle_hot_time_end");
		}
	}
	#endregion

	/// <summary>
	/// Stand-in defenders of an empty space of this castle grade (temp_posting_hero 4 + grade).
	/// </summary>
	public List<cHeroInfo> GetTempHeroList(int grade_type)
	{
		List<cHeroInfo> list = new List<cHeroInfo>();
		DataFormTempPostingHero posting = GameData.Instance.mTempPostingHero.Get(4 + grade_type);
		if (posting == null)
			return list;

		for (int i = 0; i < posting.heros.Length; ++i)
		{
			DataFormHero form = cDataUtil.GetDataFormHero(posting.heros[i]);
			if (form == null)
				continue;

			cHeroInfo hero = new cHeroInfo(posting.heros[i], form);
			hero.LevelInfo.Level = form.maxLv;
			list.Add(hero);
		}
		return list;
	}

	/// <summary>
	/// What a replay of this battle needs besides the two parties: version, castle and space,
	/// mission, penalty, weapon and the enemy's talents, as compressed JSON.
	/// </summary>
	public string GetGuildStruggleSequenceData()
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();

		writer.WritePropertyName("version");
		writer.Write((double)GlobalData.Instance.BattleSimulateVersion);

		if (mCurrCastleSpace != null)
		{
			writer.WritePropertyName("castle_info_no");
			writer.Write(mCurrCastleSpace.castle_info_no);
			writer.WritePropertyName("space_num");
			writer.Write(mCurrCastleSpace.space_num);
			writer.WritePropertyName("mission_info_no");
			writer.Write(mCurrCastleSpace.mission_info_no);

			tGuildStruggleSpaceSearch.tCastleSpaceData space_data = SpaceSearch.GetCastleSpaceData(mCurrCastleSpace.space_num);
			writer.WritePropertyName("penalty_percent");
			writer.Write(space_data == null ? 0 : space_data.penalty_percent);
		}

		DataFormRaidWeapon weapon = GlobalData.Instance.GuildDataInfo.SelectedWeapon;
		writer.WritePropertyName("weapon_info_no");
		writer.Write(weapon == null ? 0 : weapon.item_info_no);

		if (EnemyInfo.talent_list != null)
		{
			writer.WritePropertyName("enemy_talent_list");
			writer.Write(EnemyInfo.talent_list.ToJson());
		}

		writer.WriteObjectEnd();

		// The inverse of LocalDefine.DeCompressString: deflate, then base64.
		byte[] packed = NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(writer.ToString()));
		return Convert.ToBase64String(packed);
	}
}
