/*
 * Removes one hero from every party formation the player has, then saves the changed formations to
 * the server and to local game state. RemoveDeckHero rebuilds mGroupData from the placement, land
 * and guild-siege managers and stores deep clones in mOriginalGroupData. It then edits the live
 * groups, and SetParty passes the result of IsChangeGroup to QuerySetPartyAll. That method
 * flattens each group into row arrays, validates them, and either saves locally right away or
 * sends SetPartyAllNew2, plus GuildStruggleSetParty when guild parties changed. If the save fails,
 * it refreshes land and guild info, drops lands that no longer exist and resends once.
 * SavePartyLocal writes the final formations back into the managers.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;

public class cHeroRemoveDeckController
{
	/// <summary>
	/// One formation: a slot array where -1 marks an empty slot, a leader hero number (-1 for none)
	/// and a talent section. The meaning of group_no depends on the source. It is the placement
	/// group number for Mission, Social, InfiniteOrdeal and InfiniteChallenge, the land sequence
	/// for NewLand, and the castle space info number for GuildStruggle_Space. Placeholder groups
	/// use -1.
	/// </summary>
	public class tHeroGroupData
	{
		public enum EType
		{
			Mission = 1,
			Social = 2,
			NewLand = 3,
			InfiniteOrdeal = 4,
			InfiniteChallenge = 5,
			NewLand_Temporary = 6,
			EventPVP = 7,
			GuildStruggle_Space = 8,
			GuildStruggle_Attack = 9,
		}

		public EType type;
		
		public int group_no;

		public int[] hero_no_list;

		public int leader_hero_no;

		public int talent_section;

		/// <summary>
		/// talent_section defaults to 2; the placeholder groups built for empty land positions and
		/// empty guild spaces rely on that default.
		/// </summary>
		public tHeroGroupData(EType type, int group_no, int[] hero_no_list, int leader_hero_no, int talent_section = 2)
		{
			this.type = type;
			this.group_no = group_no;
			// The array passed in is stored as is, not copied, so only Clone gives a group its own
			// independent slot array.
			this.hero_no_list = hero_no_list;
			this.leader_hero_no = leader_hero_no;
			this.talent_section = talent_section;
		}

		/// <summary>
		/// The slot array is copied element by element, so later writes to hero_no_list or
		/// leader_hero_no on the live group leave the clone unchanged; CloneGroupData depends on
		/// this for its snapshot.
		/// </summary>
		public tHeroGroupData Clone()
		{
			EType clone_type = type;
			int clone_group_no = group_no;
			int[] clone_hero_no_list = new int[hero_no_list.Length];
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				clone_hero_no_list[i] = hero_no_list[i];
			}
			int clone_leader_hero_no = leader_hero_no;

			return new tHeroGroupData(clone_type, clone_group_no, clone_hero_no_list, clone_leader_hero_no, talent_section);
		}

		/// <summary>
		/// Compares the leader, the talent section and each slot; type and group_no are not
		/// compared. The loop runs over this group's length and uses the same index on
		/// compare_data, so both arrays are expected to be the same length, as a group and its
		/// Clone are.
		/// </summary>
		public bool IsSame(tHeroGroupData compare_data)
		{
			if (leader_hero_no != compare_data.leader_hero_no)
			{
				return false;
			}
			if (talent_section != compare_data.talent_section)
			{
				return false;
			}
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] != compare_data.hero_no_list[i])
				{
					return false;
				}
			}
			return true;
		}

		public bool IsContain(int hero_no)
		{
			return GetHeroIndex(hero_no) >= 0;
		}

		/// <summary>
		/// Returns the first slot holding hero_no, or -1. A query for -1 returns -1 instead of the
		/// first empty slot, so IsContain(-1) is false.
		/// </summary>
		public int GetHeroIndex(int hero_no)
		{
			if (hero_no == -1 || hero_no_list == null)
			{
				return -1;
			}
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] == hero_no)
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsLeaderHero(int hero_no)
		{
			// A -1 query is rejected first so that an empty leader (-1) never counts as a match.
			if (hero_no == -1)
			{
				return false;
			}
			return (leader_hero_no == hero_no);
		}

		/// <summary>
		/// Counts the slots that are not -1; for example, {4,-1,8,-1,-1} gives 2. RemoveDeckHero
		/// uses this to tell whether a leader is alone in the group.
		/// </summary>
		public int GetContainHeroCount()
		{
			int count = 0;
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] == -1)
				{
					continue;
				}
				++count;
			}
			return count;
		}

		public void Reset()
		{
			// The leader is cleared even when there is no slot array.
			leader_hero_no = -1;
			if (hero_no_list == null)
			{
				return;
			}
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				hero_no_list[i] = -1;
			}
		}

		/// <summary>
		/// Keeps every slot that holds the leader's number and clears the rest; the leader field
		/// itself is left as it is.
		/// </summary>
		public void ResetExceptLeaderHero()
		{
			if (hero_no_list == null)
			{
				return;
			}
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] == leader_hero_no)
				{
					continue;
				}
				hero_no_list[i] = -1;
			}
		}

		/// <summary>
		/// Emits one row per filled slot as {group_no, slot index, leader flag, hero number, talent
		/// section}. For example, group 3 with slots {12,-1,7,-1,-1}, leader 7 and talent 2 gives
		/// {3,0,0,12,2} and {3,2,1,7,2}. An empty group gives a zero-length array.
		/// </summary>
		public int[][] GetPartyArrayWithSetPartyAll()
		{
			List<int[]> party_list = new List<int[]>();
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] == -1)
				{
					continue;
				}
				int[] party = new int[5];
				party[0] = group_no;
				party[1] = i;
				party[2] = (leader_hero_no == hero_no_list[i] ? 1 : 0);
				party[3] = hero_no_list[i];
				party[4] = talent_section;
				party_list.Add(party);
			}
			return party_list.ToArray();
		}

		/// <summary>
		/// Same walk as above, but each row is {hero number, leader flag, slot index}; the example
		/// group gives {12,0,0} and {7,1,2}. SavePartyLocalWithNewLand hands these rows to
		/// SetPostingHero.
		/// </summary>
		public int[][] GetPartyArrayWithPostingHero()
		{
			List<int[]> party_list = new List<int[]>();
			for (int i = 0; i < hero_no_list.Length; ++i)
			{
				if (hero_no_list[i] == -1)
				{
					continue;
				}
				int[] party = new int[3];
				party[0] = hero_no_list[i];
				party[1] = (leader_hero_no == hero_no_list[i] ? 1 : 0);
				party[2] = i;
				party_list.Add(party);
			}
			return party_list.ToArray();
		}
	}

	/// <summary>
	/// is_change[i] records whether group_data[i] differs from its snapshot; IsChangeGroup builds
	/// both arrays with the same length and order.
	/// </summary>
	public class tHeroResultData
	{
		public tHeroGroupData.EType type;
		public bool[] is_change;
		public tHeroGroupData[] group_data;

		public tHeroResultData(tHeroGroupData.EType type, bool[] is_change, tHeroGroupData[] group_data)
		{
			this.type = type;
			this.is_change = is_change;
			this.group_data = group_data;
		}
	}

	// 파티 편성이 변경된 결과를 알려주는 델리게이트 함수
	public delegate void HeroRemoveDeckDelegate();

	// ------ 멤버변수들 ------
	Dictionary<tHeroGroupData.EType, tHeroGroupData[]> mGroupData;
	/// <summary>
	/// mGroupData above holds the live formations that RemoveDeckHero edits. This dictionary holds
	/// clones taken right after they were built, and IsChangeGroup compares the two.
	/// </summary>
	Dictionary<tHeroGroupData.EType, tHeroGroupData[]> mOriginalGroupData;

	#region 프로퍼티들
	/// <summary>
	/// Both dictionaries are rebuilt on every RemoveDeckHero call and stay null until the first
	/// call.
	/// </summary>
	public Dictionary<tHeroGroupData.EType, tHeroGroupData[]> GroupData { get { return mGroupData; } }
	public Dictionary<tHeroGroupData.EType, tHeroGroupData[]> OriginalGroupData { get { return mOriginalGroupData; } }
	#endregion

	/// <summary>
	/// 파티 데이터 만들기
	/// </summary>
	void MakeHeroGroupData()
	{
		// Six types are filled in: Mission, Social, NewLand, InfiniteOrdeal, InfiniteChallenge and
		// GuildStruggle_Space. Each helper uses dict.Add, so each type appears at most once.
		Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict = new Dictionary<tHeroGroupData.EType, tHeroGroupData[]>();

		MakePartyDataWithMission(dict);
		MakePartyDataWithSocial(dict);
		MakePartyDataWithNewLand(dict);
		MakePartyDataWithInfiniteOrdeal(dict);
		MakePartyDataWithInfiniteChallenge(dict);
		MakePartyDataWithGuildStruggleSpace(dict);
		
		mGroupData = dict;
		
		// The snapshot has to be taken after mGroupData is assigned and before any edits;
		// otherwise IsChangeGroup would compare the edited groups with themselves and report no
		// change.
		CloneGroupData();
	}

	void CloneGroupData()
	{
		mOriginalGroupData = new Dictionary<tHeroGroupData.EType, tHeroGroupData[]>();
		// Each type keeps its key and array order in the clone, so IsChangeGroup can pair curs[i]
		// with origs[i].
		var group_data = mGroupData.GetEnumerator();
		while (group_data.MoveNext())
		{
			var cur = group_data.Current;
			tHeroGroupData[] groups = cur.Value;
			tHeroGroupData[] clone_groups = new tHeroGroupData[groups.Length];
			for (int i = 0; i < groups.Length; ++i)
			{
				clone_groups[i] = groups[i].Clone();
			}
			mOriginalGroupData.Add(cur.Key, clone_groups);
		}
	}

	/// <summary>
	/// 임무에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithMission(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		// 임무 부대
		cPlacementGroupManager.cGroupInfo mission_data_2 = cPlacementGroupManager.Instance.getGroupInfo(2);
		cPlacementGroupManager.cGroupInfo mission_data_3 = cPlacementGroupManager.Instance.getGroupInfo(3);
		cPlacementGroupManager.cGroupInfo mission_data_4 = cPlacementGroupManager.Instance.getGroupInfo(4);
		cPlacementGroupManager.cGroupInfo mission_data_5 = cPlacementGroupManager.Instance.getGroupInfo(5);

		// The array order is groups 2, 3, 4, 5; QuerySetPartyAll copies them into server slots 1–4
		// in this order, and IsPossibleSavePartyToServer requires all four to be non-empty.
		tHeroGroupData tmp_mission_data_2 = new tHeroGroupData(tHeroGroupData.EType.Mission, 2, mission_data_2.mHeroNos, mission_data_2.mLeaderHeroNo, mission_data_2.mTalentSection);
		tHeroGroupData tmp_mission_data_3 = new tHeroGroupData(tHeroGroupData.EType.Mission, 3, mission_data_3.mHeroNos, mission_data_3.mLeaderHeroNo, mission_data_3.mTalentSection);
		tHeroGroupData tmp_mission_data_4 = new tHeroGroupData(tHeroGroupData.EType.Mission, 4, mission_data_4.mHeroNos, mission_data_4.mLeaderHeroNo, mission_data_4.mTalentSection);
		tHeroGroupData tmp_mission_data_5 = new tHeroGroupData(tHeroGroupData.EType.Mission, 5, mission_data_5.mHeroNos, mission_data_5.mLeaderHeroNo, mission_data_5.mTalentSection);

		dict.Add(tHeroGroupData.EType.Mission, new tHeroGroupData[] { tmp_mission_data_2, tmp_mission_data_3, tmp_mission_data_4, tmp_mission_data_5 });
	}

	/// <summary>
	/// 소셜에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithSocial(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		// PVP 덱
		cPlacementGroupManager.cGroupInfo pvp_data = cPlacementGroupManager.Instance.getGroupInfo(1);

		// Placement group 1 becomes the only Social group. QuerySetPartyAll sends it in server
		// slot 0 and takes the request's leader hero from it.
		tHeroGroupData tmp_pvp_data = new tHeroGroupData(tHeroGroupData.EType.Social, 1, pvp_data.mHeroNos, pvp_data.mLeaderHeroNo, pvp_data.mTalentSection);

		dict.Add(tHeroGroupData.EType.Social, new tHeroGroupData[] { tmp_pvp_data });
	}

	/// <summary>
	/// 생활구역에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithNewLand(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		cNewLandManager nl_mgr = cNewLandManager.Instance;
		List<tNewLandInfo> nl_list = nl_mgr.GetMyLandList();

		// There are five land positions, indexed by land_position. Each posting hero's slot_no
		// indexes the five-slot hero array, so both are expected to fall in 0–4.
		tHeroGroupData[] tmp_newland_data = new tHeroGroupData[5];

		int group_no = -1;
		int[] hero_nos = null;
		int leader_hero_no = -1;
		for (int i = 0; i < nl_list.Count; ++i)
		{
			group_no = nl_list[i].land_seq;
			List<tNewLandPostingHeroInfo> hero_list = nl_mgr.GetMyPostingHeroWithLandSeq(group_no);
			// A new array is made for each land so that lands never share slot storage.
			hero_nos = new int[] { -1, -1, -1, -1, -1 };
			leader_hero_no = -1;
			for (int j = 0; j < hero_list.Count; ++j)
			{
				hero_nos[hero_list[j].slot_no] = hero_list[j].hero_no;
				if (hero_list[j].is_leader == 1)
				{
					leader_hero_no = hero_list[j].hero_no;
				}
			}
			tHeroGroupData data = new tHeroGroupData(tHeroGroupData.EType.NewLand, group_no, hero_nos, leader_hero_no, nl_list[i].talent_section);
			tmp_newland_data[nl_list[i].land_position] = data;
		}

		hero_nos = new int[] { -1, -1, -1, -1, -1 };
		// A single placeholder (group -1, no heroes, talent 2) fills every position without a
		// land, so all those positions refer to the same instance.
		tHeroGroupData temporary_data = new tHeroGroupData(tHeroGroupData.EType.NewLand, -1, hero_nos, -1);
		for (int i = 0; i < 5; ++i)
		{
			if (tmp_newland_data[i] == null)
			{
				tmp_newland_data[i] = temporary_data;
			}
		}

		dict.Add(tHeroGroupData.EType.NewLand, tmp_newland_data);

	}

	/// <summary>
	/// 끝나지않은 시련에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithInfiniteOrdeal(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		// 끝나지않은 시련 부대
		cPlacementGroupManager.cGroupInfo infinite_ordeal_data = cPlacementGroupManager.Instance.getGroupInfo(6);

		// Placement group 6 is the only InfiniteOrdeal group and is sent in server slot 5.
		tHeroGroupData tmp_infinite_ordeal_data = new tHeroGroupData(tHeroGroupData.EType.InfiniteOrdeal, 6, infinite_ordeal_data.mHeroNos, infinite_ordeal_data.mLeaderHeroNo, infinite_ordeal_data.mTalentSection);

		dict.Add(tHeroGroupData.EType.InfiniteOrdeal, new tHeroGroupData[] { tmp_infinite_ordeal_data });
	}

	/// <summary>
	/// 끝나지않은 도전에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithInfiniteChallenge(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		// 끝나지않은 도전 부대
		cPlacementGroupManager.cGroupInfo infinite_challenge_data = cPlacementGroupManager.Instance.getGroupInfo(7);

		// Placement group 7 is the only InfiniteChallenge group and is sent in server slot 6.
		tHeroGroupData tmp_infinite_challenge_data = new tHeroGroupData(tHeroGroupData.EType.InfiniteChallenge, 7, infinite_challenge_data.mHeroNos, infinite_challenge_data.mLeaderHeroNo, infinite_challenge_data.mTalentSection);

		dict.Add(tHeroGroupData.EType.InfiniteChallenge, new tHeroGroupData[] { tmp_infinite_challenge_data });
	}

	/// <summary>
	/// 길드 공성전 방어부대에서 만들기
	/// </summary>
	/// <param name="dict"></param>
	void MakePartyDataWithGuildStruggleSpace(Dictionary<tHeroGroupData.EType, tHeroGroupData[]> dict)
	{
		List<tGuildStruggleMyInfo.tSpacePartyData> party_data_list = cGuildStruggleManager.Instance.MyInfo.space_party_list;
		// There are at most two space parties, and party i goes to index i. group_no is the
		// castle_space_info_no found from castle_info_no and space_num, and the slots hold
		// mercenary_no values.
		tHeroGroupData[] tmp_guild_struggle_space_data = new tHeroGroupData[2];
		int external_space_no = -1;
		int[] hero_nos = null;
		int leader_hero_no = -1;
		for (int i = 0; i < party_data_list.Count; ++i)
		{
			DataFormGuildCastleSpaceInfo data = GameData.Instance.mGuildCastleSpaceInfo.GetBySpaceNum(party_data_list[i].castle_info_no, party_data_list[i].space_num);
			external_space_no = data.castle_space_info_no;
			List<tStruggleMercenaryData> m_hero_list = party_data_list[i].hero_list;
			hero_nos = new int[] { -1, -1, -1, -1, -1 };
			leader_hero_no = -1;
			for (int j = 0; j < m_hero_list.Count; ++j)
			{
				hero_nos[m_hero_list[j].slot_no] = m_hero_list[j].mercenary_no;
				if (m_hero_list[j].is_leader == 1)
				{
					leader_hero_no = m_hero_list[j].mercenary_no;
				}
			}
			tHeroGroupData t_data = new tHeroGroupData(tHeroGroupData.EType.GuildStruggle_Space, external_space_no, hero_nos, leader_hero_no, party_data_list[i].talent_section);
			tmp_guild_struggle_space_data[i] = t_data;
		}

		hero_nos = new int[] { -1, -1, -1, -1, -1 };
		// Empty indices share one placeholder with group -1, as in the land case.
		tHeroGroupData temporary_data = new tHeroGroupData(tHeroGroupData.EType.GuildStruggle_Space, -1, hero_nos, -1);
		for (int i = 0; i < 2; ++i)
		{
			if (tmp_guild_struggle_space_data[i] == null)
			{
				tmp_guild_struggle_space_data[i] = temporary_data;
			}
		}

		dict.Add(tHeroGroupData.EType.GuildStruggle_Space, tmp_guild_struggle_space_data);

	}

	/// <summary>
	/// 컨트롤 시작!
	/// </summary>
	public void RemoveDeckHero(int hero_no, HeroRemoveDeckDelegate callback = null)
	{
		// Rebuilding from the managers on every call means that edits made by an earlier call
		// never carry over.
		MakeHeroGroupData();

		// At least one other owned hero must have a status other than Hire or Search. This also
		// guarantees that the Mission/Social replacement search below finds a candidate.
		if (!IsPossibleRemoveDeckHero(hero_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_DONT_ALL_REMOVE_DECK"));
			return;
		}
		
		// 길드 공성전 방어부대에 있는 경우 해임 불가입니다.
		if (IsContainGuildStruggleSpace(hero_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_REMOVE_DECK"));
			return;
		}

		// Every group of every type is visited, so the hero is removed from all formations at
		// once, not just the first one that holds it.
		var group_data_enumerator = mGroupData.GetEnumerator();
		while (group_data_enumerator.MoveNext())
		{
			var cur = group_data_enumerator.Current;
			foreach (tHeroGroupData group in cur.Value)
			{
				if (!group.IsContain(hero_no))
				{
					continue;
				}

				int hero_index = group.GetHeroIndex(hero_no);
				// A leader cannot simply be cleared, because IsPossibleSavePartyToServer rejects
				// any non-empty party without a leader.
				if (group.IsLeaderHero(hero_no))
				{
					int cur_total_hero_count = group.GetContainHeroCount();
					// A count below 2 means the leader is the only hero in this group.
					if (cur_total_hero_count < 2)
					{
						switch (group.type)
						{
						// Mission and Social groups must not become empty, so the leader's slot
						// goes to the first owned hero that is neither this hero nor in Hire or
						// Search status, and that hero becomes leader.
						case tHeroGroupData.EType.Mission:
						case tHeroGroupData.EType.Social:
							List<cHeroInfo> hero_list = GlobalData.Instance.UserInfo.GetAllHeros();
							for (int i = 0; i < hero_list.Count; ++i)
							{
								if (hero_list[i].hero_no == hero_no)
								{
									continue;
								}
								if (hero_list[i].hero_status == cHeroInfo.EHeroStatus.Hire || hero_list[i].hero_status == cHeroInfo.EHeroStatus.Search)
								{
									continue;
								}
								group.hero_no_list[hero_index] = hero_list[i].hero_no;
								group.leader_hero_no = hero_list[i].hero_no;
								break;
							}
							break;
						// For every other type, the group is allowed to become empty, so the slot
						// and the leader are both cleared.
						default:
							group.hero_no_list[hero_index] = -1;
							group.leader_hero_no = -1;
							break;
						}
					}
					else
					{
						// The loop does not break, so the last remaining hero becomes leader. For
						// example, removing leader 9 from {5,9,-1,3,-1}: j=0 clears slot 1 and
						// sets leader 5, j=1 now reads -1 and is skipped, and j=3 sets leader 3,
						// giving {5,-1,-1,3,-1} with leader 3.
						for (int j = 0; j < group.hero_no_list.Length; ++j)
						{
							if (group.hero_no_list[j] == -1)
							{
								continue;
							}
							if (group.hero_no_list[j] == hero_no)
							{
								continue;
							}
							group.hero_no_list[hero_index] = -1;
							group.leader_hero_no = group.hero_no_list[j];
						}
					}
				}
				else
				{
					// A non-leader only loses its own slot, and the leader stays as it was.
					group.hero_no_list[hero_index] = -1;
				}
			}
		}

		// SetParty is reached only after every group has been edited.
		SetParty(callback);
	}

	/// <summary>
	/// 길드 공성전 방어부대 포함하는지
	/// </summary>
	/// <param name="hero_no"></param>
	bool IsContainGuildStruggleSpace(int hero_no)
	{
		bool result = cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(hero_no);
		
		return result;
	}

	/// <summary>
	/// 파티에서 제외할 수 있는지
	/// </summary>
	/// <param name="hero_no"></param>
	/// <returns></returns>
	bool IsPossibleRemoveDeckHero(int hero_no)
	{
		// Returns true as soon as one other hero qualifies; it returns false for an empty hero
		// list or one that holds only this hero.
		List<cHeroInfo> hero_list = GlobalData.Instance.UserInfo.GetAllHeros();
		for (int i = 0; i < hero_list.Count; ++i)
		{
			if (hero_list[i].hero_no == hero_no)
			{
				continue;
			}
			if (hero_list[i].hero_status == cHeroInfo.EHeroStatus.Hire || hero_list[i].hero_status == cHeroInfo.EHeroStatus.Search)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 그룹 정보가 변경되었는지 확인
	/// </summary>
	/// <returns></returns>
	public Dictionary<tHeroGroupData.EType, tHeroResultData> IsChangeGroup()
	{
		// For each type, every live group is paired with its clone at the same index. For example,
		// if only mission group 3 was edited, Mission gets is_change {false,true,false,false}. The
		// result holds the live group arrays, not copies.
		var cur_group_enumator = mGroupData.GetEnumerator();
		Dictionary<tHeroGroupData.EType, tHeroResultData> result = new Dictionary<tHeroGroupData.EType, tHeroResultData>();
		while (cur_group_enumator.MoveNext())
		{
			var cur = cur_group_enumator.Current;
			tHeroGroupData.EType key = cur.Key;

			tHeroGroupData[] curs = mGroupData[key];
			tHeroGroupData[] origs = mOriginalGroupData[key]; 
			bool[] ret = new bool[curs.Length];
			for (int i = 0; i < curs.Length; ++i)
			{
				bool is_same = origs[i].IsSame(curs[i]);
				ret[i] = !is_same;
			}
			result.Add(key, new tHeroResultData(key, ret, curs));
		}
		return result;
	}

	/// <summary>
	/// 파티 정보를 변경해줍니다.
	/// </summary>
	void SetParty(HeroRemoveDeckDelegate callback = null)
	{
		// The success popup and the callback run only when the save reports success.
		Dictionary<tHeroGroupData.EType, tHeroResultData> result = IsChangeGroup();
		QuerySetPartyAll(result, (bool is_success)=>{
			if (is_success)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SUCCESS_ALL_REMOVE_DECK"));
				if (callback != null)
				{
					callback();
				}
			}
		});
	}
	
	/// <summary>
	/// 파티 정보 변경 요청 쿼리 (네트워크)
	/// </summary>
	void QuerySetPartyAll(Dictionary<tHeroGroupData.EType, tHeroResultData> result, cNetworkManager.RequestFinishDelegate request_callback)
	{
		// The order of this list sets the party_list indices used below: 0 Mission, 1 Social, 2
		// NewLand, 3 InfiniteOrdeal, 4 InfiniteChallenge, 5 GuildStruggle_Space.
		List<tHeroGroupData.EType> m_type_list = new List<tHeroGroupData.EType>();
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.Mission);	// 0
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.Social);	// 1
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.NewLand);	// 2
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.InfiniteOrdeal);	// 3
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.InfiniteChallenge);	// 4
		m_type_list.Add(cHeroRemoveDeckController.tHeroGroupData.EType.GuildStruggle_Space);	// 5

		List<int[][][]> party_list = new List<int[][][]>();
		for (int i = 0; i < m_type_list.Count; ++i)
		{
			// Each entry holds one row array per group of that type; a group without heroes
			// contributes a zero-length array, and a type missing from result contributes no
			// groups.
			party_list.Add(MakePartyList(result, m_type_list[i]));
		}

		// Any changed group of a type other than GuildStruggle_Space, including Social and
		// NewLand, sets is_any_change_mission; the break stops at the first changed group of each
		// type.
		bool is_any_change_mission = false;
		bool is_any_change_guild_struggle = false;
		var iter = result.GetEnumerator();
		while (iter.MoveNext())
		{
			var cur = iter.Current;
			for (int i = 0; i < cur.Value.group_data.Length; ++i)
			{
				if (cur.Value.is_change[i])
				{
					if (cur.Key == cHeroRemoveDeckController.tHeroGroupData.EType.GuildStruggle_Space)
					{
						is_any_change_guild_struggle = true;
					}
					else
					{
						is_any_change_mission = true;
					}
					break;
				}
			}
		}

		//이전에는 모두 변경없으면 로컬 데이터만 변경했는데 현재에는 모든 편성 변경시점에 로컬 데이터 저장하도록 변경됐다.
		if (is_any_change_mission == false && is_any_change_guild_struggle == false)
		{
			// With nothing changed, no request is sent: the local data is rewritten from the
			// result and the callback is told it succeeded.
			cHeroRemoveDeckController.tHeroResultData[] tmp_result_list = new cHeroRemoveDeckController.tHeroResultData[result.Count];
			int tmp_index = 0;
			var enumerator = result.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var cur = enumerator.Current;
				tmp_result_list[tmp_index++] = cur.Value;
			}
			SavePartyLocal(tmp_result_list);

			if (request_callback != null)
			{
				request_callback(true);
			}

			return;
		}

		// The request's leader starts as placement group 1's leader. If that hero is not found,
		// the method returns without sending anything and without calling request_callback.
		int tmp_leader_hero_no = cPlacementGroupManager.Instance.getGroupInfo(1).mLeaderHeroNo;
		cHeroInfo leader = GlobalData.Instance.UserInfo.GetHero(tmp_leader_hero_no);
		if (leader == null)
			return;
		int tmp_leader_hero_info_no = leader.hero_info_no;

		// The leader number and its info number are replaced by the new Social leader.
		if (result.ContainsKey(cHeroRemoveDeckController.tHeroGroupData.EType.Social))
		{
			cHeroRemoveDeckController.tHeroResultData pvp_reuslt = result[cHeroRemoveDeckController.tHeroGroupData.EType.Social];
			tmp_leader_hero_no = pvp_reuslt.group_data[0].leader_hero_no;
			leader = GlobalData.Instance.UserInfo.GetHero(tmp_leader_hero_no);
			if (leader != null)
				tmp_leader_hero_info_no = leader.hero_info_no;
		}

		// On a validation failure, a popup has already been shown and request_callback is not
		// called.
		if (IsPossibleSavePartyToServer(party_list) == false)
		{
			return;
		}

		// The seven server slots are 0 Social, 1–4 mission groups 2–5, 5 InfiniteOrdeal and 6
		// InfiniteChallenge. All slots start out as the same empty_list array, and each slot that
		// is filled gets a new array from GetPartyIntArray. Leader and talent entries start at 0.
		int[] empty_list = new int[] { -1, -1, -1, -1, -1 };
		int[][] mission_party_list = new int[][] { empty_list, empty_list, empty_list, empty_list, empty_list, empty_list, empty_list };
		int[] mission_leader_index = new int[7];
		int[] mission_talent_section = new int[7];

		mission_party_list[0] = GetPartyIntArray(party_list[1][0]);
		mission_leader_index[0] = GetPartyLeaderIndex(party_list[1][0]);
		mission_talent_section[0] = GetPartyTalentSection(party_list[1][0]);
		for (int i = 0; i < party_list[0].Length; ++i)
		{
			mission_party_list[i + 1] = GetPartyIntArray(party_list[0][i]);
			mission_leader_index[i + 1] = GetPartyLeaderIndex(party_list[0][i]);
			mission_talent_section[i + 1] = GetPartyTalentSection(party_list[0][i]);
		}

		// party_list[3] holds one entry whenever InfiniteOrdeal is in result. An ordeal group
		// without heroes still fills slot 5, with five -1s, leader -1 and talent 2.
		if (party_list[3].Length > 0)
		{
			mission_party_list[5] = GetPartyIntArray(party_list[3][0]);
			mission_leader_index[5] = GetPartyLeaderIndex(party_list[3][0]);
			mission_talent_section[5] = GetPartyTalentSection(party_list[3][0]);
		}
		
		if (party_list[4].Length > 0)
		{
			mission_party_list[6] = GetPartyIntArray(party_list[4][0]);
			mission_leader_index[6] = GetPartyLeaderIndex(party_list[4][0]);
			mission_talent_section[6] = GetPartyTalentSection(party_list[4][0]);
		}
		
		List<int[]> land_party_list = new List<int[]>();
		List<int> land_leader_index = new List<int>();
		List<int> land_seq = new List<int>();
		List<int> land_talent_section = new List<int>();
		// Lands without heroes give empty row arrays and are skipped, so they are not sent. The
		// four land lists are filled together and stay index-aligned, and land_seq gets each
		// land's sequence from GetPartySortNo.
		for (int i = 0; i < party_list[2].Length; ++i)
		{
			if (party_list[2][i].Length <= 0)
			{
				continue;
			}
			land_party_list.Add(GetPartyIntArray(party_list[2][i]));
			land_leader_index.Add(GetPartyLeaderIndex(party_list[2][i]));
			land_seq.Add(GetPartySortNo(party_list[2][i]));
			land_talent_section.Add(GetPartyTalentSection(party_list[2][i]));
		}

		// 길드 공성전 방어부대 세팅
		Dictionary<int, tGuildStruggleMyInfo.tSpacePartyData> guild_struggle_party_data_dict = new Dictionary<int, tGuildStruggleMyInfo.tSpacePartyData>();
		List<int> talent_section_list = new List<int>();
		// Each guild space party is turned back into five mercenary entries (empty slots included
		// as -1), keyed by castle_space_info_no. Parties whose space number has no castle space
		// info are left out together with their talent section.
		for (int i = 0; i < party_list[5].Length; ++i)
		{
			if (party_list[5][i].Length <= 0)
			{
				continue;
			}
			int tmp_sort_no = GetPartySortNo(party_list[5][i]);
			int tmp_talent_section = GetPartyTalentSection(party_list[5][i]);
			DataFormGuildCastleSpaceInfo tmp_data = GameData.Instance.mGuildCastleSpaceInfo.Get(tmp_sort_no);
			if (tmp_data != null)
			{
				tGuildStruggleMyInfo.tSpacePartyData tmp_party = new tGuildStruggleMyInfo.tSpacePartyData();
				tmp_party.castle_info_no = tmp_data.castle_info_no;
				tmp_party.space_num = tmp_data.space_num;
				int leader_index = GetPartyLeaderIndex(party_list[5][i]);
				int[] hero_nos = GetPartyIntArray(party_list[5][i]);
				for (int j = 0; j < hero_nos.Length; ++j)
				{
					tStruggleMercenaryData data = new tStruggleMercenaryData();
					data.slot_no = j;
					data.is_leader = (j == leader_index ? 1: 0);
					data.mercenary_no = hero_nos[j];
					tmp_party.hero_list.Add(data);
				}
				guild_struggle_party_data_dict.Add(tmp_data.castle_space_info_no, tmp_party);
				talent_section_list.Add(tmp_talent_section);
			}
		}

		// OnFinish is assigned before any request is sent, so whichever request finishes the chain
		// runs this handler.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				// On success, every result type is written locally before the caller is told.
				cHeroRemoveDeckController.tHeroResultData[] tmp_result_list = new cHeroRemoveDeckController.tHeroResultData[result.Count];
				int tmp_index = 0;
				var enumerator = result.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var cur = enumerator.Current;
					tmp_result_list[tmp_index++] = cur.Value;
				}
				SavePartyLocal(tmp_result_list);
				if (request_callback != null)
				{
					request_callback(is_success);
				}
			}
			else
			{
				// On failure, OnFinish is replaced before the refresh requests below are sent, so
				// the refresh's completion runs this inner handler instead.
				Protocol.OnFinish = (bool is_success2) =>
				{
					ScreenLock.Instance.UnLock();
					if (is_success2)
					{

						List<int> index_list = new List<int>();
						cHeroRemoveDeckController.tHeroResultData land_result = result[cHeroRemoveDeckController.tHeroGroupData.EType.NewLand];
						// After the refresh, any sent land whose sequence no longer resolves
						// through the land manager is recorded by its position in the aligned
						// lists.
						for (int i = 0; i < land_seq.Count; ++i)
						{
							if (land_seq[i] == -1)
							{
								continue;
							}
							tNewLandInfo info = cNewLandManager.Instance.MyInfo.GetLand(land_seq[i]);
							if (info == null)
							{
								index_list.Add(i);
								// 자유되면서 땅도 사라지우지기때문에 로컬 땅 데이터는 남겨지만 결국 삭제시킬것이다.
							}
						}

						// 땅 처리
						for (int i = index_list.Count - 1; i >= 0; --i)
						{
							// Indices are removed from the highest down so that lower ones stay
							// valid; for example, index_list {0,2} removes 2 and then 0. land_seq
							// is removed last because the reset loop still reads it.
							land_party_list.RemoveAt(index_list[i]);
							land_leader_index.RemoveAt(index_list[i]);
							land_talent_section.RemoveAt(index_list[i]);
							for (int j = 0; j < land_result.group_data.Length; ++j)
							{
								if (land_seq[index_list[i]] == land_result.group_data[j].group_no)	// 같은면 리셋
								{
									// Resetting the matching live group also empties that land in
									// the result, so the later local save posts no heroes there.
									land_result.group_data[j].Reset();
								}
							}
							land_seq.RemoveAt(index_list[i]);
						}

						// This third handler writes local data only on success, but it passes the
						// outcome to request_callback in both cases.
						Protocol.OnFinish = (bool is_success3) =>
						{
							ScreenLock.Instance.UnLock();
							if (is_success3)
							{
								cHeroRemoveDeckController.tHeroResultData[] tmp_result_list = new cHeroRemoveDeckController.tHeroResultData[result.Count];
								int tmp_index = 0;
								var enumerator = result.GetEnumerator();
								while (enumerator.MoveNext())
								{
									var cur = enumerator.Current;
									tmp_result_list[tmp_index++] = cur.Value;
								}
								SavePartyLocal(tmp_result_list);
							}
							if (request_callback != null)
							{
								request_callback(is_success3);
							}
						};

						ScreenLock.Instance.LockNetwork();
						// The retry resends only SetPartyAllNew2 with the pruned land lists; the
						// guild space parties are not sent again.
						Protocol.SetPartyAllNew2(tmp_leader_hero_no, tmp_leader_hero_info_no, mission_party_list, mission_leader_index, mission_talent_section, land_party_list, land_leader_index, land_seq, land_talent_section, new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
					}
				};

				// 생활구역 및 길드 공성전 정보 갱신
				ScreenLock.Instance.LockNetwork();
				// Land info is always refreshed, and guild-siege info only when the user belongs
				// to a guild (mGuildNo > 0). If the refresh reports failure, the inner handler
				// does nothing and request_callback is not called.
				Protocol.NewLandMyInfoSimple(new tNetworkReceiver(this, ResultNewLandGetMyLandList, cNetworkManager.ERetryType.ForceRetry));
				if (GlobalData.Instance.UserInfo.mGuildNo > 0)
				{
					Protocol.GuildStruggleMyInfo(new tNetworkReceiver(this, ResultGuildStruggleMyInfo, cNetworkManager.ERetryType.ForceRetry));
				}
			}
		};

		if (is_any_change_guild_struggle)
		{
			// When guild parties changed, their request goes out before the main save, and both
			// complete through the same OnFinish.
			Protocol.GuildStruggleSetParty(guild_struggle_party_data_dict, talent_section_list, new tNetworkReceiver(this, ResultGuildStruggleSetParty, cNetworkManager.ERetryType.ForceRetry));
		}

		Protocol.SetPartyAllNew2(
			tmp_leader_hero_no	, tmp_leader_hero_info_no,
			mission_party_list	,
			mission_leader_index,
			mission_talent_section,
			land_party_list		,
			land_leader_index	,
			land_seq			,
			land_talent_section	,
			new tNetworkReceiver(this, ResultSaveParty, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Rebuilds the guild-siege info from the response on 200 and reports 1 to the queue. Every
	/// failure reports 0, after a popup unless the error is global.
	/// </summary>
	void ResultGuildStruggleMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result_status_code = res.Status;
		switch (result_status_code)
		{
			case 200:   // 획득 성공
				{
					JsonData json_data = res.ResultJson;
					cGuildStruggleManager.Instance.MyInfo.Build(json_data);
					next_step_callback(1);
				}
				break;
			default:
				{
					// 전역 에러 처리
					if (res.is_global_error == true)
					{
						next_step_callback(0);
						return;
					}

					switch (result_status_code)
					{
						// A 401 shows the expulsion popup; when it is confirmed, the Lobby scene
						// is loaded and only then is 0 reported.
						case 401:
							{
								//현재 길드 공성전에서 추방됐을 경우 로비로 이동
								Popup.ShowUpFader
								(
									DataString.Get("NETWORK_ERROR_NOTICE"),
									DataString.Get("UI_TEXT_POPUP_ERROR_GUILD_EXPELLED"),
									Popup.Type.OK
								).clickOk = delegate
								{
									SceneChanger.LoadLevel("Lobby");
									next_step_callback(0);
								};
							}
							break;
						default:
							Popup.ShowUpFader
							(
								DataString.Get("NETWORK_ERROR_NOTICE"),
								DataString.GetNetErrMsg(res),
								Popup.Type.OK
							).clickOk = delegate
							{
								next_step_callback(0);
							};
							break;
					}
				}
				break;
		}
	}

	void ResultGuildStruggleSetParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// The screen lock is released first, whatever the status.
		ScreenLock.Instance.UnLock();

		int result_status_code = res.Status;
		switch (result_status_code)
		{
			case 200:   // 성공
				{
					next_step_callback(1);
				}
				break;
			default:
				{
					// 전역 에러 처리
					if (res.is_global_error == true)
					{
						next_step_callback(0);
						return;
					}

					switch (result_status_code)
					{
						// A 403 reports 0 and then loads the Lobby scene, the reverse of the 401
						// order in ResultGuildStruggleMyInfo.
						case 403:
							//길드 공성 가입불가 - 길드에 가입하지 않은 경우 "팝업 - 확인" 팝업이 출력되고, 로비 화면으로 이동합니다.
							Popup.ShowUpFader(
								DataString.Get("UI_TITLE_NOTICE"),
								DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_NO_GUILD")
								).clickOk = delegate
								{
									next_step_callback(0);
									SceneChanger.LoadLevel("Lobby");
								};
							break;
						default:
							Popup.ShowUpFader
							(
								DataString.Get("NETWORK_ERROR_NOTICE"),
								DataString.GetNetErrMsg(res),
								Popup.Type.OK
							).clickOk = delegate
							{
								next_step_callback(0);
							};
							break;
					}
				}
				break;
		}
	}

	void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// The screen lock is released first, whatever the status.
		ScreenLock.Instance.UnLock();
		
		int result_status_code = res.Status;
		switch (result_status_code)
		{
			case 200:   // 성공
				{
					// 파티 편성 저장
					if (mGroupData.ContainsKey(cHeroRemoveDeckController.tHeroGroupData.EType.Mission))
					{
						// After a successful save, each Mission group stores its
						// GetTutorialHeroPos value under a key made from its group number, and the
						// user data is saved after each write.
						tHeroGroupData[] tmp_group_data_list = mGroupData[cHeroRemoveDeckController.tHeroGroupData.EType.Mission];
						for (int i = 0; i < tmp_group_data_list.Length; ++i)
						{
							string tutorial_hero_key = PlayerPrefsString.GetTutorialHeroPosition(tmp_group_data_list[i].group_no);
							cCustomPrefs.SetInt(tutorial_hero_key, GetTutorialHeroPos(tmp_group_data_list[i]), true);

							cCustomPrefs.Save_UserData();
						}
					}

					next_step_callback(1);
				}
				break;
			default:
				{
					// 전역 에러 처리
					if (res.is_global_error == true)
					{
						next_step_callback(0);
						return;
					}

					// 일부의 경우 팝업을 전혀 띄우지 않아야 하는 경우가 있다.
					switch (result_status_code)
					{
						// A 401 reports failure without any popup.
						case 401:
							next_step_callback(0);
							return;
						default:
							break;
					}

					Popup.ShowUpFader
					(
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK
					).clickOk = delegate
					{
						next_step_callback(0);
					};
				}
				break;
		}
	}

	/// <summary>
	/// Returns the index of the first slot holding -999, or -2 if there is none; for example,
	/// {3,-999,-1,-1,-1} gives 1.
	/// </summary>
	int GetTutorialHeroPos(cHeroRemoveDeckController.tHeroGroupData group_data)
	{
		for (int i = 0; i < group_data.hero_no_list.Length; ++i)
		{
			if (group_data.hero_no_list[i] == -1)
			{
				continue;
			}

			if (group_data.hero_no_list[i] == -999)
			{
				return i;
			}
		}

		return -2;
	}

	void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// Used by the refresh after a failed save; on 200 the land manager's own info is rebuilt
		// from the response before 1 is reported.
		int result_status_code = res.Status;
		switch (result_status_code)
		{
			case 200:   // 획득 성공
				{
					JsonData json_data = res.ResultJson;
					cNewLandManager.Instance.BuildMyInfo(json_data);
					next_step_callback(1);
				}
				break;
			default:
				{
					// 전역 에러 처리
					if (res.is_global_error == true)
					{
						next_step_callback(0);
						return;
					}

					Popup.ShowUpFader
					(
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK
					).clickOk = delegate
					{
						next_step_callback(0);
					};
				}
				break;
		}
	}

	/// <summary>
	/// 파티 리스트를 만든다.
	/// </summary>
	/// <returns></returns>
	public int[][][] MakePartyList(Dictionary<tHeroGroupData.EType, tHeroResultData> result_dict, tHeroGroupData.EType type)
	{
		List<int[][]> tmp_party_list = new List<int[][]>();
		tHeroResultData tmp_data = null;
		// A type missing from result_dict, or mapped to null, gives an empty array, so
		// QuerySetPartyAll and IsPossibleSavePartyToServer see that type as having no groups.
		if (!result_dict.ContainsKey(type))
		{
			return tmp_party_list.ToArray();
		}
		tmp_data = result_dict[type];

		if (tmp_data == null)
		{
			return tmp_party_list.ToArray();
		}
		
		// In both branches, each group becomes one row array in group order, built by
		// GetPartyArrayWithSetPartyAll.
		if (type == tHeroGroupData.EType.NewLand)
		{
			for (int i = 0; i < tmp_data.group_data.Length; ++i)
			{
				int[][] party = tmp_data.group_data[i].GetPartyArrayWithSetPartyAll();
				tmp_party_list.Add(party);
			}
		}
		else
		{
			for (int i = 0; i < tmp_data.group_data.Length; ++i)
			{
				int[][] party = tmp_data.group_data[i].GetPartyArrayWithSetPartyAll();
				tmp_party_list.Add(party);
			}
		}

		return tmp_party_list.ToArray();
	}

	/// <summary>
	/// 로컬 데이터에 저장시켜준다.
	/// </summary>
	public void SavePartyLocal(params cHeroRemoveDeckController.tHeroResultData[] results)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;

		// All party heroes are reset first, and each type's saver then sets the status of its own
		// heroes again. Types without a case, such as NewLand_Temporary, are ignored.
		user.InitAllPartyHero();

		for (int i = 0; i < results.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroResultData result = results[i];
			switch (result.type)
			{
			case cHeroRemoveDeckController.tHeroGroupData.EType.Mission:
			case cHeroRemoveDeckController.tHeroGroupData.EType.InfiniteOrdeal:
			case cHeroRemoveDeckController.tHeroGroupData.EType.InfiniteChallenge:
				SavePartyLocalWithNormal(result);
				break;
			case cHeroRemoveDeckController.tHeroGroupData.EType.Social:
				SavePartyLocalWithSocial(result);
				break;
			case cHeroRemoveDeckController.tHeroGroupData.EType.NewLand:
				SavePartyLocalWithNewLand(result);
				break;
			case cHeroRemoveDeckController.tHeroGroupData.EType.GuildStruggle_Space:
				SavePartyLocalWithGuildStruggleSpace(result);
				break;
			}
		}
	}

	void SavePartyLocalWithNormal(cHeroRemoveDeckController.tHeroResultData result)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;

		for (int i = 0; i < result.group_data.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroGroupData data = result.group_data[i];
			cPlacementGroupManager.cGroupInfo info = cPlacementGroupManager.Instance.getGroupInfo(data.group_no);
			// The slots and the leader come from the group, but the talent section kept is the one
			// already stored in the placement group info.
			info.setData(data.group_no, data.leader_hero_no, data.hero_no_list[0], data.hero_no_list[1], data.hero_no_list[2], data.hero_no_list[3], data.hero_no_list[4], info.mTalentSection);
			for (int j = 0; j < data.hero_no_list.Length; ++j)
			{
				cHeroInfo hero = user.GetHero(data.hero_no_list[j]);
				if (hero == null)
				{
					continue;
				}
				// A hero in both a Mission and a Social group ends up with the status set by
				// whichever result comes later in the array.
				hero.hero_status = cHeroInfo.EHeroStatus.Active;
			}
		}
	}

	void SavePartyLocalWithSocial(cHeroRemoveDeckController.tHeroResultData result)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;
		
		for (int i = 0; i < result.group_data.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroGroupData data = result.group_data[i];
			cPlacementGroupManager.cGroupInfo info = cPlacementGroupManager.Instance.getGroupInfo(data.group_no);
			info.setData(data.group_no, data.leader_hero_no, data.hero_no_list[0], data.hero_no_list[1], data.hero_no_list[2], data.hero_no_list[3], data.hero_no_list[4], info.mTalentSection);
			for (int j = 0; j < data.hero_no_list.Length; ++j)
			{
				cHeroInfo hero = user.GetHero(data.hero_no_list[j]);
				if (hero == null)
				{
					continue;
				}
				// Social heroes get Group status, while the other placement types get Active.
				hero.hero_status = cHeroInfo.EHeroStatus.Group;
			}
		}
	}

	void SavePartyLocalWithNewLand(cHeroRemoveDeckController.tHeroResultData result)
	{
		// All lands are cleared in one pass before any are re-posted, so a hero moved from one
		// land to another is not left posted in both. Placeholder groups pass a land sequence of
		// -1 as well.
		for (int i = 0; i < result.group_data.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroGroupData data = result.group_data[i];
			int land_seq = data.group_no;
			cNewLandManager.Instance.RemovePosingHero(land_seq);
		}

		cUserInfo user = GlobalData.Instance.UserInfo;
		for (int i = 0; i < result.group_data.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroGroupData data = result.group_data[i];
			int land_seq = data.group_no;
			int[][] party = data.GetPartyArrayWithPostingHero();
			cNewLandManager.Instance.SetPostingHero(land_seq, party);
		}
	}

	/// <summary>
	/// 로컬 데이터에 저장시켜준다.
	/// </summary>
	void SavePartyLocalWithGuildStruggleSpace(cHeroRemoveDeckController.tHeroResultData result)
	{
		//Party 구조가 내 정보에 저장된 중첩구조와 다른 상황
		cUserInfo user = GlobalData.Instance.UserInfo;
		for (int i = 0; i < result.group_data.Length; ++i)
		{
			cHeroRemoveDeckController.tHeroGroupData tmp_data = result.group_data[i];
			// For guild spaces, group_no holds the castle space info number, which is mapped back
			// to castle_info_no and space_num.
			int castle_space_info_no = tmp_data.group_no;
			DataFormGuildCastleSpaceInfo data = GameData.Instance.mGuildCastleSpaceInfo.Get(castle_space_info_no);
			if (data == null)
			{
				// Groups whose number has no castle space info are skipped.
				continue;
			}
			int[][] party = tmp_data.GetPartyArrayWithSetPartyAll();
			cGuildStruggleManager.Instance.MyInfo.UpdateParty(data.castle_info_no, data.space_num, party, tmp_data.talent_section);
		}
	}

	/// <summary>
	/// 파티를 서버에 저장시킬 수 있는지 (미션, pvp 등이 체인 시켜봐도 있는지)
	/// </summary>
	bool IsPossibleSavePartyToServer(List<int[][][]> party_list_result)
	{
		// The index numbers follow the type order in QuerySetPartyAll: 1 is Social, which needs a
		// non-empty group; 0 is Mission, which needs four groups, all non-empty.
		if (party_list_result[1].Length < 1 || IsEmptyParty(party_list_result[1][0]) == true)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_PVP"));
			return false;
		}
		
		if (party_list_result[0].Length < 4 ||
			IsEmptyParty(party_list_result[0][0]) ||
			IsEmptyParty(party_list_result[0][1]) ||
			IsEmptyParty(party_list_result[0][2]) ||
			IsEmptyParty(party_list_result[0][3]))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_MISSION"));
			return false;
		}

		for (int i = 0; i < party_list_result.Count; ++i)
		{
			for (int j = 0; j < party_list_result[i].Length; ++j)
			{
				// Across every type, any party that has heroes must have a row flagged as leader.
				if (!IsEmptyParty(party_list_result[i][j]) && IsEmptyLeader(party_list_result[i][j]))
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_DECK_LEADER"));
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 파티가 비어있는 상태인지 확인
	/// </summary>
	/// <param name="party_list"></param>
	bool IsEmptyParty(int[][] party_list)
	{
		// Rows from GetPartyArrayWithSetPartyAll never hold -1 in the hero field, so in practice
		// this is true only when there are no rows.
		bool is_empty = true;
		for (int i = 0; i < party_list.Length; ++i)
		{
			if (party_list[i][3] != -1)
			{
				is_empty = false;
			}
		}
		return is_empty;
	}

	/// <summary>
	/// 리더가 비어있는 상태인지 확인
	/// </summary>
	/// <param name="party_list"></param>
	/// <returns></returns>
	bool IsEmptyLeader(int[][] party_list)
	{
		// True when no row carries leader flag 1, which includes the case of no rows.
		bool is_empty = true;
		for (int i = 0; i < party_list.Length; ++i)
		{
			if (party_list[i][2] == 1)
			{
				is_empty = false;
			}
		}
		return is_empty;
	}

	/// <summary>
	/// 5개씩 그룹을 만든
	/// </summary>
	/// <param name="party_list"></param>
	/// <returns></returns>
	int[] GetPartyIntArray(int[][] party_list)
	{
		// Rebuilds the five-slot array from rows. For example, rows {3,0,0,12,2} and {3,2,1,7,2}
		// give {12,-1,7,-1,-1}. A slot value outside 0–4 would throw IndexOutOfRangeException.
		int[] return_list = new int[]{-1, -1, -1, -1, -1};
		for (int i = 0; i < party_list.Length; ++i)
		{
			return_list[party_list[i][1]] = party_list[i][3];
		}
		return return_list;
	}
	/// <summary>
	/// 그룹에서 리더 index 받아오기
	/// </summary>
	/// <param name="party_list"></param>
	/// <returns></returns>
	int GetPartyLeaderIndex(int[][] party_list)
	{
		// Returns the slot index of the leader row (2 in the example above), or -1 when no row is
		// flagged.
		int leader_index = -1;
		for (int i = 0; i < party_list.Length; ++i)
		{
			if (party_list[i][2] == 1)
			{
				leader_index = party_list[i][1];
			}
		}
		return leader_index;
	}

	int GetPartyTalentSection(int[][] party_list)
	{
		// Returns the last row's talent section, which is the same for every row of a group, or 2
		// when there are no rows.
		int talent_section = 2;
		for (int i = 0; i < party_list.Length; ++i)
		{
			talent_section = party_list[i][4];
		}
		return talent_section;
	}

	int GetPartySortNo(int[][] party_list)
	{
		// Returns the last row's group number, which is a land sequence or a castle space info
		// number here, or -1 when there are no rows.
		int sort_no = -1;
		for (int i = 0; i < party_list.Length; ++i)
		{
			sort_no = party_list[i][0];
		}
		return sort_no;
	}
}
