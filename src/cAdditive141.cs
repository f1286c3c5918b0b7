/*
 * While the receiver's HP is full, marks any additive being added to it whose AdditiveNo is from
 * 73 to 83 as IgnoreAdditive and returns true; other numbers return false.
 */
using UnityEngine;

public class cAdditive141 : cAdditiveAdditiveAdd
{

	public cAdditive141()
	{
	}

	protected override bool run(cHeroInfo hero, cAdditiveBase additive)
	{
		if (AdditiveReceiver != hero)
		{
			return false;
		}
		if (hero.status.IsMaxHP == false)
		{
			return false;
		}
		int[] additiveAddBlackList = new int[]
		{
			73,
			74,
			75,
			76,
			77,
			78,
			79,
			80,
			81,
			82,
			83
		};
		for (int i = 0; i < additiveAddBlackList.Length; i++)
		{
			if (additive.AdditiveNo == additiveAddBlackList[i])
			{
				additive.IgnoreAdditive = true;
				return true;
			}
		}
		return false;
	}
}
