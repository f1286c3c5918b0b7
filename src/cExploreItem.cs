/** @brief 모험의 각 콘텐츠 구성을 하는 클래스 */

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Drives one region card on the explore screen. setData picks a reward, in-progress or open view,
/// and Update counts down from the stored remaining time and moves the running hero. At zero it
/// shows the reward button and the victory pose.
/// </summary>
public class cExploreItem : MonoBehaviour {
	public GameObject mBtnRewardObject;      //보상 받기
	public GameObject[] mActorPos = new GameObject[1];          //활동 영웅
	
	public UILabel mLblName;                   //장소 이름
	public UILabel mLblTime;                 //남은 시간
	public UILabel mLblPossible;                 //모험 가능
	
	public UISprite mRewardIcon;            //보상 이미지
	public UILabel mRewardName;                 //보상 
	
	public UISlider mSlider;            //진행 슬라이드
	
	private DataFormExplore mForm;
	private GameInfo.sExploreInfo mExploreInfo;
	private int mRegion;
	/// <summary>
	/// Unix time when setData ran; with mUpdateTime, the remaining seconds known at that moment, it
	/// gives getRemainTime.
	/// </summary>
	private int mCurrentTime;
	private int mUpdateTime;
	public bool mbProgress;
	public bool mbReward;
	/// <summary>
	/// One actor slot; cExploreInfo destroys these objects when a run is cancelled.
	/// </summary>
	[HideInInspector] public cActor[] mActor = new cActor[1];
	/// <summary>
	/// Moved to (-250, -90, -10) when a hero is shown; cExploreInfo sets it active again when its
	/// popup closes.
	/// </summary>
	public GameObject mActorPosParent;
	
	[HideInInspector] public bool isVictoryLoop = true;
	
	private cActorManager mActorManager;
	private const int ANI_VICTORY = 0;
	private const int ANI_RUN = 1;
	
	private bool mbCash;
	public GameObject NewIcon;
	
	private UIAtlas[] mAtlas;
	
	public DataFormExplore Form {
		get {
			return mForm;
		}
	}
	
	public GameInfo.sExploreInfo ExploreInfo {
		get {
			return mExploreInfo;
		}
	}
	
	public int Region {
		get {
			return mRegion;
		}
	}
	
	public void setData(int region, bool bProgress, GameInfo.sExploreInfo ei, UIAtlas[] _atlas)
	{
		mActorManager = cActorManager.Instance;
		mAtlas = _atlas;
		
		// Remaining time is kept only for a run in progress and never below zero.
		mUpdateTime = bProgress ? Mathf.Max(0, ei.search_left_time) : 0;
		mbProgress = bProgress;
		mRegion = region;
		mExploreInfo = ei;
		
		// A run with an info number above zero and no time left takes the reward view, ahead of
		// progress; otherwise the progress view or the region's basic view is chosen.
		mbReward = (ei.local_search_info_no > 0) && (ei.search_left_time == 0);
		if (mbReward)
		{
			SetStatusReward();
		}
		else if (mbProgress)
		{
			SetStatusProgress();
		}
		else
		{
			SetStatusPossible();
		}
		
		// The flag is cleared again after the view is picked, and the reward button starts hidden.
		// Update sets both once the countdown reaches zero, which needs bProgress so the slider is
		// active.
		mbReward = false;
		mCurrentTime = GameInfo.Instance.GetCurrentUnixTime();
		mSlider.gameObject.SetActive(bProgress);
		mBtnRewardObject.SetActive(false);
		
		UpdateNewIcon();
	}
	
	public void resetRewardButton()
	{
		mSlider.gameObject.SetActive(false);
		mBtnRewardObject.SetActive(false);
		
		mbProgress = false;
		mbReward = false;
		
		// Heroes assigned to this region are released by setting their mExploreResionNo to 0.
		foreach (KeyValuePair<int, cHeroInfo> item in GlobalData.Instance.UserInfo.mMercenaries)
		{
			if (item.Value.mExploreResionNo == Region)
			{
				item.Value.mExploreResionNo = 0;
			}
		}
		
		mSlider.gameObject.SetActive(mbProgress);
		cNavNewContentManager.SetExplorerTime(Region - 1, 0);
		cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Explorer);
		mBtnRewardObject.SetActive(false);
		
