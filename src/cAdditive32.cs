/// <summary>
/// Lowers the receiver's AP speed rate by Value percent while attached. Remove restores the same
/// amount.
/// </summary>
public class cAdditive32 : cAdditiveNone {

	public cAdditive32() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= this.Value * 0.01f;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += this.Value * 0.01f;
    }
}
