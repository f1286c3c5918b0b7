// One attack of the hero preview scene, played as the battle plays it: the attacker's cut scene and effect, its move, attack
// and return on the target; the preview's skill buttons come back when it is done.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandHeroPreview : cFakeMonoBehaviour
{
	public cBattleView View;
	public cHeroInfo mCommander;
	public cHeroInfo Target;
	public cHeroPreviewSkill Skill;

	/// <summary>
	/// View is taken from the controller once, so every action of this command plays on the
	/// controller's view.
	/// </summary>
	public cBattleCommandHeroPreview(cHeroPreviewController controller, cHeroInfo commander, cHeroInfo target, cHeroPreviewSkill skill)
		: base(controller)
	{
		View = controller.View;
		mCommander = commander;
		Target = target;
		Skill = skill;
	}

	public IEnumerator Run()
	{
		// Both temporary statuses are reset first, so values from an earlier preview attack don't
		// carry into this one.
		mCommander.status.TempStatus.Init();
		Target.status.TempStatus.Init();

		cHeroSkill heroSkill = null;
		switch (Skill.Type)
		{
			// Normal and Critical share one plain skill; they differ only in the critical flag set
			// in the damage loop below.
			case cHeroPreviewSkill.EType.Normal:
			case cHeroPreviewSkill.EType.Critical:
				heroSkill = new cHeroSkill(0, 0, 1, 0, cHeroSkill.EType.Normal);
				mCommander.SetState(cHeroInfo.EHeroState.NormalAction);
				break;

			case cHeroPreviewSkill.EType.Skill1:
				// Skill1 and Skill2 read the commander's active skill from slot 1 or slot 2.
				heroSkill = mCommander.skillManager.GetActiveSkill(1);
				mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
				break;

			case cHeroPreviewSkill.EType.Skill2:
				heroSkill = mCommander.skillManager.GetActiveSkill(2);
				mCommander.SetState(cHeroInfo.EHeroState.SkillAction);
				break;
		}
		cBattleSkill skill = new cBattleSkill(mCommander, heroSkill);

		// The target is revived on every run. A revive skill then has the target killed again, so
		// it has a dead hero to act on, and a heal has its HP set to 1.
		cHeroInfo.Revive(Target, 1, 1, false, true);
		if (skill.AIType == cBattleSkill.EAIType.Revive)
		{
			Target.SetDead();
			cActorManager.Instance.GetActor(Target).Die(true, true);
		}
		else if (skill.AIType == cBattleSkill.EAIType.Heal)
		{
			Target.status.SetHP(1, false);
		}

		cBattleTarget battleTarget = new cBattleTarget(mCommander, Target);
		// Damage for every target is stored in its TempStatus before any action plays, so all of
		// it is fixed by the time the animations start.
		for (int i = 0; i < battleTarget.TargetCount; ++i)
		{
			cHeroInfo target = battleTarget.GetTarget(i);
			target.status.TempStatus.InitDamage();
			// The critical flag is true for every preview type except Normal, so Critical, Skill1
			// and Skill2 all count as critical.
			Target.status.TempStatus.SetCri(mCommander, Skill.Type != cHeroPreviewSkill.EType.Normal);
			target.status.TempStatus.SetDamage(mCommander, cBattleDamage.GetDamage(mCommander, target, skill));
		}

		// The cut scene and the attack effect play only when the skill has them; move, attack and
		// return always play, in that order.
		cActionCutScene cutscene = new cActionCutScene(View, mCommander, skill);
		if (cutscene.HasCutScene())
			yield return StartCoroutine(cutscene.Run());

		cActionAttackEffect attackEffect = new cActionAttackEffect(View, mCommander, skill);
		if (attackEffect.HasEffect())
			yield return StartCoroutine(attackEffect.Run());

		yield return StartCoroutine(new cActionMove(View, mCommander, battleTarget, skill).Run());
		yield return StartCoroutine(new cActionAttack(View, mCommander, battleTarget, skill, false).Run());
		// After the return, the view's BattleUI is cast to cUIHeroPreviewUI to turn the skill
		// buttons back on, so this command needs a hero preview UI.
		yield return StartCoroutine(new cActionReturn(View, mCommander, battleTarget, skill).Run());

		((cUIHeroPreviewUI)View.BattleUI).SetActiveSkillButton(true);

		// The commander returns to Normal only after every action has ended and the skill buttons
		// are active again.
		mCommander.SetState(cHeroInfo.EHeroState.Normal);
	}
}
