/// <summary>
/// [52]自身への敵の攻撃ヘイトを(ValueX)上げる
/// </summary>
public class cAdditive52 : cAdditiveNone
{
	public cAdditive52()
	{
	}
	
	public override void Add(params object[] param)
	{
		base.Add (param);
		// ProvokeValue grows by Value. Remove subtracts the same Value, so several copies add
		// together and come off one by one.
		AdditiveReceiver.status.AdditiveStatus.ProvokeValue += this.Value;
	}
	
	public override void Remove ()
	{
		base.Remove ();
		AdditiveReceiver.status.AdditiveStatus.ProvokeValue -= this.Value;
	}
}
