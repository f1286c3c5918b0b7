/// <summary>
/// Adds Value percent to the receiver's SP_SPEED_RATE while held; Remove subtracts the same amount.
/// </summary>
public class cAdditive16 : cAdditiveNone
{
	public override void Add(params object[] param)
	{
		base.Add(param);
		AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE += Value * 0.01f;
	}
	public override void Remove()
	{
		base.Remove();
		AdditiveReceiver.status.AdditiveStatus.SP_SPEED_RATE -= Value * 0.01f;
	}
}
