/*
 * On being added, a burning receiver at once takes Value percent of the fire damage summed over
 * all its cAdditive80 instances. Otherwise a follow-up additive from the table is queued in
 * TempStatus instead of going to the additive manager.
 */
using UnityEngine;
using System.Collections.Generic;


public class cAdditive195 : cAdditiveNone
{		
	public override void Add (params object[] param)
	{
		IsAdd = false;

		base.Add (param);
		
		if( AdditiveReceiver.IsBurn )
		{
			// The sum is an int; for example, burns of 120 and 80 with Value 50 deal 100.
			int fire_damage = 0;
			List<cAdditive80> additives = AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive80>();
			for( int i = 0; i < additives.Count; ++i )
			{
				fire_damage += additives[i].GetFireDamage();
			}
			// The damage is credited to AdditiveSender, and the result is truncated to int.
			AdditiveReceiver.DoDamageWithAttacker( AdditiveSender, (int)(fire_damage * Value * 0.01f), false, false );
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
