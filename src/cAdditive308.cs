/// <summary>
/// On each tick, deals Value percent of the receiver's current HP as damage credited to the sender.
/// </summary>
public class cAdditive308 : cAdditiveTimeLeft {

	public cAdditive308() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
	}

	protected override bool run(cHeroInfo commander) {
		int damage = this.GetDiseaseDamage();
		this.AdditiveReceiver.status.ChangeHPWithAttacker(this.AdditiveSender, -damage, true, false, true, 0);
		return true;
	}

	public override void Remove() {
		base.Remove();
	}

	public int GetDiseaseDamage() {
		// Because current HP is used, ticks shrink: HP 1000 with Value 10 deals 100, then 90 from
		// 900.
		return (int)(this.AdditiveReceiver.status.HP * this.Value * 0.01f);
	}
}
