/// <summary>
/// [57]攻撃時、Value%の確率で防御力を無視
/// </summary>
public	class cAdditive57 : cAdditiveTargettingBefore
{
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		// Before targeting, the holder ignores defence with a chance of Value percent. A roll at
		// or above Value leaves IgnoreDEF untouched.
		if (AdditiveReceiver != attacker) {
			return false;
		}

		if (Value <= cBattleRandom.AdditiveRange( this, 0, 100 ) ) {
			return false;
		}
		
		attacker.status.TempStatus.IgnoreDEF = true;
		return true;
	}
}
