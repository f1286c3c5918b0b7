/// <summary>
/// Adds Value as a flat amount to both magic and physical defence on Add and subtracts it on
/// Remove, unlike the rate-based effects, which use a percentage.
/// </summary>
public class cAdditive404 : cAdditiveNone
{
	public cAdditive404()
	{

	}

	public override void Add( params object[] param )
	{
		base.Add( param );
		
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF += Value;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF += Value;
	}

	public override void Remove()
	{
		base.Remove();

		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF -= Value;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF -= Value;
	}
}
