/// <summary>
/// When the cAdditiveEvasion base calls run with the receiver as target and an opposing attacker,
/// adds Value percent to the receiver's AP, SP and BP speed rates.
/// </summary>
public class cAdditive330 : cAdditiveEvasion {

	public cAdditive330() {

	}

	protected override bool run(cHeroInfo attacker, cHeroInfo target) {
		if(AdditiveReceiver != target) {
			return false;
		}
		
		// An attacker with the same IsEnemy flag as the receiver is ignored.
		if(attacker.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}

		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.BP_SPEED_RATE += fRate;
		return true;
	}

	public override void Remove() {
		base.Remove();
		// Remove subtracts one Value percent from each rate. For example, Value 10 takes 0.1 from
		// each.
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.BP_SPEED_RATE -= fRate;
	}
}
