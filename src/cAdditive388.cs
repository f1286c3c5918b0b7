/// <summary>
/// While present, raises the receiver's physical and magic defence rates by Value percent, e.g.
/// Value 20 adds 0.2 to each. Remove subtracts the same amounts and takes one point off
/// AllDefenceRagePoint, the counter that cAdditive376 counts up.
/// </summary>
public class cAdditive388 : cAdditiveNone
{
	public cAdditive388()
	{

	}

	public override void Add( params object[] param )
	{
		base.Add( param );

		float value = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE += value;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE += value;
	}

	public override void Remove()
	{
		base.Remove();
		
		float value = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_DEF_RATE -= value;
		AdditiveReceiver.status.AdditiveStatus.MAGIC_DEF_RATE -= value;
		
		// 上限リミッター
		if( AdditiveReceiver.status.AllDefenceRagePoint > 0 ) AdditiveReceiver.status.AllDefenceRagePoint --;
	}
}
