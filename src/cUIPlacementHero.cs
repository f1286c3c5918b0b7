/*
 * Hero slot view showing grade, battle type, level and leader and friend marks. setData derives
 * the marks from the hero and the given leader number, and the update methods let a caller toggle
 * them later without rebuilding the slot.
 */
using UnityEngine;

public class cUIPlacementHero : MonoBehaviour {

	public cHeroInfo mHeroInfo;
	public UISprite mSprGrade;
	public UISprite mSprType;
	public UILabel mLblLevel;
	public UISprite mSprLeader;
	public UISprite mSprFriend;
	
	public void setData( cHeroInfo hero , int leaderHeroNo )
	{
		mHeroInfo = hero;
		var heroData = mHeroInfo.hero_data;
		mSprLeader.enabled = hero.hero_no == leaderHeroNo;
		mSprFriend.enabled = hero.IsFriend;
		
		
		mSprType.spriteName = mHeroInfo.getIconBattleType();
		mSprGrade.spriteName = mHeroInfo.getIconGrade();
		mSprGrade.MakePixelPerfect();
		
		mLblLevel.text = mHeroInfo.getUILevel();
	}

	public void updateLeaderMark( bool bShow )
	{
		mSprLeader.enabled = bShow;
	}


	public void updateFriendMark( bool bShow )
	{
		mSprFriend.enabled = bShow;
	}

}
