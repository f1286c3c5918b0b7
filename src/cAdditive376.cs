/// <summary>
/// Each time the receiver takes a hit it does not evade or ignore, adds the additive named by
/// target_additive_info_no to the receiver. The number of these stacks is capped by the receiver's
/// AllDefenceRagePoint status. Add and Remove zero that counter, and cAdditive388 decrements the
/// same counter when it is removed, so expired stacks make room for new ones.
/// </summary>
public class cAdditive376 : cAdditiveDamageCalcAfter
{
	/// <summary>
	/// Counts stacks granted by this instance and is reset together with the status counter.
	/// </summary>
	private int rage_point = 0;

	public cAdditive376()
	{

	}

	public override void Add( params object[] param )
	{
		base.Add( param );
		
		AdditiveReceiver.status.AllDefenceRagePoint = 0;
		rage_point = 0;
	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( target != AdditiveReceiver ) { return false; }
		if( target.IsNoDamage( attacker ) ) return false;
		if( target.IsDead ) return false;
		if( target.status.TempStatus.IsEva( attacker ) ) return false;
		
		// Once the counter reaches MAX_RAGE_POINT, no stack is added until the counter drops.
		if( AdditiveReceiver.status.AllDefenceRagePoint >= cHeroStatus.MAX_RAGE_POINT ) return false;
		
		rage_point ++;
		AdditiveReceiver.status.AllDefenceRagePoint ++;
		
		DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( AdditiveInfoForm.target_additive_info_no );
		AdditiveReceiver.Core.AdditiveManager.Add( target, 
		                                           cAdditiveFactory.GetAdditive( additive_info.additive_info_no, additive_info.chance, additive_info.rate, additive_info.value, additive_info.turn, attacker, target, true, AdditiveLevel ),
		                                           null
		                                           );
		
		return true;
	}

	public override void Remove()
	{
		base.Remove();
		
		AdditiveReceiver.status.AllDefenceRagePoint = 0;
		rage_point = 0;
	}
}
