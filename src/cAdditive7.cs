/// <summary>
/// [7]物理防御力をValue%アップ(上限値を超えない限り加算)
/// </summary>
public class cAdditive7 : cAdditiveNone
{
	public cAdditive7()
	{
	}
	
	public override void Add(params object[] param)
	{
		base.Add (param);
		
		// Value becomes a fraction of physical defence rate. For example, Value 15 adds 0.15, and
		// Remove subtracts the same amount.
		float	rate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += rate;
	}

	public override void Remove ()
	{
		base.Remove ();

		float	rate = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= rate;
	}
}
