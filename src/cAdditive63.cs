/// <summary>
/// [63]味方が倒れた時自身の物理ダメージと魔法ダメージをValueX％ずつ上昇
/// </summary>
public	class cAdditive63 : cAdditiveDead
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		// There is no check that the dead hero differs from the holder, so any dead hero on the
		// same side counts.
		if (target.IsDead == false) {
			return false;
		}

		if (AdditiveReceiver.IsEnemy != target.IsEnemy) {
			return false;
		}

		// Each death adds Value percent to both rates again, and nothing here takes the bonus
		// back, so it grows with every qualifying death.
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE   += Value * 0.01f;

		return true;
	}
}
