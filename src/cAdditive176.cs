/// <summary>
/// When the receiver evades an attack that is not a counter, sets its temporary COUNTER to 100.
/// </summary>
public class cAdditive176 : cAdditiveEvasion
{
	protected override bool run(cHeroInfo attacker, cHeroInfo target)
	{
		if (AdditiveReceiver != target) return false;
		if (attacker.status.TempStatus.isCounter) return false;

		target.status.TempStatus.COUNTER = 100;
		return true;
	}
}
