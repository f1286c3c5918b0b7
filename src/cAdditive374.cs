/// <summary>
/// When an opposing hero's skill hits the receiver, the target takes damage computed from its own
/// stats with defence ignored, scaled by Value percent and credited to AdditiveSender; the additive
/// then removes itself.
/// </summary>
public class cAdditive374 : cAdditiveSkillAfterAddTargetAdditive
{
	public cAdditive374()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, cBattleTarget battle_target )
	{
		if( AdditiveReceiver == attacker ){ return false; }
		if( AdditiveReceiver != target ) { return false; }
		if( attacker.IsEnemy == target.IsEnemy ) return false;
		if( target.IsNoDamage( attacker ) ) return false;
				
		cBattleSkill work_skill = new cBattleSkill( target,  new cHeroSkill( -1, 0, 0, 0, cHeroSkill.EType.Normal ) );
		// IgnoreDEF is saved and restored around the calculation, so it is forced true only for
		// this self-damage figure.
		bool temp_IgnoreDEF = target.status.TempStatus.IgnoreDEF;
		target.status.TempStatus.IgnoreDEF = true;
		long damage = cBattleDamage.GetDamage( target, target, work_skill );
		target.status.TempStatus.IgnoreDEF = temp_IgnoreDEF;

		// Example: a self-damage figure of 2000 with Value 25 gives 500.
		int final_damage = GetDamage( damage, target );
		target.DoDamageWithAttacker( AdditiveSender, final_damage, false, false );

		// 反射したら効果なしに
		target.HeroAdditiveManager.Remove( AdditiveInfoNo );

		return true;
	}
	
	int GetDamage( long damage, cHeroInfo target )
	{
		return (int)( damage * Value * 0.01f );
	}
}
