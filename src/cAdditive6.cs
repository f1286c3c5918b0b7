/// <summary>
/// [6]防御力、魔法防御力をValue%アップ(上限値を超えない限り加算)
/// </summary>
public class cAdditive6 : cAdditiveNone
{
	public cAdditive6()
	{
	}
	
	public override void Add(params object[] param)
	{
		base.Add (param);

		// Value becomes a fraction that is added to both defence rates. For example, Value 10 adds
		// 0.1 to each.
		float	rate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += rate;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += rate;
	}
	
	public override void Remove ()
	{
		base.Remove ();

		// Remove subtracts the same fraction, so copies stack and then come off one by one.
		float	rate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= rate;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= rate;
	}
}
