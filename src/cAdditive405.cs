/// <summary>
/// Adds Value to the receiver's additive PHYSICS_DEF in Add and takes the same Value back in
/// Remove, so Value must stay unchanged while the effect is applied.
/// </summary>
public class cAdditive405 : cAdditiveNone
{
	public cAdditive405()
	{
	}

	public override void Add(params object[] param)
	{
		base.Add (param);
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF += Value;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF -= Value;
	}
}
