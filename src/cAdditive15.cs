public class cAdditive15 : cAdditiveNone
{
	public override void Add(params object[] param)
	{
		base.Add(param);

		// Value 20 gives 0.2, so HP 1000 becomes 1200 and the HP rate rises by the same 0.2.
		float percent = Value * 0.01f;

		AdditiveReceiver.status.AdditiveStatus.HP_RATE += percent;
		AdditiveReceiver.status.HP += (int)(AdditiveReceiver.status.HP * percent);
	}
	public override void Remove()
	{
		base.Remove();

		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.HP_RATE -= percent;

		// On removal, HP takes back the raise Add gave, never below 1 for a living hero.
		if (AdditiveReceiver.IsDead)
			AdditiveReceiver.status.HP = 0;
		else
			AdditiveReceiver.status.HP = LocalDefine.LongMax(1, (long)System.Math.Ceiling(AdditiveReceiver.status.HP / (1.0 + percent)));
	}
}
