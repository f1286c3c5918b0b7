// One attack of the hero preview scene: the attacker plays the chosen attack (normal, critical, skill 1 or 2) on the target, who is hit; both go back to idle.
using UnityEngine;
using System.Collections;

public class cBattleCommandHeroPreview
{
	private cHeroPreviewController	mController;
	private cHeroInfo				mAttacker;
	private cHeroInfo				mTarget;
	private cHeroPreviewSkill		mSkill;

	public cBattleCommandHeroPreview(cHeroPreviewController controller, cHeroInfo attacker, cHeroInfo target, cHeroPreviewSkill skill)
	{
		mController = controller;
		mAttacker = attacker;
		mTarget = target;
		mSkill = skill;
	}

	public IEnumerator Run()
	{
		cActor attacker = cActorManager.Instance.GetActor(mAttacker);
		cActor target = cActorManager.Instance.GetActor(mTarget);
		if (attacker == null || target == null || mController.View == null)
			yield break;

		switch (mSkill.Type)
		{
			case cHeroPreviewSkill.EType.Normal:	attacker.Attack(false);			break;
			case cHeroPreviewSkill.EType.Critical:	attacker.Attack(true);			break;
			case cHeroPreviewSkill.EType.Skill1:	attacker.Skill1(true, true);	break;
			case cHeroPreviewSkill.EType.Skill2:	attacker.Skill2(true, true);	break;
		}
		target.Damaged();

		// 공격 동작이 끝날 때까지 기다린다.
		Animation animation = attacker.GetComponent<Animation>();
		while (animation != null && animation.isPlaying && attacker.CurrentAnimName != cActor.ANIM_IDLE)
			yield return null;

		attacker.Idle();
		target.Idle();
	}
}
