/// <summary>
/// Lowers the receiver's evasion rate by Value percent while this is attached.
/// </summary>
public class cAdditive30 : cAdditiveNone {

	public cAdditive30() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		float rate = this.Value * 0.01f;
		this.AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= rate;
	}
	
	public override void Remove() {
		base.Remove();
		// Restores the rate from Value again, so Value must be unchanged since Add.
		float rate = this.Value * 0.01f; 
		this.AdditiveReceiver.status.AdditiveStatus.EVA_RATE += rate; 
	}
}
