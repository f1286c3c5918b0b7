/// <summary>
/// After the receiver lands a normal attack, puts a follow-up additive from the table on the
/// attacked target, with a null sender and this AdditiveLevel. Skill attacks and other heroes'
/// attacks do nothing.
/// </summary>
public class cAdditive231 : cAdditiveAttackAfter 
{	
	protected override bool run( cHeroInfo attacker, cHeroInfo target, cBattleSkill skill )
	{
		if( AdditiveReceiver != attacker )
			return false;

		if( !skill.IsNormalAttack )
			return false;

		DataFormAdditiveInfo data = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		
		target.Core.AdditiveManager.Add( target, cAdditiveFactory.GetAdditive( 
			data.additive_info_no, 
			data.chance,
			data.rate, 
			data.value, 
			data.turn, 
			null, 
			target,
			true,
			AdditiveLevel), null );
		
		return true;
	}	
}
