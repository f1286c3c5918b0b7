/// <summary>
/// Cuts damage the receiver takes from an opposing attacker by Value percent, but only when the
/// attacker's battle type is Fire, Water, Wood or Special.
/// </summary>
public class cAdditive331 : cAdditiveDamageCalcAfter {

	public cAdditive331() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
		if(target != AdditiveReceiver) {
			return false;
		}
		
		if(attacker.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}

		// An attacker of any other battle type passes with no reduction.
		if(attacker.BattleType != cBattleType.EBattleType.Fire && 
			attacker.BattleType != cBattleType.EBattleType.Water && 
			attacker.BattleType != cBattleType.EBattleType.Wood &&
			attacker.BattleType != cBattleType.EBattleType.Special) {
			return false;
		}

		// Value 20 passes 0.2 as the reduction for this attacker.
		target.status.TempStatus.SetDamageReduction(attacker, this.Value * 0.01f);
		return true;
	}
}
