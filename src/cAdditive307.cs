/// <summary>
/// On each tick, deals Value percent of the receiver's physics defence as damage credited to the
/// sender, and keeps FireCount raised by one while attached.
/// </summary>
public class cAdditive307 : cAdditiveTimeLeft {

	public cAdditive307() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.AdditiveReceiver.status.FireCount += 1;
	}

	protected override bool run(cHeroInfo commander) {
		int damage = this.GetFireDamage();
		this.AdditiveReceiver.status.ChangeHPWithAttacker(this.AdditiveSender, -damage, true, false, true, 0);
		return true;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.FireCount -= 1;
	}

	public int GetFireDamage() {
		// For example, PHYSICS_DEF 300 with Value 10 gives 30, truncated to an int.
		return (int)(this.AdditiveReceiver.status.PHYSICS_DEF * this.Value * 0.01f);
	}
}
