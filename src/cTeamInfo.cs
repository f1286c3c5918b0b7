using UnityEngine;
using System.Collections.Generic;		// C# 목록, 사전 사용을 위한 선언

/// <summary>
/// 팀 정보
/// </summary>
public class cTeamInfo {

	/// <summary>
	/// Battle state for one side. Heroes are keyed by grid index, and each cell holds at most one
	/// hero. It also owns the cooltimes, formation, focus target and pooled team effects.
	/// </summary>
	private cBattleCoreBase			mCore;					// 전투 핵심
	public Dictionary<int, cHeroInfo> m_dicHeros;			// 선수 정보
	private cHeroInfo				mLeaderHero;			// 리더 캐릭터 정보

	public cBattleCoreBase.EFormationType	FormationType;
	public GameObject				FormationEffect;
	public cHeroInfo				SummonHero;				// 소환된 히어로

	private cTeamSkillManager		mTeamSkillManager;		// 팀 스킬 매니저
	private long					mOverkillDamage;		// 오버킬 데미지
	private cGlobalCooltime			mGlobalCooltimeParam;	// 글로벌 쿨타임
	private cSPGlobalCooltime		mSPGlobalCooltimeParam;	// SP 글로벌 쿨타임
	private cCommandCooltime		mCommandCooltimeParam;	// 원격조작 쿨타임
	private cSubject				mNotifier;

	// 진형 상태
	public enum EFormationState {
		Normal,
		AtkFormation,
		DefFormation,
		AtkReleaseQueue,
		DefReleaseQueue
	}
	private EFormationState			mFormationState;		// 진형 상태
	private float					mFormationTime;			// 진형
	private float					mFormationCurrentTime;	// 현재 진형

	private cHeroInfo				mFocusHero;				// 타겟 포커스 영웅

	public cTeamInfo(cBattleCoreBase core) {
		mCore = core;
		mNotifier = new cSubject();
	}

	public cBattleCoreBase Core { get { return mCore; } }
	public cHeroInfo LeaderHero { get { return mLeaderHero; }}
	public cTeamSkillManager TeamSkillManager { get { return mTeamSkillManager; } }

	/// <summary>
	/// 오버킬 데미지
	/// </summary>
	public long OverkillDamage {
		get {
			return mOverkillDamage;
		}
		set {
			mOverkillDamage = value;

			// Every assignment notifies the core, even when the value is unchanged.
			mCore.Notify(new cOverKillDamageParam().Set(this, mOverkillDamage));
		}
	}

	/// <summary>
	/// 우리 팀인지 확인
	/// </summary>
	public bool IsUserTeam {
		get {
			return mCore.UserTeam == this;
		}
	}

