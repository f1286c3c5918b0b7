/// <summary>
/// While present, raises the receiver's physical and skill attack rates by Value percent, e.g.
/// Value 20 adds 0.2 to each. Remove subtracts the same amounts and takes one point off
/// AllAttackRagePoint, the counter that cAdditive375 counts up.
/// </summary>
public class cAdditive381 : cAdditiveNone
{
	public cAdditive381()
	{

	}

	public override void Add( params object[] param )
	{
		base.Add( param );

		float value = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += value;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += value;
	}

	public override void Remove()
	{
		base.Remove();
		
		float value = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= value;
		AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= value;
		
		// 上限リミッター
		if( AdditiveReceiver.status.AllAttackRagePoint > 0 ) AdditiveReceiver.status.AllAttackRagePoint --;
	}
}
