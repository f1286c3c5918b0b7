/*
 * On the receiver's critical hit, puts the additive named by target_additive_info_no on the
 * receiver itself, as both caster and target, only when it does not already carry one.
 */
using System.Collections.Generic;

public class cAdditive170 : cAdditiveCritical
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target)
	{
		if (AdditiveReceiver != attacker) return false;

		List<cAdditiveBase> additiveList = attacker.HeroAdditiveManager.GetAdditivesWithInfoNo(AdditiveInfoForm.target_additive_info_no);
		// Any copy already held blocks a new one, so repeated crits do not stack it.
		if (additiveList.Count > 0) return false;

		DataFormAdditiveInfo addInfo = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		attacker.Core.AdditiveManager.Add(attacker, cAdditiveFactory.GetAdditive(addInfo.additive_info_no, addInfo.chance, addInfo.rate, addInfo.value, addInfo.turn, attacker, attacker, true, AdditiveLevel));

		return true;
	}
}