		UpdateNewIcon();
	}
	
	public int getRemainTime()
	{
		// Seconds elapsed since setData are subtracted from the stored time: 600 s stored at 1,000
		// and read at 1,150 gives 450, and results below zero become 0.
		return Mathf.Max(0, mUpdateTime - (GameInfo.Instance.GetCurrentUnixTime() - mCurrentTime));
	}
	
	private float mProgressPer;
	private int mLastTime;
	void Update()
	{
		// The slider is hidden when the countdown reaches zero below, so that branch runs once and
		// later frames return here.
		if(mForm == null || !mSlider.gameObject.activeSelf || !mbProgress){
			return;
		}
		
		int remainTime = getRemainTime();
		
		mProgressPer = 1f - remainTime / (Form.local_search_time * 3600f);
		mSlider.value = mProgressPer;
		
		// The running figure moves from x = 0 to 350 as progress goes from 0 to 1; at 0.5 it
		// stands at x = 175. It is skipped while mActor[0] is not set.
		if (null != mActor[0])
			mActor[0].transform.localPosition = new Vector3(mProgressPer * 350f, 0, 0);
		
		int hour = remainTime / 3600;
		int minute = (remainTime - hour * 3600) / 60;
		int second = remainTime % 60;
		
		if(mLastTime != remainTime){
			mLastTime = remainTime;
			mLblTime.text = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
		}
		
		if( remainTime == 0 ){
			mSlider.gameObject.SetActive(false);
			mbReward = true;
			mBtnRewardObject.SetActive(true);
			
			for (int i = 0; i < mActor.Length; i++)
			{
				if(null != mActor[i])
				{
					StartCoroutine(ieActorAnimation(mActor[i], ANI_VICTORY));
				}
			}
			UpdateNewIcon();
		}
	}
	
	IEnumerator makeActor(cHeroInfo hero, int idx, int _type)
	{
		// Any actor already in the slot is destroyed and its loaded resources released before the
		// new hero is loaded, so the slot holds at most one actor.
		if (null != mActor[idx])
		{
			Destroy(mActor[idx].gameObject);
			
			if (mActor[idx].HeroInfo != null)
				mActorManager.UnloadActor(mActor[idx].HeroInfo.hero_data, mActor[idx].HeroInfo.CostumeInfo.costume_info_no);
			
			mActor[idx] = null;
		}
		
		mActorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		
		cActor _actor = mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		
		if (null != _actor)
		{
			_actor.SetBattleView(null);
			_actor.transform.parent = mActorPos[idx].transform;
			_actor.transform.localPosition = Vector3.zero;
			
			if(_type == ANI_VICTORY){
				// Victory turns the actor 180 degrees about y and running turns it 90; other types
				// keep the default rotation.
				_actor.transform.localEulerAngles = new Vector3(0, 180, 0);
			}else if(_type == ANI_RUN){
				_actor.transform.localEulerAngles = new Vector3(0, 90, 0);
			}
			
			_actor.transform.localScale = new Vector3(60, 60, 60);
			// The actor and its children take the slot's layer.
			NGUITools.SetLayer(_actor.gameObject, mActorPos[idx].layer);
			_actor.SetActorInfo(hero);
			
			GlobalData.TempSetScalePlacement(_actor);
			GlobalData.SetHeroMyDiffuseShader(_actor);
			
			GlobalData.TempSetUseLightProbes(_actor, false);
			
			// Clicks and drags on the actor are forwarded to this card, and the box collider gives
			// the actor an area to receive them.
			UIForwardEvents forward = _actor.gameObject.AddComponent<UIForwardEvents>();
			forward.target = gameObject;
			forward.onClick = forward.onDrag = true;
			BoxCollider col = _actor.gameObject.AddComponent<BoxCollider>();
			col.center = new Vector3(0, 1, 0);
			col.size = new Vector3(1, 1.6f, 1);
			
			mActor[idx] = _actor;
			
			StartCoroutine(ieActorAnimation(_actor, _type));
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Starts the chosen looping animation and yields once; unknown types do nothing.
	/// </summary>
	IEnumerator ieActorAnimation(cActor _actor, int _type){
		switch(_type){
		case ANI_VICTORY:
			_actor.VictoryLoop(false);
			break;
		case ANI_RUN:
			_actor.Run(false);
			break;
		}
		yield return 0;
	}
	
	private void SetRewardIcon()
	{
		switch (mForm.reward_type)
		{
		case Types.REWARD_TYPE_ITEM: //아이템
		{
			DataFormItem baseItem = GameData.Instance.mItems.Get(mForm.reward_info_no);
			
			mRewardIcon.atlas = mAtlas[0];
			mRewardIcon.spriteName = baseItem.icon;
			mRewardName.text = baseItem.name;
		}
			break;
		case Types.REWARD_TYPE_EQUIP: //장비
			
			mRewardIcon.atlas = mAtlas[2];
			mRewardIcon.spriteName = "Weapon_004";
			mRewardName.text = DataString.Get("UI_LABEL_EQUIP_ITEM");
			break;
		case Types.REWARD_TYPE_HERO: //영웅
			
			mRewardIcon.atlas = mAtlas[1];
			mRewardIcon.spriteName = "Icon_08";
			mRewardName.text = DataString.Get("UI_LABEL_HERO");
			break;
		}
	}
	
	/// <summary>
	/// The reward and progress views both place the hero holder at the same position and show the
	/// first assigned hero in slot 0, posed for victory here and running in the progress view. If
	/// no form is found for the info number, nothing on the card changes.
	/// </summary>
	private void SetStatusReward()
	{
		mForm = GameData.Instance.mExplore.Get(mExploreInfo.local_search_info_no);
		if (mForm != null)
		{
			mLblName.text = mForm.local_search_name;
			mLblPossible.gameObject.SetActive(false);
			
			SetRewardIcon();
			
			//hero	
			cHeroInfo heroData = GlobalData.Instance.UserInfo.GetHero(mExploreInfo.search_mercenary_no_1);
			mActorPosParent.transform.localPosition = new Vector3(-250f, -90, -10f);
			if (heroData != null)
			{
				StartCoroutine(makeActor(heroData, 0, ANI_VICTORY));
			}
		}
	}
	
	private void SetStatusProgress()
	{
		mForm = GameData.Instance.mExplore.Get(mExploreInfo.local_search_info_no);
		if (mForm != null)
		{
			mLblName.text = mForm.local_search_name;
			mLblPossible.gameObject.SetActive(false);
			
			SetRewardIcon();
			
			//hero	 
			cHeroInfo heroData = GlobalData.Instance.UserInfo.GetHero(mExploreInfo.search_mercenary_no_1);
			mActorPosParent.transform.localPosition = new Vector3(-250f, -90, -10f);
			if (heroData != null)
			{
				StartCoroutine(makeActor(heroData, 0, ANI_RUN));
			}
		}
	}
	
	private void SetStatusPossible()
	{
		// The open view uses the region's basic form, and the possible label shows only while
		// GameInfo allows another exploration.
		mForm = GameData.Instance.mExplore.GetRegionBasic(mExploreInfo.region_no);
		if (mForm != null)
		{
			mLblName.text = mForm.local_search_name;
			mLblPossible.gameObject.SetActive(GameInfo.Instance.IsPossibleExplore());
			
			SetRewardIcon();
		}
	}
	
	/// <summary>
	/// cExploreInfo checks this before a quick clear. It is false whenever the hero slots have
	/// room, and true only when they are full and the reward is a hero or an item of type 18.
	/// </summary>
	public bool IsHeroSlotFullAndRewardHero()
	{
		if (GlobalData.Instance.UserInfo.isHeroSlotFull == false)
			return false;
		
		if (Form.reward_type == Types.REWARD_TYPE_ITEM) //아이템
		{
			DataFormItem baseItem = GameData.Instance.mItems.Get(Form.reward_info_no);
			if (baseItem.itemType == 18) //영웅조각
				return true;
			return false;
		}
		else if (Form.reward_type == Types.REWARD_TYPE_HERO) //영웅
			return true;
		return false;
	}
	
	private void UpdateNewIcon()
	{
		// Region is 1-based, so region 1 reads new-content entry 0.
		bool active = cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Explorer, Region - 1);
		
		NewIcon.SetActive(active);
	}
}
