/*
 * At stage start, grants Value percent of MAX_FURY_VALUE as fury; for example, Value 25 gives a
 * quarter.
 */
using UnityEngine;

public class cAdditive232 : cAdditiveStageStart{	
	protected override bool run ()
	{
		AdditiveReceiver.Core.BattleController.CommandManager.GetFuryPoint( cCommandManager.MAX_FURY_VALUE * (Value * 0.01f) );
		return true;
	}
}
