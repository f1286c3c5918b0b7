/// <summary>
/// Raises the receiver's physics and skill attack rates by Value percent each, but only when
/// LocalDefine.GetDamageType reports the receiver as Magic.
/// </summary>
public class cAdditive298 : cAdditiveNone {

	public cAdditive298() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		EDamageType type = LocalDefine.GetDamageType(this.AdditiveReceiver);
		if(type == EDamageType.Magic) {
			float fRate = this.Value * 0.01f;
			this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += fRate;
			this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += fRate;
		} 
	}

	public override void Remove() {
		base.Remove();
		// Remove checks the damage type again, so the subtraction matches Add only if the receiver
		// still reports Magic.
		EDamageType type = LocalDefine.GetDamageType(this.AdditiveReceiver);
		if(type == EDamageType.Magic) {
			float fRate = this.Value * 0.01f;
			this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= fRate;
			this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= fRate;
		} 
    }
}
