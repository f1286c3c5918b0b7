/*
 * After targets are chosen for one of the receiver's non-normal skills, a roll below Value fills
 * SP for slot 1 or BP for slot 2.
 */
using UnityEngine;



public class cAdditive216 : cAdditiveTargettingAfter 
{
	protected override bool run (cHeroInfo attacker, cBattleTarget heroList, cBattleSkill skill)
	{
		if( skill.IsNormalAttack )
			return false;
		
		if( attacker != AdditiveReceiver )
			return false;
		
		// The effect goes ahead only when the roll is below Value; for example, Value 30 passes on
		// 29 but not on 30.
		if( Value <= cBattleRandom.AdditiveRange( this, 0, 100 ) )
			return false;
		
		if( skill.Skill.SlotNo == 1 ) {
			AdditiveReceiver.status.SP = AdditiveReceiver.status.MAX_SP;
		}
		// Other slot numbers still return true with no change.
		if( skill.Skill.SlotNo == 2 ) {
			AdditiveReceiver.status.BP = AdditiveReceiver.status.MAX_BP;
		}
		return true;
	}
}
