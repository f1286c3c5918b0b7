/// <summary>
/// While present, raises physical and skill attack rates by Value percent, but only when the
/// receiver's damage type is Physics. Remove reads the type again and undoes the change under the
/// same check, so Add and Remove balance only if the type is unchanged between them.
/// </summary>
public class cAdditive390 : cAdditiveNone
{
	public cAdditive390()
	{

	}

	public override void Add( params object[] param )
	{
		base.Add( param );

		EDamageType type = LocalDefine.GetDamageType( AdditiveReceiver );

		if( type == EDamageType.Physics )
		{
			float value = Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += value;
			AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += value;
		}
	}

	public override void Remove()
	{
		base.Remove();
		
		EDamageType type = LocalDefine.GetDamageType( AdditiveReceiver );
		
		if( type == EDamageType.Physics )
		{
			float value = Value * 0.01f;
			AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= value;
			AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= value;
		}
		
	}
}
