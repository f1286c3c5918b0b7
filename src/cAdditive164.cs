/// <summary>
/// When the receiver scores a critical hit, adds the additive described by the
/// target_additive_info_no table row to the target, with the receiver as caster.
/// </summary>
public class cAdditive164 : cAdditiveCritical
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target)
	{
		if (AdditiveReceiver != attacker) return false;

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, attacker, target, true, AdditiveLevel));

		return true;
	}
}
