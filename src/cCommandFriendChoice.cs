/*
 * Drives the pre-battle popup where the player sees the cost of a battle and starts it, across
 * several game modes. One of setData, setDataWithInfinite, setDataWithRaid, setDataWithNewLand,
 * SetDataWithSubjugation or SetDataWithGuildStruggle picks the visible mode panel, the start
 * button and the cost labels. Starting runs through doBattleStart, which the macro timer from
 * Update also calls; it dispatches on GlobalData.Instance.CoreType to a per-mode BattleStart
 * method that checks AP, gold, run counts or time windows, may open purchase popups and network
 * requests, and on success hands BattleStartCallback an action that clears m_bSendGameStart. That
 * flag blocks a second start until a failed check or that action clears it. StartGameAni first
 * saves pending command sets listed in MustSaveNo, one request at a time, and then plays the
 * sword-spend animation before calling back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class cCommandFriendChoice : cCommandChoiceBase
{
	public const int IS_USE_NOT_FRIEND = 0;
	public const int IS_USE_FRIEND = 1;

	public delegate void delegateBattleStartButton();
	/// <summary>
	/// The receiver gets a delegateBattleStartButton; each BattleStart path passes one that clears
	/// m_bSendGameStart, and calling it lets the popup accept another start.
	/// </summary>
	public delegate void CallbackDelegate( delegateBattleStartButton callback );	
	private delegateBattleStartButton mCallback;

	public Camera 				mEffectCamera;
	public GameObject 			mMissionDetailParent;	
	public cMissionDetails 		mMissionDetail;
	public cUICommandSet 		mCommandUI;	
	public cCommandSelect 		mCommandSelect;
	public cChooseFriendList	mFriend;		
	public cChooseWeaponList	ChooseWeapon;

	public BoxCollider StartButtonCollider;
	[Header("Default")]
	[Space(5f)]
	public UILabel 	StartLabelActive 		= null;
	public UILabel 	StartLabelInActive 		= null;
	public GameObject 	SwordSpendActiveObj	= null;
	public GameObject 	SwordSpendInActiveObj	= null;	
	public GameObject 	SwordSpendAni_Obj	= null;	
	public GameObject 	ButtonStartObj		= null;	
	public UILabel SwordAniCost		= null;
	public UILabel SwordCost 		= null;
	public GameObject AutoPlayObject = null;
	public GameObject AutoSwordSpendAni_Obj	= null;	
	public GameObject MacroCostAni_Obj = null;
	public GameObject MacroAP_Obj = null;
	public GameObject MacroAPAni_Obj = null;
	public GameObject MacroLock_Obj = null;
	public UILabel LblMacroCost = null;
	public UILabel LblMacroAP = null;
	public UILabel LblMacroAP_Ani = null;
	[Space(5f)]

	[Header("NewLand")]
	// Button
	public GameObject BattleNewLandButton;
	// Label
	public UILabel BattleNewLandLabel;
	public UILabel BattleNewLandCost;
	public GameObject NewLandNeedGoldParent;
	public UILabel NewLandNeedGold;
	[Space(5f)]

	[Header("EliteDungeon")]
	// Button
	public GameObject BattleEliteJewelButton;
	// Label
	public UILabel BattleEliteJewelCost;
	public UILabel BattleEliteJewelCount;
	[Space(5f)]

	[Header("DailyAdditional")]
	// Button
	public GameObject DailyAdditionalJewelButton;
	// Label
	public UILabel DailyAdditionalJewelCost;
	public UILabel DailyAdditionalJewelCount;
	[Space(5f)]

	[Header("GuildStruggle")]
	// Button
	public GameObject BattleGuildStruggleButton;
	[Space(5f)]

	[Header("Ani")]
	public UILabel 				mLbl_SwordSpend		= null;
	public UILabel 				mLbl_SwordSpendAni	= null;

	/// <summary>
	/// Set number of the save request in flight, read back by ResultSaveSet to remove it from
	/// mMustSaveNo; holding one value works because doSaveSet only sends the next save after the
	/// previous one finishes.
	/// </summary>
	private int temp_setno;
	/// <summary>
	/// Command set numbers that must reach the server before battle; StartGameAni always sends
	/// index 0 and ResultSaveSet removes it on status 200. Null and empty both mean nothing to
	/// save.
	/// </summary>
	private List<int> mMustSaveNo = null;
	public List<int> MustSaveNo
	{
		get { return mMustSaveNo; }
		set { mMustSaveNo = value; }
	}

	public GameObject FriendUI 			= null;
	public GameObject RaidBossUI 		= null;
	public GameObject InfiniteUI 		= null;
	public GameObject NewLandUI 		= null;
	public GameObject SubjugationUI 	= null;
	public GameObject WeaponUI			= null;
	
	// Confirm window locked by Knight (Jewel)
	public GameObject CommandLock 		= null;

	// InfiniteBuff
	public cUIInfiniteTowerBuffListItem[] InfiniteBuffItems;
	// RaidBuff
	public cUIRaidBuffListItem[] RaidBuffItems;
	// NewLandBuff
	public cUINewLandBuffListItem[] NewLandBuffItems;
	// SubjugationBuf
	public cUISubjugationBuffListItem[] SubjugationBuffItems;

	/// <summary>
	/// Assigned from outside; the BattleStart methods call it only after all their checks pass,
	/// passing the reset action described on CallbackDelegate.
	/// </summary>
	public CallbackDelegate BattleStartCallback;

	/// <summary>
	/// Latches once Update sees macro auto-play enabled, so MacroBattleStart is scheduled only once
	/// per popup; doMacroAutoPlay also sets it so Update does not schedule a second start after the
	/// player confirms the macro setup.
	/// </summary>
	private bool mbAutoGameCheck;

	/// <summary>
	/// mbUseDarkBG and mbUseAlpha are assigned before base.Awake runs, so base initialisation
	/// already sees them. The four mode-specific start buttons begin hidden; the setData method for
	/// the current mode turns on the one it needs.
	/// </summary>
	override public void Awake()
	{
		mbUseDarkBG 		= false;
		mbUseAlpha 			= false;
	
		mCommandSelect.gameObject.SetActive(false);

		base.Awake();

		// A fresh popup starts with no battle start in progress, so the first press or macro tick
		// is accepted.
		m_bSendGameStart	= false;

		BattleNewLandButton.SetActive	(false);
		BattleEliteJewelButton.SetActive(false);
		DailyAdditionalJewelButton.SetActive(false);
		BattleGuildStruggleButton.SetActive(false);
	}
	
	/// <summary>
	/// Polls every frame until macro auto-play is seen enabled; after that the latch stops further
	/// scheduling.
	/// </summary>
	override public void Update() 
	{
		base.Update();

		if (mbAutoGameCheck == false)
		{
			if (cMacroAutoPlay.Instance.mbEnabled == true)
			{
				mbAutoGameCheck = true;

				// Invoke works by method name, so renaming MacroBattleStart would break this call
				// and the CancelInvoke calls without a compile error.
				Invoke("MacroBattleStart", 2.0f);
			}
		}
	}

	private void MacroBattleStart()
	{
		// Re-checked because auto-play can be switched off during the two-second delay; in that
		// case nothing starts.
		if (cMacroAutoPlay.Instance.mbEnabled == false) return;

		doBattleStart();
	}

	public BoxCollider GetStartButtonCollider()
	{
		return StartButtonCollider;
	}

	/// <summary>
	/// Returns whether set number _no is still waiting to be saved; a null list means nothing is
	/// pending, so the answer is false.
	/// </summary>
	public bool IsContainMustSaveNo(int _no )
	{
		if (mMustSaveNo == null)
			return false;

		for (int i = 0; i < mMustSaveNo.Count; i++ )
		{
			if( mMustSaveNo.Contains( _no ) == true )
				return true;
		}

		return false;		
	}

	/// <summary>
	/// Works out the AP cost shown on the popup and chooses between the normal start button and the
	/// auto-play button. For a friend raid the cost follows the shop type the same way
	/// BattleStartFriendRaid does, so the label matches the amount checked: Weak halves with
	/// integer division (7 becomes 3), Strong doubles (7 becomes 14), Normal keeps it.
	/// </summary>
	private void UpdateSwordSpend(int ap)
	{
		// Handling exceptional situation
		if (GlobalData.Instance.CoreType == ECoreType.FriendRaid)
		{
			tRaidShopInfo shopInfo = GlobalData.Instance.RaidInfo.ShopInfo;
			switch(shopInfo.Type)
			{
				case tRaidShopInfo.EType.Weak:
					ap = ap / 2;
					break;
				case tRaidShopInfo.EType.Normal:
					break;
				case tRaidShopInfo.EType.Strong:
					ap = ap * 2;
					break;
			}
		}

		// Only the return values 0 and -2 are treated as macro stages; -2 also shows the lock
		// object. For example -2 gives auto-play button plus lock, 0 gives auto-play button
		// without lock, and any other value gives the normal start button.
		int macroType = Util.IsMacroStage(GlobalStageSetting.Instance().GetStage());

		bool isMacro = (macroType == 0 || macroType == -2);
		bool isMacroAPLock = (macroType == -2);

		ButtonStartObj.SetActive(!isMacro);
		AutoPlayObject.SetActive(isMacro);

		// Every cost label uses a leading minus, so an ap of 20 reads "-20" and an ap of 0 reads
		// "-0".
		string szap = "-" + ap;

		if (isMacro)
		{
			MacroLock_Obj.SetActive(isMacroAPLock);

			// The macro cost is read from the constant table key "macro_cost", with 50 passed to
			// GetData as its second argument.
			LblMacroCost.text = "" + (GameData.Instance.mConstant.GetData("macro_cost", 50));
			LblMacroAP.text = szap;
			LblMacroAP_Ani.text = szap;

			MacroAP_Obj.SetActive(true);
			MacroAPAni_Obj.SetActive(false);
			SwordSpendActiveObj.SetActive(false);
			SwordSpendInActiveObj.SetActive(false);
		}
		else
		{
			MacroAP_Obj.SetActive(false);
			MacroAPAni_Obj.SetActive(false);
			// With no macro, the active sword icon shows only for a positive cost and the inactive
			// one for zero or less, so exactly one of the two is visible.
			SwordSpendActiveObj.SetActive(ap > 0);
			SwordSpendInActiveObj.SetActive(ap <= 0);
		}

		mLbl_SwordSpend.text 	 = szap;
		mLbl_SwordSpendAni.text	 = szap;
		
		if (SwordCost != null)
		{
			SwordCost.text = "-" + ap;
		}		

		SwordAniCost.text			= "-" + ap;		
	}

	// TYPE: BATTLE_NORMAL
	private void SettingMissionDetailByBattleNormal()
	{
		DataFormField fieldinfo = GameData.Instance.mField.Get( GlobalStageSetting.Instance().GetStage().field_info_no);

		if (fieldinfo.fieldType == 1)
		{
			mMissionDetailParent.SetActive(false);
		}
		else
		{
			mMissionDetailParent.SetActive(false);
		}
	}

	/// <summary>
	/// Sets up the friend-selection layout. setData calls it after UpdateSwordSpend, so the elite
	/// and daily dungeon branches below override the cost display that UpdateSwordSpend set.
	/// </summary>
	private void Refresh()
	{
		MakeDarkBG(0.8f);

		FriendUI.SetActive			(true);
		RaidBossUI.SetActive 		(false);
		InfiniteUI.SetActive		(false);
		NewLandUI.SetActive			(false);
		SubjugationUI.SetActive		(false);
		WeaponUI.SetActive			(false);

		// CommandLock is optional in the scene; when present it stays visible until the stage
		// passed to isStageClear has been cleared.
		if(CommandLock != null) {
			if(!GlobalData.Instance.UserInfo.mField.isStageClear(10103))
				CommandLock.SetActive(true);
			else
				CommandLock.SetActive(false);
		}

		SettingMissionDetailByBattleNormal();
		
		// For an elite dungeon with no runs left, the normal start is replaced by the
		// jewel-purchase button and all sword cost objects are hidden. A missing stage or missing
		// elite data returns early, which also skips the daily dungeon check below.
		if (LocalDefine.IsEliteDungeon() == true)
		{
			DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
			if (stage_info == null)
				return;
			
			// 엘리트 던전
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			cSpecialFieldInfo.tEliteDungeonData elite_dungeon_data = spFieldInfo.GetEliteDungeonData(stage_info.stage_info_no);
			if (elite_dungeon_data == null)
				return;
			if (elite_dungeon_data.remain_cnt <= 0)
			{
				{
					ButtonStartObj			.SetActive(false);
					DailyAdditionalJewelButton.SetActive(false);
					BattleEliteJewelButton	.SetActive(true);

					BattleEliteJewelCost.text		= GlobalData.Instance.SpecialField.field_buy_play_cnt_cost.ToString("#,##0");
					// The count label is built as "(remaining/5)" with a literal 5, so 2 remaining
					// reads "(2/5)".
					BattleEliteJewelCount.text		= "(" + spFieldInfo.remain_total_vip_add_cnt + "/" + 5 + ")";

					SwordSpendActiveObj	.SetActive(false);
					SwordSpendInActiveObj.SetActive(false);
					SwordSpendAni_Obj	.SetActive(false);
					AutoSwordSpendAni_Obj.SetActive(false);
				}
			}
		}

		// 일일던전
		if (IsDailyDungeon() == true)
		{
			// Once every free daily run is used, the start button is swapped for the
			// additional-run button. The price reads "0" when IsUserHasUnClearedVIPDailyDungeon is
			// true, otherwise the purchase cost formatted with "#,##0", so 1200 reads "1,200".
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			if (spFieldInfo.IsUserUsedAllFreeDailyDungeon() == true)
			{
				ButtonStartObj			.SetActive(false);
				BattleEliteJewelButton	.SetActive(false);
				DailyAdditionalJewelButton.SetActive(true);

				if (spFieldInfo.IsUserHasUnClearedVIPDailyDungeon() == true)
					DailyAdditionalJewelCost.text				= "0";
				else
					DailyAdditionalJewelCost.text				= spFieldInfo.add_day_field_vip_play_cnt_cost.ToString("#,##0");
				DailyAdditionalJewelCount.text					= "(" + spFieldInfo.remain_day_field_vip_buy_cnt + "/" + /*limit*/spFieldInfo.max_day_field_vip_play_cnt + ")";
				
				SwordSpendActiveObj	.SetActive(false);
				SwordSpendInActiveObj.SetActive(false);
				SwordSpendAni_Obj	.SetActive(false);
				AutoSwordSpendAni_Obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Order matters: the command UI is bound first, then cost labels are set, then the friend list
	/// is filled, and Refresh runs last so its dungeon-specific overrides win.
	/// </summary>
	public void setData(cFriendInfo[] recommendFriends)
	{
		SetTutorial();
		UpdateSwordSpend(GlobalData.Instance.NeedAP);	// cost control

		mFriend.setData (recommendFriends);
		Refresh();
	}

	/// <summary>
	/// Infinite mode shows only its panel and never locks commands; every buff item gets
	/// BuffListUpdate, so a change in one item refreshes all of them.
	/// </summary>
	public void setDataWithInfinite()
	{
		SetTutorial();

		FriendUI.SetActive		(false);
		RaidBossUI.SetActive 	(false);
		InfiniteUI.SetActive	(true);
		NewLandUI.SetActive		(false);
		SubjugationUI.SetActive (false);
		WeaponUI.SetActive		(false);

		if(CommandLock != null) {
			CommandLock.SetActive(false);
		}

		mMissionDetailParent.SetActive (false);
		UpdateSwordSpend		 ( GlobalData.Instance.NeedAP );
		// Making Inifinte
		for (var i = 0; i < InfiniteBuffItems.Length; i++)
		{
			InfiniteBuffItems[i].SetData();
			InfiniteBuffItems[i].UpdateCallback = BuffListUpdate;
		}

		MakeDarkBG(0.8f);
	}

	/// <summary>
	/// Raid mode; the shop type is forced back to Normal before UpdateSwordSpend so a halving or
	/// doubling left from an earlier raid does not change the displayed cost.
	/// </summary>
	public void setDataWithRaid()
	{
		SetTutorial();

		// 기존 Data가 남아있을 수 있으므로 초기화 한다.
		if(GlobalData.Instance.RaidInfo != null && GlobalData.Instance.RaidInfo.ShopInfo != null)
			GlobalData.Instance.RaidInfo.ShopInfo.Type	= tRaidShopInfo.EType.Normal;

		FriendUI.SetActive		(false);
		RaidBossUI.SetActive	(true);
		InfiniteUI.SetActive	(false);
		NewLandUI.SetActive		(false);
		SubjugationUI.SetActive (false);
		WeaponUI.SetActive		(false);

		if(CommandLock != null) {
			CommandLock.SetActive(false);
		}

		mMissionDetailParent.SetActive (false);
		UpdateSwordSpend		 ( GlobalData.Instance.NeedAP );
		// Making Raid
		for (var i = 0; i < RaidBuffItems.Length; i++)
		{
			RaidBuffItems[i].SetData();
			// RaidBuffListUpdate also recomputes the cost label, because the raid cost shown
			// depends on ShopInfo.Type.
			RaidBuffItems[i].UpdateCallback = RaidBuffListUpdate;
		}

		MakeDarkBG(0.8f);
	}

	/// <summary>
	/// New land mode does not go through SetTutorial; it disables commands through
	/// InActiveCommand(false, false), hides both the auto-play and normal start buttons, and shows
	/// its own button with the reclaim AP cost.
	/// </summary>
	public void setDataWithNewLand(int cost = 0, bool bReclaim = false)
	{
		// 기존 Data가 남아있을 수 있으므로 초기화 한다.
		GlobalData.Instance.NewLandShopInfo.Type	= tNewLandShopInfo.EType.None;

		FriendUI.SetActive		(false);
		RaidBossUI.SetActive	(false);
		InfiniteUI.SetActive	(false);
		NewLandUI.SetActive		(true);
		SubjugationUI.SetActive (false);
		WeaponUI.SetActive		(false);

		if(CommandLock != null) {
			CommandLock.SetActive(true);
		}

		mMissionDetailParent.SetActive (false);

		mCommandUI.InActiveCommand (false, false);
		AutoPlayObject.SetActive(false);
		ButtonStartObj.SetActive(false);
		BattleNewLandButton.SetActive(true);
		BattleNewLandLabel.text									= DataString.Get("UI_LABEL_RECLAIM_GO");
		SwordSpendActiveObj.SetActive							(false);
		SwordSpendInActiveObj.SetActive							(false);
		SwordSpendAni_Obj.SetActive								(false);
		AutoSwordSpendAni_Obj.SetActive							(false);
		// Chained assignment: both the animated cost label and the new land cost label get "-"
		// plus land_reclaim_need_ap, for example "-30" for 30.
		SwordAniCost.text = BattleNewLandCost.text				= "-" + cNewLandManager.Instance.DataInfo.land_reclaim_need_ap;

		// Making NewLand
		for (var i = 0; i < NewLandBuffItems.Length; i++)
		{
			NewLandBuffItems[i].SetData();
			NewLandBuffItems[i].UpdateCallback = NewLandBuffListUpdate;
		}

		MakeDarkBG(0.8f);
	}

	/// <summary>
	/// Subjugation layout, built the same way as the infinite and raid ones: tutorial binding,
	/// panel switch, cost labels, then buff items that all refresh together.
	/// </summary>
	public void SetDataWithSubjugation()
	{
		SetTutorial();

		FriendUI.SetActive			(false);
		RaidBossUI.SetActive		(false);
		InfiniteUI.SetActive		(false);
		NewLandUI.SetActive			(false);
		SubjugationUI.SetActive		(true);
		WeaponUI.SetActive			(false);

		if(CommandLock != null) {
			CommandLock.SetActive(false);
		}

		mMissionDetailParent.SetActive (false);

		UpdateSwordSpend ( GlobalData.Instance.NeedAP );
		// Making Subjugation
		for (var i = 0; i < SubjugationBuffItems.Length; i++)
		{
			SubjugationBuffItems[i].SetData();
			SubjugationBuffItems[i].UpdateCallback = SubjugationBuffListUpdate;
		}

		MakeDarkBG(0.8f);
	}



	/// <summary>
	/// Guild struggle shows the weapon chooser instead of a buff panel, keeps CommandLock on, sets
	/// no AP labels and uses its own start button in place of the normal and auto-play ones.
	/// </summary>
	public void SetDataWithGuildStruggle()
	{
		FriendUI.SetActive			(false);
		RaidBossUI.SetActive		(false);
		InfiniteUI.SetActive		(false);
		NewLandUI.SetActive			(false);
		SubjugationUI.SetActive		(false);
		WeaponUI.SetActive			(true);

		if(CommandLock != null) {
			CommandLock.SetActive(true);
		}

		mMissionDetailParent.SetActive (false);

		AutoPlayObject.SetActive(false);
		ButtonStartObj.SetActive(false);
		BattleGuildStruggleButton.SetActive(true);

		ChooseWeapon.setData();

		MakeDarkBG(0.8f);
	}

	/// <summary>
	/// Refreshes every infinite buff item after any one of them changes.
	/// </summary>
	void BuffListUpdate()
	{
		for (var i = 0; i < InfiniteBuffItems.Length; i++)
		{
			InfiniteBuffItems[i].SetData();
		}
	}
	
	/// <summary>
	/// Refreshes every raid buff item, then recomputes the displayed AP cost because it depends on
	/// the raid shop type.
	/// </summary>
	void RaidBuffListUpdate()
	{
		for (var i = 0; i < RaidBuffItems.Length; i++)
		{
			RaidBuffItems[i].SetData();
		}

		UpdateSwordSpend ( GlobalData.Instance.NeedAP );
	}

	void NewLandBuffListUpdate()
	{
		for (var i = 0; i < NewLandBuffItems.Length; i++)
		{
			NewLandBuffItems[i].SetData();
		}
	}

	void SubjugationBuffListUpdate()
	{
		for (var i = 0; i < SubjugationBuffItems.Length; i++)
		{
			SubjugationBuffItems[i].SetData();
		}
	}
	/// <summary>
	/// Runs the enter animation as a coroutine so the caller is not blocked while it plays.
	/// </summary>
	public override void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback)
	{
		StartCoroutine (ieAnimationPlay(callback));
	}
	
	/// <summary>
	/// Waits for the full length of the "command_popup_1" clip when both the Animation component
	/// and the clip exist, otherwise continues at once. Then it notifies the caller, releases any
	/// screen lock and reports creation finished, in that order.
	/// </summary>
	IEnumerator ieAnimationPlay(LocalDefine.ICreateListenerDelegate callback = null)
	{
		Animation ani = GetComponent<Animation>();
		if (ani != null)
		{
			ani.Play("command_popup_1");
			AnimationClip ani_clip = ani.GetClip("command_popup_1");
			if (ani_clip != null)
			{
				yield return new WaitForSeconds(ani_clip.length);
			}
		}

		if (callback != null)
		{
			callback(this);
		}

		if(ScreenLock.IsLock)
		{
			ScreenLock.Instance.UnLock();
		}

		CreateFinished();
	}

	void PlayMoveLeftCommandAnimation()
	{
		StartCoroutine (CommandAnimationPlay ("Popup_Command_Right"));
	}
	void PlayMoveRightCommandAnimation()
	{
		StartCoroutine (CommandAnimationPlay ("Popup_Command_Left"));
		
	}
	
	/// <summary>
	/// Plays the named clip on this object's Animation; the coroutine ends after the clip's length.
	/// </summary>
	IEnumerator CommandAnimationPlay(string animation_name)
	{
		GetComponent<Animation>().Play(animation_name);
		yield return new WaitForSeconds(GetComponent<Animation>().GetClip(animation_name).length);
	}

	/// <summary>
	/// Both branches bind the command UI to this popup and hook its move callbacks to the command
	/// slide animations; when menu lock 23 is set the commands are additionally shown inactive
	/// through InActiveCommand(true, true).
	/// </summary>
	void SetTutorial()
	{
		if(cLockMenuManager.Instance.IsLock(23))
		{
			mCommandUI.gameObject.SetActive(true);
			mCommandUI.setData (this);
			mCommandUI.InActiveCommand (true, true);
			mCommandUI.MoveLeftCallback		= PlayMoveLeftCommandAnimation;
			mCommandUI.MoveRightCallback 	= PlayMoveRightCommandAnimation;
		}
		else
		{
			mCommandUI.setData (this);
			mCommandUI.gameObject.SetActive(true);
			mCommandUI.MoveLeftCallback		= PlayMoveLeftCommandAnimation;
			mCommandUI.MoveRightCallback 	= PlayMoveRightCommandAnimation;			
		}
	}

	/// <summary>
	/// True from the moment doBattleStart accepts a start; failure paths clear it, as does the
	/// reset action handed to BattleStartCallback.
	/// </summary>
	private bool m_bSendGameStart;

	/// <summary>
	/// Accepts one start at a time. The flag is set before dispatch so a second press, or the macro
	/// timer firing during a popup or network request, returns immediately.
	/// </summary>
	private void doBattleStart() 
	{
		if( m_bSendGameStart ) 
		{
			return;
		}

		m_bSendGameStart = true;

		// Stops a pending macro start so a manual start is not followed by a second one from the
		// timer.
		CancelInvoke ("MacroBattleStart");

		switch (GlobalData.Instance.CoreType)
		{
		case ECoreType.Normal:
			{
				BattleStartNormal();
			}
			break;
		case ECoreType.FriendRaid:
			{
				BattleStartFriendRaid();
			}
			break;
		case ECoreType.InfiniteOrdeal:
			{
				BattleStartInfiniteOrdeal();
			}
			break;
		case ECoreType.InfiniteChallenge:
			{
				BattleStartInfiniteChallenge();
			}
			break;
		case ECoreType.NewLand:
			{
				BattleStartNewLand();
			}
			break;
		case ECoreType.GuildBattle:
			{
				// ECoreType.GuildBattle is routed to the subjugation checks.
				BattleStartSubjugation();
			}
			break;
		case ECoreType.GuildStruggle:
			{
				BattleStartGuildStruggle();
			}
			break;

		case ECoreType.GlobalRaid:
			{
			}
			break;

		}
	}

	private static PopupBase.ResultHandler esb;

	/// <summary>
	/// Only acts in Normal mode. It cancels the macro timer, stops if cMacroAutoPlay's conditions
	/// fail, and opens the auto-mission setup popup; confirming it starts the macro and calls
	/// BattleStartNormal directly, without going through doBattleStart, so m_bSendGameStart is not
	/// set first.
	/// </summary>
	private void doMacroAutoPlay()
	{
		if (GlobalData.Instance.CoreType == ECoreType.Normal)
		{
			CancelInvoke ("MacroBattleStart");

			if ( !cMacroAutoPlay.Instance.CheckCondition() )
				return;


			GameObject obj_0 = LocalDefine.GetPopupPrefab("Popup_Auto_Misson_Setup");

			GameObject obj_1 = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj_0);
			cMacroSetting setting = obj_1.GetComponent<cMacroSetting>();
			setting.SetData();
			setting.clickOk = delegate () {
				mbAutoGameCheck = true;

				cMacroAutoPlay.Instance.StartMacro ();

				BattleStartNormal();
			};
		}
	}

	/// <summary>
	/// Checks run in order: AP, then one of daily, exp or gold dungeon limits, then elite dungeon
	/// runs, then the macro cost display, and only then BattleStartCallback. Any check that opens a
	/// purchase popup returns and starts the battle later from that popup's network result.
	/// </summary>
	private void BattleStartNormal()
	{
		// Too little AP opens the AP charge shop, clears the start flag and calls
		// cUIRootPopup.EndMacroLoading.
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);

			m_bSendGameStart = false;

			cUIRootPopup.EndMacroLoading();

			return;
		}

		if (IsDailyDungeon() == true)
		{
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			// After the free daily runs are used there are four cases. If more can be bought and
			// IsUserHasUnClearedVIPDailyDungeon is false, a purchase popup opens. If more can be
			// bought and it is true, only the day-change check runs and the start continues. If
			// none can be bought and it is false, a buy request is sent and a cannot-play popup
			// shown. If none can be bought and it is true, only the day-change check runs.
			if (spFieldInfo.IsUserUsedAllFreeDailyDungeon() == true)
			{
				if (spFieldInfo.CanUserBuyDailyDungeonCount() == true)
				{
					if (spFieldInfo.IsUserHasUnClearedVIPDailyDungeon() == false)
					{
						string wasteGemDesc = string.Format(DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE_DESC2"), spFieldInfo.add_day_field_vip_play_cnt, /*limit*/spFieldInfo.max_day_field_vip_play_cnt);
						
						GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Vip_Wastage");
						
						GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
						cUIPopupVIPWastage popup = popupObj.GetComponent<cUIPopupVIPWastage>();
						
						popup.SetData(spFieldInfo.add_day_field_vip_play_cnt_cost, wasteGemDesc);
						popup.clickOk = ()=>{
							// The star balance is checked when OK is pressed, so a shortage shows
							// a notice and clears the start flag without sending a request.
							if( GlobalData.Instance.UserInfo.mStar < spFieldInfo.add_day_field_vip_play_cnt_cost ) 
							{
								Popup.Show(DataString.Get("UI_LABEL_LACK_STAR"), DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE1"), Popup.Type.OK);
								m_bSendGameStart = false;
								return;
							}

							ScreenLock.Instance.LockNetwork();
							// OnFinish is assigned before the request goes out; success starts the
							// battle through BattleStartCallback, failure only clears the start
							// flag.
							Protocol.OnFinish = delegate(bool is_success)
							{
								ScreenLock.Instance.UnLock();	

								if(is_success == true)
								{ 
									if (BattleStartCallback != null)
									{
										BattleStartCallback( () =>
											                    {
																	// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
											                        m_bSendGameStart = false;
										                        } );
									}
								} 
								else 
								{
									m_bSendGameStart = false;		
								}
							};
							Protocol.SpecialFieldDataVipPlayCountBuy(/*오늘의 던전*/3, new tNetworkReceiver(this, ResultSpecialFieldDataVipPlayCountBuy, cNetworkManager.ERetryType.ForceRetry));						
						};
						
						popup.clickCancel = () => {
							// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
							m_bSendGameStart = false;
						};

						return;
					}
					else
					{
						// On a real day change the stored dungeon information is replaced by a
						// notice that sends the player to the Lobby; otherwise execution falls
						// through to the remaining checks and the battle starts.
						if (cNewDateCheckManager.Instance.IsRealNewDate() == true)
						{
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CHANGE_DUNGEON_INFO_GOTO_LOBBY")).clickOk = () => {
								m_bSendGameStart = false;
								SceneChanger.LoadLevel("Lobby");
							};
							return;
						}
					}
				}
				else
				{
					if (spFieldInfo.IsUserHasUnClearedVIPDailyDungeon() == false)
					{
						// 잃어버린 횟수 안내 패킷
						Protocol.SpecialFieldDataVipPlayCountBuy(/*오늘의 던전*/3, new tNetworkReceiver(this, ResultSpecialFieldDataVipPlayCountBuy, cNetworkManager.ERetryType.ForceRetry));	

						// The cannot-play popup is shown straight after the request is sent, and
						// the flag is cleared so the player can try another stage.
						Popup.Show(DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE_DESC"));
						m_bSendGameStart = false;
						return;
					}
					else
					{
						if (cNewDateCheckManager.Instance.IsRealNewDate() == true)
						{
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CHANGE_DUNGEON_INFO_GOTO_LOBBY")).clickOk = () => {
								m_bSendGameStart = false;
								SceneChanger.LoadLevel("Lobby");
							};
							return;
						}
					}
				}
			}
		}
		else if (IsExpDungeon() == true)
		{
			// The exp and gold checks sit in the same else-if chain as the daily one, so only one
			// of the three runs. IsExpDungeon and IsGoldDungeon both require stage type 12 and
			// differ only by field type.
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			if (spFieldInfo.remain_exp_dungeon_play_cnt <= 0)
			{
				Popup.Show(DataString.Get("UI_LABEL_EXP_DUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_EXP_DUNGEON_PLAY_IMPOSSIBLE_DESC"));
				m_bSendGameStart = false;
				return;
			}
		}
		else if (IsGoldDungeon() == true)
		{
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			if (spFieldInfo.remain_gold_dungeon_play_cnt <= 0)
			{
				Popup.Show(DataString.Get("UI_LABEL_GOLD_DUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_GOLD_DUNGEON_PLAY_IMPOSSIBLE_DESC"));
				m_bSendGameStart = false;
				return;
			}
		}

		// The elite check runs whatever the chain above decided. A stage without elite data
		// returns here without starting.
		if (IsEliteDungeon() == true)
		{
			cSpecialFieldInfo spFieldInfo = GlobalData.Instance.SpecialField;
			DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
			cSpecialFieldInfo.tEliteDungeonData elite_dungeon_data = spFieldInfo.GetEliteDungeonData(stage_info.stage_info_no);
			if (elite_dungeon_data == null)
				return;

			if (elite_dungeon_data.remain_cnt <= 0)
			{
				if (spFieldInfo.is_possible_field_buy_play_cnt == false)
				{
					Popup.Show(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE"), DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE_DESC"));
					m_bSendGameStart = false;
					return;
				}
				else
				{
					// The description is formatted with total_vip_add_cnt and a literal 5 as its
					// two arguments.
					string wasteGemDesc = string.Format(DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE_DESC2"), spFieldInfo.total_vip_add_cnt, /*limit*/5);

					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Vip_Wastage");
					
					GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
					cUIPopupVIPWastage popup = popupObj.GetComponent<cUIPopupVIPWastage>();
					
					popup.SetData(spFieldInfo.field_buy_play_cnt_cost, wasteGemDesc);
					popup.clickOk = ()=>{
						ScreenLock.Instance.LockNetwork();
						Protocol.OnFinish = delegate(bool is_success)
						{
							ScreenLock.Instance.UnLock();	
							
							if(is_success == true)
							{ 
								if (BattleStartCallback != null)
								{
									BattleStartCallback( () =>
									                    {
										// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
										m_bSendGameStart = false;
									} );
								}
							} 
							else 
							{
								m_bSendGameStart = false;		
							}
							
							
						};
						// The request carries the elite stage number, and
						// ResultSpecialFieldDataVipPlayCountBuy applies the returned data.
						Protocol.SpecialFieldDataVipPlayCountBuy(/*엘리트던전*/elite_dungeon_data.stage_info_no, new tNetworkReceiver(this, ResultSpecialFieldDataVipPlayCountBuy, cNetworkManager.ERetryType.ForceRetry));
					};
					
					popup.clickCancel = () => {
								// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
						m_bSendGameStart = false;
					};

					return;
				}
			}
		}

		// 자동진행중일 때는 가격이 없어짐.
		if (cMacroAutoPlay.Instance.mbEnabled == true)
		{
			MacroCostAni_Obj.SetActive(true);
			MacroAP_Obj.SetActive(false);
			MacroAPAni_Obj.SetActive(true);
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
				                    {
										// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                        m_bSendGameStart = false;
			                        } );
		}
	}

	/// <summary>
	/// Handles the purchase reply. Status 200 stores the new star balance, rebuilds the special
	/// field data for the returned field_type and signals the queue with 1. A global error signals
	/// 0 without a popup. 404 signals 1 like a success. 405 explains a failed purchase with a
	/// message chosen by stage type. 406 sends the player to the Lobby. Any other status shows the
	/// network error text and then signals 0.
	/// </summary>
	private void ResultSpecialFieldDataVipPlayCountBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch (res.Status)
		{
		case 200:
			{
				LitJson.JsonData result_json = res.ResultJson;
				GlobalData.Instance.UserInfo.mStar				= (int)result_json["current_star"];
				int field_type									= (int)result_json["field_type"];
				GlobalData.Instance.SpecialField.BuildWithType(field_type, result_json);
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error == true)
				{
					next_step_callback(0);
					return;
				}

				switch (res.Status)
				{
				case 404:
					{
						next_step_callback(1);
					}
					break;
				case 405:
					{
						string strMsg = string.Empty;
						DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
						// Stage type 11 is the same test IsDailyDungeon uses; elite stages get
						// their own message and any other type gets the unknown-error text.
						if (stage_info.type == /*오늘의 던젼*/11)
						{
							strMsg = DataString.Get("UI_LABEL_TODAYDUNGEON_PLAY_IMPOSSIBLE_DESC");
						}
						else if (LocalDefine.IsEliteStage(stage_info.type) == true)
						{
							strMsg = DataString.Get("UI_LABEL_ELITEDUNGEON_PLAY_IMPOSSIBLE_DESC");
						}
						else
						{
							strMsg = DataString.Get("NETWORK_TEXT_UNKNOWN_ERROR");
						}

						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), strMsg, Popup.Type.OK).clickOk = () => {
							next_step_callback(0);
						};
					}
					break;
				case 406:
					{
						Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_CHANGE_DUNGEON_INFO_GOTO_LOBBY")).clickOk = () => {
							m_bSendGameStart = false;
							SceneChanger.LoadLevel("Lobby");
							next_step_callback(0);
						};
					}
					break;
				default:
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
							next_step_callback(0);
						};
					}	
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Applies the same shop-type rule as UpdateSwordSpend so the check matches the shown cost:
	/// NeedAP 15 with Weak requires 7, with Strong requires 30.
	/// </summary>
	private void BattleStartFriendRaid()
	{
		tRaidShopInfo shopInfo =GlobalData.Instance.RaidInfo.ShopInfo;
		int needap = GlobalData.Instance.NeedAP;

		switch(shopInfo.Type)
		{
			case tRaidShopInfo.EType.Weak:
				needap = needap / 2;
				break;
			case tRaidShopInfo.EType.Normal:
				break;
			case tRaidShopInfo.EType.Strong:
				needap = needap * 2;
				break;
		}

		if (GlobalData.Instance.UserInfo.mAp < needap)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
				                    {
										// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                        m_bSendGameStart = false;
			                        });

		}

	}

	/// <summary>
	/// AP is checked before gold, so when both are short only the AP shop opens.
	/// </summary>
	private void BattleStartInfiniteOrdeal()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (GlobalData.Instance.UserInfo.mGold < GlobalData.Instance.InfiniteShopInfo.NeedGold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			m_bSendGameStart = false;
			return;
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			                    {
									// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                    m_bSendGameStart = false;
			                     });
		}
	}

	/// <summary>
	/// Same AP-then-gold order as BattleStartInfiniteOrdeal, with gold measured against
	/// InfiniteShopInfo.NeedGold.
	/// </summary>
	private void BattleStartInfiniteChallenge()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (GlobalData.Instance.UserInfo.mGold < GlobalData.Instance.InfiniteShopInfo.NeedGold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			m_bSendGameStart = false;
			return;
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			                    {
									// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                    m_bSendGameStart = false;
			                    });
		}
	}

	/// <summary>
	/// AP is checked first, then gold, each opening its charge shop and clearing the start flag on
	/// shortage.
	/// </summary>
	private void BattleStartNewLand()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (GlobalData.Instance.UserInfo.mGold < GlobalData.Instance.InfiniteShopInfo.NeedGold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			m_bSendGameStart = false;
			return;
		}
		
		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			                    {
									// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                    m_bSendGameStart = false;
			                    });
		}
	}

	/// <summary>
	/// Runs the same AP and gold checks as BattleStartNewLand before calling BattleStartCallback.
	/// </summary>
	private void BattleStartNewLandReclaim()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (GlobalData.Instance.UserInfo.mGold < GlobalData.Instance.InfiniteShopInfo.NeedGold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			m_bSendGameStart = false;
			return;
		}
		
		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			                    {
									// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                    m_bSendGameStart = false;
			                    });
		}
	}

	/// <summary>
	/// Gold is measured against SubjugationShopInfo.NeedGold, after the AP check.
	/// </summary>
	private void BattleStartSubjugation()
	{
		if (GlobalData.Instance.UserInfo.mAp < GlobalData.Instance.NeedAP)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.AP);
			m_bSendGameStart = false;
			return;
		}

		if (GlobalData.Instance.UserInfo.mGold < GlobalData.Instance.SubjugationShopInfo.NeedGold)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			m_bSendGameStart = false;
			return;
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			                    {
									// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				                    m_bSendGameStart = false;
			                    });
		}
	}

	/// <summary>
	/// Checks in order: allowed play day, a non-empty attack party, the blocked time window around
	/// midnight, and remaining battle AP; any failure shows a notice and returns.
	/// </summary>
	private void BattleStartGuildStruggle()
	{
		if( cGuildStruggleManager.Instance.IsPossiblePlayDate == false )
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_DONT_PLAY_DAY2")).clickOk = ()=> {
				SceneChanger.LoadLevel("Lobby");
			};
			return;
		}

		if (cGuildStruggleManager.Instance.MyAttackParty.hero_list.Count <= 0)
		{
			m_bSendGameStart = false;
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_TEAM"));
			return;
		}

		// The block covers 23:30 to 23:59 and 00:00 to 00:30 inclusive: 23:29 and 00:31 pass,
		// 23:30 and 00:30 are refused.
		DateTime dt = cTime.ToDateTime(cTime.Now_Unix);
		if(dt.Hour == 23)
		{
			if(dt.Minute >= 30)
			{
				m_bSendGameStart = false;
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CALCULATE_RANKING_TIME"));
				return;
			}
		}
		else if(dt.Hour == 0)
		{
			if(dt.Minute <= 30)
			{
				m_bSendGameStart = false;
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CALCULATE_RANKING_TIME"));
				return;
			}
		}

		if( cGuildStruggleManager.Instance.MyInfo.curr_battle_ap <= 0 )
		{
			// The price falls back to 100 unless the shop entry read here exists, in which case
			// its sale_cost is used.
			int need_price = 100;
			MetaData.cNetShopItemInfo itemInfo = MetaData.GetNetShopInfo(117, 1);
			if (itemInfo != null) {
				need_price = itemInfo.sale_cost;
			}

			m_bSendGameStart = false;
			// Confirming with enough stars sends the battle point purchase; its result handler is
			// empty, so the battle is not started from here and the player presses start again.
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_LACK_BATTLE_AP_DESC", "<>NUM<>", need_price), Popup.Type.YESNO).clickOk = ()=> {
				m_bSendGameStart = false;
				long star = GlobalData.Instance.UserInfo.mStar;
				if( star < need_price ) 
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
				} 
				else 
				{
					cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleBuyBattlePoint( itemInfo.product_code, (cGuildStruggleQuery.EResult result) =>
					{
					});
				}
			};
			return;
		}

		if (BattleStartCallback != null)
		{
			BattleStartCallback( () =>
			{
				// crawl 덱체크도 들어가려면 이쪽으로 돌입하면 안됨. 초기화로 조정.
				m_bSendGameStart = false;
			});
		}
	}

	/// <summary>
	/// True only when the current stage's type is 11.
	/// </summary>
	private bool IsDailyDungeon()
	{
		DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
		if (stage_info.type != /*오늘의 던젼*/11)
			return false;
		return true;
	}

	/// <summary>
	/// True only for stage type 12 whose field type is 14.
	/// </summary>
	private bool IsGoldDungeon()
	{
		DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
		if (stage_info.type != /*goldEvent*/12)
			return false;
		DataFormField fieldinfo = GameData.Instance.mField.Get( GlobalStageSetting.Instance().GetStage().field_info_no);
		if (fieldinfo.fieldType == /*goldEvent*/14)
			return true;
		return false;
	}

	/// <summary>
	/// True only for stage type 12 whose field type is 15.
	/// </summary>
	private bool IsExpDungeon()
	{
		DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
		if (stage_info.type != /*exp*/12)
			return false;
		DataFormField fieldinfo = GameData.Instance.mField.Get( GlobalStageSetting.Instance().GetStage().field_info_no);
		if (fieldinfo.fieldType == /*exp*/15)
			return true;
		return false;
	}


	/// <summary>
	/// Delegates to LocalDefine.IsEliteStage with the current stage's type.
	/// </summary>
	private bool IsEliteDungeon()
	{
		DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();
		return LocalDefine.IsEliteStage(stage_info.type);
	}

	/// <summary>
	/// Disables the start collider first so the button cannot be pressed again during saves or the
	/// animation. Pending saves go first: with [2, 5] pending it saves 2, re-enters after success,
	/// saves 5, re-enters, and with the list empty plays the animation. A failed save stops the
	/// chain with the collider still disabled.
	/// </summary>
	public void StartGameAni( PopupBase.ResultHandler callback )
	{
		StartButtonCollider.enabled = false;		

		if (mMustSaveNo == null || mMustSaveNo.Count == 0)
		{
			// In new land mode the sword animation plays only for a Plunder battle; other battle
			// types call back immediately.
			if (GlobalData.Instance.CoreType == ECoreType.NewLand)
			{
				if (cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.Plunder)
				{
					SpendSwordAni(() => {
						if (callback != null)
							callback();
					});
				}
				else
				{
					if (callback != null)
						callback();
				}
			}
			else
			{
				// Other modes skip the animation when no AP is spent and play it for any positive
				// cost.
				if (GlobalData.Instance.NeedAP <= 0)
				{
					if (callback != null)
						callback();
				}
				else
				{
					SpendSwordAni(() => {
						if (callback != null)
							callback();
					});
				}
			}
		}
		else
		{
			doSaveSet( mMustSaveNo[0], () => {
				if( callback != null )
					callback();				
			});
		}
	}

	/// <summary>
	/// Sends command set set_no with its current skills and remembers the number for ResultSaveSet.
	/// On success OnFinish calls StartGameAni again with the same callback, which moves on to the
	/// next pending set or the animation.
	/// </summary>
	private void doSaveSet( int set_no, PopupBase.ResultHandler callback )
	{
		temp_setno = set_no;

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish 	= ( bool is_success ) =>
		{
			ScreenLock.Instance.UnLock();

			if (is_success == true)
			{
				StartGameAni( callback );
			}
		};
		Protocol.SetCommandList( set_no, GlobalData.Instance.UserInfo.mCommandSkill[ set_no ], new tNetworkReceiver(this, ResultSaveSet, cNetworkManager.ERetryType.ForceRetry) );
	}

	/// <summary>
	/// Status 200 removes the saved set from mMustSaveNo and signals the queue with 1. A global
	/// error signals 0 silently; other errors show the network message and then signal 0.
	/// </summary>
	private void ResultSaveSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch (res.Status)
		{
		case 200:
			{
				mMustSaveNo.Remove(temp_setno);
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error == true)
				{
					next_step_callback(0);
					return;
				}

				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
					next_step_callback(0);
				};
			}
			break;
		}
	}

	public void SpendSwordAni( delegateBattleStartButton callback = null )
	{
		StartCoroutine( ieSpendSwordAni(callback) );
	}

	/// <summary>
	/// Locks the screen without an overlay image for the whole one-second animation, then releases
	/// it before calling back. Normal mode uses the auto-play sword animation object, other modes
	/// the regular one.
	/// </summary>
	public IEnumerator ieSpendSwordAni( delegateBattleStartButton callback = null )
	{
		ScreenLock.Instance.LockWithoutImg();

		if (GlobalData.Instance.CoreType == ECoreType.Normal)
		{
			AutoSwordSpendAni_Obj.SetActive(true);
		}
		else
		{
			SwordSpendAni_Obj.SetActive(true);
		}
		
		yield return new WaitForSeconds(1.0f);

		ScreenLock.Instance.UnLock();

		if( callback != null ) {
			callback();
		}		
	}

	/// <summary>
	/// Clones the effect prefab returned by cEffectManager, activates it and copies _layerObj's
	/// layer to it with NGUITools.SetLayer. The parent is set before localPosition, so the
	/// coordinates are relative to _ParentObj. The caller owns the clone and can pass it to
	/// DestroyEffect.
	/// </summary>
	public GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		GameObject obj = cEffectManager.GetEffect(Eff_Name);
		
		// Instantiate the prefab.
		GameObject spawnedObj = UnityEngine.Object.Instantiate(obj) as GameObject;
		spawnedObj.SetActive(true);
		
		NGUITools.SetLayer(spawnedObj, _layerObj.layer);
		
		// Set the parent of the prefab.
		spawnedObj.transform.parent = _ParentObj.transform;
		spawnedObj.transform.localPosition = new Vector3(_x, _y, _z);

		return spawnedObj;
	}

	/// <summary>
	/// Must be run with StartCoroutine; calling it directly only creates the iterator and destroys
	/// nothing.
	/// </summary>
	public IEnumerator DestroyEffect(GameObject obj, float _time)
	{
		yield return new WaitForSeconds(_time);
		UnityEngine.Object.Destroy(obj);
	}

	private void doClose() 
	{
		ClosePopup ();		
	}

	/// <summary>
	/// Saves user preferences before the base class closes the popup.
	/// </summary>
	override public void ClosePopup()
	{
		cCustomPrefs.Save_UserData();

		base.ClosePopup ();
	}

	/// <summary>
	/// Toggles the mission detail panel and always hides the command selector.
	/// </summary>
	private void ShowMissionDetail()
	{
		mMissionDetail.gameObject.SetActive( !mMissionDetail.gameObject.activeSelf );
		mCommandSelect.gameObject.SetActive (false);
	}
}
