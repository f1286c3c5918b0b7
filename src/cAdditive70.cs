/// <summary>
/// [70]クリティカルヒット時に追加の強制状態を付与
/// </summary>
public class cAdditive70 : cAdditiveCritical
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target)
	{
		// 該当キャラ
		if(AdditiveReceiver != attacker){
			return false;
		}

		DataFormAdditiveInfo	info = GameData.Instance.mAdditiveInfo.Get(this.AdditiveInfoForm.target_additive_info_no);
		// The chained effect comes from target_additive_info_no, with a null sender and the holder
		// as receiver. The info record is used without a null check.
		AdditiveReceiver.Core.AdditiveManager.Add( AdditiveReceiver, cAdditiveFactory.GetAdditive(info.additive_info_no , info.chance, info.rate, info.value, info.turn, null, AdditiveReceiver, true, AdditiveLevel) );
		return true;
	}
}
