/// <summary>
/// Raises the receiver's physics and skill attack rates by Value percent each, but only when
/// LocalDefine.GetDamageType reports the receiver as Physics.
/// </summary>
public class cAdditive297 : cAdditiveNone {

	public cAdditive297() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		EDamageType type = LocalDefine.GetDamageType(this.AdditiveReceiver);
		if(type == EDamageType.Physics) {
			float fRate = this.Value * 0.01f;
			this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += fRate;
			this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += fRate;
		} 
	}

	public override void Remove() {
		base.Remove();
		// Remove checks the damage type again instead of remembering what Add saw, so the rates
		// balance only if the receiver's type has not changed in between.
		EDamageType type = LocalDefine.GetDamageType(this.AdditiveReceiver);
		if(type == EDamageType.Physics) {
			float fRate = this.Value * 0.01f;
			this.AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= fRate;
			this.AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= fRate;
		} 
	}
}
