/// <summary>
/// [72]自身にかかっているデバフ状態を(ValueX)件解除する
/// </summary>
public class cAdditive72 : cAdditiveNone
{
	public cAdditive72()
	{
	}
	
	public override void Add (params object[] param)
	{
		IsAdd = true;
		base.Add (param);
		
		System.Collections.Generic.List<cAdditiveBase>	removeList = AdditiveReceiver.HeroAdditiveManager.GetDebuffAdditiveList();
		
		// A Value of zero or below removes every listed debuff.
		int	removeCount = Value;
		
		if( removeCount <= 0 ) {
			removeCount = removeList.Count;
		}
		
		// 解除する状態が見つからない
		int	max = UnityEngine.Mathf.Min(removeCount, removeList.Count);
		if (max <= 0) {
			return;
		}

		// デバフ状態を先頭から最大(ValueX)件解除する
		for (int i = 0; i < max; ++i) {
			AdditiveReceiver.HeroAdditiveManager.Remove(removeList[i], true);
		}
	}
	
	public override void Remove ()
	{
		base.Remove ();
	}
}
