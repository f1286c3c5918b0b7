/// <summary>
/// On Add, heals a living receiver by Value percent of MAX_HP, e.g. Value 10 on 5000 HP gives 500;
/// Remove only calls the base.
/// </summary>
public class cAdditive38 : cAdditiveNone
{
	public cAdditive38()
	{

	}

	public override void Add( params object[] param )
	{
		IsAdd = false;
		base.Add( param );
		
		if( AdditiveReceiver.IsDead ) return;

		int heal_val = (int)( AdditiveReceiver.status.MAX_HP * Value * 0.01f );
		AdditiveReceiver.status.ChangeHP( heal_val, true, false, true );
	}

	public override void Remove()
	{
		base.Remove();
	}
}
