/// <summary>
/// After the receiver lands a normal attack, looks up the table row named by
/// target_additive_info_no and adds the additive it describes to the target, with the receiver as
/// caster.
/// </summary>
public class cAdditive158 : cAdditiveAttackAfter
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) return false;
		if (!skill.IsNormalAttack) return false;

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, attacker, target, true, AdditiveLevel));

		return true;
	}
}
