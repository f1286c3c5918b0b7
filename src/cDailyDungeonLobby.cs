/*
 * Runs the daily dungeon lobby scene. It fills the hero placement controller with party data, sets
 * the dungeon title from the current stage type, and drives the start flow. Starting saves the
 * party, requests recommended helpers, and fetches the player's friend list if it is not loaded
 * yet. It then opens a helper choice popup whose start callback sends the battle start request and
 * loads the battle scene. Each network step locks the screen, assigns Protocol.OnFinish before
 * sending, and continues only on success, while mRecommendFriends carries the parsed helpers from
 * the recommendation response to the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cDailyDungeonLobby : cUIHeroManagementBaseByScene
{
	public cDailyDungeonLobbyInfo	DailyDungeonLobbyInfo;
    public UILabel                  DailyDungeonTitleLabel;

    /// <summary>
    /// Filled by ResultFriendRecommendList with one slot per entry of the response list and handed
    /// to the popup by LoadFriendList; a slot stays null when no hero data is found even after the
    /// placeholder ids.
    /// </summary>
    private cFriendInfo[] mRecommendFriends;

	#region ManagementSetData
	protected override void ManagementSetData()
	{
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> party_all_info = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		
		MakePartyDataWithMission(party_all_info);				// 일반 스테이지
		MakePartyDataWithSocial(party_all_info);				// Top Nav Tab 부분
		MakePartyDataWithNewLand(party_all_info);				// Top Nav Tab 부분 + NewLand 와 관련된 상단부분
		MakePartyDataWithInfiniteOrdeal(party_all_info);		// InfiniteOrdeal 와 관련 부분
		MakePartyDataWithInfiniteChallenge(party_all_info);		// Infinite Challenge 와 관련 부분

		// The sort-number index 1 is replaced by 2 before conversion to a client index;
		// OnTeamBatchButton applies the same mapping, so both open the Mission view on the same
		// group.
		int group_index = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
		if( group_index == 1 )
			group_index = 2;
		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(group_index), party_all_info, null);
	}
	#endregion
	
 	#region Start
    public override void Start()
    {
		base.Start();

		ManagementSetData();
        DailyDungeonLobbyInfoSetData();

        DataFormStage stage_data = GlobalStageSetting.Instance().GetStage();
        // Only the daily and gold-and-exp stage types set a title; for any other type the label
        // keeps whatever text it already has.
        if (stage_data.type == Types._dSTAGE_TYPE_DAILY)
        {
            DailyDungeonTitleLabel.text = DataString.Get("UI_LABEL_DUNGEON_DAILY");
        }
        else if (stage_data.type == Types._dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON)
        {
            DailyDungeonTitleLabel.text = DataString.Get("UI_LABEL_DUNGEON_EVERYDAY");
        }
        // Input is blocked without an image until the frame drop wait completes, and only then is
        // the screen unlocked and CreateFinished called.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }
	
	#endregion

    #region Update
    public override void Update()
    {
		base.Update();
    }
	#endregion

	/// <summary>
	/// 일일던전정보 셋팅
	/// </summary>
    private void DailyDungeonLobbyInfoSetData()
    {
		DailyDungeonLobbyInfo.SetData();
    }

    #region BuildCommon
    /// <summary>
    /// 일반던전시작
    /// </summary>
    private void OnStartButton()
    {
        GlobalData.Instance.CoreType = ECoreType.Normal;
        // The party is saved first, and the start menu loads only when the save reports success,
        // so a failed save leaves the player in the lobby.
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success)=> 
        {
            if(is_success)
                LoadNormalStartMenu();
        });
    }

    private void doBack()
    {
        // Going back also saves the party, and the previous scene loads only if that save
        // succeeds.
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success) =>
        {
            if (is_success)
                SceneChanger.LoadLevelPrev();
        });
    }

   

    private void OnTeamBatchButton()
    {
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (bool is_success)=> {
            if(is_success)
            {
                int group_index = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
                if( group_index == 1 )
                    group_index = 2;
                cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(group_index));
            }
        });
    }

    /// <summary>
    /// 일반던전시작메뉴 render
    /// </summary>
    private void LoadNormalStartMenu()
    {
        // Stops here when cMissionLobby blocks a mission battle start for the argument 1;
        // otherwise the recommendation, friend list and popup steps run, and BattleNormal loads
        // from the final callback.
        if (cMissionLobby.IsPreventMissionBattleStart(1))
            return;

        LoadRecommendFriendList(() =>      
        {
            SceneChanger.LoadLevelPPL("BattleNormal");           
        });
    }

    private void LoadRecommendFriendList(PopupBase.ResultHandler callback)
    {
        ScreenLock.Instance.LockNetwork();
        // OnFinish is assigned before the request is sent, so the screen is unlocked when the call
        // finishes; the friend list step, which reads mRecommendFriends, runs only on success.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
                LoadFriendList(callback);
        };
        // Requests recommendations for the current stage's field with the argument 3 and forced
        // retry; ResultFriendRecommendList parses the response.
        Protocol.RecommendFriendList(GlobalStageSetting.Instance().GetStage().field_info_no, 3, new tNetworkReceiver(this, ResultFriendRecommendList, cNetworkManager.ERetryType.ForceRetry));       
    }

    /// <summary>
    /// Handles the battle start response: a failure reports 0 to the network queue, either at once
    /// for a global error or after a popup is dismissed, while success stores the response and
    /// updates user state before reporting 1.
    /// </summary>
    private void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            // A 411 removes the helper's leader hero number from the friend data and then still
            // falls through to the generic error popup, because only 402 returns early.
            if (status == 411)
            {
                GlobalData.Instance.UserInfo.RemoveFriend(GlobalData.Instance.mHelperInfo.LeaderHero.hero_no);
            }
            if (status == 402)
            {
                // A 402 shows the day-change notice; confirming it reports failure and loads the
                // Lobby scene.
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_TODAYDUNGEON_CHANGE_DAY")).clickOk = () => 
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevel("Lobby");
                };
                return;
            }
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };
            return;
        }


		JsonData result_json = res.ResultJson;

		// The whole response is kept in LocalDefine.BattleStartData, and AP and its charge time
		// are overwritten from it.
		LocalDefine.BattleStartData = result_json;

		cUserInfo user_info = GlobalData.Instance.UserInfo;
		user_info.mAp				= (int)result_json["ap"];
		user_info.mApUpdateTime		= (int)result_json["ap_charge_dt"];

        // Gold is read from the response only while macro auto play is enabled and the
        // current_gold key is present; otherwise the stored gold is left unchanged.
        if (cMacroAutoPlay.Instance.mbEnabled)
        {
            if (result_json.Contains("current_gold"))
            {
                user_info.mGold = (int)result_json["current_gold"];
            }
        }

        // For a real helper, the reuse cooldown from the response is stored, and the current
        // timestamp is saved under a preference key built from that helper's user number.
        if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
        {
            GlobalData.Instance.mHelperInfo.use_friend_left_sec = Util.ParseInt(result_json["left_friend_reuse_sec"]);

            cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo), cTime.ToTimestamp(), true);
        }

        next_step_callback(1);
   
    }

    private bool IsEliteDungeon()
    {
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        return LocalDefine.IsEliteStage(stage.type);
    }

    private bool IsDailyDungeon()
    {
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        if (stage.type == Types._dSTAGE_TYPE_DAILY)
            return true;

        return false;
    }

    /// <summary>
    /// Builds the helper choice popup as a child of the NGUI popup event handler object and fills
    /// it with the recommended helpers. Its BattleStartCallback runs the day check, sends the
    /// battle start, counts an elite play on success, and calls callback only after the start
    /// animation finishes; a failed request calls the popup's own failure handler instead.
    /// </summary>
    private void ShowFriendList(cFriendInfo[] friends, PopupBase.ResultHandler callback)
    {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cCommandFriendChoice ui = popup.GetComponent<cCommandFriendChoice>();
        ui.setData(friends);

        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, null);

        ui.BattleStartCallback = (failed_callback) =>
        {
            //당일던전입장평일체크
            if (GlobalStageSetting.Instance().GetStage().type == Types._dSTAGE_TYPE_DAILY && this.IsChangeDay() == true && GlobalData.Instance.SpecialField.IsUserBoughtDailyDungeonCount() == false)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_TODAYDUNGEON_CHANGE_DAY"));
                return;
            }

            SendBattleStartNormal((is_success) =>
            {
                if (is_success)
                {
                    if (IsEliteDungeon())
                        GlobalData.Instance.SpecialField.AddUseEliteFieldPlayCount(GlobalStageSetting.Instance().GetStage().stage_info_no);

                    ui.StartGameAni(() =>
                    {
                        if (callback != null)
                            callback();
                    });
                }
                else
                {
                    if (failed_callback != null)
                        failed_callback();
                }
            });
        };
    }

    /// <summary>
    /// 일일던전시간체크
    /// </summary>
    /// <returns></returns>
    private bool IsChangeDay()
    {
        // Pairs each weekday with one field number and returns true when the current stage's field
        // differs. For example, on Monday a stage with field 302 gives true and one with field 301
        // gives false.
        System.DateTime time = cTime.ToDateTime(cTime.Now_Unix);
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        switch (time.DayOfWeek)
        {
            case System.DayOfWeek.Monday:
                return stage.field_info_no != 301;
            case System.DayOfWeek.Tuesday:
                return stage.field_info_no != 302;
            case System.DayOfWeek.Wednesday:
                return stage.field_info_no != 303;
            case System.DayOfWeek.Thursday:
                return stage.field_info_no != 304;

            case System.DayOfWeek.Friday:
                return stage.field_info_no != 305;
            case System.DayOfWeek.Saturday:
                return stage.field_info_no != 306;
            case System.DayOfWeek.Sunday:
                return stage.field_info_no != 307;
            default:
                return false;
        }
    }

    private void SendBattleStartNormal( PopupBase.ResultHandlerBool callback)
    {
        // With no helper, or one that is not real, helper number 0 and is_recommend false are
        // sent; is_recommend is true only for a helper of Recommend type.
        int helperno = 0;
        bool is_recommend = false;
        if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
        {
            helperno = GlobalData.Instance.mHelperInfo.mUserNo;
            is_recommend = (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend);
        }
		// is_fake_friend depends only on whether any helper info exists, real or not.
		bool is_fake_friend = false;
        //가짜 영웅
        if(GlobalData.Instance.mHelperInfo!=null){
			is_fake_friend = true;
		}
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) => 
        {
            ScreenLock.Instance.UnLock();
            if (callback != null)
                callback(is_success);
        };
		// Sends the stage, the slot-indexed party with dead heroes included, the item array, the
		// helper data and the list of hero info numbers; ResultStartBattleNormal handles the
		// response.
		Protocol.BattleStartNormal(
										GlobalStageSetting.Instance().GetStage().stage_info_no, 
										GetPartyInfo(true), 
										GetItemInfo(),
										helperno, 
										is_recommend,
			                            is_fake_friend,									//가짜 영웅
										GetPartyInfoNo(true),
										new tNetworkReceiver(this, ResultStartBattleNormal, cNetworkManager.ERetryType.ForceRetry));
	}
	
	
		/// <summary>
	/// 파티에 속해 있는 영웅을 리턴 한다.
	/// </summary>
	/// <param name="includeDead">죽었나? [포함해?]</param>
	/// <returns></returns>
	protected int[] GetPartyInfo(bool includeDead)
	{
		// Slots that no hero fills keep -1.
		int[] party = new int[]{ -1, -1, -1, -1, -1, 0 };		// last value is a party king index.

		// Points the shared placement singleton at the current group before reading locations, so
		// the result reflects that group; GetPartyInfoNo does the same.
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for( int i=0; i<locations.Count; ++i )
		{
			if( locations[i].Hero == null )
				continue;
		
			// Only Normal-type heroes count, so Friend-type heroes in the grid are skipped.
			if( locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal )
				continue;
		
			if( !includeDead && locations[i].Hero.IsDead )
				continue;
		
			// Each grid cell (i, j) maps to a party slot, which receives the hero number; a later
			// hero mapping to the same slot overwrites an earlier one.
			int party_index = LocalDefine.GetHeroPositionBySequence(locations[i].i,locations[i].j);
			party[party_index] = locations[i].Hero.hero_no;
		}
		
		return party;
	}

	protected int[] GetPartyInfoNo(bool includeDead)
	{
		// Unlike GetPartyInfo, this returns hero info numbers in location order with no fixed
		// slots, so its length equals the number of qualifying heroes; two placed Normal heroes
		// give a two-element array.
		System.Collections.Generic.List<int> party = new System.Collections.Generic.List<int>();
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for( int i=0; i<locations.Count; ++i )
		{
			if( locations[i].Hero == null )
				continue;
			
			if( locations[i].Hero.HeroType != cHeroInfo.EHeroType.Normal )
				continue;
			
			if( !includeDead && locations[i].Hero.IsDead )
				continue;
			
			int party_index = locations[i].Hero.hero_info_no;
			party.Add(party_index);
		}
		
		return party.ToArray();
	}
	//대표영웅의 부스터 아이템 정보 선택 현재는 비활성화.
	private int[] GetItemInfo()
	{
		//boost info
		int[] item = new int[6];

		return item;
	}

    /// <summary>
    /// Parses the recommendation list into mRecommendFriends, sized to the list count; failures
    /// report 0 in the same way as the battle start handler.
    /// </summary>
    private void ResultFriendRecommendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
		int status = res.Status;

		if( status != 200 )
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = () =>
            {
                next_step_callback(0);
            };
			return;
		}

		JsonData result_json	= res.ResultJson;
		JsonData array			= result_json["list"];
		int count				= array.Count;

		mRecommendFriends		= new cFriendInfo[count];
		for( int i=0; i<count; ++i )
		{
			int			user_no							= (int)			array[i]["user_no"];
			string		nick							= (string)		array[i]["nick_name"];
			string		thumbnail						= (string)		array[i]["thumbnail"];
			int			hero_no							= (int)			array[i]["hero_no"];
			int			hero_info_no					= (int)			array[i]["hero_info_no"];
			int			level							= (int)			array[i]["level"];
			int			leader_mercenary_no				= (int)			array[i]["leader_mercenary_no"];
			// The strengthen and is_real fields are optional and default to 0 when missing.
			int			leader_mercenary_info_no		= Util.ParseInt(array[i]["leader_mercenary_info_no"]);
			int			leader_mercenary_exp			= (int)			array[i]["leader_mercenary_exp"];
			int			leader_mercenary_level			= (int)			array[i]["leader_mercenary_level"];
			int			leader_mercenary_strengthen		= 0;
			if(array[i].Contains("leader_mercenary_strengthen"))
				leader_mercenary_strengthen		= Util.ParseInt(array[i]["leader_mercenary_strengthen"]);
			int			is_real							= 0;
			if( array[i].Contains("is_real") )
				is_real = (int) array[i]["is_real"];
			
			DataFormHero hero_data = GameData.Instance.mHeros.GetHero(leader_mercenary_info_no);
			// When the leader hero is not in game data, a placeholder is used: the mercenary
			// number becomes i + 1, and the info number is picked by index, so i = 0 and i = 1 get
			// their own ids while i = 2 and later keep the value set before the switch.
			if( hero_data == null )
			{
				leader_mercenary_no = i + 1;
				leader_mercenary_info_no = 1108;
				switch( i )
				{
				case 0:	leader_mercenary_info_no = 1004;	break;
				case 1:	leader_mercenary_info_no = 1015;	break;
				case 2:	/* default */						break;
				}
			}
			
			// The hero is looked up again; if the placeholder is missing too, this entry's slot
			// stays null.
			hero_data = GameData.Instance.mHeros.GetHero(leader_mercenary_info_no);
			if( hero_data != null )
			{
				cFriendInfo friend_info			= new cFriendInfo();
				// An is_real of 0, or a missing key, makes a FakeFriend; any other value makes a
				// Recommend friend.
				friend_info.mFriendType			= (is_real == 0) ? cFriendInfo.EFriendType.FakeFriend : cFriendInfo.EFriendType.Recommend;
				
				if( friend_info.mFriendType == cFriendInfo.EFriendType.FakeFriend )
				{
					// For a fake friend, the level is the field's fake-friend level capped at the
					// hero's max level (a field value of 50 with maxLv 40 gives 40), and the
					// experience is recomputed for that level.
					level = Mathf.Min(LocalDefine.GetFakeFriendLeaderHeroLevel(GlobalStageSetting.Instance().GetStage().field_info_no), hero_data.maxLv);

					leader_mercenary_exp = LocalDefine.GetHeroExpWithRate(level, hero_data.levelUpExpRate);
				}

				friend_info.mNick				= nick;
				friend_info.thumbnail			= thumbnail;
				friend_info.mCurrentLordNo		= hero_no;
				friend_info.LordInfo			= new cLordInfo(hero_info_no, level);
				friend_info.setFriendUserNo(user_no);
				
				cHeroInfo leader_info			= new cHeroInfo(leader_mercenary_no, hero_data);
				leader_info.HeroType			= cHeroInfo.EHeroType.Friend;
				leader_info.LevelInfo.Exp		= leader_mercenary_exp;
				leader_info.status.HP			= leader_info.status.MAX_HP;
				leader_info.UpgradeLevelInfo.mCurrStrengthenLevel	= leader_mercenary_strengthen;
				// Strengthen experience is taken for the level one below the current strengthen
				// level, using the hero's rate and grade.
				leader_info.UpgradeLevelInfo.mCurrStrengthenExp		= GameData.Instance.mLevelUpExp.GetStrenthenExp((leader_mercenary_strengthen - 1), leader_info.hero_data.strengthen_exp_rate, leader_info.hero_data.grade);
				// Strengthen beyond the default cap is recorded as limit breaks; for example,
				// strengthen 12 with a default cap of 10 gives LimitBreakCount 2.
				if (leader_mercenary_strengthen > leader_info.LevelInfo.DefaultMaxStrengthenLevel)
				{
					leader_info.LevelInfo.LimitBreakCount = leader_mercenary_strengthen - leader_info.LevelInfo.DefaultMaxStrengthenLevel;
				}
				friend_info.LeaderHero			= leader_info;
				mRecommendFriends[i]			= friend_info;
			}
		}
	
		// Success is reported even when some slots were left null.
		next_step_callback(1);
	}

    /// <summary>
    /// Requests the player's friend list only when UserInfo.friends is null; otherwise the popup
    /// opens at once. Either way the popup receives mRecommendFriends, not the friend list.
    /// </summary>
    private void LoadFriendList( PopupBase.ResultHandler callback)
    {
        cUserInfo my_friends = GlobalData.Instance.UserInfo;
        if (my_friends.friends == null)
        {
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = (bool is_success) => 
            {
                ScreenLock.Instance.UnLock();
                if (is_success)
                    ShowFriendList(mRecommendFriends, callback);
            };
            Protocol.FriendList(new tNetworkReceiver(this, ResultFriendList, cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            ShowFriendList(mRecommendFriends, callback);
        }
    }


    private void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
		int status = res.Status;

		if( status != 200 )
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                .clickOk = () =>
            {
                next_step_callback(0);
            };
			return;
		}
		
		// Friend data is read into UserInfo before success is reported.
		GlobalData.Instance.UserInfo.readFriends(res);
		next_step_callback(1);	
	}
    #endregion	
}
