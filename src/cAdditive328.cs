/// <summary>
/// Raises both the receiver's evasion rate and crit rate by Value percent while attached.
/// </summary>
public class cAdditive328 : cAdditiveNone {

	public cAdditive328() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.EVA_RATE += fRate;
		this.AdditiveReceiver.status.AdditiveStatus.CRI_RATE += fRate;
	}

	public override void Remove() {
		base.Remove();
		// The amount is recomputed from Value, so both rates return to their earlier values only
		// if Value is unchanged.
		float fRate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= fRate;
		this.AdditiveReceiver.status.AdditiveStatus.CRI_RATE -= fRate;
	}
}
