/// <summary>
/// Stores the damage from the sender held in the receiver's TempStatus when this is added, then
/// deals Value percent of that amount on each tick. BleedCount is raised while attached.
/// </summary>
public class cAdditive306 : cAdditiveTimeLeft {

	/// <summary>
	/// This is set only in Add, so later hits do not change the per-tick amount.
	/// </summary>
	private long mDamage = 0;

	public cAdditive306() {

	}

	public override void Add(params object[] param) {
		base.Add(param);
		this.mDamage = this.AdditiveReceiver.status.TempStatus.GetDamage(this.AdditiveSender, false);
		this.AdditiveReceiver.status.BleedCount += 1;
	}

	protected override bool run(cHeroInfo commander) {
		long damage = this.GetBleedDamage();
		this.AdditiveReceiver.status.ChangeHPWithAttacker(this.AdditiveSender, -damage, true, false, true, 0);
		return true;
	}

	public override void Remove() {
		base.Remove();
		this.AdditiveReceiver.status.BleedCount -= 1;
	}

	public long GetBleedDamage() {
		// For example, mDamage 800 with Value 25 gives 200 on every tick.
		return (long)(this.mDamage * this.Value * 0.01f);
	}
}
