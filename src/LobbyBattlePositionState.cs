/*
 * Pairs a grid cell (i, j) with a hero and copies the cell into the hero's position; separately
 * bundles a placement result code with a hero.
 */
using UnityEngine;
 
public class cBattleLocationInfo
{
	public int i;
	public int j;
	public cHeroInfo Hero;

	public cBattleLocationInfo( int i_, int j_, cHeroInfo hero )
	{
		i = i_;
		j = j_;
		Hero = hero;
		
		// 아직 데이터가 이중으로 있다... 좋은 방법이 없네
		Hero.position.x = i;
		Hero.position.y = j;
	}
}

public class cAddLocationResult
{
    public int ret;
    public cHeroInfo hero;

    public cAddLocationResult( int in_ret, cHeroInfo in_hero )
    {
        ret = in_ret;
        hero = in_hero;
    }
}
