/// <summary>
/// On each tick, deals Value percent of the receiver's max HP as damage credited to the sender, and
/// keeps PoisonCount raised by one while attached.
/// </summary>
public class cAdditive305 : cAdditiveTimeLeft {

	public cAdditive305() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.AdditiveReceiver.status.PoisonCount += 1;
	}

	protected override bool run(cHeroInfo commander) {
		int damage = this.GetPoisonDamage();
		this.AdditiveReceiver.status.ChangeHPWithAttacker(this.AdditiveSender, -damage, true, false, true, 0);
		return true;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.PoisonCount -= 1;
	}

	public int GetPoisonDamage() {
		// For example, MAX_HP 5000 with Value 4 gives 200, and the cast truncates any fraction.
		return (int)(this.AdditiveReceiver.status.MAX_HP * this.Value * 0.01f);
	}
}
