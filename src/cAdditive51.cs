/// <summary>
/// [51]敵を倒した時、追加の強制状態を付与
/// </summary>
public class cAdditive51 : cAdditiveKill
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target)
	{
		// 討伐したのが該当キャラ
		if(AdditiveReceiver != attacker){
			return false;
		}
		
		// The target must really be dead at this point.
		if(!target.IsDead){
			return false;
		}
		
		DataFormAdditiveInfo	info = GameData.Instance.mAdditiveInfo.Get(this.AdditiveInfoForm.target_additive_info_no);
		// The chained effect comes from target_additive_info_no, and the killer is both its sender
		// and its receiver. The info record is used without a null check.
		AdditiveReceiver.Core.AdditiveManager.Add( attacker, cAdditiveFactory.GetAdditive(info.additive_info_no , info.chance, info.rate, info.value, info.turn, attacker, attacker, true, AdditiveLevel) );
		return true;
	}
}
