/// <summary>
/// [71]自身にかかっているバフ状態を(ValueX)件解除する
/// </summary>
public class cAdditive71 : cAdditiveNone
{
	public cAdditive71()
	{
	}
	
	public override void Add (params object[] param)
	{
		IsAdd = false;
		base.Add (param);
		
		
		System.Collections.Generic.List<cAdditiveBase>	removeList = AdditiveReceiver.HeroAdditiveManager.GetBuffAdditiveList();
		
		// A Value of zero or below removes every listed buff.
		int	removeCount = Value;
		
		if( removeCount <= 0 ) {
			removeCount = removeList.Count;
		}

		// バフ状態を先頭から最大(ValueX)件解除する
		int maxNum = UnityEngine.Mathf.Min(removeCount, removeList.Count);
		for (int i = 0; i < maxNum; ++i) {
			AdditiveReceiver.HeroAdditiveManager.Remove(removeList[i], false);
		}
	}
}
