/*
 * Before each action, compares the number of living heroes on the team opposing the receiver with
 * Chance. At or above Chance, the additive named by target_additive_info_no is added to the
 * receiver unless one with the same additive_no is already present. Below Chance, every such
 * additive is removed. run returns false on every path.
 */
using System.Collections.Generic;

public class cAdditive385 : cAdditiveActionBefore
{
	public cAdditive385()
	{

	}

	protected override bool run( cHeroInfo commander, cBattleSkill skill )
	{
		cTeamInfo team = null;
		if( AdditiveReceiver.IsEnemy )
		{
			team = AdditiveReceiver.Core.UserTeam;
		}
		else
		{
			team = AdditiveReceiver.Core.EnemyTeam;
		}

		// Chance works here as a head-count threshold: with Chance 3, three living opponents grant
		// the effect and two remove it.
		if( team.GetHeroListWithAlive().Count >= Chance )
		{
			DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( AdditiveInfoForm.target_additive_info_no );
			if( additive_info != null )
			{
				List<cAdditiveBase> last_effect_additive = AdditiveReceiver.HeroAdditiveManager.GetAdditivesWithNo( additive_info.additive_no );
				// Skipping when a copy exists keeps repeated actions from stacking the effect.
				if( last_effect_additive.Count > 0 ) return false;

				cAdditiveBase add =  cAdditiveFactory.GetAdditive( additive_info.additive_info_no, additive_info.chance, additive_info.rate, additive_info.value, additive_info.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel );
				if( add != null ) AdditiveReceiver.Core.AdditiveManager.Add( AdditiveReceiver, add );
			}
		}
		else
		{
			DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( AdditiveInfoForm.target_additive_info_no );
			if( additive_info != null ) 
			{
				List<cAdditiveBase> last_effect_additive = AdditiveReceiver.HeroAdditiveManager.GetAdditivesWithNo( additive_info.additive_no );
				for( int i=0; i< last_effect_additive.Count; i ++ )
				{
					AdditiveReceiver.HeroAdditiveManager.Remove( last_effect_additive[i], false );
				}
			}
		}

		return false;
	}
}
