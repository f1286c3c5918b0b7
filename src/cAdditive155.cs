/// <summary>
/// After the receiver lands a normal attack on a living target, adds the additive described by the
/// target_additive_info_no table row to that target, with the receiver as caster; a dead target or
/// missing row returns false.
/// </summary>
public class cAdditive155 : cAdditiveAttackAfter
{

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) return false;
		if (!skill.IsNormalAttack) return false;
		if (target.IsDead) return false;

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		if (addInfo == null) return false;

		target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, attacker, target, true, AdditiveLevel));
		return true;
	}
}
