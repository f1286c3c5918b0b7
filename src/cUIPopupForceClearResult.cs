/*
 * Shows the result of a force clear. SetData copies the gold and exp figures from the result and
 * the user info, flattens the per-stage reward lists into the scroll view, and draws the exp bar
 * at its pre-reward point. Start plays the sweep clip. PauseAnimation freezes the clip through the
 * saved AnimationState, then tweens the exp bar and the gold label to their final values.
 * ExpChangeComplete sets the clip speed back to 1 and shows the reward list. When the clip's
 * length has passed, a lord level-up popup opens if the lord level rose.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cUIPopupForceClearResult : PopupBase {

	/// <summary>
	/// These are the lord's exp and level before this clear. Together they are the baseline from
	/// which gained exp and level-ups are measured.
	/// </summary>
	private int mPrevLordExp;
	private int mPrevLordLevel;

    private int mHuntGold;
	private int mGold;
	private int mExp;
    /// <summary>
    /// This is the level last drawn on the bar. ExpChangeUpdate compares against it so the level-up
    /// effect fires only when the level rises.
    /// </summary>
    private int mCurrentLevel;
	private cForceClearResult mResult;
	private AnimationState mAnimationState;

	public UIDraggablePanel2 RewardScrollView;

	public UILabel mLblRewardInfo;
	public GameObject mRewardInfoObject;

	public UILabel Gold;
	public UILabel Exp;

	public UILabel Level;
	public UILabel Name;
	public UIProgressBar ExpBar;
	public UILabel ExpBarText;

	public GameObject LevelUpEffectObject;

	public override void Start () 
	{
		base.Start();

		// The effect starts hidden so that it appears only when ExpChangeUpdate sees the level go
		// up.
		LevelUpEffectObject.SetActive(false);

		StartCoroutine(StartAnimation());
	}


	public void SetData(cForceClearResult result)
	{
		mResult = result;

		mHuntGold = result.GetHuntGold();
		mGold = result.GetTotalGold();

		mPrevLordExp = result.prev_lord_exp;
		mPrevLordLevel = LocalDefine.GetLordLevel(mPrevLordExp);

        mCurrentLevel = mPrevLordLevel;

		// mExp is the exp gained. For example, current exp 1500 and previous exp 1200 give 300.
		mExp = GlobalData.Instance.UserInfo.LordInfo.Exp - mPrevLordExp;

        // The gold label starts at the hunt gold. SetGold later counts it up to the total gold.
        Gold.text = mHuntGold.ToString();
		Name.text = GlobalData.Instance.UserInfo.mNick;
		Exp.text = mExp.ToString();

		SetRewardItems();

		// Passing 0 draws the bar at the previous exp before any tween runs.
		ExpChangeUpdate(0);
	}

	public void SetRewardItems()
	{
		List<cForceClearResult.cStageRewardInfo.cRewardInfo> show_list = new List<cForceClearResult.cStageRewardInfo.cRewardInfo>();

		// Stage reward lists that come back null are skipped. The rest are joined in stage order
		// into one list.
		for(int i=0;i<mResult.RewardListCount;i++)
		{
			List<cForceClearResult.cStageRewardInfo.cRewardInfo> reward_info =  mResult.GetReward(i);

			if(reward_info == null) continue;

			show_list.AddRange(reward_info);
		}

        List<UIListItem> items = RewardScrollView.Init(show_list.Count, delegate(UIListItem item, int index) {
            	
			cUIMissionRewardBoxNew box = item.Target.GetComponent<cUIMissionRewardBoxNew>();

			box.SetData(show_list[index]);

			box.setRewardTypeBox(false);
        });

		// Each tooltip callback captures the ui declared inside this iteration, so each box shows
		// its own description.
		for (int i = 0; i < items.Count; i++)
		{
			cUIMissionRewardBoxNew ui = items[i].Target.GetComponent<cUIMissionRewardBoxNew>();

			ui.ShowTooltipCallback = delegate() {
				ShowInfo(ui);
			};

			ui.HideTooltipCallback = delegate() {
				HideInfo();
			};
		}
	}

	public void ShowInfo(cUIMissionRewardBoxNew box)
	{
		if(mRewardInfoObject != null)
		{
			mLblRewardInfo.text = box.getDesc();
			mRewardInfoObject.SetActive(true);
		}
	}

	public void HideInfo()
	{
		if(mRewardInfoObject != null)
		{
			mRewardInfoObject.SetActive(false);
		}
	}

	public void UpdateGold(float v)
	{
		// The tween value is truncated toward zero before it is shown.
		int value = (int)v;
		Gold.text = value.ToString();
	}

	public void SetGold(int gold)
	{	
		// This tweens from mHuntGold to mGold over 0.5 seconds. UpdateGold is called by name on
		// each step, and the gold argument is not read.
		iTween.ValueTo(gameObject,
		               iTween.Hash(	"from", mHuntGold,
		            				"to", mGold,
		            				"time", 0.5f,
		            				"easetype", iTween.EaseType.linear,
		                            "onupdate","UpdateGold"));
	}

	void ShowLordLevelUpPopup(PopupBase.ResultHandler callback)
	{
		// The level-up popup opens only when the result's lord level is above the previous level.
		// Otherwise the callback runs at once.
		if(mResult.lord_level <= mPrevLordLevel)
		{
			if(callback != null)
				callback.Invoke();

			return;
		}

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_King_Levelup");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		
		cUILordLevelUp result = popup.GetComponent<cUILordLevelUp>();
		result.setData(mPrevLordLevel, GlobalData.Instance.UserInfo.LordInfo.Level);
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, result, false);

		// The caller's callback is deferred until the level-up popup closes.
		result.closedCallback = delegate() {
			if(callback != null) callback();
		};
	}

	void doClose()
	{
		ClosePopup();
	}

    /// <summary>
    /// This needs mAnimationState, which StartAnimation sets. With exp gained, the bar tweens over
    /// one second and ExpChangeComplete runs when it ends. With no gain, ExpChangeComplete runs
    /// directly. Either way, the speed goes back to 1 and the reward list is shown.
    /// </summary>
    public void PauseAnimation()
    {
		mAnimationState.speed = 0;

		if (mExp > 0)
			StartAnimationExpBar (1);
		else 
		{
			ExpChangeComplete();
		}

		SetGold (mGold);
    }

	IEnumerator StartAnimation()
	{
		// The reward list stays hidden until ExpChangeComplete.
		RewardScrollView.gameObject.SetActive(false);

		Animation anim = GetComponent<Animation>();
		string str_anim_name = "Popup_Result_sweep";

		AnimationClip clip = anim.GetClip(str_anim_name);

		GetComponent<Animation>().Play(str_anim_name);

		mAnimationState = GetComponent<Animation>()[str_anim_name];
		mAnimationState.speed = 1f;
		
		// The wait counts clip.length in game time and ignores the animation state's speed.
		// Freezing the clip therefore does not delay the level-up check.
		yield return new WaitForSeconds(clip.length);

        ShowLordLevelUpPopup(delegate
        {
        });
	}

	public void StartAnimationExpBar(float time)
	{
        // This tweens the gained amount from 0 to mExp. Each step calls ExpChangeUpdate with the
        // current gain.
        iTween.ValueTo(gameObject,
                       iTween.Hash("from", 0,
                                   "to", mExp,
                                   "time", time,
                                   "easetype", iTween.EaseType.linear,
                                   "onupdate", "ExpChangeUpdate",
                                   "oncomplete", "ExpChangeComplete"));	
	}

	void ExpChangeUpdate(float v)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;

        //v : 증가량.
        int current = user.LordInfo.Exp - mExp + (int)v;
        // This rebuilds the exp shown at this step. For example, user exp 1500, mExp 300 and v 100
        // give 1300.
        int level = LocalDefine.GetLordLevel(current);

        // The bar spans from the start of the current level to the start of the next. With
        // thresholds 1200 and 1600 and current 1300, it shows 100 of 400.
        int nextLevelExp = LocalDefine.GetLordExp(level + 1);
        int currentLevelExp = LocalDefine.GetLordExp(level);

        int experience = current - currentLevelExp;

        Level.text = "Lv" + level;

		if (mCurrentLevel < level && LevelUpEffectObject != null)
		{
			// Turning the effect off and then on restarts it on each level gained during the
			// tween.
			LevelUpEffectObject.SetActive(false);
			LevelUpEffectObject.SetActive(true);
		}

		mCurrentLevel = level;

        SetExpBar(experience, nextLevelExp - currentLevelExp);
	}

    private void SetExpBar(int current, int max)
    {
        float rate = (float)current / max;

        ExpBar.value = rate;
        // The "##0.##" format keeps up to two decimals. A rate of 0.25 shows "25%" and 1/3 shows
        // "33.33%".
        ExpBarText.text = (rate * 100.0f).ToString("##0.##") + "%";
    }

	void ExpChangeComplete()
	{	
		mAnimationState.speed = 1f;
		
		RewardScrollView.gameObject.SetActive(true);
	}
}
