/*
 * Fills a reward row from a hero reward, using the hero's face sprite and name.
 */
using UnityEngine;

public class cUIBattleContinueHero : cUIBattleContinueBase
{
	public override void SetData( MetaData.cBattleReward reward )
	{
		var data = (MetaData.cBattleRewardHero)reward;
		var hero = cDataUtil.GetDataFormHero( data.HeroInfoNo );
		SetIcon( hero.face );
		SetName( hero.name );
	}
}
