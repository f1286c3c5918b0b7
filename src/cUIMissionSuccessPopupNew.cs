/*
 * Runs the mission victory popup, from showing the battle results through a chain of follow-up
 * popups. SetData stores the results, adds up the gold to show, fills the reward boxes and hides
 * buttons that do not fit the stage type; Start then runs StartAnimation, which plays the result
 * clips and tweens the exp bar. When the exp tween ends, each popup starts the next from its
 * closedCallback: lord level-up, perfect clear, max-level hero rewards, friend registration, field
 * clear reward, secret dungeon notice and VIP level-up, ending in TutorialCheck. mStageForm is
 * read in Awake and holds the stage just played for the lifetime of the popup. The button handlers
 * load a lobby or field scene, or start the same stage again through a chain of network requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cUIMissionSuccessPopupNew : cGameResultPopupBase
{
	/// <summary>
	/// Lord level at which the exp bar is drawn full with "MAX"; the field-clear tracking event
	/// also uses it as a modulus.
	/// </summary>
	private const int MAX_LORD_LEVEL = 100;

	public UILabel BattleTime;
	/// <summary>
	/// Set only through SetFriendRaidData; when true, scene changes pass through "FriendBossFound"
	/// with the real target stored in GiveupScene.
	/// </summary>
	private bool mIsFriendRaid;
	private int mBattleTime;
	private int mExp;
	/// <summary>
	/// Gold from the battle alone; the label starts at this value and the gold tween begins here.
	/// </summary>
	private int mHuntGold;
	/// <summary>
	/// Gold shown at the end of the gold tween: hunt gold plus board-game gold items, flipped card
	/// gold and field clear gold, summed in SetData.
	/// </summary>
	private int mGold;
	private int mRank;
	/// <summary>
	/// A value above zero opens the perfect clear popup and is passed to it.
	/// </summary>
	private int mFirstPerfectClear;
	private cCardSelectInfo[] mCardInfo;
	/// <summary>
	/// Number of leading entries of mCardInfo that count as flipped; entries past it are ignored.
	/// </summary>
	private int mCardFlipCount;
	/// <summary>
	/// When mPrevVipLevel is lower than mCurrentVipLevel, CheckVipLevelUp shows the VIP level-up
	/// popup.
	/// </summary>
	private int mPrevVipLevel;
	private int mCurrentVipLevel;
	public UILabel Gold;
	public UILabel Exp;
	public UILabel Level;
	public UILabel Name;
	public UIProgressBar ExpBar;
	public UILabel ExpBarText;
	public GameObject[] Stars;
	public GameObject[] StarEffects;
	public UILabel EmptyText;
	public UIGrid Grid;
	public GameObject Result_Effect;
	public GameObject[] RewardBoxParent;
	public cUIMissionRewardBoxNew[] RewardBox;
	/// <summary>
	/// Lord level before this battle's exp was added; set once in SetData and read by
	/// ShowLordLevelUp.
	/// </summary>
	private int mLevelBefore;
	/// <summary>
	/// Level currently shown on the label; ExpChangeUpdate moves it as the exp tween advances.
	/// </summary>
	private int mCurrLevel;
	/// <summary>
	/// Set once the exp tween passes a level boundary; ExpChangeComplete then opens the lord
	/// level-up popup first.
	/// </summary>
	private bool isLevelUp;
	public GameObject NextStageButton;
	public GameObject mLevelUpEffectObject;
	public UILabel mLblRewardInfo;
	public GameObject mRewardInfoObject;
	public GameObject[] SwitchButtons;
	public GameObject DailyDungeonButton;
	public GameObject RetryImmediatelyButton;
	public GameObject mHelpBtnObject;

	/// <summary>
	/// Number of reward boxes used so far, which is also the index of the next free box;
	/// addRewardBox raises it.
	/// </summary>
	private int mRewardBoxIndex;
	/// <summary>
	/// Captured in Awake, so later changes to GlobalStageSetting (as OnNextButton makes) do not
	/// change which stage this popup reports on.
	/// </summary>
	private DataFormStage mStageForm;
	/// <summary>
	/// Set false after the first clip and set true by ShowReal through OnAnimationPause.
	/// </summary>
	private bool mAnimationComplete;

	public cUIMissionSuccessPopupNew()
	{
	}

	/// <summary>
	/// Hides all reward boxes, the help button, the result and star effects, the level-up effect
	/// and the tooltip before SetData fills anything in.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// Must run before SetData, because addRewardBox turns on only the parents it uses and the
		// rest must stay hidden.
		this.initRewardBox();

		if( null != this.mHelpBtnObject )
		{
			this.mHelpBtnObject.SetActive(false);
		}

		this.Result_Effect.SetActive(true);
		this.Result_Effect.SetActive(false);

		for(int i=0;i<this.StarEffects.Length;i++)
		{
			this.StarEffects[i].SetActive(true);
			this.StarEffects[i].SetActive(false);
		}

		// WaitForSeconds in the coroutines runs on scaled time, so with a time scale of 0 the
		// result animation would never move on.
		Time.timeScale = 1;

		if (this.mLevelUpEffectObject != null)
			this.mLevelUpEffectObject.SetActive(false);

		this.HideInfo();

		// SetData and every stage-type check read this field, so SetData must be called after
		// Awake.
		this.mStageForm = GlobalStageSetting.Instance().GetStage();
	}

	/// <summary>
	/// There is no next stage button for the last stage of a world or for a secret stage.
	/// </summary>
	public override void Start()
	{
		base.Start();

		if( this.IsFinalStageWithWorld() || this.IsSecretDungeon() )
			this.NextStageButton.SetActive(false);

		StartCoroutine(this.StartAnimation());
	}

    private void Update()
    {
	}

	/// <summary>
	/// True when there is no next stage, or the next stage belongs to another field; for example a
	/// next stage in field 104 after a stage in field 103 makes this the final stage of its world.
	/// </summary>
	private bool IsFinalStageWithWorld()
	{
		DataFormStage cur_stage = this.mStageForm;

		DataFormStage next_stage = GameData.Instance.mStages.GetNextStage(cur_stage);
		
		if ( next_stage == null ||  cur_stage.field_info_no != next_stage.field_info_no ) 
		{
			return true;
		}
		return false;
	}

	private bool IsSecretDungeon()
	{
		DataFormStage cur_stage = this.mStageForm;
		return LocalDefine.IsSecretStage(cur_stage.type);
	}

	/// <summary>
	/// Runs ShowReal, which starts the gold count-up and marks the animation complete for
	/// StartAnimation.
	/// </summary>
	void OnAnimationPause()
	{
		this.ShowReal();
	}

	private void OnLevelUpShow()
	{

	}

	/// <summary>
	/// Starts the popup chain after any lord level-up popup; either way ProcessMaxLevelReward runs
	/// next, directly or when the perfect clear popup closes.
	/// </summary>
	void ShowPerfectClearReward()
	{
		if (this.mFirstPerfectClear > 0)
		{
			GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_Perfect_Clear");

			GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

			cUIPerfectClearRewardNew popup = uiObj.GetComponent<cUIPerfectClearRewardNew>();
			popup.setData(mFirstPerfectClear);

			string animationName = "popup_perfect_clear";

			popup.GetComponent<Animation>().Play(animationName);

			LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

			// The flag is cleared again at the end of _ieAnimationAfter and ProcessMaxLevelReward.
			cTutorialManager.Instance.willShow_perfectClear = true;

			popup.closedCallback =
				delegate ()
			{
				StartCoroutine(this.ProcessMaxLevelReward());

				return;
			};

			if (cMacroAutoPlay.Instance.mbEnabled)
			{
				popup.MacroAutoClose();
			}
		}
		else
		{
			StartCoroutine(this.ProcessMaxLevelReward());
		}
	}

	/// <summary>
	/// Opens one max-level reward popup for each entry, waiting one clip length between them, then
	/// clears the list so the same rewards are not shown again.
	/// </summary>
	IEnumerator ProcessMaxLevelReward()
	{
		// With an empty list AnimationAfter starts here; the loop below then does nothing and the
		// list is cleared.
		if (MetaData.mHeroMaxLevelRewardInfo.Count <= 0)
		{
			AnimationAfter();
			yield return 0;
		}

		List<cUIMaxLevelReward> ui_list = new List<cUIMaxLevelReward>();

		for (int i = 0; i < MetaData.mHeroMaxLevelRewardInfo.Count; ++i)
		{
			// Only the first popup gets the close callback that moves the chain on to
			// AnimationAfter.
			cUIMaxLevelReward ui  = ShowMaxLevelReward(MetaData.mHeroMaxLevelRewardInfo[i], i == 0);
			ui_list.Add( ui );
			AnimationClip clip = ui.GetComponent<Animation>().GetClip("popup_reward_max_level");
			yield return new WaitForSeconds(clip.length);
		}

		// In macro auto-play every popup opened above is asked to close itself; entries that are
		// already destroyed compare equal to null under Unity's rules and are skipped.
		if ( cMacroAutoPlay.Instance.mbEnabled )
		{
			for (int i = 0; i < ui_list.Count; ++i)
			{
				if( ui_list[ i ] != null )
			    {
					ui_list[ i ].MacroAutoClose();
				}
			}
		}

		MetaData.mHeroMaxLevelRewardInfo.Clear();

		cTutorialManager.Instance.willShow_perfectClear = false;
	}

	/// <summary>
	/// Creates one max-level reward popup; is_first picks whether closing it moves the chain on or
	/// its message post button is turned off.
	/// </summary>
	private cUIMaxLevelReward ShowMaxLevelReward(MetaData.HeroMaxLevelRewardInfo data, bool is_first = true)
    {

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Max_Level_Reward");

		GameObject gameObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject , prefab );
		
		cUIMaxLevelReward ui = gameObj.GetComponent<cUIMaxLevelReward>();
		ui.SetData(data);

		if (is_first)
		{
			ui.closedCallback = delegate ()
			{
				AnimationAfter();
				return;
			};
		}
		else
		{
			ui.ActiveMessagePostButton(false);
		}
	   	return ui;
    }

	/// <summary>
	/// Counts the gold label from mHuntGold up to mGold and marks the animation complete.
	/// </summary>
	private void ShowReal()
	{
		this.SetGold(this.mGold);
		this.mAnimationComplete = true;
	}

	/// <summary>
	/// Plays the first result clip, starts the animation of each active reward box, plays the
	/// second clip, then runs the exp count-up, which leads into the popup chain.
	/// </summary>
	private IEnumerator StartAnimation()
	{
		if (this.mLevelUpEffectObject != null)
			this.mLevelUpEffectObject.SetActive(false);

		AnimationClip clip = this.GetComponent<Animation>().GetClip("mission_result_win_new");
		this.GetComponent<Animation>().Play("mission_result_win_new");
		AnimationState state = this.GetComponent<Animation>()["mission_result_win_new"];
		state.speed = 1.0f;
	    yield return new WaitForSeconds(clip.length);

		// Only the first mRewardBoxIndex boxes were filled by SetRewardItems; boxes past that
		// index are never animated.
		for (int i = 0; i < this.mRewardBoxIndex; i++)
		{
			if (this.RewardBoxParent[i].activeSelf == false)
				continue;

			this.RewardBox[i].ShowAnimation();
		}

		this.mAnimationComplete = false;

		clip = this.GetComponent<Animation>().GetClip("mission_result_win_new_2");
		this.GetComponent<Animation>().Play("mission_result_win_new_2");
		state = this.GetComponent<Animation>()["mission_result_win_new_2"];
		state.speed = 1.0f;
		
		yield return new WaitForSeconds(clip.length);

		// Runs over every box in the array, including ones never filled.
		for (int i = 0; i < this.RewardBox.Length; ++i)
		{
			this.RewardBox[i].setRewardTypeBox(false);
		}

		// Waits a single frame when ShowReal has not yet run, then goes on whatever the flag
		// holds.
		if (this.mAnimationComplete == false)
			yield return 0;

		// With no exp gained the tween is skipped and ExpChangeComplete runs directly, so the
		// popup chain still starts.
		if (this.mExp > 0)
		{
			this.SoundExpUpPlay();
			this.StartAnimationExpBar(1.0f);
		}
		else
		{
			this.ExpChangeComplete();
		}
	}

	private void AnimationAfter()
	{
		StartCoroutine (_ieAnimationAfter ());
	}

	/// <summary>
	/// Plays the third result clip, waits a frame, then either asks to add the battle helper as a
	/// friend or goes straight to the field clear reward step.
	/// </summary>
	IEnumerator _ieAnimationAfter()
	{
		AnimationClip clip = this.GetComponent<Animation>().GetClip("mission_result_win_new_3");
		this.GetComponent<Animation>().Play("mission_result_win_new_3");

		yield return null;

		// The ask popup opens only for a recommended helper and only while the friend list has a
		// free slot.
		if ( GlobalData.Instance.mHelperInfo != null
			&& (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend )
			&& (GlobalData.Instance.UserInfo.friends.Count < GlobalData.Instance.UserInfo.mFriendMaxSlot) )
		{
			GameObject ui_prefab = LocalDefine.GetPopupPrefab ("Popup_Friend_Register");
			
			GameObject uiObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject , ui_prefab );
			
			cPopupRecommendFriendAddAsk poup = uiObj.GetComponent<cPopupRecommendFriendAddAsk>();
			poup.SetData( GlobalData.Instance.mHelperInfo );
			
			poup.clickOk =
				delegate ()
				{
					// Only a helper with is_real set is sent an invite; in that case the chain
					// continues from ResultInviteFriend after the server answers.
					if ( GlobalData.Instance.mHelperInfo.is_real )
					{
						doInviteFriend();
					}
					else
					{
						this.CheckWorldClearReward(new TutoDelegate(this.TutorialCheck));
					}
					return;
				};
			
			poup.clickCancel =
				delegate ()
				{
					this.CheckWorldClearReward(new TutoDelegate(this.TutorialCheck));
					return;
				};

			poup.GetComponent<Animation>().Play("popup_friend_register");
			
			if ( cMacroAutoPlay.Instance.mbEnabled )
			{
				poup.MacroAutoClose();
			}

		}
		else
		{
			this.CheckWorldClearReward(new TutoDelegate(this.TutorialCheck));
		}

		// Runs right after the ask popup opens, not when it closes.
		cTutorialManager.Instance.willShow_perfectClear = false;
	}

	/// <summary>
	/// Last step of the popup chain: releases the screen lock, then after a frame drop finishes the
	/// popup, shows the help button and starts macro auto-close if the macro is on.
	/// </summary>
	private void TutorialCheck()
	{
		ScreenLock.Instance.UnLock();
		
		LocalDefine.WaitFrameDrop(
			delegate()
		{
			this.CreateFinished();
			
			if (null != this.mHelpBtnObject)
			{
				this.mHelpBtnObject.SetActive(true);
			}
			
			if ( cMacroAutoPlay.Instance.mbEnabled )
			{
				this.MacroAutoClose();
			}
			return;
		} );
	}

	private bool IsGoldAndExpDungeon()
	{
		DataFormStage cur_stage = this.mStageForm;
		if (cur_stage == null)
			return false;

		return cur_stage.type == Types._dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON;
	}

	private bool IsDailyDungeon()
	{
		DataFormStage cur_stage = this.mStageForm;
		if (cur_stage == null)
			return false;

		return cur_stage.type == Types._dSTAGE_TYPE_DAILY;
	}

	private bool IsEliteDungeon()
	{
		DataFormStage cur_stage = this.mStageForm;
		if (cur_stage == null)
			return false;

		return LocalDefine.IsEliteStage(cur_stage.type);
	}

	/// <summary>
	/// Shows the field clear reward and then passes control to callback, directly or through
	/// CheckSecretDungeon.
	/// </summary>
	private void CheckWorldClearReward(TutoDelegate callback)
	{
		// A normal stage that is not the final stage of its world, or has no clear reward, goes
		// straight on to CheckSecretDungeon.
		if (!this.IsDailyDungeon() && !this.IsGoldAndExpDungeon() )
		{
			if (!this.IsFinalStageWithWorld() || MetaData.mMissionFieldClearReward.hasReward == false)
			{
				CheckSecretDungeon(callback);
				return;
			}
		}


		// Daily and gold-exp stages show their reward popup and call callback directly, so they
		// skip the secret dungeon and VIP checks.
		if ( this.IsDailyDungeon() || this.IsGoldAndExpDungeon())
		{
			if (MetaData.mMissionFieldClearReward.hasReward)
			{
				int hero_no = MetaData.mMissionFieldClearReward.AddHeroInfoNo;
				string info = string.Empty;
				DataFormStage cur_stage = this.mStageForm;
				if (cur_stage != null)
				{
					DataFormField cur_field = GameData.Instance.mField.Get(cur_stage.field_info_no);
					if (cur_field != null)
						info = cur_field.worldName + " " + DataString.Get("UI_LABEL_REWARD");
				}

				if (hero_no > 0)
				{
					GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_Day_Dungeon_Reward");

					GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

					cUIPopupRewardItem popup = uiObj.GetComponent<cUIPopupRewardItem>();
					popup.setDataHero(info, hero_no);

					popup.closedCallback =
						delegate ()
						{
							if (callback != null)
							{
								callback();
							}
							return;
						};

					LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

				}
				else
				{
					// Picks the first nonzero reward in the order gold, star, AP, honor, else the
					// first item; for example AddGold 0 and AddStar 50 give type 2 with amount 50.
					int type = -1;
					int amount = 0;
					if (MetaData.mMissionFieldClearReward.AddGold > 0)
					{
						type = 1;
						amount = MetaData.mMissionFieldClearReward.AddGold;
					}
					else if (MetaData.mMissionFieldClearReward.AddStar > 0)
					{
						type = 2;
						amount = MetaData.mMissionFieldClearReward.AddStar;
					}
					else if (MetaData.mMissionFieldClearReward.AddAP > 0)
					{
						type = 3;
						amount = MetaData.mMissionFieldClearReward.AddAP;
					}
					else if (MetaData.mMissionFieldClearReward.AddHonor > 0)
					{
						type = 4;
						amount = MetaData.mMissionFieldClearReward.AddHonor;
					}
					else if (MetaData.mMissionFieldClearReward.mItemList != null && MetaData.mMissionFieldClearReward.mItemList.Count > 0)
					{
						type = -1;
					}
					else
						return;

					GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_Day_Dungeon_Reward");

					GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

					cUIPopupRewardItem popup = uiObj.GetComponent<cUIPopupRewardItem>();

					if (type == -1)
					{
						popup.setData(info, MetaData.mMissionFieldClearReward.mItemList[0]);
					}
					else
					{
						popup.setCustomData(info, null, type, amount);
					}

					LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

					popup.closedCallback =
						delegate ()
						{
							if (callback != null)
							{
								callback();
							}
							return;
						};
				}
			}
            else
            {
                if(callback != null)
                {
                    callback();
                }
            }
		}
		else
		{


			// Final stage of a normal world with a reward: the world map reward popup opens and
			// CheckSecretDungeon runs when it closes.
			GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_Worldmap_Reward");

			GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

			cUIPopupWorldmapReward popup = uiObj.GetComponent<cUIPopupWorldmapReward>();

			if (popup != null)
			{
				popup.setData();
			}

			LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

			if (popup != null)
			{
				popup.closedCallback =
					delegate ()
					{
						CheckSecretDungeon(callback);
						return;
					};
			}
		}
	}

	/// <summary>
	/// Records the clear in the user's field data, announces a secret dungeon when the field
	/// becomes fully cleared, and then continues to CheckVipLevelUp on every path.
	/// </summary>
	private void CheckSecretDungeon(TutoDelegate callback)
	{
		DataFormStage cur_stage = this.mStageForm;

		// With no stage both numbers fall back to 0.
		int cur_field_no = (cur_stage == null) ? 0 : cur_stage.field_info_no;
		int cur_stage_info_no = (cur_stage == null) ? 0 : cur_stage.stage_info_no;

		if (cur_stage != null)
		{
			// Reads bestStarCnt before it is updated below, so the event is sent only when this
			// run beats the earlier best star count.
			if (cur_stage.bestStarCnt < mRank && cur_stage.field_info_no<200)
			{
				if( cur_stage_info_no == 10116 ||
					cur_stage_info_no == 10220 ||
					cur_stage_info_no == 10320 ||
					cur_stage_info_no == 10418 ||
					cur_stage_info_no == 10521 ||
					cur_stage_info_no == 10625 ||
					cur_stage_info_no == 10726 ||
					cur_stage_info_no == 10820)
				{
					// Passes the field number modulo 100, for example 105 becomes 5.
					cAdjustManager.Instance.TrackEventForFieldClearEvent(cur_stage.field_info_no % MAX_LORD_LEVEL);
				}
			}
		}

		// Clears with fewer than three stars are not recorded as stage clears here.
		if (mRank < 3)
		{
			CheckVipLevelUp(callback);
		}
		else
		{
			if (GlobalData.Instance.UserInfo.mField.isFieldAllClear(cur_field_no) == false)
			{
				GlobalData.Instance.UserInfo.mField.AddClearStage(cur_stage_info_no, true);

				// The best star count is written only after the tracking check above has read the
				// old value.
				if (cur_stage != null)
					cur_stage.bestStarCnt = mRank;

				// Checked again after AddClearStage, so it is true only when this clear finished
				// the field.
				if (GlobalData.Instance.UserInfo.mField.isFieldAllClear(cur_field_no))
				{
					DataFormField cur_field = GameData.Instance.mField.Get(cur_field_no);
					string field_name = string.Empty;
					if (cur_field != null)
						field_name = cur_field.worldName;

					if (GameData.Instance.mStages.IsHaveSecret(cur_field_no))
					{
						Popup popup = Popup.Show(DataString.Get("POPUP_ALERT_OPEN_SCERET_DUNGEON", new object[] { "<>FIELD_NAME<>", field_name }));

						popup.closedCallback =
						delegate ()
						{
							CheckVipLevelUp(callback);
							return;
						};
					}
					else
					{
						CheckVipLevelUp(callback);
					}
				}
				else
				{
					CheckVipLevelUp(callback);
				}
			}
			else
			{
				CheckVipLevelUp(callback);
			}
		}
	}

	/// <summary>
	/// Shows the VIP level-up popup when the level went up and calls callback when it closes;
	/// otherwise callback runs at once.
	/// </summary>
	void CheckVipLevelUp(TutoDelegate callback)
	{
		if (mPrevVipLevel < mCurrentVipLevel)
		{
			cVIPManager.Instance.GetEventRewardInfo(null);

			GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_Vip_Levelup");

			GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

			cUIPopupVIPLevelUp popup = uiObj.GetComponent<cUIPopupVIPLevelUp>();
			popup.SetData(mPrevVipLevel, mCurrentVipLevel, false);

			LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

			popup.closedCallback =
				delegate ()
			{
				if (callback != null)
				{
					callback();
				}
				return;
			};

			if (cMacroAutoPlay.Instance.mbEnabled)
			{
				popup.MacroAutoClose();
			}

		}
		else
		{
			if (callback != null)
			{
				callback();
			}
		}
	}
	
	/// <summary>
	/// Locks the screen for the request; OnFinish releases the lock, and ResultInviteFriend carries
	/// the popup chain on.
	/// </summary>
	private void doInviteFriend()
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish =
			delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if ( is_success )
			{
			}
			
			return;
		};
		
		Protocol.FriendInvite( GlobalData.Instance.mHelperInfo.mUserNo
		                      , new tNetworkReceiver( this, ResultInviteFriend, cNetworkManager.ERetryType.ForceRetry) );
	}
	
	/// <summary>
	/// A global error passes 0 to the queue and stops the popup chain; any other status, failed or
	/// not, passes 1 and continues with the field clear reward.
	/// </summary>
	private void ResultInviteFriend( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		
		if ( status != 200 )
		{
			if ( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
		}
		
		next_step_callback(1);
		this.CheckWorldClearReward(new TutoDelegate(this.TutorialCheck));
	}
	/// <summary>
	/// Must be called after Awake; it fills the labels, stores the results, works out the total
	/// gold, sets the stars and the starting exp bar, fills the reward boxes and hides buttons by
	/// stage type.
	/// </summary>
	public void SetData(int battleTime, int getExp, int hunt_gold, int rank, int first_perfect_clear, cCardSelectInfo[] card_info, int flip_count , int prev_vip_level , int current_vip_level)
	{
		this.BattleTime.text = UIUtil.GetTimeStringMMSS(battleTime);

		this.Gold.text = hunt_gold.ToString();
		this.Exp.text = "+"+getExp.ToString();
		this.Name.text = GlobalData.Instance.UserInfo.mNick;

		this.mBattleTime = battleTime;
		this.mExp = getExp;
		this.mHuntGold = hunt_gold;
		this.mRank = rank;
		this.mFirstPerfectClear = first_perfect_clear;
		this.mCardInfo = card_info;
		this.mCardFlipCount = flip_count;

		this.mPrevVipLevel = prev_vip_level;
		this.mCurrentVipLevel = current_vip_level;

		// Example: hunt gold 100, a board-game gold item of 50, flipped cards with 30 and 0 gold,
		// and a field clear AddGold of 20 on a stage that is not final give mGold 200.
		this.mGold = mHuntGold;

		// board game에서 받은 gold를 획득 한 골드로 표시
		List<MetaData.cBattleReward> battleRewards = MetaData.GetBattleRewards();
		for (int i = 0; i < battleRewards.Count; i++)
		{
			if (battleRewards[i] is MetaData.cBattleRewardItem)
			{
				MetaData.cBattleRewardItem itemReward = battleRewards[i] as MetaData.cBattleRewardItem;
				if (itemReward.IsGold)
				{
					// The item data for ItemInfoNo is read directly; its item_amount is added as
					// gold.
					DataFormItem item = GameData.Instance.mItems.Get(itemReward.ItemInfoNo);
					this.mGold += item.item_amount;
				}
			}
		}

		if (card_info != null)
		{
			// Only the first flip_count cards count, so flip_count must not exceed
			// card_info.Length.
			for (int i = 0; i < flip_count; i++)
			{
				if (card_info[i].gold > 0)
				{
					this.mGold += card_info[i].gold;
				}
			}
		}
		if (this.IsFinalStageWithWorld() == false)
		{
			if (MetaData.mMissionFieldClearReward.hasReward)
			{
				this.mGold += MetaData.mMissionFieldClearReward.AddGold;
			}
		}

		// Level from the exp after the battle; ExpChangeUpdate(0) below replaces it with the level
		// before the battle.
		this.mCurrLevel = LocalDefine.GetLordLevel(GlobalData.Instance.UserInfo.LordInfo.Exp);

		// rank must not exceed Stars.Length, or this loop indexes past the array.
		for (int i = 0; i < rank; ++i)
		{
			this.Stars[i].gameObject.SetActive(true);
		}

		for (int i = rank; i < this.Stars.Length; ++i)
		{
			this.Stars[i].gameObject.SetActive(false);
		}

		// With v = 0 the exp is the total minus mExp, for example 1200 - 300 = 900, so the bar and
		// label show the state before the battle; that level is never above the one set above, so
		// isLevelUp stays false.
		this.ExpChangeUpdate(0);
		this.mLevelBefore = this.mCurrLevel;

		this.SetRewardItems();


		if( this.IsDailyDungeon() || this.IsGoldAndExpDungeon() )
		{
			for (int i = 0; i < this.SwitchButtons.Length; ++i)
			{
				SwitchButtons[i].SetActive(false);
			}
		}

		this.DailyDungeonButton.SetActive( this.IsDailyDungeon() || this.IsGoldAndExpDungeon() );


		// Daily, elite and gold-exp stages have no immediate retry button.
		if (this.IsHideRetryImmediatelyButton())
		{
			this.RetryImmediatelyButton.SetActive(false);
		}

		// Repositions the shared button grid after buttons were hidden.
		if (this.ButtonGrid != null)
			this.ButtonGrid.Reposition();
	}

	private bool IsHideRetryImmediatelyButton()
	{
		if (this.IsDailyDungeon() || this.IsEliteDungeon() || this.IsGoldAndExpDungeon())
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// idx counts from 1, so the sound for star idx plays only when Stars[idx - 1] is showing.
	/// </summary>
	private void SoundStarPlay(int idx)
	{
		if (this.Stars[idx - 1].activeSelf)
		{
			ESoundManager.Instance.Play(1774);
		}
	}

	private void SoundMissionResult1Play()
	{
		ESoundManager.Instance.Play(1785);
	}

	private void SoundMissionResult2Play()
	{
		ESoundManager.Instance.Play(1786);
	}

	private void SoundExpUpPlay()
	{
		ESoundManager.Instance.Play(169);
	}

	/// <summary>
	/// iTween's onupdate target for SetGold; the float is truncated, so 149.9 shows as 149.
	/// </summary>
	public void UpdateGold(float v)
	{
		int goldValue = (int)v;

		this.Gold.text = goldValue.ToString();
	}

	/// <summary>
	/// The tween runs from mHuntGold to mGold over half a second and calls UpdateGold on each step.
	/// </summary>
	public void SetGold(int gold)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 
                                                    this.mHuntGold,  
                                                    "to", 
                                                    this.mGold, 
                                                    "time", 0.5f, 
                                                    "easetype", 
                                                    iTween.EaseType.linear,
                                                    "onupdate", 
                                                    "UpdateGold"));

	}

	private void initRewardBox()
	{
		for (int i = 0; i < this.RewardBoxParent.Length; ++i)
		{
			this.RewardBoxParent[i].SetActive(false);
		}
	}

	/// <summary>
	/// Turns on the next parent and returns its box; more calls than RewardBoxParent.Length would
	/// index past the array.
	/// </summary>
	private cUIMissionRewardBoxNew addRewardBox()
	{

		this.RewardBoxParent[this.mRewardBoxIndex].SetActive(true);

		return this.RewardBox[this.mRewardBoxIndex++];
	}

	/// <summary>
	/// Fills boxes in this order: field clear items, flipped cards, the clear reward hero, then
	/// obtained battle rewards, and counts them to center the grid.
	/// </summary>
	public void SetRewardItems()
	{
		int cnt = 0;
		if (this.IsFinalStageWithWorld() == false || this.IsDailyDungeon())
		{
			if (MetaData.mMissionFieldClearReward.mItemList != null && MetaData.mMissionFieldClearReward.mItemList.Count > 0)
			{
				for (int i = 0; i < MetaData.mMissionFieldClearReward.mItemList.Count; ++i)
				{
					// ui is declared inside the loop body, so each tooltip closure holds its own
					// box.
					cUIMissionRewardBoxNew ui = this.addRewardBox();
					++cnt;
					ui.name = cnt + "_reward";
					ui.SetData(MetaData.mMissionFieldClearReward.mItemList[i], (this.IsDailyDungeon() || this.IsGoldAndExpDungeon()));

					ui.ShowTooltipCallback = delegate ()
					{
						this.ShowInfo(ui);

						return;
					};

					ui.HideTooltipCallback = delegate ()
					{
						this.HideInfo();
						return;
					};

				}
			}
		}

		if (this.mCardInfo != null)
		{
			for (int i = 0; i < this.mCardFlipCount; ++i)
			{
				cUIMissionRewardBoxNew ui = this.addRewardBox();
				++cnt;
				ui.name = cnt + "_reward";
				ui.SetData(this.mCardInfo[i]);

				ui.ShowTooltipCallback = delegate ()
				{
					this.ShowInfo(ui);

					return;
				};

				ui.HideTooltipCallback = delegate ()
				{
					this.HideInfo();
					return;
				};

			}
		}

		// The hero box appears for daily and gold-exp stages, and for normal stages that are not
		// the final stage of their world.
		if (this.IsDailyDungeon() || this.IsGoldAndExpDungeon())
		{
			if (MetaData.mMissionFieldClearReward.AddHeroInfoNo > 0)
			{

				cUIMissionRewardBoxNew ui = this.addRewardBox();
				++cnt;
				ui.name = cnt + "_reward";

				ui.SetDataHero(MetaData.mMissionFieldClearReward.AddHeroInfoNo);


				ui.ShowTooltipCallback = delegate ()
				{
					this.ShowInfo(ui);

					return;
				};

				ui.HideTooltipCallback = delegate ()
				{
					this.HideInfo();
					return;
				};

			}
		}	
		else if (MetaData.mMissionFieldClearReward.AddHeroInfoNo > 0 && this.IsFinalStageWithWorld() == false)
		{

			cUIMissionRewardBoxNew ui = this.addRewardBox();
			++cnt;
			ui.name = cnt + "_reward";

			ui.SetDataHero(MetaData.mMissionFieldClearReward.AddHeroInfoNo);


			ui.ShowTooltipCallback = delegate ()
			{
				this.ShowInfo(ui);

				return;
			};

			ui.HideTooltipCallback = delegate ()
			{
				this.HideInfo();
				return;
			};

		}


		List<MetaData.cBattleReward> battleRewards = MetaData.GetBattleRewards();
		for (int i = 0; i < battleRewards.Count; i++)
		{
			if (battleRewards[i].IsObtain == false)
				continue;

			cUIMissionRewardBoxNew ui = this.addRewardBox();
			++cnt;
			ui.name = cnt + "_reward";
			ui.SetData(battleRewards[i]);

			ui.ShowTooltipCallback = delegate ()
			{
				this.ShowInfo(ui);

				return;
			};

			ui.HideTooltipCallback = delegate ()
			{
				this.HideInfo();
				return;
			};

		}


		this.EmptyText.gameObject.SetActive(false);

		this.Grid.Reposition();

		// Centers a short row by shifting the grid by half the empty cells; for example 2 boxes
		// with a cell width of 100 move it 100 * (4 / 2) = 200 to the right.
		if (cnt < 6)
		{
			var pos = this.Grid.transform.localPosition;
			pos.x += this.Grid.cellWidth * ((6-cnt) / 2.0f);
			this.Grid.transform.localPosition = pos;
		}
	}

	public void SetFriendRaidData(bool isFriendRaid)
	{
		this.mIsFriendRaid = isFriendRaid;
	}

	/// <summary>
	/// Turns off the alpha effect and closes the popup before the scene starts to load.
	/// </summary>
	private void doLoadNexeScene(string scene_level)
	{
		this.mbUseAlpha = false;
		
		this.ClosePopup();
		
		SceneChanger.LoadLevel(scene_level);
	}
	
	/// <summary>
	/// Moves the global stage to the next stage when there is one and opens the elite or mission
	/// lobby for it.
	/// </summary>
	void OnNextButton()
	{
		DataFormStage next_stage = GameData.Instance.mStages.GetNextStage(this.mStageForm);
		if (next_stage != null)
		{
			GlobalStageSetting.Instance().SetStage(next_stage);
		}

		DataFormStage new_stage = GlobalStageSetting.Instance().GetStage();

		if (new_stage == null)
		{
			return;
		}

		string nextScene = "MissionLobby";
		if (LocalDefine.IsEliteStage(new_stage.type))
		{
			nextScene = "EliteDungeonTeamLobby";
		}
		else
		{
			nextScene = "MissionLobby";
		}

		LoadNextScene(nextScene);
	}
	/// <summary>
	/// On success stores the special field list and rebuilds the special field data; errors pass 0
	/// to the network queue, after an OK popup for non-global errors.
	/// </summary>
	void ResultSpecialFieldData( tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
					delegate()
				{
					next_step_callback(0);
				};
			}
		}
		else
		{
			LitJson.JsonData data = res.ResultJson;
			
			MetaData.SetSpecialFieldDataList( data["fields"] );
			
			GlobalData.Instance.SpecialField.Build( data );
			
			next_step_callback(1);
		}
	}

	/// <summary>
	/// In a friend raid the target scene is stored in GiveupScene and "FriendBossFound" is loaded
	/// instead; otherwise the core type is set back to Normal first.
	/// </summary>
	void LoadNextScene(string next_scene)
	{
		if (this.mIsFriendRaid)
		{
			cFriendBossFound.GiveupScene = next_scene;
			doLoadNexeScene("FriendBossFound");
		}
		else
		{
			GlobalData.Instance.CoreType = ECoreType.Normal;
			doLoadNexeScene( next_scene );
		}

	}

	private void OnDailyDungeon()
	{
		cNavigationManager.Instance.GotoNavigation(
			cGotoNavigationManager.ENavigationInfo.BattleField_Daily
		);
	}

	/// <summary>
	/// Runs from Invoke in MacroAutoCloseImpl: starts the retry scene change and clears every open
	/// popup.
	/// </summary>
	void MacroRetry()
	{
		this.OnRetryButton();
		PopupBase.ClearAllPopup();
	}

	void OnRetryButton()
	{
		// With the macro on and friend boss skipping enabled, LoadRetryNextScene does not go
		// through "FriendBossFound".
		bool bReady = cMacroAutoPlay.Instance.mbEnabled && cMacroAutoPlay.Instance.bSkipFriendBoss;

		DataFormStage new_stage = GlobalStageSetting.Instance().GetStage();

		if (new_stage == null)
		{
			return;
		}


		string nextScene = "MissionLobby";
		if (LocalDefine.IsEliteStage(new_stage.type))
		{
			nextScene = "EliteDungeonTeamLobby";
		}
		else
		{
			nextScene = "MissionLobby";
		}

		LoadRetryNextScene(nextScene, bReady);
	}

	/// <summary>
	/// A friend raid outside the macro stops the macro and goes through "FriendBossFound"; every
	/// other case marks the hero management entry as TRY_AGAIN and loads the lobby directly.
	/// </summary>
	void LoadRetryNextScene(string next_scene , bool is_macro)
	{
		if (this.mIsFriendRaid && is_macro == false)
		{
			cMacroAutoPlay.Instance.Stop();
			cUIRootPopup.EndMacroLoading();
			cFriendBossFound.GiveupScene = next_scene;
			doLoadNexeScene("FriendBossFound");
		}
		else
		{
			GlobalData.Instance.ManagementEntType = GlobalData.HeroMgrEntType.TRY_AGAIN;
			doLoadNexeScene(next_scene);
		}
	}

	/// <summary>
	/// Checks AP first, opening the AP charge shop when it is short, then asks the mission lobby
	/// whether a start is blocked; a friend raid needs a yes/no confirmation before Restart.
	/// </summary>
	void OnRetryImmediatelyButton()
    {
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			return;
		}

		if (cMissionLobby.IsPreventMissionBattleStart(1))
		{
			return;
		}

		if(this.mIsFriendRaid)
        {
            Popup popup = Popup.Show( DataString.Get("UI_TITLE_NOTICE")
                                    , DataString.Get("POPUP_ALERT_FRIEND_BOSS_EXIST")
                                    , Popup.Type.YESNO);
            
            popup.clickOk = this.Restart;
		}
		else
		{
			this.Restart();
        }
    }

	/// <summary>
	/// Hell dungeons first ask the server for the nether world state and restart only while it is
	/// open; if it has closed, a notice sends the player to the lobby.
	/// </summary>
	void Restart()
	{
		if (LocalDefine.IsHellDungeon())
		{
			ScreenLock.Instance.LockNetwork();

			// OnFinish is assigned before the request so it handles this request's completion.
			Protocol.OnFinish =
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					if (GlobalData.Instance.HellGateOpen.is_nether_open )
					{
						this.QueryBattleStartNormal();
					}
					else
					{
						Popup popup = Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_CLOSE_HELL"));
						
						popup.clickOk =
						delegate()
						{
							SceneChanger.LoadLevel( "Lobby" );
							return;
						};
					}
				}
			};

			Protocol.NetherWorldState(new tNetworkReceiver(this, ResultNetherWorldState, cNetworkManager.ERetryType.ForceRetry));
		}
		else
		{
			this.QueryBattleStartNormal();
		}
	}
	

	/// <summary>
	/// The world counts as open when either boss_open or dungeon_open is 1; it is compared with the
	/// old state before Build overwrites it, and on a change the nether world values are fetched
	/// again.
	/// </summary>
	void ResultNetherWorldState(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
					delegate()
				{
					next_step_callback(0); 
				};
				
			}
		}
		else
		{
			LitJson.JsonData data = res.ResultJson;
			
			int boss_open = (int)data["boss_open"];
			int dungeon_open = (int)data["dungeon_open"];
			
			bool is_nether_open = boss_open == 1 || dungeon_open == 1;
			
			if ( is_nether_open != GlobalData.Instance.HellGateOpen.is_nether_open )
			{
				Protocol.NetherWorldValue(new tNetworkReceiver(this, ResultNetherWorldValue, cNetworkManager.ERetryType.NoRetry));
			}
			
			GlobalData.Instance.HellGateOpen.Build(data); 
			next_step_callback(1);
		}
	}
	
	/// <summary>
	/// On success replaces the guild nether world value with a new one built from the reply; on a
	/// global error the previous scene loads at once, on other errors after an OK popup.
	/// </summary>
	void ResultNetherWorldValue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
					delegate()
				{
					next_step_callback(0);
					SceneChanger.LoadLevelPrev();
				};
				
				
			}
		}
		else
		{
			GlobalData.Instance.GuildDataInfo.NetherWorldValue = new cNetherWorldValue();
			GlobalData.Instance.GuildDataInfo.NetherWorldValue.Build(res.ResultJson);
			next_step_callback(1);
		}
	}
	
	/// <summary>
	/// After the hot-time check, restores AP locally and sends the battle start request for the
	/// stage just played; on success the popup closes and the battle controller restarts the
	/// battle.
	/// </summary>
	void QueryBattleStartNormal()
	{
		ScreenLock.Instance.LockNetwork();
		cUIRootPopup.HotTimeCheck(new cUIRootPopup.RootPopupDelegate(() =>
		{
			ScreenLock.Instance.LockNetwork();
			
			int use_partner_hero_no = 0;
			bool dont_use_hero_skill = false;
			
			Protocol.OnFinish =
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					// go to battle
					this.ClosePopup();
					cBattleView.ViewInstance.BattleController.Restart();
				}
			};

			GameInfo.Instance.RestoreAP();

			Protocol.BattleStartNormal(this.mStageForm.stage_info_no, this.GetPartyInfo(true), this.GetItemInfo(), use_partner_hero_no, dont_use_hero_skill, false, this.GetPartyInfoNo(true),
									   new tNetworkReceiver(this, ResultStartBattleNormal, cNetworkManager.ERetryType.ForceRetry));
		}), false);
	}
	
	/// <summary>
	/// Status 412 shows the elite dungeon closed notice and loads the lobby; on success the reply
	/// is stored as BattleStartData and AP and its charge time are updated.
	/// </summary>
	void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				if ( status == 412 )
				{
					Popup popup = Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_CLOSE_ELITE_DUNGEON"));
					popup.clickOk =
					delegate ()
					{
						next_step_callback(0);

						SceneChanger.LoadLevel( "Lobby" );
					};
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
					delegate()
					{
						next_step_callback(0);
					};
				}
			}
		}
		else
		{
			LitJson.JsonData data = res.ResultJson;
			LocalDefine.BattleStartData = data;
			
			cUserInfo user_info = GlobalData.Instance.UserInfo;
			
			user_info.mAp = (int)data["ap"];
			user_info.mApUpdateTime = (int)data["ap_charge_dt"];
			
			// Gold is taken from the reply only under macro auto-play, and only when the reply has
			// "current_gold".
			if( cMacroAutoPlay.Instance.mbEnabled && ((IDictionary)data).Contains( "current_gold" ) )
				user_info.mGold = (int)data["current_gold"];
			
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Returns six slots: the first five start at -1 for empty and the last at 0; each living or,
	/// with includeDead, dead normal hero is written at the slot for its grid position.
	/// </summary>
	protected int[] GetPartyInfo(bool includeDead)
	{
		int[] heroInfoNoArray = new int[6] { -1, -1, -1, -1, -1, 0};


		// Loads the current placement group into the global placement so the locations read below
		// match it.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

		var locations = cGlobalPlacement.Instance.GetLocations();

		for (int i = 0; i < locations.Count; i++)
		{
			if (locations[i].Hero == null)
				continue;

			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
				continue;

			if (includeDead == false && locations[i].Hero.IsDead)
				continue;

			int idx = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);

			heroInfoNoArray[idx] = locations[i].Hero.hero_no;
		}

		return heroInfoNoArray;
	}


	/// <summary>
	/// Returns the hero_info_no of each normal hero placed, in location order, with the same
	/// filters as GetPartyInfo.
	/// </summary>
	protected int[] GetPartyInfoNo(bool includeDead)
	{
		// for notification/collection

		List<int> result = new List<int>();


		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

		var locations = cGlobalPlacement.Instance.GetLocations();

		for (int i = 0; i < locations.Count; i++)
		{
			if (locations[i].Hero == null)
				continue;

			if (locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
				continue;

			if (includeDead == false && locations[i].Hero.IsDead)
				continue;

			result.Add(locations[i].Hero.hero_info_no);
		}

		return result.ToArray();
	}

	/// <summary>
	/// Sends six zero entries, no items, with the battle start request.
	/// </summary>
	private int[] GetItemInfo()
	{
		return new int[6];
	}

	void OnGotoTownButton()
	{
		if(this.mIsFriendRaid)
		{
			cFriendBossFound.GiveupScene = "Lobby";
			doLoadNexeScene("FriendBossFound");
		}
		else
		{
			doLoadNexeScene( "Lobby" );
		}
	}

	void OnGotoFieldButton()
	{
		DataFormStage cur_stage = this.mStageForm;

		LoadGotoField(cur_stage);
	}

	/// <summary>
	/// In a friend raid goes through "FriendBossFound" toward "BattleField"; otherwise, after the
	/// final stage of a world, sets the global stage to the next stage if there is one before
	/// loading "BattleField".
	/// </summary>
	void LoadGotoField(DataFormStage curr_stage)
	{
		if (this.mIsFriendRaid)
		{
			cFriendBossFound.GiveupScene = "BattleField";
			doLoadNexeScene("FriendBossFound");
		}
		else
		{
			if (this.IsFinalStageWithWorld())
			{
				DataFormStage next_stage = GameData.Instance.mStages.GetNextStage(curr_stage);
				if (next_stage != null)
				{
					GlobalStageSetting.Instance().SetStage(next_stage);
				}
			}
			doLoadNexeScene("BattleField");
		}
	}

	private void BCBCTuto()
	{
		
	}

	/// <summary>
	/// Tweens a value from 0 to mExp over time seconds; ExpChangeUpdate redraws the bar at each
	/// step and ExpChangeComplete starts the popup chain.
	/// </summary>
	public void StartAnimationExpBar(float time)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from",
													0,
													"to",
													this.mExp,
													"time", time,
													"easetype",
													iTween.EaseType.linear,
													"onupdate",
													"ExpChangeUpdate",
													"oncomplete",
													"ExpChangeComplete"));
	}

	private void ExpChangeUpdate(float v)
	{
		var user_info = GlobalData.Instance.UserInfo;

		int currentExp = (int)v;

		// v is the part of this battle's exp shown so far; for example a total of 1200, mExp of
		// 300 and v of 150 give 1050.
		int currExp = user_info.LordInfo.Exp - this.mExp + currentExp;
		int currLevel = LocalDefine.GetLordLevel(currExp);
		int nextLevelExp = LocalDefine.GetLordExp(currLevel + 1);
		int currLevelExp = LocalDefine.GetLordExp(currLevel);
		int currExpInLevel = currExp - currLevelExp;

		this.Level.text = LocalDefine.GetConcatString("Lv", currLevel);

		// Rising above the level shown before marks a level-up and shows the level-up effect.
		if (this.mCurrLevel < currLevel)
		{
			this.isLevelUp = true;

			if (this.mLevelUpEffectObject != null)
				this.mLevelUpEffectObject.SetActive(true);
		}

		this.mCurrLevel = currLevel;

		// At MAX_LORD_LEVEL or above the bar is full and reads "MAX" instead of a fraction of the
		// next level.
		if( this.mCurrLevel >= MAX_LORD_LEVEL )
			this.SetExpBar(1, 1, true);
		else
           this.SetExpBar(currExpInLevel, nextLevelExp - currLevelExp);
	}

	/// <summary>
	/// A level-up opens the lord level-up popup first, and that popup leads on to the perfect clear
	/// step; otherwise the perfect clear step runs at once.
	/// </summary>
	private void ExpChangeComplete()
	{
		if (this.isLevelUp)
		{
			this.ShowLordLevelUp();
		}
		else
		{
			this.ShowPerfectClearReward();
		}
	}

	/// <summary>
	/// Sets the bar to current / max and writes it as a percentage with up to two decimals, for
	/// example 0.4567 shows "45.67%" and 0.5 shows "50%".
	/// </summary>
	private void SetExpBar( int current , int max , bool is_max_level = false )
	{
		float exp_percentage = (float)current/max;

		this.ExpBar.value = exp_percentage ;

		if( is_max_level == true )
			this.ExpBarText.text = "MAX";
		else
			this.ExpBarText.text = (exp_percentage*100.0f).ToString("##0.##") + "%";
	}

	/// <summary>
	/// When the level before the battle was already at or above the lord's max level, the popup is
	/// skipped and the chain goes on to the perfect clear step.
	/// </summary>
	private void ShowLordLevelUp()
	{
		int max_level = GlobalData.Instance.UserInfo.LordInfo.Form.max_level;

		if (this.mLevelBefore >= max_level)
		{
			this.ShowPerfectClearReward();
			return;
		}

		GameObject uiPrefab = LocalDefine.GetPopupPrefab("Popup_King_Levelup");

		GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPrefab);

		cUILordLevelUp popup = uiObj.GetComponent<cUILordLevelUp>();

		popup.setData(this.mLevelBefore, this.mCurrLevel);

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(uiObj, popup, false);

		cTutorialManager.Instance.willShow_perfectClear = true;

		popup.closedCallback =
			delegate ()
		{
			this.ShowPerfectClearReward();
			return;
		};

		if (cMacroAutoPlay.Instance.mbEnabled)
		{
			popup.MacroAutoClose();
		}
	}

	/// <summary>
	/// idx counts from 1; the effect shows only for earned stars, so with rank 2, idx 3 shows
	/// nothing.
	/// </summary>
	public void StarEffect(int idx)
	{
		if (idx - 1 < this.mRank)
		{
			this.StarEffects[idx - 1].SetActive(true);
		}
	}

	/// <summary>
	/// Shows the result effect when at least one reward box was filled, else the empty text that
	/// SetRewardItems hid.
	/// </summary>
	public void ShowResultEffect()
	{
		if (this.mRewardBoxIndex > 0)
		{
			this.Result_Effect.SetActive(true);
		}
		else
		{
			this.EmptyText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only takes effect when the tooltip object exists, and then shows the description of the box.
	/// </summary>
	public void ShowInfo(cUIMissionRewardBoxNew box)
	{
		if (this.mRewardInfoObject != null)
        {
			this.mLblRewardInfo.text = box.getDesc();
			this.mRewardInfoObject.SetActive(true);
		}
	}

	public void HideInfo()
	{
		if (this.mRewardInfoObject != null)
		{
			this.mRewardInfoObject.SetActive(false);
		}
	}

	protected override void MacroAutoCloseCancelImpl()
	{
		base.CancelInvoke("MacroRetry");
	}

	/// <summary>
	/// Under macro auto-play the retry starts two seconds later; MacroAutoCloseCancelImpl cancels
	/// that pending call.
	/// </summary>
	protected override void MacroAutoCloseImpl()
	{
		Invoke("MacroRetry", 2.0f);
	}

	/// <summary>
	/// Parameterless callback that CheckWorldClearReward, CheckSecretDungeon and CheckVipLevelUp
	/// pass along; the chain calls it as its last step, TutorialCheck.
	/// </summary>
	public delegate void TutoDelegate();
}
