/// <summary>
/// On each tick, heals the receiver by Value percent of the sender's HEAL_POWER, read at the moment
/// of the tick.
/// </summary>
public class cAdditive309 : cAdditiveTimeLeft {

	public cAdditive309() {

	}

	protected override bool run(cHeroInfo commander) {
		int damage = (int)(this.AdditiveSender.status.HEAL_POWER * this.Value * 0.01f);
		this.AdditiveReceiver.status.ChangeHP(damage, true, false, true);
		return true;
	}
}
