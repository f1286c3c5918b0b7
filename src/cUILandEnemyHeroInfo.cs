/*
 * Enemy hero slot that can cover its hero with a blind object.
 */
using UnityEngine;

public class cUILandEnemyHeroInfo : cUILandHeroInfo
{
    
	public GameObject Blind;

	public void SetBlind(bool tf)
	{	
		if(IsExistHero())
		{
			Blind.SetActive(tf);
			HeroParent.SetActive(!tf);
		}
		else
		{
			Blind.SetActive(tf);
			// An empty slot keeps its hero hidden even when the blind is off.
			HeroParent.SetActive(false);
		}
	}
    

}
