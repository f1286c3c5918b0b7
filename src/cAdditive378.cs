/// <summary>
/// When the critical trigger runs with the receiver as attacker, looks up the additive named by
/// target_additive_info_no and adds it to the attacker at this additive's level. The attacker is
/// both sender and receiver of the new additive.
/// </summary>
public class cAdditive378 : cAdditiveCritical
{
	public cAdditive378()
	{

	}

	protected override bool run( cHeroInfo attacker, cHeroInfo target )
	{
		if( AdditiveReceiver != attacker ){ return false; }
		
		DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( AdditiveInfoForm.target_additive_info_no );
		AdditiveReceiver.Core.AdditiveManager.Add( attacker, 
		                                           cAdditiveFactory.GetAdditive( additive_info.additive_info_no, additive_info.chance, additive_info.rate, additive_info.value, additive_info.turn, attacker, attacker, true, AdditiveLevel ),
		                                           null
		                                           );
	
		return true;
	}
}
