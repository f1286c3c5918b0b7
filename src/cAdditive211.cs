/*
 * Raises the HP rate and heal power rate by Value percent and scales current HP up by the same
 * share. Remove undoes the rates and scales HP back down.
 */
using UnityEngine;



public class cAdditive211 : cAdditiveNone 
{
	/// <summary>
	/// Receiver's HP (max) add to value %
	/// Value = percent
	/// </summary>
	/// <param name="param">Parameter.</param>
	public override void Add (params object[] param)
	{	
		base.Add (param);

		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.HP_RATE += percent;

		// The gain is HP times percent, truncated; for example, 1000 HP with Value 20 becomes
		// 1200.
		AdditiveReceiver.status.HP = AdditiveReceiver.status.HP + (int)(AdditiveReceiver.status.HP * percent);

			AdditiveReceiver.status.AdditiveStatus.HEAL_POWER_RATE += percent;	
	}	
	
	public override void Remove ()
	{
		base.Remove ();

		float percent = Value * 0.01f;
		AdditiveReceiver.status.AdditiveStatus.HP_RATE -= percent;
		
		// A dead receiver stays at 0 HP instead of being scaled.
		if( AdditiveReceiver.IsDead) {
			AdditiveReceiver.status.HP = 0;
		}
		else {
			// HP is divided by 1 plus percent and rounded up, with a floor of 1 so a living hero
			// survives; for example, 1200 divided by 1.2 gives 1000.
			AdditiveReceiver.status.HP = LocalDefine.LongMax(1 , (long)System.Math.Ceiling(AdditiveReceiver.status.HP / (1.0 + percent)));
		}

			AdditiveReceiver.status.AdditiveStatus.HEAL_POWER_RATE -= percent;
	}
}
