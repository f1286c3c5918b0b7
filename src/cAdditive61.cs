/// <summary>
/// [61]自身が倒された時、ValueX％分のHPで自身が復活
/// </summary>
public	class cAdditive61 : cAdditiveDead
{
	/// <summary>
	/// Revives the holder itself at Value% HP when it is killed.
	/// </summary>
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, int dead_index)
	{
		// 該当キャラ
		if(AdditiveReceiver != target) {
			return false;
		}

		if(target.IsDead == false)
		{
			return false;
		}
		cHeroInfo.Revive(target, Value * 0.01f, 0, true, true);
		return true;
	}
}
