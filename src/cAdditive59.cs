/// <summary>
/// [59]背水
/// </summary>
public	class cAdditive59 : cAdditiveDamageCalcAfter
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (AdditiveReceiver != attacker) {
			return false;
		}

		// 最後尾
		if (target.position.y == (LocalDefine.BattlePositionSize.y - 1)) {
			long damage = target.status.TempStatus.GetDamage(attacker, true);
			// For example, a stored damage of 1000 with Value 25 adds 250.
			target.status.TempStatus.AddDamage(attacker, (long)(damage * Value * 0.01f));
		}

		return true;
	}
}
