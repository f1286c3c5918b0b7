/// <summary>
/// When the receiver evades an attack, adds the additive named by target_additive_info_no to the
/// receiver, which is passed as both caster and target.
/// </summary>
public class cAdditive173 : cAdditiveEvasion
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target)
	{
		if (AdditiveReceiver != target) return false;

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		target.Core.AdditiveManager.Add(target, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, target, target, true, AdditiveLevel));

		return true;
	}
}
