/*
 * An action that ignores its hero argument and whose Run only yields for one frame.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionDead : cActionBase
{
	public cActionDead(cBattleView view, cHeroInfo hero) : base(view)
	{
	}

	public override IEnumerator Run()
	{
		yield return 0;
	}
}
