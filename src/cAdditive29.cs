/// <summary>
/// Lowers the receiver's crit rate by Value percent while this is attached.
/// </summary>
public class cAdditive29 : cAdditiveNone {

	public cAdditive29() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		float rate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.CRI_RATE -= rate;
	}
	
	public override void Remove() {
		base.Remove();
		// Remove adds back an amount computed from Value again, so Value must be the same as when
		// Add ran.
		float rate = this.Value * 0.01f; 
		this.AdditiveReceiver.status.AdditiveStatus.CRI_RATE += rate;
	}
}
