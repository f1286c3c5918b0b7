/// <summary>
/// Lowers the receiver's COUNTER by the raw Value, unscaled, and Remove adds it back.
/// </summary>
public class cAdditive33 : cAdditiveNone {

	public cAdditive33() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.AdditiveReceiver.status.AdditiveStatus.COUNTER -= this.Value;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.AdditiveStatus.COUNTER += this.Value;
	}
}
