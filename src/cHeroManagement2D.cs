/*
 * Drives a hero-party screen where the player fills five placement slots from a scrollable list of
 * owned heroes, picks a leader, sorts the list, marks heroes for bulk sale and starts a battle
 * whose kind is chosen by GlobalData.Instance.CoreType. Start builds the UI through BuildUI and
 * Init0, which load the current group into cGlobalPlacement, rebuild the list and redraw the
 * leader, combo and unique-skill widgets. Taps come back through selectHeroItem, placementClick
 * and popHero, which change cGlobalPlacement or cPlacementGroupManager and then rebuild those same
 * views. Selection state shared by these handlers lives in mSelectHeroInfo, mSelectPlacementIndex,
 * mSetPlacementType, mbSetLeader and mbChoosePlacement, and setHeroSelectState(0, false) clears
 * most of it. OnBattleStartButton dispatches to a Load method per mode; these assign
 * Protocol.OnFinish before sending a request, and the matching Result handler writes server values
 * into GlobalData and reports 1 or 0 through next_step_callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cHeroManagement2D : cHeroListFeedback, IObserver
{
	// Member
	private cFriendInfo[]		mRecommendFriends;  // 추천 친구
    /// <summary>
    /// Assigned from GlobalData.Instance.UserInfo in BuildUI and LoadFriendList; the slot labels,
    /// initHeroList and doAutoPlacement read it, so it must be set before Init0 runs.
    /// </summary>
    protected cUserInfo         mUserInfo;          // 유저 정보
    public UIDraggablePanel2    mScrollViewMyHeros; // 내 영웅 - 스크롤링
    /// <summary>
    /// Holds the cHeroChoice components of the items returned by mScrollViewMyHeros.Init in
    /// BuildHeroList; it is null until the first build, and BuildHeroList uses that null to start
    /// the scroll ratio at 0.
    /// </summary>
    protected cHeroChoice[]     mHeroChoiceItems;   // 영웅의 개별 데이터 접근
    /// <summary>
    /// Slot index into mUIHeroPos2DItems of the hero being moved or replaced, or -1 for none;
    /// setHeroSelectState always resets it to -1, so any caller that needs a slot must assign it
    /// after that call.
    /// </summary>
    protected int               mSelectPlacementIndex;
    /// <summary>
    /// The hero picked in the list or in a slot; placementClick treats null as nothing picked yet
    /// and then uses a tap on an occupied slot to pick that slot's hero.
    /// </summary>
    protected cHeroInfo         mSelectHeroInfo;
	private int                 mSelectHeroListPos; // 선택한 영웅 리스트 위치
    /// <summary>
    /// Loaded by initHeroList from mUserInfo.GetAllHeros() only while it is null; setting HeroList
    /// to null, as SellFireList and onResume do, forces a fresh load on the next Init0.
    /// </summary>
    protected List<cHeroInfo>   mHeroList;          // 영웅 리스트
    /// <summary>
    /// Cached cPlacementGroupManager.Instance from Awake; BuildHeroList, setGroup and ChangeHeros
    /// use this copy while the other methods call Instance directly.
    /// </summary>
    private cPlacementGroupManager mGroupManager;

	public GameObject mPanelCommandFriend = null;
	
	public UIButton				GoBattleButton;
	public GameObject 			mDecoObject;
	public GameObject			SwordSpend_Obj;
	public GameObject			SwordSpendAni_Obj;
	public UILabel				mLbl_SwordSpend;
	public UILabel				mLbl_SwordSpendAni;
	private int mRotateType = 0;

    private const int _dROTATE_TYPE_NONE = 0;
    private const int _dROTATE_TYPE_LEFT = 1;
    private const int _dROTATE_TYPE_RIGHT = 2;
    private const float mRotSpeed = 0.75f;

    /// <summary>
    /// Limit on mFireList; IsAddFireList stops adding at this count and offers to sell the marked
    /// heroes instead, and the sale panel is initialised with it.
    /// </summary>
    private const int FIRE_MAX_CNT = 10;

    /// <summary>
    /// These values match the literal type codes that setHeroSelectState receives: 0 for plain
    /// placement, 1 for choosing a leader and 3 when the selected hero already sits in a slot of
    /// the active group.
    /// </summary>
    public const int _dTYPE_PLACEMENT_HERO = 0;
    public const int _dTYPE_SET_LEADER = 1;
    public const int _dTYPE_SET_FRIEND = 2;
    public const int _dTYPE_PLACEMENT_HERO_CHANGE = 3;
	
    /// <summary>
    /// Refreshed by initHeroList from AccessGroupLeaderHeroNo on every list rebuild.
    /// </summary>
    protected int mLeaderHeroNo = 0;
    public cUISkillInfo mUISkillLeader;
    public cUISkillInfo mUISkillSet;
	
	GameObject mCommandFriendChoice = null;	// 부대 선택창

    // 정렬
    public GameObject mTopInfoObject;
    public GameObject mAlignShow;
    public GameObject mAlignHide;
		
    public UILabel mLblAlignHerosType;

    /// <summary>
    /// True while the sort menu object mAlignShow is shown; setAlignMenuState is its only writer,
    /// and doAlignHerosMenu flips it.
    /// </summary>
    private bool mbAlignMenuState = false;
    /// <summary>
    /// Current sort mode for mHeroList; it indexes mStrAligns and selects the comparer in
    /// SortHeroList, starting at _dALIGN_TYPE_NEW.
    /// </summary>
    protected int mAlignHerosType = _dALIGN_TYPE_NEW;
    protected const int _dALIGN_TYPE_NONE			    = 0;
    protected const int _dALIGN_TYPE_STR			    = 1;
    protected const int _dALIGN_TYPE_DEF			    = 2;
	protected const int _dALIGN_TYPE_HP                 = 3;
	protected const int _dALIGN_TYPE_GRADE_ASCENDING	= 4;
	protected const int _dALIGN_TYPE_GRADE_DESCENDING   = 5;
	protected const int _dALIGN_TYPE_LEVEL_ASCENDING	= 6;
	protected const int _dALIGN_TYPE_LEVEL_DESCENDING   = 7;
	protected const int _dALIGN_TYPE_NEW				= 8;

    /// <summary>
    /// Label keys indexed by the _dALIGN_TYPE values 0 to 8, so _dALIGN_TYPE_STR (1) shows
    /// "UI_LABEL_HERO_ALIGN_STR" and _dALIGN_TYPE_NEW (8) the last key; a new sort type needs its
    /// key at the matching index.
    /// </summary>
    private string[] mStrAligns = { "UI_LABEL_HERO_ALIGN_NONE" , "UI_LABEL_HERO_ALIGN_STR", "UI_LABEL_HERO_ALIGN_DEF", "UI_LABEL_HERO_ALIGN_HP",
                                "UI_LABEL_HERO_ALIGN_GRADE_ASCENDING", "UI_LABEL_HERO_ALIGN_GRADE_DESCENDING", "UI_LABEL_HERO_ALIGN_LEVEL_ASCENDING", "UI_LABEL_HERO_ALIGN_LEVEL_DESCENDING", "UI_LABEL_HERO_ALIGN_NEW" };

    /// <summary>
    /// Number of locations cGlobalPlacement reported in the last loadPlacementHeros call.
    /// </summary>
    private int mPlaceCount;
	
	
    /// <summary>
    /// Team tab buttons; updateGroup swaps their images so the active group's tab stands out, and
    /// null entries are skipped.
    /// </summary>
    public UIImageButton[] mButtonGroups = new UIImageButton[5];
    /// <summary>
    /// The five party slots; loadPlacementHeros fills them at the index
    /// LocalDefine.GetHeroPositionBySequence returns, and the tap handlers index them by that same
    /// slot number.
    /// </summary>
    public cUIHeroPos2DItem[] mUIHeroPos2DItems = new cUIHeroPos2DItem[5];
    public UILabel[] mLblGroups = new UILabel[5];
    public UILabel mLblHeroSlotInfoCur;         
    public UILabel mLblHeroSlotInfoMax;
   	public UILabel mLblStartButton;

    
	public GameObject mTakeSetEffectButton;
	public GameObject mTakeSetEffectAlpha;
	
	public GameObject mButtons;
	public GameObject mMultiFireButton;
	
	public cMultiFire mMultiFire;

    /// <summary>
    /// True while leader-pick mode from doSetLeader is on; placementClick then opens the
    /// change-leader popup instead of placing a hero.
    /// </summary>
    protected bool mbSetLeader = false;
    /// <summary>
    /// Mirrors the bShow argument of the last setHeroSelectState call; selectHeroItem cancels when
    /// both this and mbSetLeader are set.
    /// </summary>
    private bool mbChoosePlacement = false;
    /// <summary>
    /// Last type passed to setHeroSelectState; placementClick and popHero compare it with 1
    /// together with mbSetLeader to detect leader mode.
    /// </summary>
    protected int mSetPlacementType = 0;

    public UIImageButton mBtnMyHeros;

	public delegate void delegateBattleStartButton();

	/// <summary>
	/// Combo skills found by updateHeroUniqueSkill; doTakeSetEffect hands them to the combo popup
	/// and refuses when the list is null or empty.
	/// </summary>
	List<DataFormComboSkill> mHeroUniqueSkill = null; 		
	
	/// <summary>
	/// Null until ChoiceType first becomes MULTI_SELL; it then holds the heroes marked for bulk
	/// sale, at most FIRE_MAX_CNT of them, and is cleared whenever the choice type changes.
	/// </summary>
	List<cHeroInfo> mFireList; 		// 물릴 영웅리스트

	/// <summary>
	/// Guards OnBattleStartButton against a second press; the friend-choice popups' listeners and
	/// the friend-list error path set it back to false.
	/// </summary>
	private bool mbBattleStartPress;
	
	/// <summary>
	/// Static, so the flag survives scene changes within the process; party edits set it true and
	/// SellFireList sets it false.
	/// </summary>
	protected static bool mIsChangeParty = false;
    /// <summary>
    /// mIsChangeParty를 초기화 해야합니다. false
    /// </summary>
    public static bool IsChangeParty
    {
        get { return mIsChangeParty; }
        set { mIsChangeParty = value; }
    }
	
	/// <summary>
	/// Read and written through ChoiceType so that every change is announced to observers.
	/// </summary>
	EHeroChoiceType mChoiceType = EHeroChoiceType.NONE;

	protected EHeroChoiceType ChoiceType
	{
		set
		{
			// The value is stored before the notification, so observers that read ChoiceType, such
			// as UpdateSubject here, already see the new mode.
			mChoiceType = value;
			NotifyObserver(new cHeroChoiceTypeParam(mChoiceType));
		}
		get
		{
			return mChoiceType;
		}
	}

	delegateBattleStartButton mCallback;

	List<MetaData.cNetShopItemInfo> mShopinfo = null;

	/// <summary>
	/// Opens the friend-choice popup in raid mode; the raid start request goes out only when the
	/// popup's BattleStartCallback fires, and the popup's failed_callback is called when that
	/// request does not succeed.
	/// </summary>
	void LoadFriendRaidStartMenu()
	{
		// Shop info is reset before setDataWithRaid reads it, so a choice left from an earlier
		// visit is not shown.
		GlobalData.Instance.RaidInfo.ShopInfo.Init();

		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
		if(ui != null)
		{
			ui.setDataWithRaid();
		}
		
		// The listener handed to this helper clears mbBattleStartPress, which lets
		// OnBattleStartButton accept a press again.
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (xListenr) => 
		{
			mbBattleStartPress = false;
		});
				
		ui.BattleStartCallback = (failed_callback) =>
		{
			// The chosen raid shop type is written to the custom prefs before the request is sent,
			// so it is kept even when the start fails.
			cCustomPrefs.SetInt(PlayerPrefsString.GetRaidShopIndex(), (int)GlobalData.Instance.RaidInfo.ShopInfo.Type, true);
			ScreenLock.Instance.LockNetwork();
			// OnFinish is assigned, replacing any earlier handler, before BattleStartRaidBoss is
			// sent; on success the popup's start animation runs first and the "BattleNormal" scene
			// loads only when it ends.
			Protocol.OnFinish = (is_success) => {
				if(is_success)
				{
					ui.StartGameAni(() =>
					{
						SceneChanger.LoadLevelPPL("BattleNormal");               
					});
				}
				else if(failed_callback != null)
				{
					failed_callback();
				}
			};
			Protocol.BattleStartRaidBoss(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, GlobalData.Instance.RaidInfo.ShopInfo.GetServerItemIndex(), GetPartyInfo(), 
				new tNetworkReceiver(this, ResultStartBattleFriendRaid));
		}; 
	}

	/// <summary>
	/// On status 200 the whole response is kept in LocalDefine.BattleStartData and its "ap" and
	/// "ap_charge_dt" values are copied into the user info before 1 is reported.
	/// </summary>
	void ResultStartBattleFriendRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
		case 200:
	        {
	            LocalDefine.BattleStartData = res.ResultJson;
	
	            cUserInfo UserInfo = GlobalData.Instance.UserInfo;
	            UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];	        
	            UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
	
	            next_step_callback(1);
	        }
	        break;
		default:
			{
				// For any other status, a global error reports 0 at once, while any other error
				// shows the server message and reports 0 only after the player taps OK, so the
				// network step waits on that popup.
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
		    }break;
		}
              

     }

	

	/// <summary>
	/// Sends the raid start directly without a popup, passing the literal shop type 2 and the party
	/// from GetPartyInfo(); the scene loads only when OnFinish gets success.
	/// </summary>
	void LoadGlobalRaid()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) => {
			if(is_success)
			{
				SceneChanger.LoadLevelPPL("BattleNormal");
			}
		};
		
		int shopType = 2;

		Protocol.BattleStartRaidBoss(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, shopType, GetPartyInfo(), 
		                             new tNetworkReceiver(this, ResultStartBattleGlobalRaid));
	}

	/// <summary>
	/// Besides the AP update shared with the friend raid handler, a success uses up one of the
	/// selected guild weapon when a weapon is selected and the player owns it.
	/// </summary>
	void ResultStartBattleGlobalRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
		        if(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
				{
					cItemInfo WeaponInfo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
					if(WeaponInfo != null)
					{
						// The count is floored at 0: a count of 1 becomes 0, and a count of 0
						// stays 0 rather than turning negative.
						WeaponInfo.mCount =  Mathf.Max(0, WeaponInfo.mCount - 1);
					}
				}

		        LocalDefine.BattleStartData = res.ResultJson;
 
				cUserInfo UserInfo = GlobalData.Instance.UserInfo;
				UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
				UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
	
				next_step_callback(1);
			}
			break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
				
			}break;

		}
        
    }

	/// <summary>
	/// Sends the guild battle stage, the subjugation shop type as an int and whether
	/// add_play_cost_star is non-zero, together with the lord and guild numbers; the scene loads
	/// only on success.
	/// </summary>
	void LoadGuildBattle()
	{
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = (is_success) => {
			if(is_success)
			{
				SceneChanger.LoadLevelPPL("BattleNormal");
			}
		};

		Protocol.GuildBattleStart(GlobalData.Instance.UserInfo.mCurrentLordNo, GlobalData.Instance.UserInfo.mGuildNo, 
		                          GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no, (int)GlobalData.Instance.SubjugationShopInfo.Type, GlobalData.Instance.GuildDataInfo.GuildBattleInfo.add_play_cost_star != 0, 
		                          new tNetworkReceiver(this, ResultStartBattleGuildBattle));
	}

	/// <summary>
	/// Unlike the raid handlers this one updates gold and stars rather than AP, and on every
	/// success adds one battle AP to the guild struggle manager.
	/// </summary>
	void ResultStartBattleGuildBattle(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
		        LitJson.JsonData data = res.ResultJson;
		        LocalDefine.BattleStartData = res.ResultJson;
		    
		        cUserInfo UserInfo = GlobalData.Instance.UserInfo;

		        int use_gold = 0;
		        // use_gold defaults to 0 when absent, and mGold is replaced only when gold was
		        // spent and "current_gold" came back; for example use_gold 50 with current_gold
		        // 950 sets mGold to 950.
		        if(data.ContainKey("use_gold"))
		        {
			        use_gold = (int)data["use_gold"];
		        }
		        if(use_gold > 0 && ((IDictionary)data).Contains("current_gold"))
		        {
			        GlobalData.Instance.UserInfo.mGold = (int)data["current_gold"];
		        }

		        int use_star = 0;
		        if(data.ContainKey("use_star"))
		        {
			        use_star = (int)data["use_star"];
		        }
		        // "current_star" is read whenever use_star is above 0, so a response that spends
		        // stars has to carry it.
		        if(use_star > 0)
		        {
			        GlobalData.Instance.UserInfo.mStar = (int)data["current_star"];
		        }

                cGuildStruggleManager.Instance.MyInfo.AddBattleAP(1);

		        next_step_callback(1);
	        }
	        break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
	               
		    }break;
        }
    }

	/// <summary>
	/// Opens the weapon-choice popup first; the raid start with shop type 2 is sent only from that
	/// popup's BattleStartCallback.
	/// </summary>
	void LoadGuildRaid()
	{
		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandWeaponChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandWeaponChoice ui = popup.GetComponent<cCommandWeaponChoice>();
		ui.setData();
		ui.BattleStartCallback = ()=>
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (is_success) => {
				if(is_success)
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			};
			
			int shopType = 2;
			
			Protocol.BattleStartRaidBoss(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, shopType, GetPartyInfo(), 
			                             new tNetworkReceiver(this, ResultStartBattleGuildRaid));
		};
	}

	/// <summary>
	/// Follows the same steps as the global raid handler: consume one selected weapon floored at 0,
	/// store the response and its AP values, then report 1.
	/// </summary>
	void ResultStartBattleGuildRaid(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
		        if(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
				{
					cItemInfo WeaponInfo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
					if(WeaponInfo != null)
					{
						WeaponInfo.mCount =  Mathf.Max(0, WeaponInfo.mCount - 1);
					}
				}

		        LocalDefine.BattleStartData = res.ResultJson;
 
				cUserInfo UserInfo = GlobalData.Instance.UserInfo;
				UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
				UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
	
				next_step_callback(1);
			}
			break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
				
			}break;

		}

    }

	/// <summary>
	/// The stage is looked up from the selected siege in GameData's siege table; on success the
	/// sword-spend animation runs for one second before the scene loads.
	/// </summary>
	void LoadGuildWar()
	{
		int siege_info_no = GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo;
		int stage_info_no = GameData.Instance.mSiegeInfo.Get(siege_info_no).stage_info_no;
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) => {
			if(is_success)
			{
				base.StartCoroutine(ieSpendSwordAni(() => {
					SceneChanger.LoadLevelPPL("BattleNormal");
				}));
			}
		};
		Protocol.GuildWarStartBattle(GlobalData.Instance.UserInfo.mCurrentLordNo, GlobalData.Instance.UserInfo.mGuildNo, siege_info_no, stage_info_no,
		                             GetPartyInfo(), GetItemInfo(), 
		                             new tNetworkReceiver(this, ResultStartBattleGuildWar));
	}

	/// <summary>
	/// Consumes one selected weapon like the raid handlers but leaves AP untouched; only
	/// BattleStartData is stored from the response.
	/// </summary>
	void ResultStartBattleGuildWar(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch(status)
        {
			case 200:
			{
				if(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
				{
					cItemInfo WeaponInfo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
					if(WeaponInfo != null)
					{
						WeaponInfo.mCount =  Mathf.Max(0, WeaponInfo.mCount - 1);
					}
				}

				LocalDefine.BattleStartData = res.ResultJson;

				next_step_callback(1);
			}break;
			default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
				
			
			}break;
        }
    }

	/// <summary>
	/// Refuses to open the popup when any placed hero has no challenge HP left; otherwise the start
	/// request with the current stage id is sent from the popup's BattleStartCallback.
	/// </summary>
	void LoadInfiniteChallengeStartMenu()
	{
		if(IsInfiniteChallengeRestriction())
		{
			Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESTRICTION_BATTLE_START"));
			return;
		}

		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
		if(ui != null)
		{
			ui.setDataWithInfinite();
		}
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (xListenr) => 
		{
			mbBattleStartPress = false;
		});
		
		ui.BattleStartCallback = (failed_callback) =>
		{
            ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (is_success) => {
				if(is_success)
				{
					ui.StartGameAni(() =>
					{
						SceneChanger.LoadLevelPPL("BattleNormal");               
					});
				}
				else if(failed_callback != null)
				{
					failed_callback();
				}
			};
			int current_stage_id = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id;
			Protocol.InfiniteChallengeStart(current_stage_id, new tNetworkReceiver(this, ResultInfiniteChallengeStart));
		};
	}

	/// <summary>
	/// The first successful start moves the challenge status from 0 to 1; AP is always copied and
	/// gold only when "current_gold" is present.
	/// </summary>
	void ResultInfiniteChallengeStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch(status)
        {
		case 200:
	        {
	            if(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status == 0)
	            {
		            GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status = 1;
	            }
	            LocalDefine.BattleStartData = res.ResultJson;
	            GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
	            GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
	            if(((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
	            {
		            GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];
	            }
	            next_step_callback(1);
	        }break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
					// Status 402 additionally reloads the hero list with forced retry through
					// ResultHeroSync once the player dismisses the message; that request's
					// OnFinish only unlocks the screen.
					if(status == 402)
					{
						ScreenLock.Instance.LockNetwork();
						Protocol.OnFinish = (bool is_success) => 
						{
							ScreenLock.Instance.UnLock();
							if(is_success)
							{
							}
						};
						Protocol.GetHeroList(new tNetworkReceiver( this, ResultHeroSync, cNetworkManager.ERetryType.ForceRetry ));
					}
				};
	               
		    }break;
		}   
    }

	/// <summary>
	/// Walks the first five hero numbers of the current group; empty or unknown entries are
	/// skipped, and the first placed hero with InfiniteChallengeHP at or below 0 makes it return
	/// true.
	/// </summary>
	bool IsInfiniteChallengeRestriction()
	{
		cUserInfo UserInfo = GlobalData.Instance.UserInfo;
		cPlacementGroupManager.cGroupInfo PlacementInfo = cPlacementGroupManager.Instance.AccessGroupInfo();

		for (int i = 0; i < 5; ++i)
		{
			cHeroInfo Hero = UserInfo.GetHero(PlacementInfo.mHeroNos[i]);
			if (Hero == null) {
				continue;
			}

			if (Hero.status.InfiniteChallengeHP <= 0) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The stage's team restriction is checked before any popup; a failing team gets the
	/// restriction text and nothing else happens.
	/// </summary>
	void LoadInfiniteOrdealStartMenu()
	{
		DataFormInfiniteOrdeal hfInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);

		if(!LocalDefine.IsInfiniteOrdealRestrictWithTeam(hfInfiniteOrdeal.restriction, hfInfiniteOrdeal.restriction_count))
		{
			// 팝업 생성
			Popup.Show(string.Format(DataString.Get("UI_TEXT_INFINITE_ORDEAL_RESTRICTION_COUNT"), LocalDefine.GetRestrictionTypeText(hfInfiniteOrdeal.restriction, hfInfiniteOrdeal.restriction_count)));
			return;
		}

		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
		if(ui != null)
		{
			ui.setDataWithInfinite();
		}
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (xListenr) => 
		{
			mbBattleStartPress = false;
		});
		
		ui.BattleStartCallback = (failed_callback) =>
		{
            ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (is_success) => {
				if(is_success)
				{
					ui.StartGameAni(() =>
					{
						SceneChanger.LoadLevelPPL("BattleNormal");               
					});
				}
				else if(failed_callback != null)
				{
					failed_callback();
				}
			};

			// The ordeal start carries the server index of the chosen shop item and the selected
			// reward index, both read when the player confirms.
			int server_item_no = GlobalData.Instance.InfiniteShopInfo.GetServerItemIndex();
			int select_reward_no = GlobalData.Instance.InfiniteShopInfo.SelectRewardIndex;
			Protocol.InfiniteOrdealStart(server_item_no, select_reward_no, new tNetworkReceiver(this, ResultInfiniteOrdealStart));
		};
	}

	/// <summary>
	/// Stores the response and its AP values, and copies gold only when "current_gold" is present.
	/// </summary>
	void ResultInfiniteOrdealStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch(status)
        {
        case 200:
	        {
	            LocalDefine.BattleStartData = res.ResultJson;
	            GlobalData.Instance.UserInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
	            GlobalData.Instance.UserInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
	            if(((IDictionary)LocalDefine.BattleStartData).Contains("current_gold"))
	            {
		            GlobalData.Instance.UserInfo.mGold = (int)LocalDefine.BattleStartData["current_gold"];
	            }
	
	            next_step_callback(1);
	        }break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
	               
		    }break;
        }
        
    }

	/// <summary>
	/// Opens the friend-choice popup filled with new-land data, releasing mbBattleStartPress
	/// through the same listener as the other modes.
	/// </summary>
	void LoadNewLandStartMenu()
	{
		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
		if(ui != null)
		{
			ui.setDataWithNewLand();
		}
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (xListenr) => 
		{
			mbBattleStartPress = false;
		});
		
		ui.BattleStartCallback = (failed_callback) =>
		{
		};
	}

	public cFriendInfo[] RecommendFriends 
	{
		get{return mRecommendFriends;}
	}

	/// <summary>
	/// Stops early when cMissionLobby blocks mission start; otherwise it goes through the friend
	/// picker unless cLockMenuManager reports menu 22 locked, in which case the battle starts
	/// directly.
	/// </summary>
	void LoadNormalStartMenu()
	{
		if( cMissionLobby.IsPreventMissionBattleStart( 1 ) )
		{
			return;
		}

		if(IsShowFriendList())
        {
			// While IsCompleteTutorial(10216) is false, a list built by cTutorialCustomFucntions
			// replaces the server's recommended friends, so no request is sent.
			if(IsFakeRecommendList())
			{
				ShowFriendList (cTutorialCustomFucntions.GetRecommendFriendList());
			}
			else
			{
				// The flag is raised again because OnBattleStartButton already cleared it; the
				// popup listener or the friend-list error path releases it later.
				mbBattleStartPress = true;
				LoadRecommendFriendList();
			}
		}
		else
		{		
			// The direct path plays the sword-spend animation after a successful start and loads
			// the scene when it ends; a failed start only leaves the screen as it is.
			SendBattleStartNormal((is_success) =>{
                // The scene is loaded only when the start request succeeded.
                if (!is_success) return;
                base.StartCoroutine(ieSpendSwordAni(() => {
				   SceneChanger.LoadLevelPPL("BattleNormal");   
                }));            
	        });
	    }
    }

	/// <summary>
	/// Asks for three recommended friends for the current stage's field; on success LoadFriendList
	/// continues, so the picker opens only after both lists are ready.
	/// </summary>
	void LoadRecommendFriendList()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) =>  {
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				LoadFriendList();
			}
		};
		Protocol.RecommendFriendList(GlobalStageSetting.Instance().GetStage().field_info_no, 3, new tNetworkReceiver(this, ResultFriendRecommendList, cNetworkManager.ERetryType.ForceRetry));
	}

	bool IsFakeRecommendList()
	{
		if(cTutorialManager.Instance.IsCompleteTutorial(10216) == false)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// On success the response and its AP values are stored before 1 is reported.
	/// </summary>
	void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

	    switch (status)
	    {
	    case 200:
	    {
	        LitJson.JsonData data = res.ResultJson;	        
	        LocalDefine.BattleStartData = res.ResultJson;
	
	        cUserInfo UserInfo = GlobalData.Instance.UserInfo;
	        UserInfo.mAp = (int)data["ap"];
	        UserInfo.mApUpdateTime = (int)data["ap_charge_dt"];

	        // Gold is copied only while macro auto play is on and the response has "current_gold";
	        // in normal play mGold is left as it was.
	        if(cMacroAutoPlay.Instance.mbEnabled)
		        if(((IDictionary)data).Contains("current_gold"))
              UserInfo.mGold = (int)data["current_gold"];
	
	        // 친구 재사용 시간
	        if(GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
	        {
	            // For a real helper the server's remaining reuse seconds are kept and the current
	            // timestamp is saved under a prefs key built from that friend's user number.
	            GlobalData.Instance.mHelperInfo.use_friend_left_sec = Util.ParseInt(data["left_friend_reuse_sec"]);
	            cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo), cTime.ToTimestamp());
	        }
	
			next_step_callback(1);
	    }
	    break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			// Status 411 also drops the helper from the local friend data, keyed by the helper's
			// leader hero number, before the message is shown.
			if(status == 411)
			{
				GlobalData.Instance.UserInfo.RemoveFriend(GlobalData.Instance.mHelperInfo.LeaderHero.hero_no);
			}
			string network_error_msg = DataString.GetNetErrMsg(res);
            
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			}; 

        }break;
      }
	}

	bool IsEliteDungeon()
	{
		DataFormStage df_stage = GlobalStageSetting.Instance().GetStage();
		return LocalDefine.IsEliteStage(df_stage.type);
	}

	/// <summary>
	/// Opens the friend picker with the given list; its start callback sends the normal start and,
	/// on success, counts an elite play when the stage is elite before the start animation and
	/// scene load.
	/// </summary>
	void ShowFriendList(cFriendInfo[] friends)
	{
		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);		
		cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
		ui.setData(friends);
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (xListenr) => 
		{
			mbBattleStartPress = false;
		});
		
		ui.BattleStartCallback = (failed_callback) =>
		{
			SendBattleStartNormal((is_success) =>
			{
				if(is_success)
				{
	                if( IsEliteDungeon() )
	                {
	                    GlobalData.Instance.SpecialField.AddUseEliteFieldPlayCount( GlobalStageSetting.Instance().GetStage().stage_info_no );
	                }
					ui.StartGameAni(() =>
	                {
						SceneChanger.LoadLevelPPL("BattleNormal");
					});
				}
				else if(failed_callback != null)
				{
					failed_callback();
				}
			});
		};
	}

	/// <summary>
	/// Without a real helper the helper user number is 0 and the exchange flag false, yet any
	/// non-null helper, real or not, sets is_use_save_party_info; OnFinish unlocks the screen
	/// before passing the result to callback.
	/// </summary>
	void SendBattleStartNormal(PopupBase.ResultHandlerBool callback)
	{
		int helper_user_no = 0;
		bool is_exchange_friend = false; // 추천 친구인가 친구인가
		if(GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
		{
            helper_user_no = GlobalData.Instance.mHelperInfo.mUserNo;
            is_exchange_friend = (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend);
		}
		
		bool is_use_save_party_info = false;
		if(GlobalData.Instance.mHelperInfo != null)
		{
			is_use_save_party_info = true;
		}
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) => {
			ScreenLock.Instance.UnLock();
			if(callback != null)
			{
				callback(is_success);
			}
		};
		// Both party arrays are built with dead heroes included, and the item array comes from
		// GetItemInfo.
		Protocol.BattleStartNormal(GlobalStageSetting.Instance().GetStage().stage_info_no, GetPartyInfo(true), GetItemInfo(), helper_user_no, is_exchange_friend, 
			                       is_use_save_party_info, GetPartyInfoNo(true), new tNetworkReceiver(this, ResultStartBattleNormal));
	}
	
	/// <summary>
	/// Returns six entries where the first five start at -1 and the sixth stays 0; each Normal-type
	/// hero is written at the index GetHeroPositionBySequence gives, so friends, and dead heroes
	/// when includeDead is false, leave -1. Example: one hero numbered 42 mapped to index 2 yields
	/// -1, -1, 42, -1, -1, 0.
	/// </summary>
	protected int[] GetPartyInfo(bool includeDead)
	{
		int[] pos_hero_no = new int[6] {-1, -1, -1, -1, -1, 0};
        // The current group is pushed into cGlobalPlacement first, so the locations read next
        // reflect it rather than whatever group was loaded before.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> battle_locations = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < battle_locations.Count; ++i)
        {
            if (battle_locations[i].Hero == null) continue;
            if (battle_locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal) continue;
			if (!includeDead && battle_locations[i].Hero.IsDead) continue;
			int index = LocalDefine.GetHeroPositionBySequence(battle_locations[i].i, battle_locations[i].j);
            pos_hero_no[index] = battle_locations[i].Hero.hero_no;
        }
		return pos_hero_no;
	}
	
	/// <summary>
	/// Uses the same filter as GetPartyInfo(bool) but returns hero_info_no values in location order
	/// without gaps, so its length equals the number of qualifying heroes.
	/// </summary>
	protected int[] GetPartyInfoNo(bool includeDead)
	{
		List<int> partyNo = new List<int>();
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> battle_locations = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < battle_locations.Count; ++i)
        {
            if (battle_locations[i].Hero == null) continue;
            if (battle_locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal) continue;
			if (!includeDead && battle_locations[i].Hero.IsDead) continue;
			partyNo.Add(battle_locations[i].Hero.hero_info_no);
        }
		return partyNo.ToArray();
				
	}

	

	/// <summary>
	/// Rebuilds mRecommendFriends from scratch, sized to the server list count, and converts each
	/// entry into a cFriendInfo with a friend-type leader hero.
	/// </summary>
	void ResultFriendRecommendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
		case 200:
	        {
	            LitJson.JsonData list_data = res.ResultJson["list"];
	            int cnt = list_data.Count;
	            mRecommendFriends = new cFriendInfo[cnt];
	            for(int i = 0; i < cnt; ++i)
	            {
		            int user_no = (int)list_data[i]["user_no"];
		            string nick_name = (string)list_data[i]["nick_name"];
		            string thumbnail = (string)list_data[i]["thumbnail"];
		            int lord_no = (int)list_data[i]["hero_no"];
		            int lord_info_no = (int)list_data[i]["hero_info_no"];
		            int lord_level = (int)list_data[i]["level"];
		            int part_no = (int)list_data[i]["leader_mercenary_no"];
		            int part_info_no = Util.ParseInt(list_data[i]["leader_mercenary_info_no"]);
		            int part_exp = (int)list_data[i]["leader_mercenary_exp"];
		            int part_lv = (int)list_data[i]["leader_mercenary_level"];
		            // Optional fields default to 0: a missing "leader_mercenary_strengthen" gives
		            // strengthen 0, and a missing "is_real" makes the entry a fake friend below.
		            int part_leadership = 0;
		            if(((IDictionary)list_data[i]).Contains("leader_mercenary_strengthen"))
		            {
				        part_leadership = Util.ParseInt(list_data[i]["leader_mercenary_strengthen"]);
		            }
		            int is_real = 0;
		            if(((IDictionary)list_data[i]).Contains("is_real"))
		            {
			            is_real = (int)list_data[i]["is_real"];
		            }
			
					
					// When the server hero id has no hero data, fixed ids take its place: part_no
					// becomes i + 1, and part_info_no becomes 1004 for the first entry, 1015 for
					// the second and 1108 for the rest.
					DataFormHero hero_data = GameData.Instance.mHeros.GetHero(part_info_no);
					if(hero_data == null)
					{
						part_no = i+1;
						part_info_no = 1108;
						
						switch(i)
						{
						case 0:
							part_info_no = 1004;
							break;
						case 1:
							part_info_no = 1015;
							break;
						case 2:
							break;
						}
					}

				
		            hero_data = GameData.Instance.mHeros.GetHero(part_info_no);
		            // If the hero id still has no data, this entry of mRecommendFriends stays
		            // null.
		            if(hero_data != null)
		            {
			            cFriendInfo friend = new cFriendInfo();
			            friend.mFriendType = (is_real == 0)?cFriendInfo.EFriendType.FakeFriend:cFriendInfo.EFriendType.Recommend;
			            // For a fake friend the level comes from the stage's field, capped at the
			            // hero's maxLv, and exp is derived from that level, overriding the server
			            // values; a field level of 40 on a hero with maxLv 30 gives level 30.
			            if(friend.mFriendType == cFriendInfo.EFriendType.FakeFriend)
			            {
							int friend_level = LocalDefine.GetFakeFriendLeaderHeroLevel(GlobalStageSetting.Instance().GetStage().field_info_no);
							friend_level = Mathf.Min(friend_level, hero_data.maxLv);
							lord_level = friend_level;
							part_exp = LocalDefine.GetHeroExpWithRate(friend_level, hero_data.levelUpExpRate);
			            }
			            friend.mNick = nick_name;
			            friend.thumbnail = thumbnail;
			            friend.mCurrentLordNo = lord_no;
			            friend.LordInfo = new cLordInfo(lord_info_no, lord_level);
			            friend.setFriendUserNo(user_no);

			            cHeroInfo lv = new cHeroInfo(part_no, hero_data);
				        lv.HeroType = cHeroInfo.EHeroType.Friend;
                        lv.LevelInfo.Exp = part_exp;
                        // The friend hero always starts at full HP, whatever the server sent.
                        lv.status.HP = lv.status.MAX_HP;
                        lv.UpgradeLevelInfo.mCurrStrengthenLevel = part_leadership;
                        // Strengthen exp is looked up for the level one below the current
                        // strengthen level.
                        lv.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(part_leadership - 1, lv.hero_data.strengthen_exp_rate, lv.hero_data.grade);
				        // Strengthen above DefaultMaxStrengthenLevel turns into limit-break count:
				        // strengthen 12 with a default maximum of 10 gives 2, while strengthen at
				        // or below the maximum leaves the count unset.
				        if(part_leadership - lv.LevelInfo.DefaultMaxStrengthenLevel > 0)
				        {
					        lv.LevelInfo.LimitBreakCount = part_leadership - lv.LevelInfo.DefaultMaxStrengthenLevel;
				        }
			            friend.LeaderHero = lv;
			
			            mRecommendFriends[i] = friend;
			            
			        }
	            }
	            
				next_step_callback(1);
	    	}break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};		
            }break;
        }
    }

	/// <summary>
	/// Fetches the player's friend list only when UserInfo has none cached; in both cases
	/// ShowFriendList receives the recommended friends.
	/// </summary>
	void LoadFriendList()
	{
		mUserInfo = GlobalData.Instance.UserInfo;
		if(mUserInfo.friends == null)
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (is_success) =>  {
				ScreenLock.Instance.UnLock();
				if(is_success)
				{
					ShowFriendList(mRecommendFriends);
				}
			};
			Protocol.FriendList(new tNetworkReceiver(this, ResultFriendList, cNetworkManager.ERetryType.ForceRetry));
		}
		else
		{
			ShowFriendList(mRecommendFriends);
		}
	}

	/// <summary>
	/// Stores the friend list through readFriends; the error path also releases mbBattleStartPress
	/// once the player taps OK.
	/// </summary>
	void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
		case 200:
	        {
	            GlobalData.Instance.UserInfo.readFriends(res);
				next_step_callback(1);
	     	}break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
					mbBattleStartPress = false;
				};
				
			}break;
        }

    }

    /// <summary>
    /// Sends the selected target, an unused user number from cPlunderManager and the revenge
    /// sequence as a string along with party and items; the scene loads only on success.
    /// </summary>
    public void QueryPlunderStart()
    {
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success)=>{
			if (is_success)
			{
				SceneChanger.LoadLevelPPL( "BattleNormal" );
			}
		};

		Protocol.PlunderStart(cPlunderManager.Instance.SelectedTargetNo, cPlunderManager.Instance.GetUnusedUserNo(), 
		                      cPlunderManager.Instance.RevengeSeq.ToString(), GetPartyInfo(), 
		                      GetItemInfo(), new tNetworkReceiver(this, ResultPlunderStart));
    }

	

	/// <summary>
	/// Clears stored battle rewards, then keeps the battle number and the AP values; here AP comes
	/// from "current_ap" rather than "ap".
	/// </summary>
	void ResultPlunderStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch(status)
        {
		case 200:
			{
			    MetaData.ClearBattleReward(); 

			    cUserInfo UserInfo = GlobalData.Instance.UserInfo;
			    LitJson.JsonData json_data = res.ResultJson;
			    
			    GlobalData.Instance.BattleNo = (string)json_data["battle_no"];
			
			    UserInfo.mAp = (int)json_data["current_ap"];
				UserInfo.mApUpdateTime = (int)json_data["ap_charge_dt"];				
				
				LocalDefine.BattleStartData = res.ResultJson;
				next_step_callback(1);			
			}break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
				
			}break;
        }
    }

    /// <summary>
    /// OnFinish here only unlocks the screen; the scene change happens inside
    /// ResultPlunderForDeathNoteStart.
    /// </summary>
    public void QueryPlunderForDeathNoteStart()
    {
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success)=>{ 
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                
            }
        };

        Protocol.PlunderForDeathNoteStart(cPlunderManager.Instance.DeathNoteSeq, new tNetworkReceiver(this, ResultPlunderForDeathNoteStart));
    }

    void ResultPlunderForDeathNoteStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
		case 200:
	        {
	            MetaData.ClearBattleReward();
	
	            cUserInfo UserInfo = GlobalData.Instance.UserInfo;
	            LitJson.JsonData json_data = res.ResultJson;
	
	            GlobalData.Instance.BattleNo = (string)json_data["battle_no"];
	
	            UserInfo.mAp = (int)json_data["current_ap"];
	            UserInfo.mApUpdateTime = (int)json_data["ap_charge_dt"];
	            LocalDefine.BattleStartData = res.ResultJson;
	
	
	            // The scene load is requested before next_step_callback(1) is called.
	            SceneChanger.LoadLevelPPL( "BattleNormal" );
				next_step_callback(1);   
	        }
	        break;
		default:
			{
				if(res.is_global_error)
				{
					next_step_callback(0);
					return;
				}
				string network_error_msg = DataString.GetNetErrMsg(res);			
							
				Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
				result.clickOk = () =>
				{
					next_step_callback(0);
				};
				
			}break;
        }

    }

    public cUserInfo UserInfo
    {
        get { return mUserInfo; }
    }

    public cHeroChoice[] HeroChoiceItems { get { return mHeroChoiceItems; } }

    public cHeroInfo SelectHeroInfo { get { return mSelectHeroInfo; } set { mSelectHeroInfo = value; } }

    public List<cHeroInfo> HeroList { get { return mHeroList; } set { mHeroList = value; } }

    public bool SetLeader { get { return mbSetLeader; } set { mbSetLeader = value; } }

    /// <summary>
    /// Resets selection state, caches the group manager and registers this object as its own
    /// observer so ChoiceType changes reach UpdateSubject; SetGoBattleButton runs here, before
    /// Start builds the rest.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        mSelectPlacementIndex = -1;
        mSetPlacementType = 0;
        mGroupManager = cPlacementGroupManager.Instance;
        mbSetLeader = false;
        mAlignHerosType = _dALIGN_TYPE_NEW;
        AddObserver(this);
        SetGoBattleButton();
    }

    /// <summary>
    /// The top bar and the UI are built under a screen lock without image; the lock is released
    /// only after LocalDefine.WaitFrameDrop calls back, followed by CreateFinished.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
        BuildUI();
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// Order matters: mUserInfo is set before the slot labels and Init0 read it, and
    /// RestoreHeroDetail and EntTypeProcess run last so a reopened detail popup or an automatic
    /// battle start finds a built screen.
    /// </summary>
    protected virtual void BuildUI()
    {
        mLbl_SwordSpend.text = "-" + GlobalData.Instance.NeedAP.ToString();
        mLbl_SwordSpendAni.text = "-" + GlobalData.Instance.NeedAP.ToString();
        setAlignMenuState(false);
        mUserInfo = GlobalData.Instance.UserInfo;
        mLblHeroSlotInfoCur.text = mUserInfo.mMercenaries.Count.ToString();
        mLblHeroSlotInfoMax.text = mUserInfo.mMaxHeroSlot.ToString();
        autoGetLeader();
        Init0();
        InitUI();
        // Every change marker is hidden; when cHeroDetail.mbCompareChange is set, the marker at
        // cHeroDetail.mSelectPlacementIdx is shown again on each pass, so after the loop only that
        // slot's marker is visible.
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            mUIHeroPos2DItems[i].mSprChangeShow.gameObject.SetActive(false);
            if (cHeroDetail.mbCompareChange)
            {
                mUIHeroPos2DItems[cHeroDetail.mSelectPlacementIdx].mSprChangeShow.gameObject.SetActive(true);
            }
        }
        base.StartCoroutine(RestoreHeroDetail());
        EntTypeProcess();
    }

    protected void InitUI()
    {
        mMultiFireButton.SetActive(true);
        mMultiFire.gameObject.SetActive(false);
    }

    protected IEnumerator RestoreHeroDetail()
    {
        // Only in the HeroManagement2DWithLobby scene with Type_PrePopup equal to 1 are both flags
        // cleared, the fader cycled across one frame and the detail popup reopened; in other
        // scenes Type_PrePopup is just reset to 0.
        if (SceneChanger.CurrentScene == "HeroManagement2DWithLobby")
        {
            if (cUIHeroPreviewUI.Type_PrePopup == 1)
            {
                cUIHeroPreviewUI.Type_PrePopup = 0;
                cHeroDetail.mbCompareChange = false;
                cFader.FadeOutImmediate();
                yield return new WaitForEndOfFrame();
                cFader.FadeInImmediate();
                MakeHeroDetail();
            }
        }
        else
        {
            cUIHeroPreviewUI.Type_PrePopup = 0;
        }
    }

    protected void EntTypeProcess()
    {
        // A battle starts automatically in two cases, macro auto play with entry type NONE, or
        // entry type TRY_AGAIN; the type is set to NONE before pressing so a later rebuild does
        // not start again.
        switch (GlobalData.Instance.ManagementEntType)
        {
        case GlobalData.HeroMgrEntType.NONE:
            if (cMacroAutoPlay.Instance.mbEnabled)
            {
                GlobalData.Instance.ManagementEntType = GlobalData.HeroMgrEntType.NONE;
                OnBattleStartButton();
                return;
            }
            break;
        case GlobalData.HeroMgrEntType.TRY_AGAIN:
            GlobalData.Instance.ManagementEntType = GlobalData.HeroMgrEntType.NONE;
            OnBattleStartButton();
            break;
        }
    }

    /// <summary>
    /// Opens the detail popup with whatever cHeroDetail statics are already set; closing it calls
    /// updatePlacement, which redraws leader marks and clears the selection.
    /// </summary>
    public void MakeHeroDetail()
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailRenewal_New");
        if (popup_prefab == null)
        {
            Popup.Show("LocalDefine.ResourceLoad(UI/Popup_HeroDetail) Path Name is Wrong!!");
        }
        GameObject popup = NGUITools.AddChild(null, popup_prefab);
        cHeroDetail ui = popup.GetComponent<cHeroDetail>();
        ui.closedCallback = () =>
        {
            updatePlacement();
        };
    }

    /// <summary>
    /// An empty slot does nothing; otherwise the cHeroDetail statics are filled before the popup is
    /// created, with compare mode on and the change-leader button enabled only when this hero is
    /// not the group leader.
    /// </summary>
    public override void showHeroDetailPlacement(int pos)
    {
        if (mUIHeroPos2DItems[pos] == null || mUIHeroPos2DItems[pos].mHero == null) return;

        cHeroDetail.mHero = mUIHeroPos2DItems[pos].mHero;
        cHeroDetail.mbCompareChange = true;
        cHeroDetail.mbChangeLeaderButtonEnabled = (AccessGroupLeaderHeroNo() != mUIHeroPos2DItems[pos].mHero.hero_no);
        cHeroDetail.mSelectPlacementIdx = mSelectPlacementIndex;
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailRenewal_New");
        if (popup_prefab == null)
        {
            Popup.Show("LocalDefine.ResourceLoad(UI/Popup_HeroDetailRenewal_New) Path Name is Wrong!!");
        }
        GameObject popup = NGUITools.AddChild(null, popup_prefab);
        cHeroDetail ui = popup.GetComponent<cHeroDetail>();
        ui.closedCallback = () =>
        {
            updatePlacement();
        };
    }

    /// <summary>
    /// Same popup as showHeroDetailPlacement, but compare mode and the leader button come from the
    /// caller instead of being derived here.
    /// </summary>
    public override void showHeroDetailList(cHeroInfo hero_info, bool bCompareChange, bool bChangeLeaderButtonEnabled, cHeroManagement2D main)
    {
        if (hero_info == null) return;

        cHeroDetail.mHero = hero_info;
        cHeroDetail.mbCompareChange = bCompareChange;
        cHeroDetail.mbChangeLeaderButtonEnabled = bChangeLeaderButtonEnabled;
        cHeroDetail.mSelectPlacementIdx = mSelectPlacementIndex;
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailRenewal_New");
        if (popup_prefab == null)
        {
            Popup.Show("LocalDefine.ResourceLoad(UI/Popup_HeroDetailRenewal_New) Path Name is Wrong!!");
        }
        GameObject popup = NGUITools.AddChild(null, popup_prefab);
        cHeroDetail ui = popup.GetComponent<cHeroDetail>();
        ui.closedCallback = () =>
        {
            updatePlacement();
        };
    }

	protected void SoundChangeHeroPlay()
    {
		ESoundManager.Instance.Play(1780);
    }

	/// <summary>
	/// Rebuild order: the sorted hero list, which also refreshes the leader number and group tabs,
	/// then the placed heroes into their slots, then the skill widgets that depend on the group.
	/// </summary>
	public void Init0()
	{
		initHeroList(true);
        loadPlacementHeros();
		
		initSkillInfo();
	}

	protected void initSkillInfo()
	{
		updateLeaderSkillInfo();
		updateSetSkillInfo();
		updateHeroUniqueSkill();
	}
	
	cHeroInfo getLeaderHeroInfo()
	{
		int hero_no = AccessGroupLeaderHeroNo();
		cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(hero_no);
		return heroInfo;
	}

    /// <summary>
    /// Shows the group leader's leader skill in slot 0 of mUISkillLeader, or clears that slot when
    /// there is no leader hero or it has no leader skill.
    /// </summary>
    private void updateLeaderSkillInfo()
    {
        bool set_leader_skill = false;
        // 리더 스킬
        cHeroInfo heroInfo = getLeaderHeroInfo();
        if (heroInfo != null)
        {
            DataFormSkill leader_skill_info = heroInfo.GetLeaderSkill();
            if (leader_skill_info != null)
            {
                mUISkillLeader.setSkill(0, leader_skill_info);
                set_leader_skill = true;
            }
        }
        if (set_leader_skill == false)
        {
            mUISkillLeader.removeSkill(0);
        }
    }

    private void updateSetSkillInfo()
    {
        // Fills the four combo-skill slots in order: two skills set slots 0 and 1 and clear 2 and
        // 3, more than four shows only the first four, and a null result clears all four.
        int[] set_skills = cComboSkillList.GetSkillList(AccessGroupHeroInfoList());
        int set_skill_cnt = (set_skills == null ? 0 : set_skills.Length);
        for (int i = 0; i < 4; ++i)
        {
            if (i < set_skill_cnt)
            {
                int skill_no = set_skills[i];
                mUISkillSet.setSkill(i, GameData.Instance.mComboSkill.Get(skill_no));
            }
            else
            {
                mUISkillSet.removeSkill(i);
            }
        }
    }

	// just HeroUniqueSkill
	void updateHeroUniqueSkill()
	{
		// Combos are searched across mHeroList, the whole owned-hero list rather than only the
		// placed heroes; mTakeSetEffectAlpha is shown when none is found.
		List<DataFormComboSkill> hc_list = GameData.Instance.mComboSkill.GetContainHeroComboSkillByHeroList(mHeroList);
		bool showAlpha = false;
		if(hc_list.Count <= 0)
		{
			showAlpha = false;
		}
		else
		{
			showAlpha = true;
			mHeroUniqueSkill = hc_list;
		}
		
		mTakeSetEffectAlpha.SetActive(!showAlpha);
	}

    /// <summary>
    /// Returns at once when there are no locations; otherwise all five slot widgets are cleared and
    /// their TweenPosition disabled first, so slots outside the group end up empty, then each
    /// location's hero goes to the slot index GetHeroPositionBySequence gives.
    /// </summary>
    protected virtual void loadPlacementHeros()
    {
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.AccessGroupInfo());
        List<cBattleLocationInfo> battle_locations = cGlobalPlacement.Instance.GetLocations();
        if (battle_locations == null) return;

        mPlaceCount = battle_locations.Count;

        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            mUIHeroPos2DItems[i].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);

            TweenPosition tp = mUIHeroPos2DItems[i].GetComponent<TweenPosition>();

            if (tp != null)
            {
                tp.enabled = false;
            }
        }

        for (int i = 0; i < mPlaceCount; ++i)
        {
            int nIndex = LocalDefine.GetHeroPositionBySequence(battle_locations[i].i, battle_locations[i].j);
            mUIHeroPos2DItems[nIndex].setData(this, battle_locations[i].Hero, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
            mUIHeroPos2DItems[i].gameObject.transform.localPosition = mUIHeroPos2DItems[i].OriginalLocalPosition;
        }
        setTargettingPercent();
    }

    /// <summary>
    /// Weights each placed hero by its row, where position.y 0, 1 or anything else picks line1,
    /// line2 or line3 percent, and shows weight * 100 / total rounded. Weights 3, 3 and 1 make a
    /// total of 7 and show 43, 43 and 14; three equal weights show 33 each, so labels need not add
    /// up to 100.
    /// </summary>
    protected void setTargettingPercent()
    {
        int sum = 0;
        int[] normals = new int[mUIHeroPos2DItems.Length];
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            cHeroInfo hero_info = mUIHeroPos2DItems[i].mHero;
            if (hero_info == null) continue;
            if (hero_info.position.y == 0) normals[i] = cDataUtil.GetConstant("line1_percent");
            else if (hero_info.position.y == 1) normals[i] = cDataUtil.GetConstant("line2_percent");
            else normals[i] = cDataUtil.GetConstant("line3_percent");
            sum += normals[i];
        }

        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i].mHero == null)
            {
                mUIHeroPos2DItems[i].TargettingPercent.gameObject.SetActive(false);
            }
            else
            {
                int percent = Mathf.RoundToInt((float)normals[i] * 100 / sum);
                mUIHeroPos2DItems[i].TargettingPercent.gameObject.SetActive(true);
                mUIHeroPos2DItems[i].TargettingPercent.text = string.Format(DataString.Get("UI_LABEL_TARGETTING_PERCENT"), percent);
            }
        }
    }

    /// <summary>
    /// PVP and PLUNDER groups always read group 1, while NONE and any other type read the current
    /// group; the other Access methods below follow the same split.
    /// </summary>
    protected virtual int AccessGroupLeaderHeroNo()
    {
        int hero_no = -1;
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            hero_no = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            hero_no = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
            break;
        default:
            hero_no = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
            break;
        }
        return hero_no;
    }

    /// <summary>
    /// Returns the fixed index 1 for PVP and PLUNDER and the current group's sort number otherwise;
    /// initHeroList and setGroup compare against it.
    /// </summary>
    private int AccessGroupIndex()
    {
        int index = 1;
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            index = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            index = 1;
            break;
        default:
            index = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
            break;
        }
        return index;
    }

    private List<cHeroInfo> AccessGroupHeroInfoList()
    {
        List<cHeroInfo> list;
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            list = cPlacementGroupManager.Instance.getCurrentGroupHeroInfoList();
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            list = cPlacementGroupManager.Instance.getGroupHeroInfoList(1);
            break;
        default:
            list = cPlacementGroupManager.Instance.getCurrentGroupHeroInfoList();
            break;
        }
        return list;
    }

    /// <summary>
    /// True when the hero sits in the active group's placement; selectHeroItem and placementClick
    /// use it to tell a swap of two placed heroes from a new placement.
    /// </summary>
    protected virtual bool AccessGroupPlacement(int hero_no)
    {
        bool placed = false;
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            placed = cPlacementGroupManager.Instance.isCurrentGroupPlacement(hero_no);
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            placed = cPlacementGroupManager.Instance.isGroupPlacement(1, hero_no);
            break;
        default:
            placed = cPlacementGroupManager.Instance.isCurrentGroupPlacement(hero_no);
            break;
        }
        return placed;
    }

    protected virtual void AccessGroupSetLeaderHeroNo(int hero_no)
    {
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            cPlacementGroupManager.Instance.setCurrentLeaderHeroNo(hero_no);
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            cPlacementGroupManager.Instance.setGroupLeaderHeroNo(1, hero_no);
            break;
        default:
            cPlacementGroupManager.Instance.setCurrentLeaderHeroNo(hero_no);
            break;
        }
    }

    /// <summary>
    /// Asks the group manager to validate the active group's leader; autoVerifyleader calls it
    /// before reading the leader number.
    /// </summary>
    private void AccessVerifyLeaderGroupInfo()
    {
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            cPlacementGroupManager.Instance.verifyLeaderCurrentGroupInfo();
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            cPlacementGroupManager.Instance.verifyLeaderGroupInfo(1);
            break;
        default:
            cPlacementGroupManager.Instance.verifyLeaderCurrentGroupInfo();
            break;
        }
    }

    private List<cBattleLocationInfo> AccessGroupLocations()
    {
        List<cBattleLocationInfo> locations;
        switch (cPlacementGroupManager.Instance.mGroupType)
        {
        case cPlacementGroupManager.Grouptype.NONE:
            locations = cPlacementGroupManager.Instance.getCurrentGroupLocations();
            break;
        case cPlacementGroupManager.Grouptype.PVP:
        case cPlacementGroupManager.Grouptype.PLUNDER:
            locations = cPlacementGroupManager.Instance.getGroupLocations(1);
            break;
        default:
            locations = cPlacementGroupManager.Instance.getCurrentGroupLocations();
            break;
        }
        return locations;
    }

    /// <summary>
    /// Refreshes mLeaderHeroNo and the tab images, loads mHeroList when null, sorts when bAlign is
    /// true and rebuilds the scroll list unless the list is empty; with no heroes, mHeroChoiceItems
    /// keeps its previous contents.
    /// </summary>
    public void initHeroList(bool bAlign)
    {
		mLeaderHeroNo = AccessGroupLeaderHeroNo();

        int currPartyIdx = AccessGroupIndex();
		updateGroup(currPartyIdx);

        if(mHeroList==null)
            mHeroList = mUserInfo.GetAllHeros();

        if (bAlign == true) SortHeroList();

        if (mHeroList.Count == 0) return;

        BuildHeroList();
    }

    /// <summary>
    /// The scroll position survives rebuilds: the ratio is read before Init and written back
    /// afterwards, and on the first build, with no items yet, it starts at 0.
    /// </summary>
    protected virtual void BuildHeroList()
    {
        // 스크롤바 처리
        float fRatio = (mHeroChoiceItems == null ? 0 : mScrollViewMyHeros.ScrollRatio);

        List<UIListItem> slots = mScrollViewMyHeros.Init(mHeroList.Count, delegate(UIListItem item, int index)
            {
                // Fills one list item: show_check is true when the hero is placed in any group,
                // the choose highlight follows mSelectHeroInfo and the sale check follows
                // mFireList in bulk-sale mode.
                cHeroChoice script = item.Target.GetComponent<cHeroChoice>();
                cHeroInfo info = mHeroList[index];
				
				bool show_check = mGroupManager.isIncludeAnyGroupPlacement(info.hero_no);
				
                script.setData(index, info, -1, show_check, this);
                script.setMain(cHeroListFeedback.FEEDBACK_TYPE_HERO, this, ChoiceType);
                script.updataChooseItem(mSelectHeroInfo);
                script.SetCheck(IsHeroCheck(script));
            });

        
        // Only the item objects returned by Init are kept, so selectHeroList can find a hero only
        // among them.
        mHeroChoiceItems = new cHeroChoice[slots.Count];
        for (int i = 0; i < slots.Count; ++i)
        {
            mHeroChoiceItems[i] = slots[i].Target.GetComponent<cHeroChoice>();
        }


        // 스크롤 위치 유지
        mScrollViewMyHeros.ScrollRatio = fRatio;		
    }

	/// <summary>
	/// Only MULTI_SELL can return true, when a hero with the same hero_no is in mFireList; every
	/// other mode returns false.
	/// </summary>
	protected bool IsHeroCheck(cHeroChoice item_obj)
	{
		switch(ChoiceType)
		{
		case EHeroChoiceType.MULTI_SELL:
			for(int i = 0; i < mFireList.Count; ++i)
			{
				if(mFireList[i].hero_no == item_obj.mHeroInfo.hero_no)
				{
					return true;
				}
			}
            return false;
		case EHeroChoiceType.SALE_HERO:
		case EHeroChoiceType.NONE:
		default:
			return false;
		}
	}

    /// <summary>
    /// Counts occupied slots, skipping null slot entries.
    /// </summary>
    protected int getHeroCount()
    {
        int count = 0;
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i] == null) continue;
            cHeroInfo hero = mUIHeroPos2DItems[i].mHero;
            if (hero != null) count++;
        }
        return count;
    }

    /// <summary>
    /// True when any slot holds the hero numbered -999; popHero relies on it for its two-hero case.
    /// </summary>
    protected bool isClientHeroExist()
    {
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i] == null) continue;
            cHeroInfo hero = mUIHeroPos2DItems[i].mHero;
            if (hero != null && hero.hero_no == -999) return true;
        }
        return false;
    }
    
    /// <summary>
    /// The comparer is chosen by mAlignHerosType; _dALIGN_TYPE_NONE and any unknown value fall back
    /// to the default comparer.
    /// </summary>
    protected virtual void SortHeroList()
    {
        switch (mAlignHerosType)
        {
            case _dALIGN_TYPE_HP:  					mHeroList.Sort(new cHeroInfo.CompareHeroInfoHP());      break;
            case _dALIGN_TYPE_STR:      			mHeroList.Sort(new cHeroInfo.CompareHeroInfoStr());     break;
            case _dALIGN_TYPE_DEF:      			mHeroList.Sort(new cHeroInfo.CompareHeroInfoDef());     break;
            case _dALIGN_TYPE_GRADE_ASCENDING:		mHeroList.Sort(new cHeroInfo.CompareHeroInfoGradeAscending());	  break;
            case _dALIGN_TYPE_GRADE_DESCENDING:		mHeroList.Sort(new cHeroInfo.CompareHeroInfoGradeDescending());	  break;
            case _dALIGN_TYPE_LEVEL_ASCENDING:		mHeroList.Sort(new cHeroInfo.CompareHeroInfoLevelAscending());	  break;
            case _dALIGN_TYPE_LEVEL_DESCENDING:		mHeroList.Sort(new cHeroInfo.CompareHeroInfoLevelDescending());	  break;
			case _dALIGN_TYPE_NEW:					mHeroList.Sort(new cHeroInfo.CompareHeroInfoNew());				  break;
            default:                   	 			mHeroList.Sort(new cHeroInfo.CompareHeroInfoDefault()); break;
        }
    }

    public void ScrollViewMyHerosScrollRatio( float v ) { mScrollViewMyHeros.ScrollRatio = v; }

    public override void releaseChooseItem()
    {
        setHeroSelectState(0, false);
    }

    /// <summary>
    /// Stores type and show flag and resets mSelectPlacementIndex. With bShow, friend slots are
    /// left alone; type 3 marks the selected hero's slot with select sprite and pop button and
    /// arrows elsewhere, type 1 arrows only occupied non-leader slots, other types arrow all.
    /// Without bShow it ends leader mode, drops the selection and hides every marker and pop
    /// button.
    /// </summary>
    public void setHeroSelectState(int type, bool bShow)
    {
		mSetPlacementType = type;
        mbChoosePlacement = bShow;
		mSelectPlacementIndex = -1;

		if(mbChoosePlacement)
		{
	        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
	        {
				bool isNotFriend = (mUIHeroPos2DItems[i].mHero == null || !mUIHeroPos2DItems[i].mHero.IsFriend);
	            if (isNotFriend)
	            {
					if(type == 3 && mSelectHeroInfo != null && mUIHeroPos2DItems[i].mHero != null && mSelectHeroInfo.hero_no == mUIHeroPos2DItems[i].mHero.hero_no)
					{
						mUIHeroPos2DItems[i].mSprSelect.gameObject.SetActive(true);
						mUIHeroPos2DItems[i].mButtonPopHeroObject.SetActive(true);
						mUIHeroPos2DItems[i].mSprSelectArrow.gameObject.SetActive(false);
					}
					else if(type == 1)
					{
						if(mUIHeroPos2DItems[i].mHero != null && AccessGroupLeaderHeroNo() != mUIHeroPos2DItems[i].mHero.hero_no)
						{
							mUIHeroPos2DItems[i].mSprSelect.gameObject.SetActive(false);
							mUIHeroPos2DItems[i].mButtonPopHeroObject.SetActive(false);
							mUIHeroPos2DItems[i].mSprSelectArrow.gameObject.SetActive(true);
						}
					}
					else
					{
			            mUIHeroPos2DItems[i].mSprSelect.gameObject.SetActive(false);
						mUIHeroPos2DItems[i].mButtonPopHeroObject.SetActive(false);
						mUIHeroPos2DItems[i].mSprSelectArrow.gameObject.SetActive(true);
	            	}
				}
	        }
		}
		else
		{
			mbSetLeader = false;
            mSelectHeroInfo = null;
            for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
			{
                if (mUIHeroPos2DItems[i].mSprSelectArrow.gameObject.activeSelf == true)
                {
                    mUIHeroPos2DItems[i].mSprSelectArrow.gameObject.SetActive(false);
                }
				if(mUIHeroPos2DItems[i].mSprSelect.gameObject.activeSelf == true)
				{
					mUIHeroPos2DItems[i].mSprSelect.gameObject.SetActive(false);
				}
				mUIHeroPos2DItems[i].mButtonPopHeroObject.SetActive(false);
			}
		}
    }

	public override void selectHeroItem(int type, cUIScrollListBase in_item)
	{
        // A tap while both leader mode and slot choice are on only cancels them.
        if (mbSetLeader && mbChoosePlacement)
        {
            setHeroSelectState(0, false);
            return;
        }

        cHeroChoice item = (cHeroChoice)in_item;
		
		// Tapping the selected hero again deselects it; a hero already in the active group enters
		// type 3, and any other hero enters type 0 with no slot.
		if (mSelectHeroInfo != null && mSelectHeroInfo.hero_no == item.mHeroInfo.hero_no)
		{
			setHeroSelectState(0, false);
            mSelectHeroInfo = null;
		}
		else if(AccessGroupPlacement(item.mHeroInfo.hero_no))
		{
			mSelectHeroListPos = item.mListPos;
			mSelectHeroInfo = item.mHeroInfo;
			setHeroSelectState(3, true);
			
			// setHeroSelectState has just reset mSelectPlacementIndex to -1, so the hero's slot is
			// searched afterwards; if no slot holds it, the index stays -1.
			for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
	        {
	            if (mUIHeroPos2DItems[i].mHero == null) continue;
                if (mUIHeroPos2DItems[i].mHero.hero_no == mSelectHeroInfo.hero_no)
                {
					mSelectPlacementIndex = i;
					break;
                }
            }
		}
        else
        {
            mSelectHeroListPos = item.mListPos;
            mSelectHeroInfo = item.mHeroInfo;
            setHeroSelectState(0, true);
        }

        // Every list item redraws its choose highlight against the new selection.
        updateSelectHeroList();
	}
	
    private void updateSelectHeroList()
    {
        for (int i = 0; i < mHeroChoiceItems.Length; i++)
        {
            if (mHeroChoiceItems[i] != null) mHeroChoiceItems[i].updataChooseItem(mSelectHeroInfo);
        }
    }

    /// <summary>
    /// Returns false when a different hero, by hero_no, of the same character_no already sits in a
    /// slot, with an optional alert; the same hero in its own slot passes, so a second hero of a
    /// placed character is refused.
    /// </summary>
    protected bool checkAlreadyPlacementCharactorNo(cHeroInfo heroinfo, bool bShowAlert = true)
    {
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i].mHero == null) continue;

            if (mUIHeroPos2DItems[i].mHero.hero_no != heroinfo.hero_no
            && mUIHeroPos2DItems[i].mHero.hero_data.character_no == heroinfo.hero_data.character_no)
            {
				if(bShowAlert)
            		Popup.Show("ALERT", DataString.Get("POPUP_ALREADY_PLACEMENT"));
                return false;
            }
        }
        return true;
    }

	public override void placementClick(int type, int pos)
	{
        // A slot tap either offers a leader change in leader mode, selects the slot's hero when
        // nothing is selected, or swaps or places the selected hero and rebuilds the list;
        // targeting percentages are redrawn whenever the method does not return early.
        int clickIndex = pos;

        // Leader mode ignores empty and friend slots, and the hero numbered -999 shows story group
        // 90000 instead of the change popup.
        if (mSetPlacementType == 1 && mbSetLeader)
        {
            if (mUIHeroPos2DItems[clickIndex] == null || mUIHeroPos2DItems[clickIndex].mHero == null) return;
            bool isFriend = mUIHeroPos2DItems[clickIndex].mHero.IsFriend;
            if (isFriend) return;
            // 대표 영웅 변경
            if (mUIHeroPos2DItems[clickIndex].mHero.hero_no == -999)
            { 
                // The story box depth is raised from 76 to 87 while another popup is open.
                float depth = 76f;
                if (PopupBase.PopupCount > 0)
                {
                    depth = 87f;
                }
                UICamera.CameraSort();
                cStoryDialogBox.SetMaxDepth(depth);
                cStoryDialogData.cStoryGroupData story_group = cStoryDataLoader.LoadStoryGroup(1, 90000);
                cStoryDialogBox.showStory(story_group);
                return;
            }

            // The slot is stored because the popup's OK handler reads the new leader from
            // mSelectPlacementIndex later.
            mSelectPlacementIndex = clickIndex;
				
			GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_ChangeLeader");		
			GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);	
			cUIChangeLeaderPopup ui = popup.GetComponent<cUIChangeLeaderPopup>();
			int hero_no = AccessGroupLeaderHeroNo();
			cHeroInfo CurHero = GlobalData.Instance.UserInfo.GetHero(hero_no);
			ui.SetData(CurHero, mUIHeroPos2DItems[clickIndex].mHero);
			// On OK the leader moves to that hero, leader mode ends, skills are redrawn and the
			// party is flagged as changed before the popup closes.
			ui.clickOk = ()=>{
                changeLeader(mUIHeroPos2DItems[mSelectPlacementIndex].mHero.hero_no);
		        mbSetLeader = false;
                setHeroSelectState(0, false);
                initSkillInfo();
                IsChangeParty = true;	
				ui.ClosePopup();				
	        };
	        ui.clickCancel = ()=>{
				mbSetLeader = false;
                mSelectHeroInfo = null;
                setHeroSelectState(0, false);
				ui.ClosePopup();
	        };
    		return;		
        }
            
        if (mSelectHeroInfo == null)
        {
            if (mUIHeroPos2DItems[clickIndex].mHero != null)
            {
                // If the slot's hero is not among the current list items, the list is scrolled to
                // the top, rebuilt, the leader checked, and the search tried again.
                bool bFind = selectHeroList(clickIndex);
                if (bFind == false)
                {
                    mScrollViewMyHeros.ScrollRatio = 0;
                    initHeroList(true);

                    autoGetLeader();
                    selectHeroList(clickIndex);
                }
            }
        }else
        {

			bool bPlace = false;
			bool bGroupChange = false;

			if (mUIHeroPos2DItems[clickIndex].mHero == null)
			{
				// An index of -1 means the selected hero has no slot, so it is placed when no
				// other placed hero shares its character; with a slot set, a hero in the active
				// group is swapped instead.
				if (mSelectPlacementIndex == -1)
				{
					if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true))
					{
						bPlace = true;
						mSelectPlacementIndex = clickIndex;
					}
					else
					{
						setHeroSelectState(0, false);
					}
				}
				else if(AccessGroupPlacement(mSelectHeroInfo.hero_no))
				{
					bGroupChange = true;
				}
				else if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true))
				{
					bPlace = true;
					mSelectPlacementIndex = clickIndex;
				}
				else
				{
					setHeroSelectState(0, false);
				}
			}   
			else
			{
				// Tapping the selected hero's own slot opens its detail popup instead of moving
				// it.
				if (mSelectHeroInfo.hero_no == mUIHeroPos2DItems[clickIndex].mHero.hero_no)
				{
					showHeroDetailPlacement(clickIndex);
				}
				else if(AccessGroupPlacement(mSelectHeroInfo.hero_no))
				{
					bGroupChange = true;
				}
				else if (mSelectHeroInfo.hero_data.character_no == mUIHeroPos2DItems[clickIndex].mHero.hero_data.character_no)
				{
					// A hero of the same character may replace the slot's hero directly, since
					// checkAlreadyPlacementCharactorNo would refuse that pair.
					bPlace = true;
					mSelectPlacementIndex = clickIndex;
				}
				else
				{
                    // Replacing the current leader with the hero numbered -999 is blocked and
                    // shows story group 90000.
                    if (cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() == mUIHeroPos2DItems[clickIndex].mHero.hero_no
                        && mSelectHeroInfo.hero_no == -999)
                    {
                        float depth = 76f;
                        if (PopupBase.PopupCount > 0)
                        {
                            depth = 87f;
                        }
                        UICamera.CameraSort();
                        cStoryDialogBox.SetMaxDepth(depth);
                        cStoryDialogData.cStoryGroupData story_group = cStoryDataLoader.LoadStoryGroup(1, 90000);
                        cStoryDialogBox.showStory(story_group);
                        return;
                    }             
					if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true))
					{
						bPlace = true;
						mSelectPlacementIndex = clickIndex;
					}
					else
					{
						setHeroSelectState(0, false);
					}
				}
			}
            
			if(bGroupChange)
			{
				// swapLocation moves the two heroes in cGlobalPlacement first, and the slot
				// widgets are swapped only when it succeeds.
				if(cGlobalPlacement.Instance.swapLocation(mSelectPlacementIndex, clickIndex))
				{
					cHeroInfo hero = mUIHeroPos2DItems[clickIndex].mHero;
					mUIHeroPos2DItems[mSelectPlacementIndex].setData(this, hero, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
	                mUIHeroPos2DItems[clickIndex].setData(this, mSelectHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
					mSelectPlacementIndex = -1;
		            // 선택 리스트 안보이기 
		            releaseSelectListItem();
		            mSelectHeroInfo = null;
		            setHeroSelectState(0, false);
					
					SoundChangeHeroPlay();
                    IsChangeParty = true;
				}
			}
			else if(bPlace)
            {
				bool pass = true;
				
				// Mode checks run before placing: a hero failing the infinite ordeal stage
				// restriction, or with no infinite challenge HP, is refused with a popup and the
				// selection stays as it was.
				if(GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
				{
					DataFormInfiniteOrdeal hfInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
					
					if(!LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(mSelectHeroInfo, hfInfiniteOrdeal.restriction, hfInfiniteOrdeal.restriction_count))
					{
						// 팝업 생성
						Popup.Show(DataString.Get("UI_TEXT_INFINITE_ORDEAL_RESTRICTION"));
						pass = false;
					}
				}
				if(GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
				{
					if(mSelectHeroInfo.status.InfiniteChallengeHP <= 0)
					{
						Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_DEAD_HERO"));
						pass = false;
					}
				}
				
				if(pass)
				{
	                // swapHeroImmediately uses mSelectPlacementIndex, which was set to the clicked
	                // slot above.
	                swapHeroImmediately();
	                // 선택 리스트 안보이기 
	                releaseSelectListItem();
					autoVerifyleader();
	                mSelectHeroInfo = null;
	                setHeroSelectState(0, false);
	                mSelectPlacementIndex = -1;
	
					SoundChangeHeroPlay();
                    IsChangeParty = true;
				}
            }

            initHeroList(true);
        }
        setTargettingPercent();
	}

    public override void updatePlacement()
    {
        // Every slot redraws its leader state, then the selection is cleared.
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            mUIHeroPos2DItems[i].updateLeader();
        }

        mbSetLeader = false;
        mSelectHeroInfo = null;
        setHeroSelectState(0, false);
    }


    public void popHeroWithTutorial()
    {
        // Finds the first slot holding hero -999, empties that slot widget, redraws skills and
        // clears the selection.
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i] == null) continue;
            if (mUIHeroPos2DItems[i].mHero == null) continue;
			
            if (mUIHeroPos2DItems[i].mHero.hero_no == -999) {
                // 해당 Placement 제거
                mUIHeroPos2DItems[i].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);

                // 영웅 스킬 그리드 제거
                initSkillInfo();

                // 선택된 용병 초기화
                releaseSelectListItem();
                mSelectHeroInfo = null;
                setHeroSelectState(0, false);
                mSelectPlacementIndex = -1;
                break;
            }
        }
    }

    public override void popHero(int type, int pos)
    {
        // Leader mode ignores the request entirely.
        if (mSetPlacementType == 1 && mbSetLeader) return;
      
        if (mUIHeroPos2DItems[pos].mHero != null)
        {
            int hero_cnt = getHeroCount();
            // Removal needs more than one placed hero and the tapped slot to hold the selected
            // hero; otherwise an occupied slot shows a message that the hero is in the party.
            if (hero_cnt > 1 && mSelectHeroInfo.hero_no == mUIHeroPos2DItems[pos].mHero.hero_no)
            {
                // 가상 용병 - 1 용병
                if (hero_cnt == 2 && isClientHeroExist() && mSelectHeroInfo.hero_no != -999)
                {
                    float depth = 76f;
                    if (PopupBase.PopupCount > 0)
                    {
                        depth = 87f;
                    }
                    UICamera.CameraSort();
                    cStoryDialogBox.SetMaxDepth(depth);
                    cStoryDialogData.cStoryGroupData story_group = cStoryDataLoader.LoadStoryGroup(1, 90001);
                    cStoryDialogBox.showStory(story_group);
                }
                else
                {
                    // 해당 Placement 제거
                    mUIHeroPos2DItems[pos].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
                    cHeroInfo removeHero = cGlobalPlacement.Instance.removeLocationSequence(pos);

                    // 영웅 스킬 그리드 제거
                    initSkillInfo();

                    // 선택된 용병 초기화
                    releaseSelectListItem();
                    mSelectHeroInfo = null;
                    setHeroSelectState(0, false);
                    mSelectPlacementIndex = -1;

                    IsChangeParty = true;
                }
            }
            else
            {
                Popup.Show(DataString.Get("UI_LABEL_HERO_EXIST_PARTY_TITLE"), DataString.Get("UI_LABEL_HERO_EXIST_PARTY_PHRASE1"));
            }
        }

        // Runs for every occupied or empty slot outside leader mode: a new leader is chosen if the
        // removed hero led the group, then list and percentages are redrawn.
        autoVerifyleader();
        initHeroList(true);
        setTargettingPercent();
    }

    private void DoAllRemovePlacement()     //전체 방출 기능
    {
        setHeroSelectState(0, false);
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i].mHero == null) continue;
            if (mUIHeroPos2DItems[i].mHero.hero_no == cPlacementGroupManager.Instance.getCurrentLeaderHeroNo()) continue;

            mUIHeroPos2DItems[i].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
            cHeroInfo removeHero = cGlobalPlacement.Instance.removeLocationSequence(i);
        }
        initSkillInfo();
        releaseSelectListItem();
        mSelectHeroInfo = null;
        mSelectPlacementIndex = -1;
        IsChangeParty = true;
        autoVerifyleader();
        initHeroList(true);
        setTargettingPercent();
    }

    protected bool selectHeroList(int v)
    {
        // Forwards the tap to the list item showing slot v's hero and reports whether one was
        // found among the current items.
        for (int i = 0; i < mHeroChoiceItems.Length; i++)
        {
            if (mHeroChoiceItems[i] == null) continue;
            if (mHeroChoiceItems[i].mHeroInfo == null) continue;
            if (mUIHeroPos2DItems[v].mHero == null) continue;
            if (mHeroChoiceItems[i].mHeroInfo.hero_no == mUIHeroPos2DItems[v].mHero.hero_no)
            {
                mHeroChoiceItems[i].selectHeroItem();
                return true;
            }
        }
        return false;
    }

    protected void releaseSelectListItem()
    {
        // Drops the choose highlight on every list item that holds a hero.
        for (int i = 0; i < mHeroChoiceItems.Length; i++)
        {
            if (mHeroChoiceItems[i] == null) continue;
            if (mHeroChoiceItems[i].mHeroInfo == null) continue;

            mHeroChoiceItems[i].releaseChooseItem();
        }
    }

    protected virtual void swapHeroImmediately()
    {
        // Puts mSelectHeroInfo at mSelectPlacementIndex through changeLocation; when it returns
        // ret 0 and the displaced hero led the group, leadership passes to the new hero, and the
        // slot, list, leader check and skills are refreshed. The selection is cleared on every
        // path.
        bool bNeedRefreshLeader = false;
        if (mSelectHeroInfo == null)
        {
            setHeroSelectState(0, false);
            return;
        }

		var ret = cGlobalPlacement.Instance.changeLocation(mSelectPlacementIndex, mSelectHeroInfo);
		if (ret == null)
		{		
		}
		else if (ret.ret == 0)
		{
			if (mUIHeroPos2DItems[mSelectPlacementIndex] != null)
			{
			}
			if (ret.hero != null)
			{
                if (AccessGroupLeaderHeroNo() == ret.hero.hero_no)
                {
                    changeLeader(mSelectHeroInfo.hero_no);
                }
			}
			else
			{
			}
            bNeedRefreshLeader = true;
		}

		if (bNeedRefreshLeader)
		{

			mUIHeroPos2DItems[mSelectPlacementIndex].setData(this, mSelectHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);

            initHeroList(true);
            autoVerifyleader();
            initSkillInfo();
		
		}

        setHeroSelectState(0, false);
	}

	protected virtual void changeLeader(int hero_no)
	{
		// Only positive numbers are stored as leader, so -999, 0 and -1 are ignored, but slot
		// marks are redrawn either way.
		if(hero_no > 0)
		{
            AccessGroupSetLeaderHeroNo(hero_no);
		}
		else
		{
		}

        refreshLeaderMark();
	}

    protected virtual void refreshLeaderMark()
    {
        // Each slot widget is redrawn with its own hero so leader marks follow the group's current
        // leader.
        for(int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if(mUIHeroPos2DItems[i] == null) continue;
            mUIHeroPos2DItems[i].updateData(mUIHeroPos2DItems[i].mHero);
        }
    }

    void doBack()
    {
	    // Leaving needs a leader while the player owns heroes; the group type is reset to NONE
	    // before the previous scene loads.
	    if (mUserInfo.mMercenaries.Count>0 && cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() <= 0)
	    {
	        Popup.Show(DataString.Get("POPUP_PLEASE_DESIGNATE_LEADER_HERO"), Popup.Type.OK);
	        return;
	    }

        cPlacementGroupManager.Instance.mGroupType = cPlacementGroupManager.Grouptype.NONE;

        registLeaderHero(()=>{
            ATManager.getInstance().ShowSubContent();
            SceneChanger.LoadLevelPrevFadeTime(0.1f);
        });
    }

    public void doGlobalCancel()
    {
        // Leaving bulk-sale mode clears mFireList through the observer; the selection is dropped
        // and the list rebuilt without re-sorting.
        doMultiFireCancel();
        mbSetLeader = false;
        mSelectHeroInfo = null;
        initHeroList(false);
        setHeroSelectState(0, false);
    }
    
    private void PrevMultiSellInit()
    {
        // Same reset as doGlobalCancel but without changing the choice type.
        mbSetLeader = false;
        mSelectHeroInfo = null;
        initHeroList(false);
        setHeroSelectState(0, false);
    }

    void registLeaderHero(delegateBattleStartButton callback)
	{
		// Runs the callback at once and on the same call stack, so work placed after a
		// registLeaderHero call happens after the callback.
		if(callback != null)
		{
			callback();
		}
	}

	void ResultRegistLeaderHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
				next_step_callback(1);
	        }
	        break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			string network_error_msg = DataString.GetNetErrMsg(res);			
						
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			};
                
        }break;
      }
    }

    void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
				next_step_callback(1);  
			}break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			string network_error_msg = DataString.GetNetErrMsg(res);			
						
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			};
			
		}break;
		}
    }

    ///	<summary>
    /// 가상용병 위치를 얻는다.
    /// </summary>
    /// <returns>
    ///	가상용병 위치
    /// </returns>
    public int GetTutorialHeroPos()
    {
        // Returns the slot's own mPos value rather than the array index, and -2 when no slot holds
        // hero -999.
        for (int i = 0; i < mUIHeroPos2DItems.Length; i++)
        {            
            if (mUIHeroPos2DItems[i] == null) continue;
            cHeroInfo heroInfo = mUIHeroPos2DItems[i].mHero;
            if (heroInfo != null)
            {
                // 영웅 번호가 -999이면 가상 용병
                if (heroInfo.hero_no == -999)
                {
                    return mUIHeroPos2DItems[i].mPos;
                }
            }
        }
        return -2;
    }

    void doTeam1()
    {
        // The four team tabs map client tab 0 to 3 to server sort numbers through
        // GetClientToServerSortNo before calling setGroup.
        setGroup(cPlacementGroupManager.GetClientToServerSortNo(0));
    }

	void doTeam2()
	{
		setGroup(cPlacementGroupManager.GetClientToServerSortNo(1));
    }

	void doTeam3()
	{
        setGroup(cPlacementGroupManager.GetClientToServerSortNo(2));
	}
	void doTeam4()
	{
        setGroup(cPlacementGroupManager.GetClientToServerSortNo(3));
    }

	void setGroup(int sort_no)
	{
		// Switching to the group already active does nothing; otherwise selection and bulk sale
		// are cancelled, the group type returns to NONE, and slots, list, leader and skills are
		// reloaded with the list scrolled to the top.
		int party_pos = AccessGroupIndex();
        if (party_pos == sort_no)
        {
            return;
        }
        doGlobalCancel();

        cPlacementGroupManager.Instance.mGroupType = cPlacementGroupManager.Grouptype.NONE;
		
        mGroupManager.setCurrentGroupIndex(sort_no);

		
		loadPlacementHeros();	
		initHeroList(true);

		autoGetLeader();
		initSkillInfo();
		if (mScrollViewMyHeros != null)
			mScrollViewMyHeros.ScrollRatio = 0;
    }

    protected virtual void autoGetLeader()
    {
		// Keeps the current leader when a slot holds it; otherwise autoVerifyleader picks one.
		bool bFind = false;
        int hero_no = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i] == null) continue;
            if (mUIHeroPos2DItems[i].mHero == null) continue;

            if (mUIHeroPos2DItems[i].mHero.hero_no == hero_no)
            {
                // 설정 된 영웅이 존재하면 합니다.
                bFind = true;
                break;
            }
        }

        if (bFind == false)
        {
            // 있는 영웅들 중에서 하나를 선택해서 설정해야 합니다.
			autoVerifyleader();
        }
    }

    private void updateGroup(int sort_no)
    {
		// The sort number is turned back into a tab index; that tab gets the active image, or the
		// social image when its index equals GetClientToServerSortNo(1), and every other tab the
		// inactive image.
		int new_p = cPlacementGroupManager.GetServerToClientGroupIndex(sort_no);
        for (int i = 0; i < mButtonGroups.Length; ++i)
        {
            if (mButtonGroups[i] == null) continue;

            string btn_str;
            if (i == new_p)
            {
				if(i == cPlacementGroupManager.GetClientToServerSortNo(1))
				{
					btn_str = "cs_hero_manager_tap_social";
				}
				else
				{
	                btn_str = "cs_hero_manager_tap_active";
				}
            }
            else
            {
                btn_str = "cs_hero_manager_tap_inactive";
            }

            mButtonGroups[i].SetImages(btn_str);
        }
    }
    
    private bool checkAlreadyChooseCharactorNo(List<cHeroInfo> select_front_list, List<cHeroInfo> select_back_list, cHeroInfo heroinfo)
    {
        // True when neither list already has a hero of the same character; a null list counts as
        // empty.
        if (select_front_list != null)
        {
            for (int i = 0; i < select_front_list.Count; ++i)
            {
                if (select_front_list[i].hero_data.character_no == heroinfo.hero_data.character_no) return false;
            }
        }            

        if (select_back_list != null)
        {
            for (int i = 0; i < select_back_list.Count; ++i)
            {
                if (select_back_list[i].hero_data.character_no == heroinfo.hero_data.character_no) return false;
            }
        }
        return true;
    }

    private void addHeros(int friend_pos, List<cHeroInfo> hero_list)
    {
        // 인덱스 [0] : 전방, [1] : 후방
        hero_list = addHeroSub(friend_pos, true, hero_list);
        addHeroSub(friend_pos, false, hero_list);
    }

    // hero_list 는 현재 스모그레이 상태인 용병들이 삭제된 상태의 리스틑 입니다.
    private List<cHeroInfo> addHeroSub(int friend_pos, bool bFront, List<cHeroInfo> hero_list)
    {
        // Candidates are sorted by defence for the front or strength for the back, and the top
        // distinct characters, one per position, are chosen; heroes sorted 1, 1, 2, 3 by character
        // give the first, third and fourth. A hero AddLocation refuses is retried at the next
        // position.
        List<int> li_pos = new List<int>();
        if (bFront)
        {
            li_pos.Add(0);
            li_pos.Add(1);
            li_pos.Add(2);
            hero_list.Sort(new cHeroInfo.CompareHeroInfoDef());
        }
        else
        {
            li_pos.Add(3);
            li_pos.Add(4);
            hero_list.Sort(new cHeroInfo.CompareHeroInfoStr());
        }
        cGlobalPlacement placement = cGlobalPlacement.Instance;
        int[] pos_index = LocalDefine.PositionIndex;
        List<cHeroInfo> selectHeroList = new List<cHeroInfo>();
        for (int i = 0; i < li_pos.Count; ++i)
        {
            for (int j = 0; j < hero_list.Count; ++j)
            {
                if (checkAlreadyChooseCharactorNo(selectHeroList, null, hero_list[j]))
                {
                    selectHeroList.Add(hero_list[j]);
                    break;
                }
            }
        }
        for (int i = 0; i < li_pos.Count; ++i)
        {
            if (li_pos[i] == friend_pos || !placement.checkEmptyLocation(li_pos[i])) continue;

            if (selectHeroList.Count == 0) continue;
            int ret1 = cGlobalPlacement.Instance.AddLocation(li_pos[i], selectHeroList[0]);
            if (ret1 == 0)
            {
                autoPlacement(li_pos[i], selectHeroList[0]);
                hero_list.Remove(selectHeroList[0]);
                selectHeroList.Remove(selectHeroList[0]);
            }
        }
        // Placed heroes were removed from hero_list, so the back pass only sees heroes the front
        // pass did not use.
        return hero_list;
    }

	public int getEmptyPlacementIndex()
	{
        // 인원수 상관 없이 선택한 Placement를 추가해 줍니다.
        return -1;
	}
    void autoPlacement(int pos, cHeroInfo hero)
    {
        // Clears the position, then places the hero through changeLocation; on ret 0 the slot
        // widget is reset and then shown with the hero unless its number is -1.
        bool bAdd = false;
        if(hero == null)
            return;
        cGlobalPlacement.Instance.removeLocationSequence(pos);
        var ret = cGlobalPlacement.Instance.changeLocation(pos, hero);
        if(ret == null)
        {		
        }
        else if(ret.ret == 0)
        {
            if(mUIHeroPos2DItems[pos] != null)
            {
                mUIHeroPos2DItems[pos].updateData(null);
            }
                
            if(ret.hero != null)
            {

                if (AccessGroupLeaderHeroNo() == ret.hero.hero_no)
                {
                    changeLeader(mSelectHeroInfo.hero_no);
                }

            }
            else
            {
            }
            bAdd = true;
        }
            
        if(bAdd && hero.hero_no != -1)
        {
            mUIHeroPos2DItems[pos].setData(this, hero, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
        }
        else
        {
        }
    }

    private int getPosByHeroNo(int hero_no)
    {
        cPlacementGroupManager.cGroupInfo ginfo = cPlacementGroupManager.Instance.AccessGroupInfo();
        for (int i = 0; i < ginfo.mHeroNos.Length; ++i)
        {
            if (ginfo.mHeroNos[i] <= 0 && ginfo.mHeroNos[i] != -999) continue;
            if (ginfo.mHeroNos[i] == hero_no) return i;
        }
        return -1;
    }

    protected virtual void autoVerifyleader(int hero_no = 0)
    {
        // Keeps the verified leader when the user owns it; otherwise it tries hero_no when
        // positive, then the first positive number in the group, and stores whichever is found.
        // Marks are redrawn on every path, and entries like -999 or -1 are never chosen by the
        // fallback.
        AccessVerifyLeaderGroupInfo();
        int leader_no = AccessGroupLeaderHeroNo();
        cHeroInfo hero_info = GlobalData.Instance.UserInfo.GetHero(leader_no);
        if (hero_info != null)
        {
            refreshLeaderMark();
            return;
        }
		
		// 기존 기준을 적용하지 못했으므로 다른 기준으로 설정합니다.
		if(hero_no > 0)
		{
			leader_no = hero_no;
			hero_info = GlobalData.Instance.UserInfo.GetHero(leader_no);
		}

		// 기준이 부족하면 다른 용병으로 설정합니다.
		if(hero_info == null)
		{
			// 기준 리더 영웅 설정하기
			cPlacementGroupManager.cGroupInfo ginfo = cPlacementGroupManager.Instance.AccessGroupInfo();
			for (int i = 0; i < ginfo.mHeroNos.Length; ++i)
			{
				if (ginfo.mHeroNos[i] > 0)
				{
					leader_no = ginfo.mHeroNos[i];
					hero_info = GlobalData.Instance.UserInfo.GetHero(leader_no);
					break;
				}
			}
		}
		
		if(hero_info != null)
		{
            AccessGroupSetLeaderHeroNo(leader_no);
		}
        refreshLeaderMark();
    }

    void doSetLeader()
    {
        // Toggles leader-pick mode: pressing while in leader mode or slot choice cancels;
        // otherwise type 1 arrows go on the non-leader slots.
        if (mbSetLeader || mbChoosePlacement)
        {
            mbSetLeader = false;
            mSelectHeroInfo = null;
            setHeroSelectState(0, false);
        }
        else
        {
            mbSetLeader = true;
            setHeroSelectState(1, true);
        }
    }

    void doAutoPlacement()
    {        
		// Gathers owned heroes whose character no other placed hero holds, drops those already in
		// a slot, then keeps the last hero of each character: with A, B and C of one character, A
		// and B go and C stays. The rest fill empty slots through addHeros, and a notice appears
		// unless the group has exactly five locations.
		setHeroSelectState(0, false);
		if(mUserInfo.mMercenaries.Count <= 0)
			return;
        IsChangeParty = true;

        List<cHeroInfo> mHeroListTemp = new List<cHeroInfo>();
        Dictionary<int, cHeroInfo>.Enumerator it = mUserInfo.mMercenaries.GetEnumerator();
        while (it.MoveNext()) 
		{
			KeyValuePair<int, cHeroInfo> kvp = it.Current;
			if(checkAlreadyPlacementCharactorNo(kvp.Value, false) == true)
				mHeroListTemp.Add( kvp.Value );
		}
        // 지금 그룹 인덱스의 구성된 영웅은 제외 시킨다.
        for (int i = 0; i < mUIHeroPos2DItems.Length; ++i)
        {
            if (mUIHeroPos2DItems[i] == null) continue;
            mHeroListTemp.Remove(mUIHeroPos2DItems[i].mHero);
        }

        List<cHeroInfo> removeList = new List<cHeroInfo>();
        // 영웅 캐릭터 번호가 같은 영웅을 리스트에서 제거 한다.  
        for (int i = 0; i < mHeroListTemp.Count - 1; ++i)
        {
            if (mHeroListTemp[i] == null) continue;
            for (int j = i + 1; j < mHeroListTemp.Count; ++j)
            {
                if (mHeroListTemp[j] == null) continue;
                if (mHeroListTemp[i].hero_data.character_no == mHeroListTemp[j].hero_data.character_no)
                {
                    removeList.Add(mHeroListTemp[i]);
                    break;
                }
            }
        }

        for (int i = 0; i < removeList.Count; ++i)
        {
            cHeroInfo rhc = removeList[i];
            mHeroListTemp.Remove(rhc);
        }
			
		int friend_pos = -1;
        addHeros(friend_pos, mHeroListTemp);
		
		if(AccessGroupLocations().Count != 5)
		{
			Popup popup = Popup.Show(DataString.Get("UI_LABEL_AUTO_PLACEMENT"), DataString.Get("UI_LABEL_AUTO_PLACEMENT_PHRASE"), Popup.Type.OK);
			popup.clickOk = () => {
			};
        }

        initHeroList(true);
		loadPlacementHeros();
		autoVerifyleader();
        initSkillInfo();
	}

	void doMyHerosList()
	{
		updateListButton(true);

		initHeroList(true);
	}
	
	void doFriendsList()
	{
	}
	
	void updateListButton( bool bMyHeros)
	{
		// True gives the image "Text_Tab01" and false "Text_Tab02" for the my-heroes button, which
		// is then made pixel perfect.
		string btn_base = "Text_Tab0";
		string btn_my = btn_base + (bMyHeros?"1":"2");
		string btn_friends = btn_base + (bMyHeros ? "4" : "3");
		mBtnMyHeros.SetImage(btn_my, btn_my, btn_my, btn_my);
		UISprite sp = mBtnMyHeros.GetComponentInChildren<UISprite>();
		if (sp != null) sp.MakePixelPerfect();
   }
	
	void doTakeSetEffect()
	{
		// Shows an alert when no hero combo set was found; otherwise the combo popup opens with
		// mHeroUniqueSkill.
		if( mHeroUniqueSkill == null ||  mHeroUniqueSkill.Count <= 0)
		{
			Popup.Show(DataString.Get("POPUP_NOT_HERO_COMBO_SET"));
			return;
		}
		
		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_HeroComboSet");		
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);	
		cPopupHeroComboSet ui = popup.GetComponent<cPopupHeroComboSet>();
		ui.SetData(mHeroUniqueSkill, cUIComboSetItem.EnterType.HEROMANAGEMENT);
	}
	

   
   void doBuyHeroInven()
   {
	   // Asks to spend 100 stars; after Yes the balance is checked, the star charge shop opens
	   // when it is short, and the purchase is sent otherwise.
	   int require_star = 100;
	
		Popup.Show(DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD_TITLE"), 
					 DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD", "<>STAR<>", require_star), 
					 Popup.Type.YESNO,0,null,DataString.Get("POPUP_ASK_BUY_HERO_INVEN_EXPAND"), DataString.Get("UI_TEXT_CANCEL_GAP"))
						.clickOk = () =>
						{
		if (GlobalData.Instance.UserInfo.mStar < require_star)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
			return;
		}
		
		QueryBuyHeroInven();

	   };
   }

   	void QueryBuyHeroInven()
	{		
		ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) => {
			ScreenLock.Instance.UnLock();

            if (is_success == true)
            {
            }
        };

        Protocol.BuyHeroInven(new tNetworkReceiver(this, ResultBuyHeroInven));
	}
	

 	void ResultBuyHeroInven(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)	
	{
        // On success the new base slot count, VIP bonus and star balance are stored, then a popup
        // and the labels show mMaxHeroSlot.
        int status = res.Status;

        switch (status)
        {
        case 200:
	        {
	            LitJson.JsonData ret = res.ResultJson;
				mUserInfo.OriginalMaxHeroSlot = (int)ret["slot_cnt"];
				mUserInfo.VipMaxHeroSlot = (int)ret["mercenary_add_cnt_for_vip"];
				
				mUserInfo.mStar = (int)ret["star"];
				Popup.Show(DataString.Get("POPUP_BUY_HERO_INVEN_TITLE"), DataString.Get("POPUP_BUY_HERO_INVEN_PHRASE", "<>EA<>", mUserInfo.mMaxHeroSlot.ToString()), Popup.Type.OK);
				
				// update - init button
				mLblHeroSlotInfoCur.text = mUserInfo.mMercenaries.Count.ToString();
				mLblHeroSlotInfoMax.text = mUserInfo.mMaxHeroSlot.ToString();
		
				next_step_callback(1);
	        }break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			string network_error_msg = DataString.GetNetErrMsg(res);			
						
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			};
			
		}break;
        }
	}  
        
    void doCancelAlignHeroMenu()
    {
        setAlignMenuState(false);
    }

	void doAlignHerosMenu()
	{
		setAlignMenuState(!mbAlignMenuState);
	}
	
	void setAlignMenuState(bool bState)
	{
		// The menu object follows the flag directly, so the two cannot drift apart.
		mbAlignMenuState = bState;
		mAlignShow.SetActive(mbAlignMenuState);
	}
	
	void setAlignType(int type)
	{
		// type must be 0 to 8 to stay inside mStrAligns; the label changes and the list is
		// re-sorted at once.
		mAlignHerosType = type;
	    mLblAlignHerosType.text = DataString.Get(mStrAligns[mAlignHerosType]);
		initHeroList(true);
	}

	void doAlignSTR()
	{
        // Each sort button first closes the menu, then applies its sort type.
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_STR);
	}

	void doAlignDEF()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_DEF);
	}
	
	void doAlignHP()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_HP);
	}

	void doAlignGRADE_ASCENDING()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_GRADE_ASCENDING);
	}
	
	void doAlignGRADE_DESCENDING()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_GRADE_DESCENDING);
	}

	void doAlignLV_ASCENDING()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_LEVEL_ASCENDING);
	}

	void doAlignLV_DESCENDING()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_LEVEL_DESCENDING);
	}

	void doAlignNEW()
	{
        setAlignMenuState(false);
        setAlignType(_dALIGN_TYPE_NEW);
	}
	
	void SetGoBattleButton()
	{
		// None and Colosseum hide the start button and decoration and enlarge the list clip
		// region; other modes set the button label. The sword-spend cost is hidden for FriendRaid,
		// shown for GuildWar and GlobalRaid and left as it is elsewhere.
		switch( GlobalData.Instance.CoreType )
		{
		case ECoreType.None:
			if( GoBattleButton != null )
			{
				GoBattleButton.gameObject.SetActive(false);
				mDecoObject.SetActive( false );
				mScrollViewMyHeros.panel.baseClipRegion = new Vector4( 0, -60, 540, 560 );
			}
			break;
		case ECoreType.FriendRaid:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_FRIEND_RAID" );
            SwordSpend_Obj.SetActive(false);
			break;
		case ECoreType.Colosseum:
			if( GoBattleButton != null )
			{
				GoBattleButton.gameObject.SetActive(false);
				mDecoObject.SetActive( false );
				mScrollViewMyHeros.panel.baseClipRegion = new Vector4( 0, -60, 540, 560 );
			}
			break;
		case ECoreType.GuildBattle:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_GUILD_BATTLE" );
			break;
		case ECoreType.GuildRaid:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_GUILD_RAID" );
			break;
		case ECoreType.GuildWar:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_GUILD_WAR" );
            SwordSpend_Obj.SetActive(true);
			break;
		case ECoreType.GlobalRaid:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_GLOBAL_RAID" );
            SwordSpend_Obj.SetActive(true);
			break;
		case ECoreType.FriendMatch:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_FRIEND_MATCH" );
			break;
		default:
			mLblStartButton.text = DataString.Get( "UI_LABEL_BUTTON_GO_MISSION" );
			break;
        }
	}

	void OnBattleStartButton()
	{
        // A second press while one is in progress is ignored, and an empty group shows an alert
        // and releases the flag.
        if (mbBattleStartPress) return;
        mbBattleStartPress = true;
        
        cPlacementGroupManager.cGroupInfo gi = cPlacementGroupManager.Instance.AccessGroupInfo();
        if (gi.isEmpty())
        {
            Popup.Show(DataString.Get("POPUP_ALERT_PLACEMENT_EMPTY"));
            mbBattleStartPress = false;
            return;
        }
		
        // The callback runs immediately: it syncs the group into cGlobalPlacement, releases the
        // press flag and dispatches on CoreType; a mode without a case, such as None, does
        // nothing.
        registLeaderHero(()=>{
            cGlobalPlacement.Instance.setGroupInfo(gi);
            mbBattleStartPress = false;
            switch (GlobalData.Instance.CoreType)
            {
            case ECoreType.None:
                    break;
            case ECoreType.Normal:
                LoadNormalStartMenu();
                break;
            case ECoreType.FriendRaid:
                LoadFriendRaidStartMenu();
                break;
			case ECoreType.GuildBattle:
				LoadGuildBattle ( );
				break;
			case ECoreType.GuildRaid:
					
				LoadGuildRaid ( );
				break;
			case ECoreType.GuildWar:
				LoadGuildWar ( );
				break;
			case ECoreType.GlobalRaid:
				LoadGlobalRaid ( );
				break;
			case ECoreType.InfiniteOrdeal:
				LoadInfiniteOrdealStartMenu();
				break;
			case ECoreType.InfiniteChallenge:
				LoadInfiniteChallengeStartMenu();
				break;
			case ECoreType.NewLand:
				LoadNewLandStartMenu();
				break;
            }
        });
    }

    #region T_TouchHeroManagement
    void ResultHeroSync(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		case 200:
			{
				// Each hero in the simplified list is added when UserInfo lacks its mercenary_no,
				// skipping entries AddDetailHero rejects, and synced otherwise; the max-level list
				// is refreshed afterwards.
				LitJson.JsonData ResInfo = LocalDefine.getSimpleHeroListWithJsonData(res.ResultJson);
                
				if (ResInfo == null || ResInfo.IsArray == false) return;


				cUserInfo UserInfo = GlobalData.Instance.UserInfo;
				cHeroInfo hero_info = null;
				int nHerosCount = ResInfo.Count;
				for (int i = 0; i < nHerosCount; ++i)
				{
					int merc_no = (int)ResInfo[i]["mercenary_no"];
                    hero_info = UserInfo.GetHero(merc_no);

					if (hero_info == null)
					{
						hero_info = LocalDefine.AddDetailHero(ResInfo[i], true);
						if (hero_info == null) continue;
						UserInfo.AddOldHero(hero_info);
					}
					else
					{
						LocalDefine.SyncHero(hero_info, ResInfo[i], true);
					}
				}
				LocalDefine.SetMaxLevelHeroInfoNoList(res.ResultJson);
				next_step_callback(1);
			}break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			string network_error_msg = DataString.GetNetErrMsg(res);			
						
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			};
			
		}break;
		}
    }
	#endregion

    private bool IsShowFriendList()
    {
        // The friend picker is skipped when cLockMenuManager reports menu 22 locked.
        if ( cLockMenuManager.Instance.IsLock( 22 ) )
        {
            return false;
        }

        return true;
    }

	public void SpendSwordAni(delegateBattleStartButton callback = null)
	{
        // Starts ieSpendSwordAni as a coroutine on this component.
        base.StartCoroutine(ieSpendSwordAni(callback));
    }
    
    public IEnumerator ieSpendSwordAni(delegateBattleStartButton callback = null)
    {
		// Input is locked for one second while the sword-spend animation object is shown, then
		// unlocked before the callback runs.
		ScreenLock.Instance.LockWithoutImg();
        SwordSpendAni_Obj.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        ScreenLock.Instance.UnLock();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// This overload copies the group's five hero numbers as they stand, including any -1
    /// placeholders, before the trailing 0. Unlike GetPartyInfo(bool), it does not filter out
    /// friend or dead heroes.
    /// </summary>
    private int[] GetPartyInfo()
    {
        int[] pos_hero_no = new int[6] { -1, -1, -1, -1, -1, 0 };
        var gi = cPlacementGroupManager.Instance.AccessGroupInfo();
        for (int i = 0; i < gi.mHeroNos.Length; ++i)
        {
            pos_hero_no[i] = gi.mHeroNos[i];
        }
        return pos_hero_no;
    }
	
	private int[] GetItemInfo()
	{
		// Six item entries, each left at the int default of 0.
		int[] pos_item_no = new int[6];

		
		return pos_item_no;
	
	}
    

	#region Fire Hero Function 

	void doSetMultiFire()
	{
		// Selection is cleared before entering sale mode; setting ChoiceType then creates
		// mFireList and the sale UI through UpdateSubject.
		PrevMultiSellInit();
		ChoiceType = EHeroChoiceType.MULTI_SELL;
	}

	public override void doSelectSellHeroItem(int pos, cUIScrollListBase in_item)
	{
		// Toggles the hero at pos: if already marked it is removed and unchecked, otherwise it is
		// added after IsAddFireList's checks.
		cHeroChoice item = (cHeroChoice)in_item;

		if (IsDeleteFireHeroList(mHeroList[pos], item)) return;
		InsertFireHeroList(mHeroList[pos], item);
	}

	bool IsDeleteFireHeroList(cHeroInfo hero_info, cHeroChoice hero_item = null	)
	{
		// Matches by hero_no but removes the given object only when the list contains it, then
		// redraws the count and cost.
		for(int i = 0; i < mFireList.Count; ++i)
		{
			if(mFireList[i].hero_no == hero_info.hero_no)
			{
				if(mFireList.Contains(hero_info))
				{
					mFireList.Remove(hero_info);
				}
				if(hero_item != null)
				{
					hero_item.SetCheck(false);
				}
				UpdateMultiFireUI();
				return true;
			}
		}
		return false;
	}

	void InsertFireHeroList(cHeroInfo hero_info, cHeroChoice hero_item = null)
	{
		if(!IsAddFireList(hero_info)) return;
		mFireList.Add(hero_info);
		hero_item.SetCheck(true);
        UpdateMultiFireUI();
	}

	bool IsAddFireList(cHeroInfo hero_info)
	{
		// Refuses hero -999, heroes in any party group or the infinity tower group, and heroes not
		// Active, each with its own message. The size limit is checked last, so with 10 marked an
		// eleventh eligible hero opens the sell-now prompt and is not added.
		if (hero_info.hero_no == -999)
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE_HERO"));
			return false;
		}
		
		List<cHeroInfo> all_placement_herolist = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		if(all_placement_herolist.Contains(hero_info))
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_BY_GROUP"));
			return false;
		}

		List<cHeroInfo> tower_placement_herolist = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
		if(tower_placement_herolist.Contains(hero_info))
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_BY_GROUP"));
			return false;
		}

		if(hero_info.hero_status != cHeroInfo.EHeroStatus.Active)
		{
			Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_FIRE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_BY_STATUS"));
			return false;
		}

		if(mFireList.Count >= FIRE_MAX_CNT)
		{
			Popup msgBox = Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_HERO_TITLE"), 
			                          DataString.Get("UI_LABEL_MULTI_SELL_HERO_ASK"), 
			                          Popup.Type.YESNO);
			msgBox.clickOk = () => {
				doMultiFire();
			};
			return false;
		}

		return true;
	}

	void doMultiFire()
	{
		// An empty list does nothing; when any marked hero has grade 3 or more the player confirms
		// first.
		if(mFireList.Count <= 0) return;
		
		if(IsFireOverThreeGrade())
		{
			Popup msgBox = Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_HERO_TITLE"), 
			                          DataString.Get("UI_LABEL_MULTI_SELL_HERO_OVER_GRADE"), Popup.Type.YESNO);
			msgBox.clickOk = () => {
				SellFireList();

			};
		}
		else
		{
			SellFireList();
		}
	}

	void SellFireList()
	{
		// OnFinish runs the same cleanup on success or failure: unlock, clear IsChangeParty, leave
		// sale mode, force a hero list reload from UserInfo and update the slot count label.
		List<int> fire_no_list = new List<int>();
		for(int i = 0; i < mFireList.Count; ++i)
		{
			fire_no_list.Add(mFireList[i].hero_no);
		}

		ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
 			ScreenLock.Instance.UnLock();
			
			IsChangeParty = false;
        	doGlobalCancel();			
			HeroList = null;
			Init0();
			
			 mLblHeroSlotInfoCur.text = UserInfo.mMercenaries.Count.ToString();
        };
		Protocol.HeroSell(fire_no_list.ToArray(), new tNetworkReceiver(this, ResultSellHeroItem));

	}
	
	void ResultSellHeroItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
        int nResult = res.Status;

        switch (nResult)
        {
		case 200:
	        {
	            // Sold heroes are removed from UserInfo by reading mFireList, which must still be
	            // filled here because leaving sale mode clears it; the new gold balance is then
	            // taken from the response.
	            cUserInfo UserInfo = GlobalData.Instance.UserInfo;
				for(int i = 0; i < mFireList.Count; ++i)
				{
					UserInfo.RemoveHero(mFireList[i].hero_no);
				}
	            int add_gold = Util.ParseInt(res.ResultJson["add_gold"]);
	            UserInfo.mGold = Util.ParseInt(res.ResultJson["current_gold"]);
			
				next_step_callback(1);
	        }
	        break;
		default:
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			string network_error_msg = DataString.GetNetErrMsg(res);			
						
			Popup result = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), network_error_msg, Popup.Type.OK);
			result.clickOk = () =>
			{
				next_step_callback(0);
			};
			
		}break;
        }

    }

	bool IsFireOverThreeGrade()
	{
		// True when any marked hero has grade 3 or higher.
		for(int i = 0; i < mFireList.Count; ++i)
		{
			if(mFireList[i].hero_data.grade >= 3) return true;
		}
		return false;
	}

	void doMultiFireCancel()
	{
		ChoiceType = EHeroChoiceType.NONE;
	}

	void HeroChoiceCheckActiveReset()
	{
		for(int i = 0; i < mHeroChoiceItems.Length; ++i)
		{
			if(mHeroChoiceItems[i] == null) continue;
			mHeroChoiceItems[i].SetCheck(false);
		}
	}

	void UpdateMultiFireUI()
	{
		// The sale panel shows the marked count against FIRE_MAX_CNT and the summed sell price.
		mMultiFire.UpdateCount(mFireList.Count, FIRE_MAX_CNT);
        mMultiFire.UpdateCost(GetFireListCost());
	}
	
	int GetFireListCost()
	{
		// Sums getSellCost over the marked heroes; prices of 100, 250 and 50 give 400.
		int cost = 0;
		for(int i = 0; i < mFireList.Count; ++i)
		{
			cost += mFireList[i].getSellCost();
		}
		return cost;
	} 

	public void UpdateSubject(cSubjectParam param)
	{
		// Observer entry point registered in Awake; only cHeroChoiceTypeParam is handled, first
		// the data and then the list frame UI.
		if(param is cHeroChoiceTypeParam)
		{
			UpdateHeroChoiceType(param as cHeroChoiceTypeParam);
		}
	}
	
	void UpdateHeroChoiceType(cHeroChoiceTypeParam param)
	{
		UpdateChoiceTypeData(param.ChoiceType);
		UpdateListFrameUI(param.ChoiceType);
	}
	
	void UpdateChoiceTypeData(EHeroChoiceType choice_type)
	{
		// NONE clears mFireList when it exists; MULTI_SELL clears it or creates it on first use,
		// so later code can rely on it being non-null in sale mode.
		switch(choice_type)
		{
		case EHeroChoiceType.NONE:
			if(mFireList != null)
			{
				mFireList.Clear();
			}
			break;
		case EHeroChoiceType.MULTI_SELL:
			if(mFireList != null)
			{
				mFireList.Clear();
			}
			else
			{
				mFireList = new List<cHeroInfo>();
			}
			break;
		}
	}

	void UpdateListFrameUI(EHeroChoiceType choice_type)
	{
		// NONE restores the normal buttons, hides the sale panel, unchecks every list item and
		// plays the closing animation; MULTI_SELL hides the buttons and starts the opening
		// coroutine.
		switch(choice_type)
		{
		case EHeroChoiceType.NONE:
			mButtons.SetActive(true);
			mMultiFire.gameObject.SetActive(false);
			mMultiFireButton.SetActive(true);
			HeroChoiceCheckActiveReset();
			StartMultiFireOffUIAnimation();
			break;
		case EHeroChoiceType.MULTI_SELL:
			mButtons.SetActive(false);
			StartCoroutine(StartMultiFireUIAnimation());
			break;
		}
	}

	IEnumerator StartMultiFireUIAnimation()
	{
		// Shows the sale panel sized for FIRE_MAX_CNT, hides the sale button, plays "Multi_Fire"
		// and waits for the clip's length.
		mMultiFire.gameObject.SetActive(true);
		mMultiFire.Init(FIRE_MAX_CNT);
		mMultiFireButton.SetActive(false);
		string anim_name = "Multi_Fire";
	    AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
	    GetComponent<Animation>().Play(anim_name);
	    yield return new WaitForSeconds(clip.length);
	}
	
	void StartMultiFireOffUIAnimation()
	{
		// Plays "Multi_Fire_off" without waiting for it to end.
		string anim_name = "Multi_Fire_off";
	    AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
	    GetComponent<Animation>().Play(anim_name);
	}
	#endregion
	

	
	void doMultiFireOK()
	{
	}

    public override void onResume()
    {
        // Drops the selection, forces the hero list to reload from UserInfo, rebuilds everything
        // through Init0 and refreshes the slot count label.
        base.onResume();

        PrevMultiSellInit();

		HeroList = null;
		
		
		Init0();
		
		 mLblHeroSlotInfoCur.text = UserInfo.mMercenaries.Count.ToString();
    }

    public virtual void ChangeHeros(List<int> hero_no_list)
    {
        // check_list keeps the full request because hero_no_list, the caller's own list, is
        // consumed below.
        List<int> check_list = new List<int>(hero_no_list);
        cPlacementGroupManager.cGroupInfo gInfo = cPlacementGroupManager.Instance.AccessGroupInfo();
        // Requested heroes already in the group are dropped; RemoveAt(i--) keeps the index on the
        // element that slides into the freed place.
        for (int i = 0; i < hero_no_list.Count; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                if (gInfo.mHeroNos[j] == hero_no_list[i])
                {
                    hero_no_list.RemoveAt(i--);
                    break;
                }
            }
        }
        // Empty slots, marked -1, are filled in order first.
        for (int i = 0; i < 5 && hero_no_list.Count > 0; ++i)
        {
            if (gInfo.mHeroNos[i] != -1) continue;
            gInfo.mHeroNos[i] = hero_no_list[0];
            hero_no_list.RemoveAt(0);
        }
        gInfo.verifyLeader();
        // Heroes still left replace slots holding neither the leader nor a requested hero:
        // requesting 20, 30 and 40 for slots 10, -1, 5, 7, 8 with leader 5 gives 30, 20, 5, 40, 8.
        for (int i = 0; i < 5 && hero_no_list.Count > 0; ++i)
        {
            if (gInfo.mHeroNos[i] == gInfo.mLeaderHeroNo) continue;
            if (check_list.Contains(gInfo.mHeroNos[i])) continue;
            gInfo.mHeroNos[i] = hero_no_list[0];
            hero_no_list.RemoveAt(0);
        }
        // The sort number is saved before doGlobalCancel so the same group is selected and
        // reloaded afterwards.
        int current_sort = gInfo.mSortNo;
        cPlacementGroupManager.Instance.updateGroupInfo(gInfo.mSortNo, gInfo.mLeaderHeroNo, gInfo.mHeroNos[0], gInfo.mHeroNos[1], gInfo.mHeroNos[2], gInfo.mHeroNos[3], gInfo.mHeroNos[4]);
        doGlobalCancel();
        cPlacementGroupManager.Instance.mGroupType = cPlacementGroupManager.Grouptype.NONE;
        mGroupManager.setCurrentGroupIndex(current_sort);


        loadPlacementHeros();
        initHeroList(true);

        autoGetLeader();
        initSkillInfo();
        if (mScrollViewMyHeros != null)
            mScrollViewMyHeros.ScrollRatio = 0;
    }
}