	/// <summary>
	/// 우리 팀이 전멸했는지 확인
	/// </summary>
	public bool IsAllDead {
		get {
			// Empty cells are skipped, so a team with no heroes at all counts as all dead.
			for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
				for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
					cHeroInfo hero = this.GetHero(x, y);

					if(hero != null && !hero.IsDead) {
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 우리 팀 캐릭터가 모두 죽거나 퇴출되었는지 확인
	/// </summary>
	public bool IsAllExile {
		get {
			for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {		// 팀 크기에 따른 루프
				for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
					cHeroInfo hero = this.GetHero(x, y);		// 해당 인덱스의 히어로 정보 저장

					// A hero who is alive but exiled counts as gone, just like a dead one.
					if(hero != null && !hero.IsDead && !hero.IsExile) {
						return false;
					}		// 해당 히어로가 존재, 죽지 않았음, 퇴출되지 않음을 확인하여 팀 상태 검증
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 빈 위치에 대한 정보 조회
	/// </summary>
	public int GetEmptyPositionIndex {
		get {
			// Stays -1 unless a usable dead slot is found. A truly empty cell always wins over a
			// dead one.
			int deadPositionIdx = -1;	// 죽은 캐릭터의 인덱스 값 입력 초기화

			int[] positionIndex = LocalDefine.PositionIndex;		// 배열 값 입력
			// Cells are visited in PositionIndex order, so the first empty cell in that order is
			// returned.
			for(int i = 0; i < positionIndex.Length; ++i) {		// 인덱스 만큼 루프
				Point2D positionData = LocalDefine.GetHeroPositionByIndex(positionIndex[i]);	// 각 인덱스 당 포지션 입력
				cHeroInfo hero = this.GetHero(positionData.x, positionData.y);	// 영웅 정보 가져오기 해당 포지션에 대한

				if(hero == null) {	// 만약 비어있다면
					return positionIndex[i];	// 해당 인덱스 값 return
				}
				// 죽은 위치일 경우, 액터가 꺼져 있거나 액터가 없을 경우
				else if(deadPositionIdx < 0 && hero.IsDead) {	// 죽은 위치일 경우
					cActor actor = cActorManager.Instance.GetActor(hero);	// 해당 죽은 유닛의 정보 입력

					// && binds tighter than ||, so this reads as (actor exists and is inactive) or
					// there is no actor.
					if(actor != null && !actor.gameObject.activeInHierarchy || actor == null) {		// 만약 액터가 있으면서 액터가 Hierarchy에 비활성화 되어있다면 혹은 액터가 사라졌다면
						deadPositionIdx = positionIndex[i];		// 현재 루프 인덱스 저장
					}
				}
			}
			

			return deadPositionIdx;		// 해당 인덱스 return
		}
	}

	/// <summary>
	/// 모두 죽이기
	/// </summary>
	public void SetDead() {
		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null)
					continue;

				// Sets HP to zero on every placed hero, including ones already dead.
				hero.status.SetHP(0);
			}
		}
	}

	/// <summary>
	/// 글로벌 쿨타임 여부 조회
	/// </summary>
	public bool IsGlobalCooltime {
		get {
			// The cooltime counts as active only while Last is strictly later than the battle
			// timer. When the two are equal, it has expired.
			return mGlobalCooltimeParam.Last > cBattleTimer.ElapseTime;
		}
	}

	/// <summary>
	/// 글로벌 쿨타임 설정
	/// </summary>
	public void SetGlobalCooltime() {
		mGlobalCooltimeParam.Set();
	}

/// <summary>
/// 글로벌 쿨타임 설정 갱신
/// </summary>
	private void UpdateGlobalCooltime() {
		// This notification drives cTeamSkillManager's automatic skill use every tick.
		mNotifier.Notify(mGlobalCooltimeParam);
	}

	/// <summary>
	/// SP 글로벌 쿨타임 여부 조회
	/// </summary>
	public bool IsSPGlobalCooltime {
		get {
			return mSPGlobalCooltimeParam.Last > cBattleTimer.ElapseTime;
		}
	}

	/// <summary>
	/// SP 글로벌 쿨타임 설정
	/// </summary>
	public void SetSPGlobalCooltime() {
		mSPGlobalCooltimeParam.Set();
	}

	/// <summary>
	/// 원격조작 쿨타임 여부 확인
	/// </summary>
	public bool IsCommandCooltime {
		get {
			return mCommandCooltimeParam.Last > cBattleTimer.ElapseTime;
		}
	}

	/// <summary>
	/// 원격조작 쿨타임 정보 업데이트
	/// </summary>
	public void SetCommandCooltime() {
		mCommandCooltimeParam.Set();
	}

	/// <summary>
	/// 원격조작 쿨타임 갱신
	/// </summary>
	private void UpdateCommandCooltime() {
		mNotifier.Notify(mCommandCooltimeParam);
	}

	/// <summary>
	/// 옵저버 추가
	/// </summary>
	public void AddObserver(IObserver observer) {
		mNotifier.Attach(observer);
	}

	/// <summary>
	/// 옵저버 삭제
	/// </summary>
	public void RemoveObserver(IObserver observer) {
		mNotifier.Deatch(observer);
	}

	/// <summary>
	/// 팀 초기화
	/// </summary>
	public void init() {
		// Must run before any hero query, because GetHero reads m_dicHeros.
		m_dicHeros = new Dictionary<int, cHeroInfo>();		// 영웅 정보 초기화
		FormationType = cBattleCoreBase.EFormationType.Normal;	// 진형 기본 값으로 초기화
		mGlobalCooltimeParam = new cGlobalCooltime(this, 0.0f);	// 쿨타임 초기화
		mSPGlobalCooltimeParam = new cSPGlobalCooltime(this, 0.0f);	// SP 쿨타임 초기화
		mCommandCooltimeParam = new cCommandCooltime(this, 0.0f);	// 명령 쿨타임 초기화

		if(mTeamSkillManager != null)
			RemoveObserver(mTeamSkillManager);		// 이전 팀 스킬 매니저 옵저버 해제

		// The manager picks its opponent team from IsUserTeam at this moment. The core's UserTeam
		// must therefore already refer to this team on the user side.
		mTeamSkillManager = new cTeamSkillManager(this);		// 팀 스킬 매니저 초기화
		mLeaderHero = null;		// 리더 초기화
		SummonHero = null;		// 소환된 캐릭터 초기화
		mOverkillDamage = 0;	// 오버킬 데미지 초기화
	}

	/// <summary>
	/// 전투 설정
	/// </summary>
	public void SetCore(cBattleCoreBase core) {
		mCore = core;
	}	
	
	/// <summary>
	/// 히어로 설정
	/// </summary>
	public void SetHeros(cHeroInfo[] in_heros) {
		for(int i = 0; i < in_heros.Length; ++i) {
			cHeroInfo hero = in_heros[i];

			if(hero == null) {
				continue;
			}

			// The key is the hero's current grid cell. A second hero on the same cell replaces the
			// first.
			int index = LocalDefine.GetHeroPositionIndex(hero.position.x, hero.position.y);
			if(m_dicHeros.ContainsKey(index)) {
				m_dicHeros[index] = hero;
			}
			else {
				m_dicHeros.Add(index, hero);
			}

			// Back-reference the hero needs for team queries.
			hero.Team = this;
		}
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public void ClearHeros() {
		// Resets far more than heroes: cooltimes, leader, summon, overkill and the skill manager.
		init();
	}

	/// <summary>
	/// 영웅 목록 조회
	/// </summary>
	public List<cHeroInfo> GetHeroList() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero != null) {
					heros.Add(hero);
				}
			}
		}
		return heros;
	}

