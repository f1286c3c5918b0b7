/*
 * At each wave start, restores Value percent of max SP, truncated to int; for example, 200 max
 * with Value 15 gives 30.
 */
using UnityEngine;

public class cAdditive20 : cAdditiveWaveStart
{
	protected override bool run()
	{
		int regen_sp = (int)(AdditiveReceiver.status.MAX_SP*Value*0.01f);
		AdditiveReceiver.status.SP += regen_sp;
		return true;
	}
}
