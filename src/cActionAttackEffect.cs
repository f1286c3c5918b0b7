using System.Collections;
using UnityEngine;

public class cActionAttackEffect : cActionBase {
	private cHeroInfo mAttacker;	// 영웅 정보
	private cBattleSkill mSkill;	// 스킬 조작

	/// <summary>
	/// 공격 효과 Action 생성자
	/// </summary>
	public cActionAttackEffect(cBattleView view, cHeroInfo attacker, cBattleSkill skill) : base(view) {
		mAttacker = attacker;
		mSkill = skill;
	}

	/// <summary>
	/// 영웅 정보 조회
	/// </summary>
	public cHeroInfo Attacker {
		get {
			return mAttacker;
		}
	}

	/// <summary>
	/// 스킬 정보 조회
	/// </summary>
	public cBattleSkill Skill {
		get {
			return mSkill;
		}
	}

	/// <summary>
	/// 가동 중인 진행 Coroutine
	/// </summary>
	public override IEnumerator Run() {
		string effect = mSkill.GetAttackEffect();				// 스킬의 연출 데이터 값 조회
		cActor actor = mAttacker.ActorManager.GetActor(mAttacker);	// 해당 캐릭터의 연출 조회

		GameObject obj = cObjectPoolManager.GetEffectObject(effect, -1f, true);	// 연출 효과에 대한 Object 생성

		if(obj != null) {			// 해당 효과에 대한 Object가 존재하는 경우
			// Parented to FreezeBottom so the effect follows the actor.
			obj.transform.parent = actor.FreezeBottom;			// 해당 연출 Object 부모 자식 관계 설정
			obj.transform.localPosition = Vector3.zero;			// 해당 연출 Object 위치 설정
			obj.transform.localRotation = Quaternion.identity;	// 해당 연출 Object 프로퍼티 설정

			obj.SetActive(true);								// 연출 업데이트

			// 연출이 지연되도록 구도 처리

			float life_time = obj.GetComponent<cPoolObject>().LifeTime;		// 연출 지연 시간 
			// A non-positive LifeTime still waits 0.2 s. If no pooled object was returned, there
			// is no wait at all.
			yield return new WaitForSeconds(life_time <= 0f ? 0.2f : life_time);	// 지연 처리
		}
	}

	/// <summary>
	/// 시뮬레이션용 진행 시간 조회
	/// </summary>
	public override float GetSimulateTime() {
		// A fixed 0.1 s stands in for the effect's duration in simulation.
		return 0.1f;
	}

	/// <summary>
	/// 효과 확인
	/// </summary>
	public bool HasEffect() {
		string effect = mSkill.GetAttackEffect();			// 스킬의 연출 데이터 값 조회
		// Both "0" and an empty or null name mean the skill has no attack effect.
		return !(effect == "0" || string.IsNullOrEmpty(effect));	// 연출 데이터 값에 따른 연출 효과 여부 확인
	}
}
