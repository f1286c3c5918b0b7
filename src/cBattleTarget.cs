/*
 * Holds an attack's commander, main target and target list; each constructor also becomes the
 * static Instance, so the latest one wins until InitInstance clears it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルの攻撃対象データ
/// </summary>
public class cBattleTarget
{
	static cBattleTarget gInstance = null;

	public cHeroInfo Commander;
	public cHeroInfo MainTarget;
	public List<cHeroInfo> Targets;
	public Transform MainFireObject;

	public cBattleTarget(cHeroInfo commander)
	{
		gInstance = this;
		Commander = commander;
		MainTarget = null;
		Targets = new List<cHeroInfo>();
	}

	public cBattleTarget(cHeroInfo commander, cHeroInfo mainTarget)
	{
		gInstance = this;
		Commander = commander;
		MainTarget = mainTarget;
		Targets = new List<cHeroInfo>();
		Targets.Add(mainTarget);
	}

	public static cBattleTarget Instance { get { return gInstance; } }

	//次のバトルがなかった際に、静的変数に値が残っていたら、ユニットが見えなくなる
	//そういったことがないように、補完的にインスタンスをnullにしておく
	public static void InitInstance() { gInstance = null; }

	/// <summary>
	/// 0 when Targets is null.
	/// </summary>
	public int TargetCount { get { return Targets == null ? 0 : Targets.Count; } }

	public cHeroInfo GetTarget(int index)
	{
		// No bounds check; the List indexer throws for an index out of range.
		return Targets[index];
	}

	public bool IsContainHero(cHeroInfo hero)
	{
		// A null hero is never contained; others are matched with ==.
		if (hero == null)
		{
			return false;
		}
		for (int i = 0; i < Targets.Count; i++)
		{
			if (Targets[i] == hero)
			{
				return true;
			}
		}
		return false;
	}
}
