/*
 * Binds one friend to a row of the helper-choice popup: leader hero face, battle type, star grade,
 * nickname and hero name. A recommend marker appears for non-friends, and an overlay with a time
 * label appears when remainUseDt is positive. Tapping the row reports back to the owning popup.
 */
using UnityEngine;

public class cChooseFriendPopupListItem : cUIScrollListBase
{
	public GameObject mDisabledObject;
	public UILabel mLblremainUseDate;
	
    public UISprite mSprFace;
    public UISprite mSprBattleType;
	public UILabel mLblUserName;
    public UILabel mLblHeroName;
    public UISprite mSprStar;

    public GameObject mRecommendIcon;
	
	private cChooseFriendPopup mMain;
	public cFriendInfo mFriend;
	
	private int mListPos;
        
    public void setData(cChooseFriendPopup main, int pos, cFriendInfo friend)
	{
		mMain = main;
		mFriend = friend;
		mListPos = pos;
		
		cHeroInfo leaderHeroData = friend.LeaderHero;
		
		mSprFace.spriteName = leaderHeroData.getIconFace();
		mSprBattleType.spriteName = leaderHeroData.getIconBattleTypeForHeroDetail();
		mLblUserName.text = friend.mNick;
		mLblHeroName.text = leaderHeroData.hero_data.name;
		mSprStar.spriteName = getStarGrade(leaderHeroData.hero_data.grade);
		mSprStar.MakePixelPerfect();
		
		// The recommend icon marks entries that are not the user's own friends.
		mRecommendIcon.SetActive(!friend.isMyFriend);
		
		// Any positive remainUseDt turns on the overlay and the time label; zero or less hides the
		// overlay and leaves the label unchanged.
		bool expired = 0 < friend.remainUseDt; 
		mDisabledObject.gameObject.SetActive(expired);

		if(expired) {
			System.DateTime dt = cTime.ToDateTime(friend.remainUseDt);			
			// Hour and minute are printed without zero padding, so 9:05 shows as "9 : 5".
			mLblremainUseDate.text = DataString.Get("UI_LABEL_REMAIN_USE_DATE") + " " + dt.Hour.ToString() + " : " + dt.Minute.ToString();			
		}
    }

	private string getStarGrade(int grade)
	{
		return cHeroInfo.GetIconGrade (grade);
	}
	
    
    // 울텅블 버튼 누르면 세팅
    private void selectHeroItem()
    {
    	if(mMain != null)
    	{
    		// Type 0 is the only value this row passes.
    		mMain.selectHeroItem(0, this);
    	}
        
        
    }
}
