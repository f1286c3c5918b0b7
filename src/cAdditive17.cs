/// <summary>
/// While held, adds Value to the receiver's COUNTER stat; Remove subtracts the same amount.
/// </summary>
public class cAdditive17 : cAdditiveNone
{
	public override void Add(params object[] param)
	{
		base.Add(param);
		AdditiveReceiver.status.AdditiveStatus.COUNTER += Value;
	}
	public override void Remove()
	{
		base.Remove();
		AdditiveReceiver.status.AdditiveStatus.COUNTER -= Value;
	}
}
