/// <summary>
/// Before damage is computed, adds Value percent to the receiver's temporary CRI_RATE when the
/// target's IsSight is true.
/// </summary>
public class cAdditive182 : cAdditiveDamageCalcBefore
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) return false;

		if (target.IsSight)
		{
			attacker.status.TempStatus.CRI_RATE += Value * 0.01f;
			return true;
		}
		return false;
	}
}
