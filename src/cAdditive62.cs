/// <summary>
/// [62]味方が倒れた時自身のHPをValueX%回復
/// </summary>
public	class cAdditive62 : cAdditiveDead
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		// 自身以外
		if (AdditiveReceiver == target) {
			return false;
		}
		if (target.IsDead == false) {
			return false;
		}

		if (AdditiveReceiver.IsEnemy != target.IsEnemy) {
			return false;
		}

		// The heal uses the holder's own MAX_HP. For example, 4000 with Value 5 heals 200,
		// truncated to an int.
		AdditiveReceiver.status.ChangeHP( (int)(AdditiveReceiver.status.MAX_HP * Value * 0.01f), true, false, true );

		return true;
	}
}
