/// <summary>
/// Adds the raw Value to the receiver's COUNTER and Value percent to its temporary double attack
/// rate.
/// </summary>
public class cAdditive327 : cAdditiveNone {

	public cAdditive327() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		// The two use different scales: Value 20 adds 20 to COUNTER but 0.2 to DOUBLE_ATK_RATE.
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.COUNTER += this.Value;
		this.AdditiveReceiver.status.TempStatus.DOUBLE_ATK_RATE += fRate;
	}

	public override void Remove() {
		base.Remove();
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.COUNTER -= this.Value;
		this.AdditiveReceiver.status.TempStatus.DOUBLE_ATK_RATE -= fRate;
	}
}
