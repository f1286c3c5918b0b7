/*
 * Battle help popup that shows one help page, chosen from GlobalData's CoreType, and keeps a
 * second page that lists buffs and debuffs read from the game data tables. Start activates the
 * matching mode page, fills both scroll lists from the two fixed number arrays, and leaves the
 * buff page hidden. doClose closes in two steps: the first call swaps the mode page for the buff
 * page, and the next call closes the popup. A core type that has no page closes the popup at once.
 */
using UnityEngine;

public class cUIBattleHelpPopup : PopupBase
{
	public GameObject BattleNormalObject = null;
	public GameObject BattleInfiniteOrdealObject = null;
	public GameObject BattleInfiniteChallengeObject = null;
	public GameObject BattleColosseumObject = null;
	public GameObject BattleGlobalRaidObject = null;
	public GameObject BattleGuildBattleObject = null;
	public GameObject BattleHelpBuffObject;
	public UIDraggablePanel2 BuffScrollView = null;
	public UIDraggablePanel2 DebuffScrollView = null;

	/// <summary>
	/// Additive info numbers for the buff list, in display order. Each one is looked up in
	/// GameData's mAdditiveInfo when its row is built.
	/// </summary>
	readonly int[] BuffAdditiveInfoNo = { 86, //흡혈 버프, 데미지의 20%만큼 회복
		                              108, //회피 버프 - 전체 회피
		                              80, //버프/디버프/힐 유지시간 증가
		                              640, //회피하기 위한 공격→순간 능력치 20% 증가
		                              148, //버프/디버프/힐 유지시간, 부활/HP 유지시간 증가
		                              267, // 부활 버프, 사망 시 분노 300	
		                              253, //약체 내성
		                              1028, //추가턴 펫 전용 버프
		                              110, //행동 보호 버프
		                              142, //부활/HP 유지시간 증가
		                              107, //회피 버프 - 광역 공격 회피
		                              160, //부활 펫 전용 버프
	};

	/// <summary>
	/// Used the same way as BuffAdditiveInfoNo, for the debuff list.
	/// </summary>
	readonly int[] DebuffAdditiveInfoNo = { 136, //어둠 속성 상성 불리
		                                141, //빛 속성 상성 불리
		                                128, // 상성 불리
		                                96, //공격력 감소
		                                89, //방어력 감소
		                                95, //회복량 감소
		                                669, //공속 감소
		                                90, //뎀감 감소
		                                150, //배리어 방해
		                                88, //회피율 감소
		                                79, //스피드 감소
		                                200, //방어 관통
		                                82, //명중률 감소
		                                94, //행동 보호 제거
		                                7014, //소환 불리 디버프
	};

	public override void Awake()
	{
		// This is set before base.Awake is called, so the value is already in place when the base
		// setup runs.
		mbUseDarkBG = false;
		base.Awake();
	}

	void Start()
	{
		// The buff page is hidden first so that a mode page shows first. It is switched on again
		// only while the lists below are built.
		BattleHelpBuffObject.SetActive(false);
		if (GlobalData.Instance.CoreType == ECoreType.Normal)
		{
			this.BattleNormalObject.SetActive(true);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else if (GlobalData.Instance.CoreType == ECoreType.Colosseum
			|| GlobalData.Instance.CoreType == ECoreType.NewLand
			|| GlobalData.Instance.CoreType == ECoreType.FriendMatch
			|| GlobalData.Instance.CoreType == ECoreType.Replay
			|| GlobalData.Instance.CoreType == ECoreType.GuildStruggle
			|| GlobalData.Instance.CoreType == ECoreType.GuildStruggleReplay)
		{
			// One page serves six core types: Colosseum, NewLand, FriendMatch, Replay,
			// GuildStruggle and GuildStruggleReplay.
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(true);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else if (GlobalData.Instance.CoreType == ECoreType.FriendRaid
		         || GlobalData.Instance.CoreType == ECoreType.GuildRaid
		         || GlobalData.Instance.CoreType == ECoreType.GlobalRaid)
		{
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(true);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
		{
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(true);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
		{
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(true);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else if (GlobalData.Instance.CoreType == ECoreType.GuildBattle)
		{
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(true);
		}
		else
		{
			// Any other core type closes the popup and returns before the lists are filled.
			this.ClosePopup();
			return;
		}
		
		// The buff page stays active while the lists are cleared, filled and scrolled to the top,
		// and is hidden again at the end.
		this.BattleHelpBuffObject.SetActive(true);

		this.BuffScrollView.RemoveAll();
		this.DebuffScrollView.RemoveAll();

		// Init gets the array length, so the row index passed to the callback always stays within
		// BuffAdditiveInfoNo.
		this.BuffScrollView.Init(BuffAdditiveInfoNo.Length,
			 delegate(UIListItem item, int index)
		{
			var ui = item.Target.GetComponent<cUIScrollItemAddIcon>();
			var id = BuffAdditiveInfoNo[index];
			// Each row turns the info number into an additive info entry, then uses that entry's
			// additive_no to fetch the additive for the name. The icon comes from the info entry.
			var add_info = GameData.Instance.mAdditiveInfo.Get(id);
			var add = GameData.Instance.mAdditives.Get(add_info.additive_no);
			ui.SetData(add_info.addtive_icon, add.name);
		});

		this.DebuffScrollView.Init(DebuffAdditiveInfoNo.Length,
			delegate(UIListItem item, int index)
		{
			var ui = item.Target.GetComponent<cUIScrollItemAddIcon>();
			var id = DebuffAdditiveInfoNo[index];
			var add_info = GameData.Instance.mAdditiveInfo.Get(id);
			var add = GameData.Instance.mAdditives.Get(add_info.additive_no);
			ui.SetData(add_info.addtive_icon, add.name);
		});
		
		// A ratio of 0 puts both lists back at their start.
		this.BuffScrollView.ScrollRatio = 0.0f;
		this.DebuffScrollView.ScrollRatio = 0.0f;

		this.BattleHelpBuffObject.SetActive(false);				
	}	

	private void doClose()
	{
		// The first call from a mode page switches to the buff page and hides all six mode pages.
		// A call while the buff page is showing closes the popup.
		if (this.BattleHelpBuffObject.activeSelf == false)
		{			
			this.BattleHelpBuffObject.SetActive(true);
			this.BattleNormalObject.SetActive(false);
			this.BattleColosseumObject.SetActive(false);
			this.BattleGlobalRaidObject.SetActive(false);
			this.BattleInfiniteOrdealObject.SetActive(false);
			this.BattleInfiniteChallengeObject.SetActive(false);
			this.BattleGuildBattleObject.SetActive(false);
		}
		else
		{			
			ClosePopup();
		}
	}
}
