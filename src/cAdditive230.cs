/*
 * Each time an evasion run names the receiver as the target, the receiver gets a fresh follow-up
 * additive from the table.
 */
using UnityEngine;

public class cAdditive230 : cAdditiveEvasion 
{	
		
	protected override bool run( cHeroInfo attacker, cHeroInfo target )
	{
		if( AdditiveReceiver != target )
			return false;

		DataFormAdditiveInfo data = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);

		// A new additive is made on every trigger, with a null sender and this AdditiveLevel.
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
