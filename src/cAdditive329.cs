/// <summary>
/// When the cAdditiveEvasion base calls run with the receiver as target and an attacker from the
/// other side, adds Value percent to the receiver's physics attack, skill attack, physics defence
/// and magic defence rates.
/// </summary>
public class cAdditive329 : cAdditiveEvasion {

	public cAdditive329() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target) {
		if(AdditiveReceiver != target) {
			return false;
		}
		
		// Attackers on the receiver's own side, as compared by IsEnemy, trigger nothing.
		if(attacker.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}

		// Each passing run adds another Value percent. Remove subtracts one Value percent from
		// each rate, which matches a single passing run.
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += fRate;
		return true;
	}

	public override void Remove() {
		base.Remove();
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= fRate;
	}
}
