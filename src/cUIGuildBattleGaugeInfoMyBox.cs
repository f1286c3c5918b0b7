/*
 * Sets the player's marker icon from a hero's face data and costume.
 */
using UnityEngine;

public class cUIGuildBattleGaugeInfoMyBox : MonoBehaviour
{
	public UITexture HeroIcon;

	public void SetHero(cHeroInfo hero)
	{
		this.HeroIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
	}
}
