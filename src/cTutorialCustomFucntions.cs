using System.Collections.Generic;
using LitJson;

public class cTutorialCustomFucntions
{
	/// <summary>
	/// Always returns a one-element array. If no hero matches the tutorial_friend_info_no constant,
	/// that element stays null, so callers see length 1 either way.
	/// </summary>
	public static cFriendInfo[] GetRecommendFriendList()
	{
		cFriendInfo[] recommendList = new cFriendInfo[1];

		DataFormHero hero = GameData.Instance.mHeros.GetHero(cDataUtil.GetConstant("tutorial_friend_info_no"));

		if (hero != null)
		{
			cFriendInfo friendInfo = new cFriendInfo();
			friendInfo.mNick = DataString.Get("UI_LABEL_TUTORIAL");
			friendInfo.thumbnail = "Thumnail";
			friendInfo.mCurrentLordNo = 1;
			friendInfo.LordInfo = new cLordInfo(1, 1);
			// The entry uses user number -1 and the Tutorial friend type instead of a real
			// friend's data.
			friendInfo.setFriendUserNo(-1);
			friendInfo.mFriendType = cFriendInfo.EFriendType.Tutorial;

			cHeroInfo heroInfo = new cHeroInfo(-1, hero);

			heroInfo.HeroType = cHeroInfo.EHeroType.Friend;
			heroInfo.LevelInfo.Exp = 0;

			friendInfo.LeaderHero = heroInfo;

			recommendList[0] = friendInfo;
		}

		return recommendList;
	}

	/// <summary>
	/// Hero -999 comes first only while at least one of tutorials 708, 1006 or 906 is incomplete.
	/// Once all three are done, every pair returns 0 and this comparer imposes no order.
	/// </summary>
	public static int TutorialHeroManagementCompare(cHeroInfo s1, cHeroInfo s2)
	{
		// 아직 강력한 용병을 확인하지 못했으면 강력한 용병 항상 제일 상단에 표시
		if (cTutorialManager.Instance.IsCompleteTutorialSingle(708) == false || cTutorialManager.Instance.IsCompleteTutorialSingle(1006) == false || cTutorialManager.Instance.IsCompleteTutorialSingle(906) == false)
		{
			if (s1.hero_no == -999)
				return (s2.hero_no == -999) ? 0 : -1;

			if (s2.hero_no == -999)
				return 1;
		}

		return 0;
	}

	/// <summary>
	/// Unlike the hero comparer, this one has no tutorial condition: equipment -999 always leads,
	/// and every other pair compares equal.
	/// </summary>
	public static int TutorialEquipCompare(cEquipInfo e1, cEquipInfo e2)
	{
		// 강력한 아이템 항상 제일 상단에 표시
		if (e1.mEquipNo == -999)
			return (e2.mEquipNo == -999) ? 0 : -1;

		if (e2.mEquipNo == -999)
			return 1;

		return 0;
	}

	/// <summary>
	/// 튜토리얼중에 카드 선택하는 리스트에서 튜토리얼 목적 용병이 항상 제일 상단에 표시되게 만든다.
	/// </summary>
	public static int TutorialHeroSelectListCompare(cHeroInfo s1, cHeroInfo s2)
	{
		// Negative numbers come first and sort ascending among themselves. For example, s1 = -999
		// and s2 = -1 returns -1, so -999 is listed first. Any two non-negative heroes compare
		// equal.
		if (s1.hero_no < 0)
		{
			if (s2.hero_no < 0)
				return s1.hero_no.CompareTo(s2.hero_no);

			return -1;
		}

		if (s2.hero_no < 0)
			return 1;

		return 0;
	}

	public static bool IsImpossibleHero(cHeroInfo hero)
	{
		// A null hero returns false instead of throwing.
		if (hero != null && hero.hero_no == -999)
			return true;

		return false;
	}

