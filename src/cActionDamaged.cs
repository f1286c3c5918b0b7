/*
 * An action whose Run only yields for one frame. The view is passed on to the base.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionDamaged : cActionBase
{
	public cActionDamaged(cBattleView view) : base(view)
	{
	}

	public override IEnumerator Run()
	{
		yield return 0;
	}
}
