/// <summary>
/// Adds Value percent to the receiver's skill attack rate while attached, and Remove subtracts the
/// same amount. For example, Value 15 adds 0.15.
/// </summary>
public class cAdditive3 : cAdditiveNone {

	public cAdditive3() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += this.Value * 0.01f;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= this.Value * 0.01f;
    }
}