	public static JsonData GetTutorialBattleStartData()
	{
		// Needs ColosseumEnemyList to hold at least one entry, because only list[0] supplies the
		// mercenary ids.
		List<cColosseumEnemyList.cColosseumEnemyInfo.cEnemyInfoList> mercenaryInfoList = GlobalData.Instance.ColosseumEnemyList.list[0].mer_list;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("region"); writer.Write(1);
		writer.WritePropertyName("user_no"); writer.Write(-1000);
		writer.WritePropertyName("level"); writer.Write(1);
		writer.WritePropertyName("nickname"); writer.Write(@"TUTO1");
		writer.WritePropertyName("rank"); writer.Write(1034234);
		writer.WritePropertyName("mercenary_list");

		writer.WriteArrayStart();
		{
			// 첫 번째 용병을 리더로 설정
			for (int ix = 0; ix < mercenaryInfoList.Count; ++ix)
			{
				writer.WriteObjectStart();
				{
					writer.WritePropertyName("mercenary_info_no"); writer.Write(mercenaryInfoList[ix].mercenary_info_no);
					writer.WritePropertyName("mercenary_no"); writer.Write(1 + ix); // 서버에서 1부터 시작해서 부여함
					writer.WritePropertyName("level"); writer.Write(1);
					// Slots are zero-based while mercenary numbers are one-based. For three
					// mercenaries the numbers 1, 2 and 3 go to slots 0, 1 and 2, and only slot 0
					// is marked leader.
					writer.WritePropertyName("slot_no"); writer.Write(ix);
					writer.WritePropertyName("is_leader"); writer.Write((ix == 0) ? 1 : 0);
				}
				writer.WriteObjectEnd();
			}
		}
		writer.WriteArrayEnd();

		writer.WritePropertyName("talent_list"); // 현재 특성 번호 1 ~ 30까지
		writer.WriteArrayStart();
		{
			// Every talent is written with count 0.
			for (int ix = 1; ix <= 30; ++ix)
			{
				writer.WriteObjectStart();
				{
					writer.WritePropertyName("talent_info_no"); writer.Write(ix);
					writer.WritePropertyName("count"); writer.Write(0);
				}
				writer.WriteObjectEnd();
			}
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();

		// The writer text is parsed back, so callers get a JsonData tree rather than a string.
		return JsonMapper.ToObject(writer.ToString());
	}

	/// <summary>
	/// Does nothing once tutorial 10810 or 10811 is complete, once stage 10108 is cleared, or when
	/// the user has no -999 hero.
	/// </summary>
	public static void SetTutorialHeroLocation()
	{
		// 리더 위치 때문
		if (cTutorialManager.Instance.IsCompleteTutorial(10810) || cTutorialManager.Instance.IsCompleteTutorial(10811))
			return; // 종료

		if (cTutorialManager.Instance.CheckStageClear(10108))
			return;

		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		cHeroInfo heroInfo = userInfo.GetHero(-999);

		if (heroInfo == null)
			return;

		// The current group is loaded into the global placement first, because the slot checks and
		// additions below act on that placement.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

		// 첫 스테이지인 10108 튜토리얼 중에 위치가 바뀌지 않도록 하기 위하여 플레이어 프렙스에 지정된 위치 저장.
		int usingLocation = -1;
		string key = PlayerPrefsString.GetTutorialHeroPosition(cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo());
		if (cCustomPrefs.HasKey(key) == true)
			usingLocation = cCustomPrefs.GetInt(key, 0);

		switch (usingLocation)
		{
			// A saved -2 makes the code scan all PositionLength slots for one already holding the
			// same hero number and add the hero there again.
			case -2:
				// 해당 유닛 찾음.
				for (int ix = 0; ix < LocalDefine.PositionLength; ++ix)
				{
					cHeroInfo heroInfoAtLoc = cGlobalPlacement.Instance.GetLocation(ix);

					if (heroInfoAtLoc == null)
						continue;

					if (heroInfoAtLoc.hero_no == heroInfo.hero_no)
					{
						cGlobalPlacement.Instance.AddLocation(ix, heroInfo);
						break;
					}
				}

				break;
			case -1: // 위치지정 안되어 있으면 앞에서부터 탐색
				// 비어 있는 위치를 찾아 유닛을 넣고 그 위치를 저장한다.
				for (int ix = 0; ix < 5; ++ix)
				{
					if (cGlobalPlacement.Instance.checkEmptyLocation(ix))
					{
						cGlobalPlacement.Instance.AddLocation(ix, heroInfo);
						cCustomPrefs.SetInt(key, ix, true);
						cCustomPrefs.Save_UserData();
						break;
					}
				}

				break;
			default:
				// A saved slot that is now occupied is left alone, and the hero stays unplaced for
				// this call.
				if (cGlobalPlacement.Instance.checkEmptyLocation(usingLocation)) // 비어 있을 때만 넣어준다.
					cGlobalPlacement.Instance.AddLocation(usingLocation, heroInfo);
				break;
		}
	}
}
