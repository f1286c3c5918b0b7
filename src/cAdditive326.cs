/// <summary>
/// Raises the receiver's AP, SP and BP speed rates by the same Value percent while attached.
/// </summary>
public class cAdditive326 : cAdditiveNone {

	public cAdditive326() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		// For example, Value 10 adds 0.1 to each of the three rates, and Remove takes exactly that
		// amount from each.
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.BP_SPEED_RATE += fRate;

	}

	public override void Remove() {
		base.Remove();
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.BP_SPEED_RATE -= fRate;
	}
}
