/*
 * Plays one attack or skill by a battle hero as a coroutine. It turns the attacker's actor toward
 * a look point and starts the normal-attack or skill animation. It then sets the fury object
 * count, slides a defended target and its defender into place, waits out the animation and runs
 * each target's attack-removal check. The effect parents' x scale is flipped while a mirrored
 * actor attacks and is reset to one at the end. GetSimulateTime works out the same wait from a
 * simulation clip without playing anything, so the two duration formulas should be kept in step.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class cActionAttack : cActionBase {
	protected cHeroInfo mAttacker;					// 공격자 정보
	protected cBattleTarget mTargets;				// 목표 정보
	protected cBattleSkill mSkill;					// 사용한 스킬 정보
	/// <summary>
	/// When true, Run never asks for the fbx skill animation, whatever the skill slot or camera
	/// data say.
	/// </summary>
	protected bool mForceSkillCameraOff;			// 스킬 연출 중 캐릭터 연출을 사용하지 않음

	public cActionAttack(cBattleView view, cHeroInfo attacker, cBattleTarget target, cBattleSkill skill, bool force_skill_camera_off = false) : base(view) {
		mAttacker = attacker;
		mTargets = target;
		mSkill = skill;
		mForceSkillCameraOff = force_skill_camera_off;
	}

	/// <summary>
	/// 공격자 정보 조회 
	/// </summary>
	public cHeroInfo Attacker {
		get {
			return mAttacker;
		}
	}

	/// <summary>
	/// 목표 정보 조회
	/// </summary>
	public cBattleTarget Target {
		get { return mTargets; }
	}

	/// <summary>
	/// 사용한 스킬 정보 조회
	/// </summary>
	public cBattleSkill Skill {
		get { return mSkill; }
	}

	/// <summary>
	/// 캐릭터가 바라볼 위치 조회
	/// </summary>
	private Vector3 GetActorLookAtPos(cActor actor, cHeroInfo mainTarget) {
		// Normal attacks face the main target's grid position. Other skills face the opposing
		// side's reference slot (1,1), the target, or a point one unit in front of or behind the
		// caster, chosen by AI type, pattern and the skill table's direction value. Patterns
		// outside the listed cases reach the default and return Vector3.zero.
		Vector3 lookPos = Vector3.zero;

		if(!Skill.IsNormalAttack) {				// 해당 공격이 일반 공격이 아닌 경우
			Vector3 ally_pos = mBattleView.BattlePosition.GetAllyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
			Vector3 enemy_pos = mBattleView.BattlePosition.GetEnemyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
			// Points from the enemy reference slot to the ally reference slot and is normalised,
			// so adding it to the actor's position gives a point exactly one unit away.
			Vector3 dir_vec = ally_pos - enemy_pos;
			dir_vec.Normalize();

			if(Skill.AIType != cBattleSkill.EAIType.Attack) {					// 해당 스킬이 공격이 아닌 보조스킬 형태인 경우
				lookPos = mAttacker.IsEnemy ? ally_pos : enemy_pos;
			}
			else {		// 공격 스킬인 경우 - SkillPatternMK2에 따라
				switch(Skill.SkillPatternMK2) {
					case cBattleSkill.ESkillPatternMK2.None:
					case cBattleSkill.ESkillPatternMK2.CloseMelee:
					case cBattleSkill.ESkillPatternMK2.CloseRange:
					case cBattleSkill.ESkillPatternMK2.EnemyFrontMelee:
					case cBattleSkill.ESkillPatternMK2.EnemyFrontRange:
					case cBattleSkill.ESkillPatternMK2.CloseBuff:
					case cBattleSkill.ESkillPatternMK2.CloseDebuff:
					case cBattleSkill.ESkillPatternMK2.EnemyFrontBuff:
					case cBattleSkill.ESkillPatternMK2.EnemyFrontDebuff:
						if(Skill.GetSkillData().direction_info == (int)cDataSkillTable.EDirection.Target) {
							lookPos = mBattleView.BattlePosition.GetPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
						}
						else if(Skill.GetSkillData().direction_info == (int)cDataSkillTable.EDirection.Caster) {
							// An enemy caster looks along dir_vec toward the ally side and an ally
							// caster looks the opposite way; BackOfCaster below swaps the two
							// signs.
							lookPos = actor.transform.position + (mAttacker.IsEnemy ? dir_vec : -dir_vec);
						}
						else if(Skill.GetSkillData().direction_info == (int)cDataSkillTable.EDirection.BackOfCaster) {
							lookPos = actor.transform.position + (mAttacker.IsEnemy ? -dir_vec : dir_vec);
						}
						else {
							lookPos = mBattleView.BattlePosition.GetPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
						}
						break;
					case cBattleSkill.ESkillPatternMK2.HoldMelee:
					case cBattleSkill.ESkillPatternMK2.HoldRange:
					case cBattleSkill.ESkillPatternMK2.FrontMelee:
					case cBattleSkill.ESkillPatternMK2.FrontRange:
					case cBattleSkill.ESkillPatternMK2.HoldBuff:
					case cBattleSkill.ESkillPatternMK2.HoldDebuff:
					case cBattleSkill.ESkillPatternMK2.FrontBuff:
					case cBattleSkill.ESkillPatternMK2.FrontDebuff:
						lookPos = mAttacker.IsEnemy ? ally_pos : enemy_pos;
						break;
					case cBattleSkill.ESkillPatternMK2.EnemyCenterMelee:
					case cBattleSkill.ESkillPatternMK2.EnemyCenterRange:
					case cBattleSkill.ESkillPatternMK2.AllieCenterMelee:
					case cBattleSkill.ESkillPatternMK2.AllieCenterRange:
					case cBattleSkill.ESkillPatternMK2.EnemyCenterBuff:
					case cBattleSkill.ESkillPatternMK2.EnemyCenterDebuff:
					case cBattleSkill.ESkillPatternMK2.AllieCenterBuff:
					case cBattleSkill.ESkillPatternMK2.AllieCenterDebuff:
						lookPos = mAttacker.IsEnemy ? ally_pos : enemy_pos;
						break;
					default:
						break;
				}
			}
		}
		else {
			lookPos = mBattleView.BattlePosition.GetPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());
		}

		return lookPos;
	}

	public override IEnumerator Run() {
		cActor actor = mActorManager.GetActor(mAttacker);		// 해당 캐릭터의 액터 정보 조회
		cHeroInfo mainTarget = mTargets.MainTarget;				// 해당 캐릭터 공격의 목표 정보 조회
		// Huge bosses keep their current facing, and LookAt is never called for them.
		if(mAttacker.BossType != cHeroInfo.EBossType.HugeBoss) {		// 대형 보스가 아닌 경우	- 대형 보스는 바로보기 부분을 사용하지 않음
			Vector3 pos = GetActorLookAtPos(actor, mainTarget);		// 캐릭터 액터의 연출 반영 정보 조회
			actor.LookAt(pos);										// 정보 입력
		}

		// Holds this action only until the wait below ends, when it is set back to null.
		actor.AttackAction = this;

		// ui 들 스킬 연출시 사라지지 않도록 예외처리
		Vector3 cam_scale = Vector3.one;
		// A mirrored actor gets x = -1, so the front and back effect parents are flipped along
		// with it.
		if(LocalDefine.IsMirror(actor.transform))
			cam_scale.x *= -1;

		if(mBattleView.EffectFrontParent != null) mBattleView.EffectFrontParent.transform.localScale = cam_scale;
		if(mBattleView.EffectBackParent != null) mBattleView.EffectBackParent.transform.localScale = cam_scale;
		// end.

		bool isCri = mainTarget.status.TempStatus.IsCri(mAttacker);	// 크리티컬 여부 확인

		// isCri comes only from the main target, and that one value drives both the attack
		// animation and the fury object count.
		if(mSkill.IsNormalAttack) {				// 일반 공격일 경우 - 모션 연출 반영하도록 처리
			actor.Attack(isCri, true);
		}
		else {									// 스킬 공격일 경우
			// The fbx animation is used only when the camera is not forced off, battle animation
			// is enabled, the skill sits in slot 2 and the hero's skill2_camera is 0.
			bool is_fbx_animation = !mForceSkillCameraOff && 
				(mBattleView.AnimationManager.UseBattleAnimation && mSkill.Skill.SlotNo == 2 && mAttacker.hero_data.skill2_camera == 0);

			actor.SkillAttack(mSkill.Skill, true, is_fbx_animation);
		}

		// FuryObjectCount is a static field on cBattleDamage, so each attack overwrites it before
		// its wait starts.
		cBattleDamage.FuryObjectCount = cFuryObjectData.GetObjectCount(
			mAttacker, mSkill.IsNormalAttack, isCri);		// 분노의 기운 확인

		moveDefenced(mainTarget);

		float totalAnimationTime = actor.GetCurrentAnimationTime() * 1f;			// 전체 연출에 소모되는 시간 조회
		cDataAnimation animData = GameData.Instance.mAnimationEvent.Get(mAttacker.hero_data.animation_info_no);	// 연출 정보 ( 캐릭터의 연출 번호에 따른 값 )
		// The finish frame divided by the clip's frame rate gives seconds. For example, frame 45
		// at 30 fps gives 1.5 s, which is then clamped to the range from 0 to the current
		// animation time.
		float finishTime = animData == null ? 0 : Mathf.Clamp(animData.GetFinishFrame(actor.CurrentAnimName) / actor.GetComponent<Animation>().clip.frameRate, 0f, actor.GetCurrentAnimationTime());	// 사용된 시간을 프레임 값으로 정리

		float waitTime = Mathf.Max(totalAnimationTime, finishTime);	// 사용 연출 시간 결정
		yield return new WaitForSeconds(waitTime);					// 연출 대기
		
		actor.AttackAction = null;

		// The evasion and critical flags are read again for every target here, while the animation
		// used only the main target's critical flag.
		for(int i = 0; i < mTargets.TargetCount; ++i) {		// 해당 스킬 대상 숫자 만큼 루프
			cHeroInfo target = mTargets.GetTarget(i);		// 기본 대상으로 초기화
			target.HeroAdditiveManager.AttackRemoveCheck(mAttacker, target.status.TempStatus.IsEva(mAttacker), target.status.TempStatus.IsCri(mAttacker));
		}

		// ui 들 스킬 연출시 사라지지 않도록 예외처리
		if(mBattleView.EffectFrontParent != null) mBattleView.EffectFrontParent.transform.localScale = Vector3.one;
		if(mBattleView.EffectBackParent != null) mBattleView.EffectBackParent.transform.localScale = Vector3.one;
	}	

	public override float GetSimulateTime() {
		string clip_name = string.Empty;

		// Normal attacks map to "normal_atk", active slot 1 to "skill1" and any other active slot
		// to "skill2". Passive and leader skills leave the name empty and return 0.
		switch(mSkill.SkillType) {
			case cBattleSkill.EType.NormalAttack:
				clip_name = "normal_atk";
				break;
			case cBattleSkill.EType.Active:
				if(mSkill.Skill.SlotNo == 1) {
					clip_name = "skill1";
				}
				else {
					clip_name = "skill2";
				}
				break;
			case cBattleSkill.EType.Passive:
				break;
			case cBattleSkill.EType.Leader:
				break;
		}

		if(clip_name.Length == 0) {
			return 0f;
		}

		// The clip is looked up by team side and original grid position, and a missing clip yields
		// 0.
		AnimationClip clip = GlobalData.Instance.BattleSimulateDataManager.GetActorAnimateClipForSimulate(mAttacker.Team.IsUserTeam, mAttacker.OrigPosition, clip_name);
		if(clip == null) {
			return 0f;
		}

		float playTime = clip.length * 1f;
		cDataAnimation animData = GameData.Instance.mAnimationEvent.Get(mAttacker.hero_data.animation_info_no);
		// Uses the same finish-frame formula as Run, but the clamp is to the simulation clip's
		// length.
		float finishTime = animData == null ? 0 : Mathf.Clamp(animData.GetFinishFrame(clip_name) / clip.frameRate, 0f, clip.length);

		float time = Mathf.Max(playTime, finishTime);
		
		return time;
	}

	/// <summary>
	/// Does nothing unless the main target has a DefencedHero. Otherwise it slides the target one
	/// unit along z and the defender into the target's grid slot, each over 0.1 s.
	/// </summary>
	protected void moveDefenced(cHeroInfo mainTarget) {
		if(mainTarget.DefencedHero != null) {
			cActor target_actor	= cActorManager.Instance.GetActor( mainTarget );
			cActor defenceActor = cActorManager.Instance.GetActor( mainTarget.DefencedHero );

			Vector3 line_pos	= mBattleView.BattlePosition.GetPosition(mainTarget.position.x, mainTarget.position.y, mainTarget.IsEnemy, mainTarget.GetFormationType());

			// For example, an enemy target whose slot is at z = 5 moves to z = 6, while an ally
			// target at z = 5 would move to z = 4.
			Vector3 pos			= line_pos + ( mainTarget.IsEnemy ? new Vector3( 0, 0, 1 ) : new Vector3( 0, 0, -1 ) );			// 방해물 위치 보정

			// 대형 보스의 공격인 경우 대상을 반대쪽 위치로 이동
			if( mAttacker.BossType == cHeroInfo.EBossType.HugeBoss ) {
				// A huge boss reverses the offset, so the enemy target in the example above ends
				// at z = 4 instead.
				pos = line_pos - ( mainTarget.IsEnemy ? new Vector3( 0, 0, 1 ) : new Vector3( 0, 0, -1 ) );
			}
			
			cGameObjectLinearMoveUpdater.Instance.Add( new cGameObjectLinearMoveUpdater.cDataTime( target_actor.transform,
				pos, 0.1f ) );

			// The defender copies the target's rotation before moving, so it faces the same way
			// when it takes the target's slot.
			defenceActor.transform.localRotation = target_actor.transform.localRotation;
			cGameObjectLinearMoveUpdater.Instance.Add( new cGameObjectLinearMoveUpdater.cDataTime( defenceActor.transform,
				line_pos, 0.1f ) );
		}
	}
}
