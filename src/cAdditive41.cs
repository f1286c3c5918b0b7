/// <summary>
/// [41]回避を行うと追加の強制状態を付与
/// </summary>
public class cAdditive41 : cAdditiveEvasion
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target)
	{
		// This triggers only when the holder is the one who evaded.
		if (AdditiveReceiver != target) {
			return false;
		}

		DataFormAdditiveInfo	info = GameData.Instance.mAdditiveInfo.Get(this.AdditiveInfoForm.target_additive_info_no);
		// The chained effect comes from target_additive_info_no, and the evading hero is both its
		// sender and its receiver. The info record is used without a null check.
		target.Core.AdditiveManager.Add( target, cAdditiveFactory.GetAdditive(info.additive_info_no , info.chance, info.rate, info.value, info.turn, target, target, true, AdditiveLevel) );

		return true;
	}
}
