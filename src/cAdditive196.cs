/*
 * On being added, a poisoned receiver at once takes Value percent of the poison damage summed over
 * all its cAdditive73 instances. Otherwise a follow-up additive from the table is queued in
 * TempStatus instead of going to the additive manager.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive196 : cAdditiveNone
{		
	public override void Add (params object[] param)
	{
		IsAdd = false;

		base.Add (param);
		
		if( AdditiveReceiver.IsPoison )
		{
			// The sum is an int; for example, poisons of 90 and 60 with Value 200 deal 300.
			int poison_damage = 0;
			List<cAdditive73> additives = AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive73>();
			for( int i = 0; i < additives.Count; ++i )
			{
				poison_damage += additives[i].GetPoisonDamage();
			}
			// The damage is credited to AdditiveSender, and the result is truncated to int.
			AdditiveReceiver.DoDamageWithAttacker( AdditiveSender, (int)(poison_damage * Value * 0.01f), false, false );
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
