/*
 * An action whose Run yields for one frame and does nothing else, and whose HasCutScene always
 * returns false.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionCutScene : cActionBase
{
	public cActionCutScene(cBattleView view, cHeroInfo hero, cBattleSkill skill) : base(view)
	{
	}

	public override IEnumerator Run()
	{
		yield return 0;
	}

	public bool HasCutScene()
	{
		return false;
	}
}
