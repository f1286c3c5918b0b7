/*
 * Binds one friend to a row of the friend-choice list and controls whether it may be picked.
 * setData fills the leader hero visuals, type icons, tutorial tag, friend bonus text and VIP
 * time-reduction text. The borrow cooldown is recomputed in setData and again every frame in
 * Update from the friend's remaining seconds and a locally saved timestamp. That result drives
 * both the disabled overlay and whether taps reach the owning cChooseFriendList.
 */
using UnityEngine;

public class cFriendListItem : cUIScrollListBase
{
	public GameObject mDisabledObject;
	public UILabel mLblremainUseDate;
	
    public UITexture mSprFace;
    public UISprite mSprBattleType;
	public UILabel mLblUserName;
    public UILabel mLblHeroName;
    public UILabel mLblHeroLevel;
    public UILabel mLblHeroStrengthen;
    public UISprite mSprStar;

    public GameObject mRecommendIcon;
    public GameObject mExperienceIcon; // !!! 체험이찡
    public GameObject mMyFriendIcon;
    public GameObject mSelect;
    public GameObject mActiveBG;
    public GameObject mInActiveBG;
    public UILabel mLblSelect;
	public UILabel FriendAdvantage;

	public UILabel VipDecreaseTime;
	
	public UIWidget Tutorial;
	
	private cChooseFriendList mMain;
	public cFriendInfo mFriend;
	
	private int mListPos;
	
	public bool CanSelect { get { return mbCanSelect;}}
	private bool mbCanSelect = true;
	/// <summary>
	/// Runs every frame so the countdown label and the overlay update live and the row becomes
	/// selectable once the time runs out.
	/// </summary>
	void Update() {
		mbCanSelect = !HaveRemainTime();
		
	}
	public void setData(cChooseFriendList main, int pos, cFriendInfo friend)
	{
		mMain = main;
		mFriend = friend;
		mListPos = pos;
		
		cHeroInfo leaderHeroData = friend.LeaderHero;
		
		// The face texture depends on the leader hero's costume as well as the hero data.
		mSprFace.mainTexture = Util.getFaceTex( leaderHeroData.hero_data, leaderHeroData.CostumeInfo.costume_info_no );
		mSprBattleType.spriteName = leaderHeroData.getIconBattleType3();
		mLblUserName.text = friend.mNick;
		mLblHeroName.text = leaderHeroData.hero_data.name;
		mLblHeroLevel.text = "Lv " + leaderHeroData.LevelInfo.Level.ToString();
		// The enhancement label appears only for a positive level, so 3 shows "+3" and 0 hides the
		// label.
		if(leaderHeroData.UpgradeLevelInfo.mCurrStrengthenLevel > 0)
		{
			mLblHeroStrengthen.gameObject.SetActive(true);
			mLblHeroStrengthen.text = "+" + leaderHeroData.UpgradeLevelInfo.mCurrStrengthenLevel.ToString();
		}
		else
		{
			mLblHeroStrengthen.gameObject.SetActive(false);
		}
		mSprStar.spriteName = getStarGrade(leaderHeroData.hero_data.grade);
		mSprStar.MakePixelPerfect();
		
		// Exactly one of the three type icons is on for a given combination: recommend only for
		// entries that are neither a friend nor an experience entry.
		mRecommendIcon.SetActive(!friend.isMyFriend && !friend.isExperienceFriend);
		mExperienceIcon.SetActive(friend.isExperienceFriend);
		mMyFriendIcon.SetActive(friend.isMyFriend);
		
		
		// 튜토레일 추가
		// Tutorial is Exist
		if(friend.mFriendType == cFriendInfo.EFriendType.Tutorial) {
			// The tag marks this row only for tutorial-type friends; other rows are reset to
			// "Untagged", because rows can be reused for different friends.
			Tutorial.tag = "TUTORIAL11";
		} else {
			Tutorial.tag = "Untagged";
		}
		
		// 빌리기.
		// 빌린 시간이 지났나?
		mbCanSelect = !HaveRemainTime();
		
		// 친구 팀 능력치 감소
		if(friend.mFriendType == cFriendInfo.EFriendType.MyFriend) {
			FriendAdvantage.gameObject.SetActive(true);
			// The format argument comes from the "recommend_panelty_value" constant.
			FriendAdvantage.text = 
				string.Format(DataString.Get("UI_TEXT_MY_FRIEND_ADVANTAGE"), cDataUtil.GetConstant("recommend_panelty_value"));
		} else {
			FriendAdvantage.gameObject.SetActive(false);
		}
		
		// VIP 시간 감소
		DataFormVipBonusInfo vipInfo = cVIPManager.Instance.GetVipType(cVIPManager.EType.FriendHelperTimeReduce);
		// The VIP line is hidden when no bonus info exists or its count is 0, so the format string
		// is never filled with zero.
		if(vipInfo == null || vipInfo.bonus_cnt == 0) {
			VipDecreaseTime.gameObject.SetActive(false);
		}
		else {
			VipDecreaseTime.gameObject.SetActive(true);
			VipDecreaseTime.text = string.Format(DataString.Get("UI_TEXT_VIP_FRIEND_DECREASE_TIME"), vipInfo.bonus_cnt);
		}
	}
	
	private string getStarGrade(int grade)
	{
		return cHeroInfo.GetIconGrade (grade);
	}
	
	/// <summary>
	/// Switches the selection marker, the highlighted background and the selection label together,
	/// with the inactive background as their inverse.
	/// </summary>
	public void SetChoiceCheck(bool tf)
	{
		mSelect.SetActive(tf);
		mActiveBG.SetActive(tf);
		mInActiveBG.SetActive(!tf);
		mLblSelect.gameObject.SetActive(tf);
	}
    
    // 울텅블 버튼 누르면 세팅
    private void selectHeroItem()
    {
		// Taps are ignored while the borrow cooldown still has time left.
		if(!mbCanSelect) return;
		
    	if(mMain != null)
    	{
    		mMain.selectHeroItem(this);
    	}
        
        
    }
	
	//남은 소지기간 판단.
	private bool HaveRemainTime()
	{
		// Remaining seconds are the friend's left seconds minus the seconds since the locally
		// saved update time, for example 600 - (1200 - 1000) = 400. A missing key reads as 0, so
		// the whole current timestamp is subtracted.
		int sec = mFriend.use_friend_left_sec - ( cTime.ToTimestamp() - cCustomPrefs.GetInt( PlayerPrefsString.GetMyFriendUpdateTime( mFriend.mUserNo ), 0));
		// Zero or negative means the cooldown is over: the overlay is hidden and the label is left
		// as it was.
		if( sec <= 0 )
		{
			mDisabledObject.SetActive( false );
			return false;
		}
		
		mDisabledObject.SetActive( true );
		// The label is refreshed on every call, which is what keeps the countdown moving each
		// frame.
		mLblremainUseDate.text = Util.GetRemainTimeByColon( sec );
		
		return true;
	}
}
