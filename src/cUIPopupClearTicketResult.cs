/*
 * Result popup for a clear-ticket clear, showing gold, lord exp, lord level and reward items.
 * SetData stores the reward package, derives the previous lord level from PrevExp, fills the
 * reward list and draws the exp bar at its starting point; Start's coroutine reads the package at
 * its end, so SetData must run before then. Start hides the level-up effect and plays
 * "Popup_Result_sweep" with the reward list hidden, then opens the lord level-up popup if the
 * level rose. PauseAnimation freezes the sweep and tweens gold and exp with iTween;
 * ExpChangeComplete resumes the animation and reveals the rewards.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class cUIPopupClearTicketResult : PopupBase
{
	#region member var 
	
	private int mPrevLordExp;
	private int mPrevLordLevel;
	
	private int mGold;
	private int mExp;

	private int mCurrentLevel;

	private cClearTicket.cClearTicketRewardPackage mResult;

	#endregion member var
	
	#region ui member var
	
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

	#endregion ui member var

	#region MonoBehaviour functions
	
	public override void Start()
	{
		base.Start();

		LevelUpEffectObject.SetActive(false);

		StartCoroutine(StartAnimation());
	}

	#endregion MonoBehaviour functions

	#region SetData

	public void SetData(cClearTicket.cClearTicketRewardPackage result)
	{
		mResult = result;
		mGold = result.gold;
		mPrevLordExp = result.PrevExp;
		mPrevLordLevel = LocalDefine.GetLordLevel(mPrevLordExp);
		mCurrentLevel = mPrevLordLevel;
		mExp = result.exp;
		
		Gold.text = "0";
		Name.text = GlobalData.Instance.UserInfo.mNick;
		Exp.text = "+" + mExp;
		
		SetRewardItems();
		ExpChangeUpdate(0.0f);
	}

	public void SetRewardItems()
	{
		// Init makes one entry per total reward item and fills each one through the lambda; the
		// returned entries then get their tooltip callbacks.
		List<UIListItem> listItems = RewardScrollView.Init(mResult.totalRewardItems.Count, (UIListItem item, int index) =>
		                                              {
			cUIMissionRewardBoxNew rewardBox = item.Target.GetComponent<cUIMissionRewardBoxNew>();
			rewardBox.SetData(mResult.totalRewardItems[index]);
			rewardBox.setRewardTypeBox(false);
		});

		for(int i = 0; i < listItems.Count; i++)
		{
			cUIMissionRewardBoxNew rewardBox = listItems[i].Target.GetComponent<cUIMissionRewardBoxNew>();
			
			// Each lambda captures the box of its own entry, so hovering shows that entry's
			// description.
			cUIMissionRewardBoxNew ui = rewardBox;
			rewardBox.ShowTooltipCallback = () => ShowInfo(ui);
			rewardBox.HideTooltipCallback = () => HideInfo();
		}
	}
	
	public void ShowInfo(cUIMissionRewardBoxNew box)
	{
		if (mRewardInfoObject != null)
		{
			mLblRewardInfo.text = box.getDesc();
			mRewardInfoObject.SetActive(true);
		}
	}
	
	public void HideInfo()
	{
		if (mRewardInfoObject != null)
		{
			mRewardInfoObject.SetActive(false);
		}
	}
	
	// 골드
	
	public void UpdateGold(float v)
	{
		// iTween passes a float and the cast truncates it, so 249.7 shows 249.
		int gold = (int)v;
		Gold.text = gold.ToString();
	}
	
	public void SetGold(int gold)
	{
		// The tween always runs from 0 to mGold over 0.5 seconds and calls UpdateGold by name on
		// each step.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mGold, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateGold"));
	}

	#endregion SetData
	
	#region ButtonHandler

	private void ShowLordLevelUpPopup(ResultHandler callback)
	{
		// No popup opens when the package's level is not above the level derived from PrevExp; the
		// callback runs at once instead.
		if (mResult.level <= mPrevLordLevel)
		{
			if(callback != null)
				callback();
			return;
		}

		GameObject goPopupBlock = LocalDefine.GetPopupPrefab("Popup_King_Levelup");
		GameObject goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, goPopupBlock);
		cUILordLevelUp cPopup = goPopup.GetComponent<cUILordLevelUp>();
		// The popup gets the previous level and the user's current LordInfo.Level.
		cPopup.setData(mPrevLordLevel, GlobalData.Instance.UserInfo.LordInfo.Level);
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(goPopup, cPopup, false);
		cPopup.closedCallback = ()=>
		{
			if(callback != null)
				callback();
		};
	}
	
	#endregion ButtonHandler
	
	#region Animation

	private void doClose()
	{
		ClosePopup();
	}

	#region ClearAnimation

	public void PauseAnimation()
	{
		// Speed 0 freezes the sweep at its current frame until ExpChangeComplete sets it back to
		// 1.
		mAnimationState.speed = 0.0f;

		// With no exp gained the bar tween is skipped and completion runs directly, so the rewards
		// appear at once.
		if (mExp > 0)
		{
			StartAnimationExpBar(1.0f);
		}
		else
		{
			// lord exp
			ExpChangeComplete();
		}
		SetGold(mGold);
	}

	private IEnumerator StartAnimation()
	{
		RewardScrollView.gameObject.SetActive(false);
		string anim_name = "Popup_Result_sweep";
		AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
		GetComponent<Animation>().Play(anim_name);
		mAnimationState = GetComponent<Animation>()[anim_name];
		mAnimationState.speed = 1.0f;
		
		yield return new WaitForSeconds(clip.length);
		ShowLordLevelUpPopup(delegate()
		{
			return;
		});
	}
	
	public void StartAnimationExpBar(float time)
	{
		// Tweens the gained exp from 0 to mExp; the update and completion methods are named as
		// strings and looked up on this object.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mExp, "time", time, "easetype", iTween.EaseType.linear, "onupdate", "ExpChangeUpdate", "oncomplete", "ExpChangeComplete"));
	}
	
	private void ExpChangeUpdate(float v)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;
		
		// The exp before the reward is the user's current total minus mExp, so v moves the bar
		// from the old total to the new one: a total of 1200 with mExp 300 starts at 900 and ends
		// at 1200.
		int currentExp = user.LordInfo.Exp - mExp + (int)v;
		int lv = LocalDefine.GetLordLevel(currentExp);
		
		// The bar spans the thresholds of lv and lv+1, and cur is the progress inside that span.
		int maxLvExp = LocalDefine.GetLordExp(lv + 1);
		int minLvExp = LocalDefine.GetLordExp(lv);
		
		int cur = currentExp - minLvExp;
		
		Level.text = "Lv" + lv;
		
		// Switching the effect off and on restarts it each time the level goes up during the
		// tween.
		if (mCurrentLevel < lv && LevelUpEffectObject)
		{
			LevelUpEffectObject.SetActive(false);
			LevelUpEffectObject.SetActive(true);
		}
		mCurrentLevel = lv;
		
		SetExpBar(cur, maxLvExp - minLvExp);
	}
	
	private void SetExpBar(int current, int max)
	{
		// The ratio drives the bar and is formatted "##0.##", so 45 of 120 gives 0.375 and the
		// text "37.5%".
		float value = ((float)current / max);
		ExpBar.value = value;
		ExpBarText.text = (value *100).ToString("##0.##") + "%";
	}
	
	private void ExpChangeComplete()
	{
		mAnimationState.speed = 1.0f;

		RewardScrollView.gameObject.SetActive(true);
	}

	#endregion ClearAnimation

	#endregion Animation
}