	/// <summary>
	/// 죽은 사람이 아닌 목록 검색
	/// </summary>
	public List<cHeroInfo> GetHeroListWithAlive() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null || hero.IsDead) {
					continue;
				}

				heros.Add(hero);
			}
		}
		return heros;
	}

	/// <summary>
	/// 살아있는 퇴출된 캐릭터 조회
	/// </summary>
	public cHeroInfo GetRandomExileHero() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null || hero.IsDead) {
					continue;
				}

				if(hero.IsExile) {
					return hero;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 죽은 사람 목록 조회
	/// </summary>
	public List<cHeroInfo> GetHeroListWithDead() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null) {
					continue;
				}

				if(hero.IsDead) {
					heros.Add(hero);
				}
			}
		}
		return heros;
	}

	public List<cHeroInfo> GetCanControllHeroList() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null || hero.IsDead) {
					continue;
				}

				// Controllable means alive and not stunned, silenced or skill-blocked.
				if(hero.IsCanNotAction || hero.IsSilence || hero.IsBlockSkill) {
					continue;
				}

				heros.Add(hero);
			}
		}
		return heros;
	}
	/// <summary>
	/// 속성 유형에 따른 영웅 정보 조회
	/// </summary>
	public List<cHeroInfo> GetHeroWithTribeType(cBattleType.ETribeType tribe_type, bool include_dead = false) {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null) {
					continue;
				}

				if(hero.TribeType == tribe_type) {
					if(include_dead) {
						heros.Add(hero);
					}
					else {
						if(!hero.IsDead) {
							heros.Add(hero);
						}
					}
				}
			}
		}
		return heros;
	}

	/// <summary>
	/// 전투 유형에 따른 영웅 정보 조회
	/// </summary>
	public List<cHeroInfo> GetHeroWithBattleType(cBattleType.EBattleType battle_type, bool include_dead = false) {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null) {
					continue;
				}

				// EBattleType.None acts as a wildcard that matches every hero.
				if(battle_type == cBattleType.EBattleType.All || hero.BattleType == battle_type) {
					if(include_dead) {
						heros.Add(hero);
					}
					else {
						if(!hero.IsDead) {
							heros.Add(hero);
						}
					}
				}
			}
		}
		return heros;
	}

	/// <summary>
	/// NPC를 제외한 리스트 조회
	/// </summary>
	public List<cHeroInfo> GetHeroListWithoutNPC() {
		List<cHeroInfo> heros = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero == null || hero.IsDead || hero.HeroType == cHeroInfo.EHeroType.NPC) {
					continue;
				}

				heros.Add(hero);
			}
		}
		return heros;
	}

	/// <summary>
	/// 위치에 따른 영웅 정보 조회
	/// </summary>
	public cHeroInfo GetHero(int x, int y) {
		int index = LocalDefine.GetHeroPositionIndex(x, y);

		if(m_dicHeros.ContainsKey(index)) {
			return m_dicHeros[index];
		}
		return null;
	}

	/// <summary>
	/// 영웅 정보 재설정
	/// </summary>
	public void SetHero(cHeroInfo hero, bool is_leader = false) {
		if(hero == null) {
			return;
		}

		// The original position is recorded before the hero is indexed by its current cell.
		hero.SetOrigPostion();

		int index = LocalDefine.GetHeroPositionIndex(hero.position.x, hero.position.y);

		if(m_dicHeros.ContainsKey(index)) {
			m_dicHeros[index] = hero;
		}
		else {
			m_dicHeros.Add(index, hero);
		}

		hero.Team = this;

		// Passing false never clears a leader set earlier.
		if(is_leader) {
			mLeaderHero = hero;
		}
	}

	/// <summary>
	/// 해당 위치의 캐릭터 제거
	/// </summary>
	public void RemoveHero(int x, int y) {
		int index = LocalDefine.GetHeroPositionIndex(x, y);

		// Only the grid entry is removed. The leader and focus references are left as they are.
		m_dicHeros.Remove(index);
	}

	/// <summary>
	/// 친구 Hero 확인
	/// </summary>
	public cHeroInfo GetFriendHeroData() {
		// Returns the first friend in dictionary order. If several exist, which one is returned is
		// not fixed.
		using(Dictionary<int, cHeroInfo>.Enumerator it = m_dicHeros.GetEnumerator()) {
			while(it.MoveNext()) {
				cHeroInfo vValue = it.Current.Value;

				if(vValue != null && vValue.IsFriend) {
					return vValue;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// characterNos 에 해당 캐릭터 번호가 포함된 Hero 
	/// characterNos => 캐릭터 테이블의 index와 일치
	/// </summary>
	public List<cHeroInfo> GetHeroByCharacterNumbers(params int[] characterNos) {
		List<cHeroInfo> heroList = new List<cHeroInfo>();

		for(int y = 0; y < LocalDefine.BattlePositionSize.y; ++y) {
			for(int x = 0; x < LocalDefine.BattlePositionSize.x; ++x) {
				cHeroInfo hero = this.GetHero(x, y);

				if(hero != null && ContainHeroByCharacterNo(hero, characterNos)) {
					heroList.Add(hero);
				}
			}
		}

		return heroList;
	}

	/// <summary>
	/// 캐릭터 번호 유무 확인
	/// </summary>
	public bool ContainHeroByCharacterNo(cHeroInfo hero, params int[] characterNos) {
		// hero and its hero_data must be non-null. An empty characterNos always gives false.
		int curCharacterNo = hero.hero_data.character_no;
		for(int i = 0; i < characterNos.Length; ++i) {
			if(curCharacterNo == characterNos[i]) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// 시뮬레이션용 영웅 업데이트
	/// </summary>
	public void UpdateHeroForSimulate(float fDeltaTime, float fDeltaTime2) {
		if(mCore == null) {
			return;
		}		

		UpdateGlobalCooltime();	// 글로벌 쿨타임
		UpdateCommandCooltime();	// 원격조작 쿨타임

		// Unlike Update(), this loop skips null entries.
		using(Dictionary<int, cHeroInfo>.Enumerator it = m_dicHeros.GetEnumerator()) {
			while(it.MoveNext()) {
				cHeroInfo vValue = it.Current.Value;
				if(vValue == null) {
					continue;
				}

				vValue.UpdateHeroStatusForSimulate(fDeltaTime, fDeltaTime2);
				mCore.UpdateHeroForSimulate(vValue);
			}
		}
	}

	/// <summary>
	/// 팀 정보 업데이트
	/// </summary>
	public void Update() {
		if(mCore == null) {
			return;
		}		

		UpdateGlobalCooltime();	// 글로벌 쿨타임
		UpdateCommandCooltime();	// 원격조작 쿨타임

		using(Dictionary<int, cHeroInfo>.Enumerator it = m_dicHeros.GetEnumerator()) {
			while(it.MoveNext()) {
				cHeroInfo vValue = it.Current.Value;
				mCore.UpdateHero(vValue);
			}
		}

		// 팀 AI 업데이트
		UpdateAI();
		TeamSkillManager.Update();
	}

	/// <summary>
	/// AI 업데이트
	/// </summary>
	private void UpdateAI() {
		if(IsUserTeam && Core.BattleController.AutoMode) {

		}
		else if(!IsUserTeam) {
		}
	}

	/// <summary>
	/// 영웅 전체 부활
	/// </summary>
	public void ReviveAll() {
		List<cHeroInfo> hero_list = GetHeroList();
		for(int i = 0; i < hero_list.Count; ++i) {
			// Revives every placed hero with factor 1, living ones included.
			cHeroInfo.Revive(hero_list[i], 1f, 0, true, true);
		}
	}

	public EFormationState FormationState { get { return mFormationState; } }

	public void SetFormation(float time, bool isAtk) {
		// Restarting a formation resets its elapsed time. ReleaseFormation leaves both timers
		// untouched.
		mFormationCurrentTime = 0f;
		mFormationTime = time;
		mFormationState = isAtk ? EFormationState.AtkFormation : EFormationState.DefFormation;
	}

	public void ReleaseFormation() {
		mFormationState = EFormationState.Normal;
	}

	public cHeroInfo FocusHero { get { return mFocusHero; } }

	public void SetFocusHero(cHeroInfo hero) {
		mFocusHero = hero;
	}

	public void ReleaseFocus() {
		mFocusHero = null;
	}

	private Dictionary<string, GameObject> mEffectDict = new Dictionary<string, GameObject>();

	public void AddEffect(string effect_name) {
		cBattleView battleVeiw = cBattleView.ViewInstance;
		if(battleVeiw == null)
			return;

		// At most one instance per effect name exists. Adding the same name again does nothing.
		if(mEffectDict.ContainsKey(effect_name))
			return;

		GameObject go = cObjectPoolManager.GetEffectObject(effect_name, -1f, false);
		// Placed at grid cell (1,1) of this team's side, mirrored for the enemy team.
		Vector3 pos = battleVeiw.BattlePosition.GetPosition(1, 1, !IsUserTeam, FormationType);
		go.transform.position = pos;

		go.SetActive(true);
		mEffectDict.Add(effect_name, go);
	}

	public void RemoveEffect(string effect_name) {
		if(!mEffectDict.ContainsKey(effect_name))
			return;

		GameObject go = mEffectDict[effect_name];
		// Hands the object back to the pool instead of destroying it.
		go.GetComponent<cPoolObject>().Complete();

		mEffectDict.Remove(effect_name);
	}

	public void ClearEffect() {
		using(Dictionary<string, GameObject>.Enumerator it = mEffectDict.GetEnumerator()) {
			while(it.MoveNext()) {
				KeyValuePair<string, GameObject> kvPair = it.Current;
				GameObject go = kvPair.Value;
				
				go.GetComponent<cPoolObject>().Complete();
			}
		}

		// Cleared after the loop because a Dictionary cannot be modified while it is being
		// enumerated.
		mEffectDict.Clear();
	}

	public void ShowEffect(bool tf) {
		using(Dictionary<string, GameObject>.Enumerator it = mEffectDict.GetEnumerator()) {
			while(it.MoveNext()) {
				KeyValuePair<string, GameObject> kvPair = it.Current;
				GameObject go = kvPair.Value;
				go.SetActive(tf);
			}
		}
	}

	/// <summary>
	/// 사망 딜레이 팀 배틀 대기 시간(SUMMON TIME) 중 캐릭터 능력 반영 무시 초기화
	/// </summary>
	public void RevertIgnoreDeadCount() {
		using(Dictionary<int, cHeroInfo>.Enumerator it = m_dicHeros.GetEnumerator()) {
			while(it.MoveNext()) {
				cHeroInfo vValue = it.Current.Value;
				vValue.IsIgnoreDeadCount = false;
			}  // rof
		}  // using
	}
}

public class cTeamSkillManager : IObserver {

	/// <summary>
	/// Outside simulation, automatic skill use is attempted at most once per second.
	/// </summary>
	private const float COOLTIME_UPDATE_DELAY = 1f;

	private cTeamInfo mTeam;
	private cAutoSkillAIBase mAutoSkillAI;
	private float mLastCooltimeUpdate;

	public cTeamSkillManager(cTeamInfo team) {
		mTeam = team;
		mTeam.AddObserver(this);

		mAutoSkillAI = mTeam.IsUserTeam ? new cAutoSkillAIForWeight(mTeam, mTeam.Core.EnemyTeam) : new cAutoSkillAIForWeight(mTeam, mTeam.Core.UserTeam);
	}

	/// <summary>
	/// 자동 응답
	/// </summary>
	public bool IsAutoMode {
		get {
			if(mTeam.IsUserTeam) {
				return mTeam.Core.BattleController.AutoMode;
			}
			else {
				// The enemy side is always automatic. The user side follows the controller's auto
				// toggle.
				return true;
			}
		}
	}

	/// <summary>
	/// 이미 예약되어 있는지 응답
	/// </summary>
	public bool IsAlreadyReserved {
		get {
			return mTeam.Core.BattleController.SkillManager.IsReservedSkill(mTeam.IsUserTeam);
		}
	}

	/// <summary>
	/// 매니저 업데이트
	/// </summary>
	public void Update() {

	}

	/// <summary>
	/// 옵저버 알림 처리
	/// </summary>
	public void UpdateSubject(cSubjectParam param) {
		// Only global cooltime notifications trigger automatic skills. Command cooltime notices
		// are ignored.
		if(param is cGlobalCooltime) {
			UpdateCooltime(param as cGlobalCooltime);
		}
	}

	/// <summary>
	/// 쿨타임 업데이트
	/// </summary>
	private void UpdateCooltime(cGlobalCooltime param) {
		// Nothing is tried until the global cooltime has expired.
		if(mTeam.IsGlobalCooltime) {
			return;
		}

		if(!GlobalData.Instance.IsSimulateBattle && mLastCooltimeUpdate + COOLTIME_UPDATE_DELAY > cBattleTimer.ElapseTime) {
			return;
		}

		mLastCooltimeUpdate = cBattleTimer.ElapseTime;

		// The timed path only considers the second skill.
		AutoSkill(false, true);
	}

	/// <summary>
	/// 자동 스킬 사용
	/// </summary>
	public void AutoSkill(bool is_skill1, bool is_skill2) {
		if(!GlobalData.Instance.IsSimulateBattle && !IsAutoMode) {
			return;
		}

		if(GlobalData.Instance.IsBlockCustomSkill()) {
			return;
		}

		// A side with a skill already reserved must not queue another one.
		if(IsAlreadyReserved) {
			return;
		}

		cAutoSkillData data = mAutoSkillAI.GetAutoSkill(is_skill1, is_skill2);
		if(data == null || data.Hero == null || data.Skill == null) {
			return;
		}

		data.Hero.UseSkill(data.Skill);
	}

	/// <summary>
	/// Only reports whether the AI would pick a skill for this hero. It never uses the skill.
	/// </summary>
	public bool AutoSkillWithSingleHero(cHeroInfo hero, bool is_skill1 = true, bool is_skill2 = false) {
		cAutoSkillData data = mAutoSkillAI.GetAutoSkillWithSingleHero(hero, is_skill1, is_skill2);
		if(data == null || data.Hero == null || data.Skill == null) {
			return false;
		}
		else {
			return true;
		}
	}
}
