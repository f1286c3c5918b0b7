/*
 * Shared request logic for friend list rows: starting a match against a friend, sending the friend
 * an honor gift, and visiting the friend's lobby. Subclasses set mFriend, which every method here
 * reads. Each action locks the screen, assigns Protocol.OnFinish to unlock it, and sends a request
 * whose reply goes to a Result method; that method updates friend or global state and reports 1 or
 * 0 to next_step_callback. The gift-sent state lives both in mFriend.isSendHonor and in saved user
 * prefs keyed by the friend's user number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cUILobbyFriendsListItemBase : cUIScrollListBase
{
    /// <summary>
    /// Stored in isSendHonor and in the per-friend pref; 1 marks the friend as already gifted.
    /// </summary>
    protected const int IS_SEND_NOT_HONOR_FRIEND = 0;
    protected const int IS_SEND_HONOR_FRIEND = 1;

    public delegate void DelegateLobbyFriendListItem();

    public DelegateLobbyFriendListItem GiftHonorCallback;

    protected cFriendInfo mFriend;

	protected void doMatch()
	{
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
        };
		// The match request uses ForceRetry, while the gift request below uses NoRetry.
		Protocol.FriendMatch( mFriend.mUserNo, new tNetworkReceiver( this, ResultMatch, cNetworkManager.ERetryType.ForceRetry ) );
	}

	protected void ResultMatch( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status_code = res.Status;
		switch( status_code )
		{
		case 200:
			{
				// 플레이  	
				mFriend.clearHeros();
				
				JsonData result_json = res.ResultJson;
				LocalDefine.BattleStartData = result_json;
				
				// The friend's hero list was cleared above so it holds only the heroes in this
				// reply's "target" list; heroes for which AddDetailHero returns null are skipped.
				JsonData target_list = LocalDefine.getSimpleHeroListWithJsonData( result_json[ "target" ] );
				for( int i = 0; i < target_list.Count; ++i )
				{
					cHeroInfo hero = LocalDefine.AddDetailHero( target_list[ i ], true );
					if ( hero != null )
						mFriend.AddOldHero( hero );
				}
								
				// FriendInfo and CoreType are set before the battle scene load is started, so both
				// already hold this friend and FriendMatch when loading begins.
				GlobalData.Instance.FriendInfo = mFriend;
				GlobalData.Instance.CoreType = ECoreType.FriendMatch;
				
				
		        SceneChanger.LoadLevelPPL(GlobalData.Instance.GetBattleScene());
				next_step_callback( 1 );
			} break;
		default:
            {
                // 일반 네트워크 에러 처리.
                if (res.is_global_error == true)
                {
                    // Global errors report 0 without a popup here; other statuses report 0 only
                    // after the error popup's OK is clicked.
                    next_step_callback(0);
                    return;
                }

                // 기타 에러.
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                };
            } break;
		}
	}

    protected virtual void doGift()
    {
        // 명예 선물 보내기.
        if (mFriend.IsSendHonorFriend())
        {   // 이미 보냄 친구~
            Popup.Show(DataString.Get("UI_TEXT_FRIEND_GIFT_IMPOSSIBLE"), DataString.Get("UI_TEXT_FRIEND_GIFT_IMPOSSIBLE_DESC"));
            return;
        }

        // OnFinish covers both outcomes: success shows a popup with the nickname put in place of
        // <>FRIEND_NICK<>, while failure saves the same gifted flag a successful reply sets, in
        // prefs and in mFriend.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success == true)
            {
                Popup.Show(DataString.Get("UI_TEXT_FRIEND_GIFT", new object[] { "<>FRIEND_NICK<>", mFriend.mNick }), Popup.Type.OK).clickOk = () =>
                    {
                        
                    };
            }
            else
            {   // 실패.
                //  -이미 선물한 경우.
                //  -7일이 지나지 않은 경우.
                //  -스팸 방지.
                cCustomPrefs.SetInt(PlayerPrefsString.GetSendHonorToFriendUse(mFriend.mUserNo), IS_SEND_HONOR_FRIEND, true);
                cCustomPrefs.Save_UserData();

                mFriend.isSendHonor = IS_SEND_HONOR_FRIEND;
            }
        };
        Protocol.SendHonor(mFriend.mUserNo, new tNetworkReceiver(this, ResultSendHonor, cNetworkManager.ERetryType.NoRetry));
    }

    private void ResultSendHonor(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status_code = res.Status;
        switch (status_code)
        {
            case 200:
                {
                    /*
                     "gift_honor":{"t":"G_REWARD","glt":1455068842,"game":{"honor":10,"honor_item_no":1},"orig":{"honor":463493,"honor_item_no":697042},"add":{"honor":10,"honor_item_no":1},"to":{"honor":463503,"honor_item_no":697043}}
                     "result":{"honor":10,"honor_item_no":1}
                     */

                    JsonData input_json = JsonMapper.ToObject(res.Input);
                    int recv_user_no = (int)input_json[ "recv_user_no" ];                                       // value check는 필수가 아니다. 어차피 내부에서 동일해서.
                    // The pref key uses recv_user_no from the request input, not mFriend, and is
                    // saved at once so it persists.
                    cCustomPrefs.SetInt(PlayerPrefsString.GetSendHonorToFriendUse(recv_user_no), IS_SEND_HONOR_FRIEND, true);
                    cCustomPrefs.Save_UserData();
                    
                    JsonData result_json = res.ResultJson;
                    int honor = (int)result_json[ "honor" ];
                    int honor_item_no = (int)result_json[ "honor_item_no" ];

                    // With the reply shown above, honor 10 and honor_item_no 1 give AddItem(1,
                    // HONOR_ITEM_INFONO, 10).
                    GlobalData.Instance.UserInfo.AddItem(honor_item_no, MetaData.HONOR_ITEM_INFONO, honor);

                    mFriend.isSendHonor = IS_SEND_HONOR_FRIEND;

                    // The queue is told of success before the achievement update is sent.
                    next_step_callback(1);

                    GameData.Instance.mGoogleAchievement.QueryUpdateType(5, 1);
                }
                break;
            default:
                {
                    // 일반 네트워크 에러 처리.
                    if (res.is_global_error == true)
                    {
                        // Global errors report 0 without a popup; other failures report 0 only
                        // once the error popup is dismissed.
                        next_step_callback(0);
                        return;
                    }

                    // 기타 에러.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    protected virtual void doVisit()
    {
        // Visiting yourself is refused with a popup before any request is made.
        if (GlobalData.Instance.UserInfo.mUserNo == mFriend.mUserNo)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_VISIT_ME"));
            return;
        }
        
        // A fake friend is shown from local data alone: its hero list is reset to just the leader
        // hero and no request is sent.
        if (mFriend.mFriendType == cFriendInfo.EFriendType.FakeFriend)
        {
            mFriend.clearHeros();
            mFriend.AddOldHero(mFriend.LeaderHero);
            
            cLobbyVisitFriend.mFriendInfo = mFriend;
            cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
        }
        else
        {           
            // OnFinish runs even when the request fails; the visit screen opens only when
            // cLobbyVisitFriend.mFriendInfo holds this friend's profile.
            int user_no = mFriend.mUserNo;
            // user_no is captured so OnFinish compares the stored profile with the friend that was
            // requested; on a match, mFriend is replaced by the profile ResultVisitFriend built.
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = (bool is_success) =>
            {
                ScreenLock.Instance.UnLock();
                if (is_success == false || cLobbyVisitFriend.mFriendInfo == null || cLobbyVisitFriend.mFriendInfo.mUserNo != user_no)
                    return;
                mFriend = cLobbyVisitFriend.mFriendInfo;
                cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
            };
            Protocol.VisitFriend(user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
        }	
    }

    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status_code = res.Status;
        switch (status_code)
        {
            case 200:
                {
                    JsonData result_json = res.ResultJson;

                    // An empty reply reports 1 without storing a profile, so OnFinish opens the
                    // screen only if cLobbyVisitFriend.mFriendInfo already holds this user.
                    if (result_json == null)
                    {
                        next_step_callback(1);
                        return;
                    }

                    int user_no = (int)result_json["user_no"];
                    string nick_name = (string)result_json["nick_name"];
                    int hero_no = (int)result_json["hero_no"];
                    int level = (int)result_json["level"];
                    int leader_mercenary_no = (int)result_json["leader_mercenary_no"];
                    int leader_mercenary_info_no = (int)result_json["leader_mercenary_info_no"];
                    int leader_mercenary_exp = (int)result_json["leader_mercenary_exp"];
                    string guild_name = string.Empty;
                    // guild_name is optional; checking the JsonData as an IDictionary means a
                    // missing key leaves the name empty instead of throwing from the indexer.
                    if (((IDictionary)result_json).Contains("guild_name"))
                    {
                        guild_name = (string)result_json["guild_name"];
                    }

                    cFriendInfo friend_info = new cFriendInfo();
                    // The profile is built with friend type None, and zeros or empty strings fill
                    // the arguments the reply does not carry.
                    friend_info.addFriend(user_no, nick_name, string.Empty, hero_no, 0, level, 0, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp, cFriendInfo.EFriendType.None, 0, 0);
                    friend_info.SetGuildName(guild_name);

                    // Heroes are parsed from the whole reply; the one whose hero_no equals
                    // leader_mercenary_no becomes the leader, e.g. leader_mercenary_no 42 picks
                    // the hero with hero_no 42.
                    JsonData heroList = LocalDefine.getSimpleHeroListWithJsonData(result_json);
                    for (int i = 0; i < heroList.Count; ++i)
                    {
                        cHeroInfo hero = LocalDefine.AddDetailHero(heroList[i], true);
                        if (hero == null)
                            continue;

                        friend_info.AddOldHero(hero);

                        if (hero.hero_no == leader_mercenary_no)
                        {   // 친구 리더 영웅 등록.
                            friend_info.LeaderHero = hero;
                        }
                    }

                    // Storing the profile here is what lets doVisit's OnFinish open the visit
                    // screen.
                    cLobbyVisitFriend.mFriendInfo = friend_info;
                    next_step_callback(1);
                }
                break;
            default:
                {
                    // 일반 네트워크 에러 처리.
                    if (res.is_global_error == true)
                    {
                        // Global errors report 0 at once; any other status waits for the error
                        // popup's OK before reporting 0.
                        next_step_callback(0);
                        return;
                    }

                    // 기타 에러.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }
}
