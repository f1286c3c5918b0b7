/*
 * Drives the elite dungeon lobby scene. On start it sets up party groups and the info panel, and
 * each button saves the current party through HeroManagementController.SetPartyAll before acting.
 * Starting a battle runs a chain of callbacks: recommended helpers are requested, the friend list
 * is fetched if not yet loaded, and a helper choice popup opens. Its start button then sends the
 * battle start request, whose response updates user data before the battle scene loads. Each
 * request assigns the shared Protocol.OnFinish handler just before sending, and the response
 * handlers report success with 1 and failure with 0 through next_step_callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class cEliteDungeonLobby : cUIHeroManagementBaseByScene {

    public cEliteDungeonLobbyInfo EliteDungeonLobbyInfo;

    /// <summary>
    /// Filled by ResultFriendRecommendList and handed to the choice popup; slots whose hero data
    /// cannot be found stay null.
    /// </summary>
    private cFriendInfo[] mRecommendFriends;

    /// <summary>
    /// The screen stays locked until a frame drop has passed, after which CreateFinished is called.
    /// </summary>
    public override void Start()
    {
        base.Start();

        ManagementSetData();
        EliteDungeonLobbyInfoSetData();
        CreateTopAddInfo();

        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Collects the group data of each mode into one dictionary and opens the controller on the
    /// Mission group.
    /// </summary>
    protected override void ManagementSetData()
    {
        var data = new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();

        MakePartyDataWithMission(data);
        MakePartyDataWithSocial(data);
        MakePartyDataWithNewLand(data);
        MakePartyDataWithInfiniteOrdeal(data);
        MakePartyDataWithInfiniteChallenge(data);
        
        int currentGroupServerSortIndex = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();

        // A sort index of 1 is treated as 2 before converting to the client index.
        // OnTeamBatchButton applies the same mapping, and the two must stay alike.
        if (currentGroupServerSortIndex == 1)
        {
            currentGroupServerSortIndex = 2;
        }

        HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(currentGroupServerSortIndex), data, null);
    }

    void EliteDungeonLobbyInfoSetData()
    {
        EliteDungeonLobbyInfo.SetData();
    }

    /// <summary>
    /// Forces the normal core type, then proceeds only when the party save succeeds; a failed save
    /// leaves the player in the lobby.
    /// </summary>
    void OnStartButton()
    {
        GlobalData.Instance.CoreType = ECoreType.Normal;
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (is_success) =>
        {
            if (is_success)
            {
                LoadNormalStartMenu();
            }
        });
    }

    /// <summary>
    /// Leaves for the previous scene only after the party is saved.
    /// </summary>
    void doBack()
    {
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (is_success) =>
        {
            if (is_success)
            {
                SceneChanger.LoadLevelPrev();
            }
        });
    }

    void OnTeamBatchButton()
    {
        HeroManagementController.SetPartyAll(cUIHeroManagementController.EPartySaveType.Normal, (is_success) =>
        {
            if (is_success)
            {

                int currentGroupServerSortIndex = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();

                if (currentGroupServerSortIndex == 1)
                {
                    currentGroupServerSortIndex = 2;
                }

                var ui = cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.GetServerToClientGroupIndex(currentGroupServerSortIndex));
                // An empty close callback, so closing the management UI does nothing extra here.
                ui.prevCloseCallback = () => { };
            }
        });
    }

    void LoadNormalStartMenu()
    {
        // Returns without starting when cMissionLobby.IsPreventMissionBattleStart(1) reports true.
        if (cMissionLobby.IsPreventMissionBattleStart(1))
        {
            return;
        }

        // The scene load runs only after the helper popup finishes its start animation.
        LoadRecommendFriendList(() =>
        {
            SceneChanger.LoadLevelPPL("BattleNormal");
        });
    }

    /// <summary>
    /// Requests recommended helpers for the current field, passing the field number and 3. On
    /// success the friend list step follows; on failure the chain stops after the screen unlocks.
    /// </summary>
    private void LoadRecommendFriendList(PopupBase.ResultHandler callback)
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                LoadFriendList(callback);
            }
        };
        Protocol.RecommendFriendList(GlobalStageSetting.Instance().GetStage().field_info_no, 3, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultFriendRecommendList), cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Handles the battle start reply. On 200 it stores the reply as battle start data and copies
    /// ap and its charge time to the user. It copies gold only when auto play is on and the reply
    /// has current_gold. For a real helper it updates the reuse time and a timestamp pref, then
    /// saves retry data and reports success.
    /// </summary>
    private void ResultStartBattleNormal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int response = res.Status;

        switch (response)
        {
            case 200:
            {
                JsonData json = res.ResultJson;

                LocalDefine.BattleStartData = json;

                cUserInfo user = GlobalData.Instance.UserInfo;
                user.mAp = (int)json["ap"];
                user.mApUpdateTime = (int)json["ap_charge_dt"];
                if (cMacroAutoPlay.Instance.mbEnabled && ((IDictionary)json).Contains("current_gold"))
                {
                    user.mGold = (int)json["current_gold"];
                }
                if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
                {
                    GlobalData.Instance.mHelperInfo.use_friend_left_sec = Util.ParseInt(json["left_friend_reuse_sec"]);
                    cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo), cTime.ToTimestamp(), true);
                }

                cCustomRetryData.Instance.SaveBattleData(json, true);

                next_step_callback.Invoke(1);

                break;
            }
            default:
            {
                // Global errors report failure without a popup.
                if(res.is_global_error)
                {
                    next_step_callback.Invoke(0);
                    break;
                }

                // For 411 the helper's leader hero number is removed from the friends, and the
                // generic error popup below still runs.
                if(response == 411)
                {
                    GlobalData.Instance.UserInfo.RemoveFriend(GlobalData.Instance.mHelperInfo.LeaderHero.hero_no);
                }
                // 412 shows the elite dungeon closed notice and, after OK, reports failure and
                // loads the Lobby scene.
                if (response == 412)
                {
                    Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_CLOSE_ELITE_DUNGEON")).clickOk = () =>
                    {
                        next_step_callback.Invoke(0);
                        SceneChanger.LoadLevel("Lobby");
                    };
                    break;
                }

                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback.Invoke(0);
                };
                break;
            }
        }
    }

    /// <summary>
    /// Reads the stage type at each call, so it reflects the stage set at that moment.
    /// </summary>
    bool IsEliteDungeon()
    {
        DataFormStage _stageInfo = GlobalStageSetting.Instance().GetStage();

        return LocalDefine.IsEliteStage(_stageInfo.type);
    }

    /// <summary>
    /// Opens the helper choice popup under the popup event camera. Its start button sends the
    /// battle start. On success an elite stage adds one use to its play count, and the popup plays
    /// its start animation before calling callback. On failure the popup's own failed_callback is
    /// called instead.
    /// </summary>
    private void ShowFriendList(cFriendInfo[] friends, PopupBase.ResultHandler callback)
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
        GameObject newPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cCommandFriendChoice ui = newPopup.GetComponent<cCommandFriendChoice>();
        ui.setData(friends);
        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(newPopup, ui, true, null);

        ui.BattleStartCallback = (cCommandFriendChoice.delegateBattleStartButton failed_callback) =>
        {
            SendBattleStartNormal((is_success) =>
            {
                if (is_success)
                {
                    if(IsEliteDungeon())
                    {
                        GlobalData.Instance.SpecialField.AddUseEliteFieldPlayCount(GlobalStageSetting.Instance().GetStage().stage_info_no);
                    }

                    ui.StartGameAni(() =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                else if (failed_callback != null)
                {
                    failed_callback();
                }
            });
        };
    }

    /// <summary>
    /// Builds the helper flags. friendUserNo and isRealFriend are set only for a helper marked
    /// is_real, and isRealFriend is true only for the Recommend type. isFriend is true for any
    /// chosen helper. Example: a helper not marked is_real gives 0, false, true.
    /// </summary>
    private void SendBattleStartNormal(PopupBase.ResultHandlerBool callback)
    {
        var friendUserNo = 0;
        var isRealFriend = false;

        if (GlobalData.Instance.mHelperInfo != null && GlobalData.Instance.mHelperInfo.is_real)
        {
            friendUserNo = GlobalData.Instance.mHelperInfo.mUserNo;
            isRealFriend = (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend);
        }
        var isFriend = false;
        if (GlobalData.Instance.mHelperInfo != null)
        {
            isFriend = true;
        }

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (callback != null)
            {
                callback(is_success);
            }
        };

        // Passes the same stage, party, item and helper values to the retry data before the
        // request goes out.
        cCustomRetryData.Instance.SetSendBattleStart(0, GlobalStageSetting.Instance().GetStage().stage_info_no, GetPartyInfo(true), GetItemInfo(), 0, friendUserNo, isRealFriend, isFriend, GlobalData.Instance.mHelperInfo);

        Protocol.BattleStartNormal(GlobalStageSetting.Instance().GetStage().stage_info_no, GetPartyInfo(true), GetItemInfo(), friendUserNo, isRealFriend, isFriend, GetPartyInfoNo(true), new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultStartBattleNormal), cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Returns six slots: the first five hold hero numbers by position and start at -1 for empty,
    /// and the last stays 0. Heroes that are missing, not of Normal type, or dead when includeDead
    /// is false are skipped. Example: one hero with hero_no 57 at position 2 gives -1, -1, 57, -1,
    /// -1, 0.
    /// </summary>
    protected int[] GetPartyInfo(bool includeDead)
    {
        int[] party = new int[6] { -1, -1, -1, -1, -1, 0 };

        // Loads the current group into the placement before reading its locations.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

        List<cBattleLocationInfo> placementSetting = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < placementSetting.Count; i++)
        {
            if (placementSetting[i].Hero == null)
            {
                continue;
            }

            if (placementSetting[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
            {
                continue;
            }

            if (!includeDead && placementSetting[i].Hero.IsDead)
            {
                continue;
            }

            int index = LocalDefine.GetHeroPositionBySequence(placementSetting[i].i, placementSetting[i].j);
            party[index] = placementSetting[i].Hero.hero_no;
        }

        return party;
    }

    /// <summary>
    /// Unlike GetPartyInfo, returns only the hero_info_no of included heroes in location order, so
    /// its length equals the number of heroes kept.
    /// </summary>
    protected int[] GetPartyInfoNo(bool includeDead)
    {
        List<int> party = new List<int>();

        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

        List<cBattleLocationInfo> placementSetting = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < placementSetting.Count; i++)
        {
            if (placementSetting[i].Hero == null)
            {
                continue;
            }

            if (placementSetting[i].Hero.HeroType != cHeroInfo.EHeroType.Normal)
            {
                continue;
            }

            if (!includeDead && placementSetting[i].Hero.IsDead)
            {
                continue;
            }

            party.Add(placementSetting[i].Hero.hero_info_no);
        }

        return party.ToArray();
    }

    /// <summary>
    /// Always six zeros; no items are sent with the battle start.
    /// </summary>
    private int[] GetItemInfo()
    {
        return new int[6];
    }

    /// <summary>
    /// Builds one cFriendInfo per entry in the reply list. leader_mercenary_strengthen and is_real
    /// are optional and default to 0.
    /// </summary>
    private void ResultFriendRecommendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int response = res.Status;

        switch (response)
        {
            case 200:
                {
                    JsonData json = res.ResultJson;

                    JsonData list = json["list"];
                    int listCount = list.Count;

                    mRecommendFriends = new cFriendInfo[listCount];
                    for (int i = 0; i < listCount; i++)
                    {
                        int userNo = (int)list[i]["user_no"];
                        string nick = (string)list[i]["nick_name"];
                        string thumbnail = (string)list[i]["thumbnail"];
                        int currentLordNo = (int)list[i]["hero_no"];
                        int lordInfoNo = (int)list[i]["hero_info_no"];
                        int level = (int)list[i]["level"];
                        int mercenaryNo = (int)list[i]["leader_mercenary_no"];
                        int mercenaryInfoNo = Util.ParseInt(list[i]["leader_mercenary_info_no"]);
                        int exp = (int)list[i]["leader_mercenary_exp"];
                        int mercenaryLevel = (int)list[i]["leader_mercenary_level"];

                        int strengthen = 0;
                        if (((IDictionary)list[i]).Contains("leader_mercenary_strengthen"))
                        {
                            strengthen = Util.ParseInt(list[i]["leader_mercenary_strengthen"]);
                        }

                        int isReal = 0;
                        if (((IDictionary)list[i]).Contains("is_real"))
                        {
                            isReal = (int)list[i]["is_real"];
                        }

                        // 기본으로 데이터를 채움.
                        DataFormHero _form = GameData.Instance.mHeros.GetHero(mercenaryInfoNo);
                        // When the hero data is unknown, index i gets mercenary number i+1 and a
                        // fixed hero info number. The first two indexes have their own numbers,
                        // and every later index shares the third.
                        if (_form == null)
                        {
                            mercenaryNo = i + 1;
                            switch (i)
                            {
                                case 0:
                                    mercenaryInfoNo = 1004;
                                    break;
                                case 1:
                                    mercenaryInfoNo = 1015;
                                    break;
                                case 2:
                                default:
                                    mercenaryInfoNo = 1108;
                                    break;
                            }
                        }
                        _form = GameData.Instance.mHeros.GetHero(mercenaryInfoNo);
                        if (_form != null)
                        {
                            cFriendInfo friend = new cFriendInfo();
                            friend.mFriendType = isReal == 0 ? cFriendInfo.EFriendType.FakeFriend : cFriendInfo.EFriendType.Recommend;
                            // A fake friend's level is the field-based level capped at the hero's
                            // max level, and its exp is recomputed from that level.
                            if (friend.mFriendType == cFriendInfo.EFriendType.FakeFriend)
                            {
                                level = Mathf.Min(LocalDefine.GetFakeFriendLeaderHeroLevel(GlobalStageSetting.Instance().GetStage().field_info_no), _form.maxLv);
                                exp = LocalDefine.GetHeroExpWithRate(level, _form.levelUpExpRate);
                            }
                            friend.mNick = nick;
                            friend.thumbnail = thumbnail;
                            friend.mCurrentLordNo = currentLordNo;
                            friend.LordInfo = new cLordInfo(lordInfoNo, level);
                            friend.setFriendUserNo(userNo);
                            cHeroInfo heroInfo = new cHeroInfo(mercenaryNo, _form);
                            heroInfo.HeroType = cHeroInfo.EHeroType.Friend;
                            heroInfo.LevelInfo.Exp = exp;
                            // Helpers start at full HP.
                            heroInfo.status.HP = heroInfo.status.MAX_HP;
                            heroInfo.UpgradeLevelInfo.mCurrStrengthenLevel = strengthen;
                            heroInfo.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen - 1, heroInfo.hero_data.strengthen_exp_rate, heroInfo.hero_data.grade);
                            // Strengthen above the default maximum becomes the limit break count;
                            // for example, strengthen 7 with a default maximum of 5 gives 2.
                            if (strengthen - heroInfo.LevelInfo.DefaultMaxStrengthenLevel > 0)
                            {
                                heroInfo.LevelInfo.LimitBreakCount = strengthen - heroInfo.LevelInfo.DefaultMaxStrengthenLevel;
                            }
                            friend.LeaderHero = heroInfo;
                            mRecommendFriends[i] = friend;
                        }
                    }
                    next_step_callback.Invoke(1);
                }
                break;
            default:
                {
                    if (res.is_global_error)
                    {
                        next_step_callback.Invoke(0);
                        break;
                    }

                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback.Invoke(0);
                    };
                    break;
                }
        }
    }

    /// <summary>
    /// Fetches the friend list only when it has never been loaded; either way the popup opens with
    /// the recommended helpers.
    /// </summary>
    private void LoadFriendList(PopupBase.ResultHandler callback)
    {
        cUserInfo user = GlobalData.Instance.UserInfo;

        if (user.friends == null)
        {
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = (is_success) =>
            {
                ScreenLock.Instance.UnLock();
                if (is_success)
                {
                    ShowFriendList(mRecommendFriends, callback);
                }
            };
            Protocol.FriendList(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultFriendList), cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            ShowFriendList(mRecommendFriends, callback);
        }
    }

    /// <summary>
    /// On 200 the user's friends are read from the reply; errors follow the same popup handling as
    /// the other handlers.
    /// </summary>
    private void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int response = res.Status;

        switch (response)
        {
            case 200:
                {
                    GlobalData.Instance.UserInfo.readFriends(res);
                    next_step_callback.Invoke(1);
                }
                break;
            default:
                {
                    if (res.is_global_error)
                    {
                        next_step_callback.Invoke(0);
                        break;
                    }

                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback.Invoke(0);
                    };
                    break;
                }
        }
    }
}
