/*
 * On being added, a bleeding receiver at once takes Value percent of the bleed damage summed over
 * all its cAdditive74 instances. Otherwise a follow-up additive from the table is queued in
 * TempStatus instead of going to the additive manager.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive194 : cAdditiveNone
{		
	public override void Add (params object[] param)
	{
		IsAdd = false;

		base.Add (param);
		
		if( AdditiveReceiver.IsBleed )
		{
			// The sum is a long; for example, bleeds of 300 and 200 with Value 150 deal 750.
			long bleed_damage = 0;
			List<cAdditive74> additives = AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive74>();
			for( int i = 0; i < additives.Count; ++i )
			{
				bleed_damage += additives[i].GetBleedDamage();
			}

			// The damage is credited to AdditiveSender, and the two flags are passed as false.
			AdditiveReceiver.DoDamageWithAttacker( AdditiveSender, (long)(bleed_damage * Value * 0.01f), false, false );
		}
		else
		{
			DataFormAdditiveInfo data = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
			
			// The follow-up keeps AdditiveSender as its source, along with this AdditiveLevel.
			cAdditiveBase additive = cAdditiveFactory.GetAdditive( 
				data.additive_info_no, 
				data.chance, 
				data.rate, 
				data.value, 
				data.turn, 
				AdditiveSender, 
				AdditiveReceiver,
				true,
				AdditiveLevel);
			AdditiveReceiver.status.TempStatus.AddAdditive(additive);
		}
	}	
}
