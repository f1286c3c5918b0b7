/// <summary>
/// [56]付与時に戦闘不能であれば、HP(ValueX)％で復活
/// </summary>
public class cAdditive56 : cAdditiveNone
{
	public cAdditive56()
	{
	}

	public override void Add (params object[] param)
	{
		IsAdd = false;
		base.Add (param);

		// The revive happens only if the receiver is already dead when the effect is applied. For
		// example, Value 30 revives at 30 percent HP.
		if (AdditiveReceiver.IsDead) {
			cHeroInfo.Revive(AdditiveReceiver, Value * 0.01f, 1, true, true);
		}
	}
	
	public override void Remove ()
	{
		base.Remove ();
	}
}
