/// <summary>
/// Before damage is calculated, forces a critical hit on the receiver's normal attacks; other
/// skills are left unchanged.
/// </summary>
public class cAdditive377 : cAdditiveDamageCalcBefore
{
	public cAdditive377()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( AdditiveReceiver != attacker ){ return false; }
		if( !skill.IsNormalAttack ){ return false; }
		
		attacker.status.TempStatus.ForceCri = true;
		
		return true;
	}
}
