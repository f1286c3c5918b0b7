/*
 * Loads the player's server-side state on the title screen as one ordered chain of steps, then
 * hands control back through a completion callback. DoNetwork stores the title object, progress
 * label and callback, builds the step array and starts NextStep, which runs one step at a time and
 * updates the percentage label. Most steps set the shared Protocol.OnFinish so that a successful
 * finish calls NextStep, and then send one request or a queued sequence whose result handlers
 * parse JSON into global singletons and report 1 or 0 to the network queue. Other steps call
 * NextStep directly or from a manager callback. Because OnFinish is a single slot that each step
 * overwrites, steps must run strictly one after another. A failed step does not advance; its
 * handler shows a popup, redirects to registration or login, or quits.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Ionic.Zlib;
using IAP;



/// <summary>
/// A MonoBehaviour, so each request can pass this component to tNetworkReceiver. Its only state is
/// the step array, the current index, the progress label, the title object and the completion
/// callback. Calling DoNetwork again rebuilds the array and restarts from the first step.
/// </summary>
public class cTitleNetwork : MonoBehaviour {
    /// <summary>
    /// Title screen object that the login steps use to send the user to registration (GoRegister)
    /// or back to the login-continue flow (GoLoginContinue) when a login step cannot go on.
    /// </summary>
    private cTitleBase						mTitle;

    /// <summary>
    /// Invoked by NextStep once the index runs past the last step. It is called without a null
    /// check, so DoNetwork must be given a non-null callback or the final step throws.
    /// </summary>
    public NetworkCompleteDelegate OnComplete;
    public delegate void NetworkCompleteDelegate();
    private delegate void ProtocolDelegate();
    /// <summary>
    /// Ordered steps run by NextStep. A step must end by calling NextStep exactly once, either
    /// directly or through Protocol.OnFinish or another callback. A step that never reaches
    /// NextStep leaves the chain waiting at that index.
    /// </summary>
    private ProtocolDelegate[] 				     mProtocolArray;
    /// <summary>
    /// Index of the step now running. It is -1 before the first step because NextStep increments
    /// before it reads, so the first call runs index 0.
    /// </summary>
    private int                                  mIndex = -1;
    private UILabel mLblMessage;

    /// <summary>
    /// Entry point. It must be called before any step runs, because NextStep reads mProtocolArray
    /// and mLblMessage, and the final branch invokes OnComplete.
    /// </summary>
    public void DoNetwork(NetworkCompleteDelegate callback, cTitleBase title_base, UILabel lbl_message)
    {
        mTitle = title_base;
        mLblMessage = lbl_message;
        OnComplete = callback;

        // The order carries data dependencies. loginSNS fills the session and pvp_user_min_level.
        // GetUserAllInfo sets LordInfo, which getTalentList, syncInAppPurchase and
        // QueryColosseumMyInfo read. getHeros fills heroes before QueryGetAllInfo places them in
        // parties. GetGameAllInfo builds MyGuildInfo, which QueryMyGuildDetailInfo compares
        // against. QueryMonthInfo loads hot-time events and step-shop groups before QueryShopType
        // reads them. The array holds 32 steps.
        this.mProtocolArray = new ProtocolDelegate[] { continueSNS, loginSNS, GetUserAllInfo, getTalentList, getHeros, getItems, GetEquips, GetGameAllInfo,
                                                       QueryGetAllInfo, GetMyExchangeItemInfo, QueryMonthInfo, QueryShopType, QueryGetMyMonthlyShopInfo,
                                                       syncInAppPurchase, QueryFieldClearList, GetForceClearInfo, QueryNewLandInfo, QueryEventPVPPartyList, QueryMyGuildDetailInfo, 
                                                       QueryColosseumMyInfo, QueryNewLandMyHireSoldierInfo,
                                                       QueryGetEventRewardInfo, QuerySetNotiNewLand, QueryGetSaleLockList,
                                                       QueryGetInvokedItemBoostList, QueryGetMyCostumeInfo, QueryGuildStruggleMyInfo, QueryGuildStruggleCheckReward,
                                                       QueryInfiniteOrdealInfo, QueryInfiniteChallengeInfo, QueryOpenControl, ConnectChat
        };

        // Resetting here lets a second DoNetwork call start again from continueSNS instead of
        // going on from an old index.
        mIndex = -1;
        NextStep();
    }

    private void NextStep()
    {
        ++mIndex;

        if (mLblMessage != null)
            mLblMessage.text = DataString.Get("UI_TEXT_UPDATE_NETWORK_DATA", "<>PERCENT<>", (mIndex * 100 / mProtocolArray.Length));

        // Only the increment above moves mIndex forward, so each NextStep call advances exactly
        // one step.
        if (mIndex < mProtocolArray.Length)
        {
            // The step usually returns as soon as its request is sent. The chain resumes later
            // when its callback calls NextStep, so the stack does not grow across network steps.
            mProtocolArray[mIndex].Invoke();
        }
        else
        {
            // From here on the chain is done. Everything below reads data that earlier steps have
            // filled.
            Util.printTimeLog("Complete Title Protocol");
            // Releases the screen lock. Several result handlers (tutorial data, party list,
            // command list, exchange lists) also unlock along the way.
            ScreenLock.Instance.UnLock();

            // The Tapjoy values come from earlier steps: mNick from ResultGetUserInfo,
            // LordInfo.Level from ResultLordList, and friends from ResultFriendList inside
            // GetGameAllInfo.
            cUserInfo user_info = GlobalData.Instance.UserInfo;
            TapjoyUnity.Tapjoy.SetAppDataVersion(GlobalData.Version);
            TapjoyUnity.Tapjoy.SetUserID(user_info.mNick);
            TapjoyUnity.Tapjoy.SetUserLevel(user_info.LordInfo.Level);
            TapjoyUnity.Tapjoy.SetUserFriendCount(user_info.friends.Count);
            TapjoyUnity.Tapjoy.SetUserCohortVariable(user_info.VIP, "VIP");

            // Runs after heroes and tutorial data are loaded (getHeros, then ResultGetTutoData
            // inside GetGameAllInfo), so the tutorial hero location can be set from loaded data.
            cTutorialCustomFucntions.SetTutorialHeroLocation();

            cNavigationManager.Instance.LoadLocalNewContent();

            // Hands control back to the caller of DoNetwork. Nothing in this class runs after it
            // unless DoNetwork is called again.
            OnComplete();
        }
    }

    /// <summary>
    /// First step. A social login without a stored NUSCMD goes straight to registration and returns
    /// without calling NextStep, which ends the chain. With a nonzero device password it skips the
    /// continue request and moves on to loginSNS. Otherwise it sends ContinueSNS, and a failed
    /// finish also goes to registration.
    /// </summary>
    private void continueSNS()
    {
        // 로컬에 nuscmd없으면....SNS로그인 실패한거임
        if (true == GlobalData.Instance.isSocialLogin && string.IsNullOrEmpty(GlobalData.Instance.UserInfo.mNUSCMD))
        {
            // The return after GoRegister matters, because falling through would start a
            // ContinueSNS request for a user with no NUSCMD.
            mTitle.GoRegister();
            return;
        }



        // Zero means no device password is known yet. ResultSNSContinue writes the server's value
        // into prefs and memory on success, and the 405 and cancel-unregister paths write 0 back.
        int device_pw = Util.getDevicePW();

        if (device_pw == 0)
        {
            // Unlike most steps, this OnFinish also handles failure: any unsuccessful finish sends
            // the user to registration instead of leaving the chain stopped.
            Protocol.OnFinish = delegate (bool is_success) {
                if (is_success)
                    NextStep();
                else {
                    mTitle.GoRegister(); //continueSNS 실패하면 등록으로 꺼낸다.
                }
            };

            // Both branches send NUSCMD as the first argument and use the same handler and retry
            // type. Only the second argument differs between social and non-social login.
            if (GlobalData.Instance.isSocialLogin)
            {
                Protocol.ContinueSNS(GlobalData.Instance.UserInfo.mNUSCMD, GlobalData.Instance.UserInfo.mNUSCMD,
                    new tNetworkReceiver(this, this.ResultSNSContinue, cNetworkManager.ERetryType.ForceRetry));
            }
            else
            {
                Protocol.ContinueSNS(GlobalData.Instance.UserInfo.mNUSCMD, "1234",
                    new tNetworkReceiver(this, this.ResultSNSContinue, cNetworkManager.ERetryType.ForceRetry));
            }
        }
        else
        {
            // A known device password means the continue handshake already happened, so the chain
            // goes directly to loginSNS.
            NextStep();
        }
    }

    /// <summary>
    /// Handles the ContinueSNS reply. On 200 it stores the last user id, the device password and
    /// the server time, plus an optional PvP minimum level, then reports 1. Any other status
    /// reports 0, which the OnFinish set in continueSNS turns into GoRegister.
    /// </summary>
    private void ResultSNSContinue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                // The last user id is kept as Base64 of the NUSCMD's UTF-8 bytes. For example, the
                // two characters "ab" are stored as "YWI=".
                string encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GlobalData.Instance.UserInfo.mNUSCMD));
                cCustomPrefs.SetString(PlayerPrefsString.GetLastUserID(), encoded);

                // The device password is written to both prefs and the in-memory user info so that
                // later code and a later launch see the same value. A later DoNetwork whose
                // Util.getDevicePW returns nonzero skips this request.
                cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.ResultJson["device_pw"]);
                GlobalData.Instance.UserInfo.mDevicePw = (int)res.ResultJson["device_pw"];

                GameInfo.Instance.serverTime = (int)res.ResultJson["time"];
                // Optional keys are tested through IDictionary.Contains before reading. A response
                // without the key leaves the previous pvp_user_min_level in place instead of
                // overwriting it.
                if (((IDictionary)res.ResultJson).Contains("pvp_user_min_level"))
                {
                    GlobalData.Instance.UserInfo.pvp_user_min_level = (int)res.ResultJson["pvp_user_min_level"];
                }
                next_step_callback(1);
                break;
            // Global and non-global errors both report 0 here. No popup is shown; the redirect to
            // registration happens in the OnFinish delegate.
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(0);
                }
                break;
        }
    }
    #region Login SNS
    /// <summary>
    /// Second step. If LoginSNS returns false (the request was not sent), the user goes to
    /// registration at once. When the request is sent, only a successful finish advances. On
    /// failure the chain stops at this index, and resultLoginSNS's popups decide what happens next:
    /// quit, registration, login-continue or cancel-unregister.
    /// </summary>
    private void loginSNS()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        if (!Protocol.LoginSNS(new tNetworkReceiver(this, this.resultLoginSNS, cNetworkManager.ERetryType.ForceRetry)))
        {
            mTitle.GoRegister();
        }
    }

    /// <summary>
    /// Maps the login status to account state. 200 fills the session and options and reports 1. 403
    /// shows a ban popup that quits. 404 redirects to registration. 405 clears the device password
    /// and offers login-continue. 406 offers to undo the account withdrawal. Any other status
    /// quits. Every non-200 case reports 0.
    /// </summary>
    private void resultLoginSNS(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        int status = res.Status;
        JsonData json_person = res.ResultJson;

        switch (status)
        {
            case 200:
                
                // serverTime, user number and session are required keys here. Only the fields
                // below that are guarded by Contains are optional.
                GameInfo.Instance.serverTime = (int)json_person["time"];
                user_info.setUserNo((int)json_person["user_no"]);
                user_info.mSession = (string)json_person["session"];
                // pointLogin is added to rather than assigned, so a second successful login in the
                // same run adds the server's point value again.
                user_info.pointLogin += (int)json_person["point"];
                user_info.isSNS = true;
                // A successful SNS login marks both isSNS and hasPassWord, whatever their earlier
                // values were.
                user_info.hasPassWord = true;
                if (((IDictionary)json_person).Contains("pvp_user_min_level"))
                {
                    user_info.pvp_user_min_level = (int)json_person["pvp_user_min_level"];
                }

                if (((IDictionary)json_person).Contains("gps_agree_yn"))
                {
                    // Only the exact string "Y" counts as agreement. "N", "y" or any other value
                    // sets gpsAgree to false. The push flags below follow the same rule.
                    user_info.gpsAgree = (string)json_person["gps_agree_yn"] == "Y";
                }

                if (((IDictionary)json_person).Contains("last_change_unix_time"))
                {
                    user_info.lastChangeNickNameTime = (int)json_person["last_change_unix_time"];
                }

                if (((IDictionary)json_person).Contains("push_recv_yn"))
                {
                    cGameOption.mbPushOn = (string)json_person["push_recv_yn"] == "Y";
                }

                if (((IDictionary)json_person).Contains("each_push_recv_yn_bit_flag"))
                {
                    // The per-type push flags are stored as the raw integer from the server, with
                    // no decoding here.
                    cGameOption.mEachPushBitFlag = (int)json_person["each_push_recv_yn_bit_flag"];
                }

                if (((IDictionary)json_person).Contains("push_agree_dt"))
                {
                    cGameOption.mPushAgreeDate = (string)json_person["push_agree_dt"];
                }

                if (((IDictionary)json_person).Contains("sms_agree_dt"))
                {
                    cGameOption.mSMSAgreeDate = (string)json_person["sms_agree_dt"];
                }

                // The push-key state is set to 2 on every successful login, after the optional
                // push fields have been applied.
                cGameOption.setPushKeyState(2);

                // The queue is told of success before the achievement update is queued, so the
                // achievement call does not hold up the login result.
                next_step_callback(1);
                GameData.Instance.mGoogleAchievement.QueryUpdateType(1, 1);
                break;
            // Account is blocked. type and due_to are read without Contains, so a 403 response
            // must include both keys.
            case 403:
                int type = (int)json_person["type"];
                int due_to = (int)json_person["due_to"];

                // type 0 shows the indefinite-block text. Any other type is judged by due_to.
                if (type == 0) //영구정지
                {
                    Popup popup = Popup.Show(DataString.Get("POPUP_BLOCK_USER_INDEFINITE"));
                    popup.clickOk = delegate {
                        TapjoyIntegration.Quit();
                    };
                }
                else
                {
                    // A positive due_to is put into the message in place of the <>DUE_TO<> token.
                    // For example, due_to 3 shows the block text with 3. Zero or a negative value
                    // shows the block-finished text.
                    if (due_to > 0) //아직 남았음
                    {
                        Popup popup = Popup.Show(DataString.Get("POPUP_BLOCK_USER_DUE_TO", "<>DUE_TO<>", due_to));
                        popup.clickOk = delegate {
                            TapjoyIntegration.Quit();
                        };
                    }
                    else //풀림
                    {
                        // Even the block-finished popup quits the app when OK is pressed, so the
                        // user starts over on the next launch.
                        Popup popup = Popup.Show(DataString.Get("POPUP_BLOCK_USER_DUE_TO_FINISH"));
                        popup.clickOk = delegate {
                            TapjoyIntegration.Quit();
                        };
                    }
                }
                // The 0 is reported right away, while the popup is still open. The app then quits
                // only when the user presses OK.
                next_step_callback(0);
                break;
            // No account for this login: registration is shown when a title object is present, and
            // the step reports failure either way.
            case 404:
                if (mTitle != null)
                {
                    mTitle.GoRegister();
                }
                else
                {

                }

                next_step_callback(0);
                break;
            // Duplicate login. The popup's OK hands control to GoLoginContinue, and nothing in
            // this class advances the chain afterwards.
            case 405:
                Popup.Show(DataString.Get("POPUP_ALERT_LOGIN_DUPLICATED")).clickOk = delegate
                {
                    if (mTitle != null)
                    {
                        mTitle.GoLoginContinue();
                    }
                    else
                    {

                    }
                };
                
                // The device password is reset to 0 in prefs, saved at once, and cleared in
                // memory, so a later DoNetwork whose Util.getDevicePW returns 0 runs the
                // ContinueSNS handshake again.
                cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), 0);
                cCustomPrefs.Save_GlobalData();
                GlobalData.Instance.UserInfo.mDevicePw = 0;

                next_step_callback(0);
                break;

            //회원 탈퇴 유저
            case 406:
                // OK starts QueryCancelUnRegister, and Cancel quits. The 0 below is reported
                // before the user chooses.
                Popup popup_chk = Popup.Show(DataString.Get("POPUP_ASK_CANCEL_UNREGISTER"), Popup.Type.OKCANCEL);
                popup_chk.clickCancel = delegate {
                    TapjoyIntegration.Quit();
                };
                popup_chk.clickOk = delegate {
                    // Called from the popup after this handler has already reported 0, so the
                    // cancel request runs outside the login step.
                    QueryCancelUnRegister();
                };
                next_step_callback(0);
                break;
            default:
                // The quit is requested before the failure is reported. The empty branches below
                // do nothing.
                TapjoyIntegration.Quit();
                next_step_callback(0);
                if (res.is_global_error)
                {
                }
                else
                {

                }
                break;
        }
    }

    /// <summary>
    /// Sends the cancel-unregister request with the screen locked. It replaces Protocol.OnFinish
    /// with a delegate that only unlocks, so this path never calls NextStep. On success,
    /// ResultCancelUnregister restarts the title scene instead.
    /// </summary>
    private void QueryCancelUnRegister()
    {
        // The lock is released in OnFinish whether or not the request succeeds.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate (bool is_success) {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
            }
        };

        Protocol.CancelUnregister(new tNetworkReceiver(this, this.ResultCancelUnregister, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 a confirmation popup is shown, and its OK reports success, clears the device password
    /// and reloads the title scene, so the whole login chain starts over with a fresh handshake. A
    /// global error reports 0. Any other error shows the error popup, quits, and then reports 0.
    /// </summary>
    private void ResultCancelUnregister(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                Popup p = Popup.Show(DataString.Get("POPUP_CANCEL_UNREGISTER"), Popup.Type.OK);
                p.clickOk = delegate
                {
                    // Nothing here happens until the user presses OK, so the queue result and the
                    // scene change are both held until then.
                    next_step_callback(1);

                    //강제로 뺏을수있는 정보삭제...SNS서버 설정값이다.
                    cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), 0);
                    GlobalData.Instance.UserInfo.mDevicePw = 0;
                    // Reloading Title_New is what restarts the load after an undone withdrawal.
                    // The return only ends the anonymous delegate.
                    SceneChanger.LoadLevel("Title_New");
                    return;
                };
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                       DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        TapjoyIntegration.Quit();
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region Get UserAll Info

    /// <summary>
    /// Queues four requests as one sequence: user info, VIP, lord list and clear tickets, in that
    /// order. Each has its own result handler, and the sequence's receiver has none. A successful
    /// finish of the whole sequence advances the chain.
    /// </summary>
    private void GetUserAllInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.AddProtocolSeq_GetUserInfo(this.ResultGetUserInfo);
        Protocol.AddProtocolSeq_GetVIPInfo(this.ResultGetVipInfo);
        Protocol.AddProtocolSeq_GetLordList(this.ResultLordList);
        Protocol.AddProtocolSeq_GetClearTicket(this.ResultClearTickInfo);
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Sends only the user-info request, using the same handler that GetUserAllInfo queues as the
    /// first item of its sequence.
    /// </summary>
    private void getUserInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetUserInfo(new tNetworkReceiver(this, this.ResultGetUserInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it copies currencies, AP, slot limits, field progress and the nickname into the user
    /// info. Any missing required key stops the copy partway. Before reporting success it resets
    /// the hero and monster-book "have" flags that ResultMonBook sets later. A global error reports
    /// 0. Other errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultGetUserInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_person = res.ResultJson;
                // The yongok key is stored in mDragonOrb, and the other required keys follow one
                // to one, each cast straight to int.
                user_info.mDragonOrb = (int)json_person["yongok"];
                user_info.mStar = (int)json_person["star"];
                user_info.mGold = (int)json_person["gold"];
                user_info.mAp = (int)json_person["ap"];
                user_info.mApMax = (int)json_person["ap_max"];
                user_info.mApUpdateTime = (int)json_person["ap_charge_dt"];
                user_info.point = (int)json_person["point"];

                user_info.mCurrentLordNo = (int)json_person["selected_hero_no"];
                user_info.OriginalMaxHeroSlot = (int)json_person["mercenary_cnt"];
                user_info.VipMaxHeroSlot = (int)json_person["mercenary_add_cnt_for_vip"];

                // Equipment and item slot maxima are optional keys. When a key is absent the limit
                // falls back to 100, for example an equip_slot_max_cnt-less response gives
                // mMaxEquipSlot 100.
                if (((IDictionary)json_person).Contains("equip_slot_max_cnt"))
                    user_info.mMaxEquipSlot = (int)json_person["equip_slot_max_cnt"];
                else
                    user_info.mMaxEquipSlot = 100;
                if (((IDictionary)json_person).Contains("max_item_slot_cnt"))
                    user_info.mMaxItemSlot = (int)json_person["max_item_slot_cnt"];
                else
                    user_info.mMaxItemSlot = 100;

                user_info.mBattleItemSlotCount = (int)json_person["battle_itemslot_cnt"];

                user_info.mLastOpenField = (int)json_person["last_open_field_info_no"];

                user_info.mFriendMaxSlot = (int)json_person["friend_slot_cnt"];                

                user_info.mNick = (string)json_person["nick"];

                // These resets must come before GetGameAllInfo's ResultMonBook, which only sets
                // flags to true. Without them, flags from an earlier load would stay set.
                GameData.Instance.mHeros.InitIsHave4MonBook();
                GameData.Instance.mMonBook.InitIsReceivedItem();

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                       DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    /// <summary>
    /// Sends only the lord-list request, using the same handler that GetUserAllInfo queues third.
    /// </summary>
    private void getLordList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetLordList(new tNetworkReceiver(this, this.ResultLordList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Picks the lord from the heros array and pushes its level to Tapjoy. A missing, non-array or
    /// empty array shows a "lord info error" popup whose OK reports 0. An exception anywhere in the
    /// handler is caught, and the method returns without reporting a result.
    /// </summary>
    private void ResultLordList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        try
        {
            int status = res.Status;

            switch (status)
            {
                case 200:
                        // The indexer is read inside the try, so a response without a heros key
                        // ends in the catch below instead of in the popup branch.
                        JsonData data = res.ResultJson["heros"];
                        if (data == null || !data.IsArray || data.Count == 0)
                        {
                            Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                                "lord info error", Popup.Type.OK);
                            _popup.clickOk = delegate
                            {
                                next_step_callback(0);
                            };
                            // This break leaves the switch, so the Tapjoy call and the success
                            // report below are skipped.
                            break;
                        }
                        
                        int j_count = data.Count;
                        // The first entry with a nonzero hero_no becomes LordInfo. For
                        // [{hero_no:0}, {hero_no:17, hero_info_no:3}, ...] the second entry is
                        // used, built from hero_info_no 3 and its JSON. If every entry has hero_no
                        // 0, LordInfo keeps its earlier value.
                        for (int j = 0; j < j_count; j++)
                        {
                            int tmp_lord_no = (int)data[j]["hero_no"];
                            int tmp_lord_info_no = (int)data[j]["hero_info_no"];

                            if (tmp_lord_no == 0)
                                continue;

                            user_info.LordInfo = new cLordInfo(tmp_lord_info_no, data[j]);
                            // This break leaves only the for loop, so later entries are ignored
                            // once a lord is found.
                            break;
                        }
                    

                    // Reads the LordInfo just set, or the earlier one if no entry matched.
                    // NextStep's completion branch sets the same level again.
                    TapjoyUnity.Tapjoy.SetUserLevel(user_info.LordInfo.Level);
                    next_step_callback(1);
                    break;
                default:
                    if (res.is_global_error)
                    {
                        next_step_callback(0);
                    }
                    else
                    {
                        Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res), Popup.Type.OK);
                        _popup.clickOk = delegate
                        {
                            next_step_callback(0);
                        };

                    }
                    break;
            }
        }
        catch (Exception)
        {
            return;
        }
    }

    /// <summary>
    /// Passes the result to the clear-ticket object, which decides what to report. If that object
    /// is null, it reports 0 and returns without reading the response.
    /// </summary>
    private void ResultClearTickInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (GlobalData.Instance.mClearTicket == null)
        {
            next_step_callback(0);
            return;
        }

        GlobalData.Instance.mClearTicket.ResultClearTicketInfo(res, next_step_callback);
    }

    #endregion

    #region talent list

    /// <summary>
    /// Single talent request. It must run after GetUserAllInfo, because its handler writes into the
    /// lord loaded there.
    /// </summary>
    private void getTalentList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.TalentList(new tNetworkReceiver(this, this.ResultTalentList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// On 200 it sets the lord's talent maximum (only when a lord exists), clears the current
    /// talent list, copies the point totals and rebuilds the talent sections from the whole
    /// response. Errors follow the usual pattern: a global error reports 0, and others show a popup
    /// whose OK reports 0.
    /// </summary>
    private void ResultTalentList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                cLordInfo lord = GlobalData.Instance.LordInfo;
                if (lord != null)
                    lord.mTalentMaxPoint = (int)res.ResultJson["talent_max_point"];

                cTalentManager _list = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
                // The current list is cleared before BuildTalent, so talents from an earlier load
                // do not stay in the rebuilt sections.
                _list.Init();

                //set talent info
                cTalentSectionManager sec_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
                // talent_max_point is written both to the lord (above) and to the section
                // manager's TotalPoint, so the two hold the same value after this step.
                sec_manager.TotalPoint		  = (int)res.ResultJson["talent_max_point"];
                sec_manager.BuyPoint		  = (int)res.ResultJson["talent_bonus_point"];
                sec_manager.BuyMaxPoint		  = (int)res.ResultJson["max_talent_bonus_point"];
                sec_manager.BuildTalent(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                       DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion


    /// <summary>
    /// Queues friends, monster book, own guild info, nether-world value and tutorial data as one
    /// sequence. MyGuildInfo built here is later compared against by ResultMyGuildDetailInfo, and
    /// the tutorial data is needed by the completion branch of NextStep.
    /// </summary>
    public void GetGameAllInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.AddProtocolSeq_FriendList(this.ResultFriendList);
        Protocol.AddProtocolSeq_MonBookList(this.ResultMonBook);
        Protocol.AddProtocolSeq_GuildMyInfo(this.ResultGuildMyInfo);
        Protocol.AddProtocolSeq_NetherWorldValue(this.ResultNetherWorldValue);
        Protocol.AddProtocolSeq_GetTutoData(this.ResultGetTutoData);
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }

    #region heros
    /// <summary>
    /// Loads the hero list. It must come before QueryGetAllInfo, whose party handler keeps only
    /// heroes that GetHero can find.
    /// </summary>
    private void getHeros()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetHeroList(new tNetworkReceiver(this, this.ResultGetHeroList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it turns the response into a simple hero array and adds each hero built from it. A
    /// missing or non-array list still reports success with no heroes added. Afterwards it records
    /// the maximum-level hero numbers from the full response. Errors follow the usual popup-then-0
    /// pattern.
    /// </summary>
    private void ResultGetHeroList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    JsonData json_array = LocalDefine.getSimpleHeroListWithJsonData(res.ResultJson);
                    if (json_array == null || !json_array.IsArray)
                    {
                        next_step_callback(1);
                        break;
                    }

                    cHeroInfo tHeroInfo = null;
                    int j_count = json_array.Count;
                    for (int j = 0; j < j_count; j++)
                    {
                        // Entries for which AddDetailHero returns null are skipped, so one bad
                        // entry does not stop the rest from loading.
                        tHeroInfo = LocalDefine.AddDetailHero(json_array[j]);

                        if (tHeroInfo == null)
                        {
                            continue;
                        }

                        user_info.AddOldHero(tHeroInfo);
                    }
                    // Reads from the full response, not from the hero array, so it still runs when
                    // individual entries were skipped.
                    LocalDefine.SetMaxLevelHeroInfoNoList(res.ResultJson);

                    next_step_callback(1);
                }
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };

                }
                break;
        }
    }

    #endregion



    #region items

    /// <summary>
    /// Loads the item inventory. Success advances the chain.
    /// </summary>
    private void getItems()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetInventory(new tNetworkReceiver(this, this.ResultItems, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it adds each listed item by its item number and info number and sets its count. A
    /// missing or non-array list reports success with nothing added. Errors show a popup whose OK
    /// reports 0.
    /// </summary>
    private void ResultItems(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_items = res.ResultJson["list"];
                if (json_items == null || !json_items.IsArray)
                {

                }
                else
                {
                    int j_count = json_items.Count;
                    for (int j = 0; j < j_count; j++)
                    {
                        // The two numbers go through Util.ParseInt, while the count below is cast
                        // straight to int, so item_cnt must already be a JSON integer.
                        int db_itemno = Util.ParseInt(json_items[j]["item_no"]);
                        int item_info_no = Util.ParseInt(json_items[j]["item_info_no"]);

                        cItemInfo dbitem = user_info.AddNewItem(db_itemno, item_info_no);
                        if (dbitem == null)
                        {
                            // When AddNewItem returns null the entry's count is not read, and the
                            // loop goes on to the next item.
                            continue;
                        }

                        dbitem.mCount = (int)json_items[j]["item_cnt"];

                    }
                }
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

        #endregion

        #region equips

        /// <summary>
        /// Loads the equipment list. Success advances the chain.
        /// </summary>
        private void GetEquips()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.EquipList(new tNetworkReceiver(this, this.ResultGetEquips, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it builds and adds each listed equipment item. The list key is read without a check
    /// and counted directly. A non-global 405 counts as success with no equipment loaded. Any other
    /// non-global error shows a popup whose OK reports 0.
    /// </summary>
    private void ResultGetEquips(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                cUserInfo user_info = GlobalData.Instance.UserInfo;
                JsonData json_equipments = res.ResultJson["list"];
                int e_count = json_equipments.Count;

                for (int i = 0; i < e_count; i++)
                {
                    cEquipInfo tTempInfo = LocalDefine.GetEquipInfoWithJson(json_equipments[i]);

                    // Each item is added with false as the second argument, the same value for
                    // every entry in this load.
                    user_info.AddEquip(tTempInfo, false);
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    // 405 is the one error status treated as an empty result here, so the chain
                    // goes on without a popup.
                    if (status == 405)
                    {
                        next_step_callback(1);
                    }
                    else
                    {
                        Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res), Popup.Type.OK);
                        _popup.clickOk = delegate
                        {
                            next_step_callback(0);
                        };
                    }
                }
                break;
        }
    }

    #endregion


    #region friends

    /// <summary>
    /// Sends only the friend-list request, using the same handler that GetGameAllInfo queues first.
    /// </summary>
    private void GetFriends()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.FriendList(new tNetworkReceiver(this, this.ResultFriendList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the user info reads the friend list from the whole result. A non-global error shows a
    /// popup whose OK quits the app before reporting 0, a harder stop than most handlers here.
    /// </summary>
    private void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.UserInfo.readFriends(res);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        TapjoyIntegration.Quit();
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion
    #region mon book
    /// <summary>
    /// Sends only the monster-book request, using the same handler that GetGameAllInfo queues
    /// second.
    /// </summary>
    private void getMonBookList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.MonBookList(new tNetworkReceiver(this, this.ResultMonBook, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Sets "have" and "reward received" flags from the response: heroes from monsters, groups from
    /// groups, and equipment from equips. It only sets flags to true and relies on
    /// ResultGetUserInfo having reset them first. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultMonBook(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        
        switch (status)
        {
            case 200:
                DataHero data_heros = GameData.Instance.mHeros;

                JsonData first = res.ResultJson["monsters"];
                int count = first.Count;
                for (int i = 0; i < count; ++i)
                {
                    // Unknown mercenary_info_no values make GetHero return null and are skipped,
                    // so the server may list entries the local data lacks.
                    DataFormHero dataform_hero = data_heros.GetHero((int)first[i]["mercenary_info_no"]);

                    if (dataform_hero != null)
                        dataform_hero.isHave4MonBook = true;
                }
                DataMonBook mon_book = GameData.Instance.mMonBook;

                JsonData second = res.ResultJson["groups"];
                count = second.Count;
                for (int j = 0; j < count; ++j)
                {
                    // Group numbers go through Util.ParseInt, while monster numbers above are cast
                    // straight to int.
                    DataFormMonBook dataform_monbook = mon_book.Get(Util.ParseInt(second[j]["group_no"]));

                    if (dataform_monbook != null)
                        dataform_monbook.isRecivedItem = true;
                }

                //mon book에서 equip list update
                try
                {
                    JsonData third = res.ResultJson["equips"];
                    count = third.Count;

                    DataEquip data_equips = GameData.Instance.mEquip;
                    for (int i = 0; i < count; ++i)
                    {
                        DataFormEquip dataform_equip = data_equips.Get((int)third[i]["equip_info_no"]);

                        if (dataform_equip != null)
                        {
                            dataform_equip.isHave4MonBook = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };

                }
                break;
        }
    }

    #endregion

    #region guild my info

    /// <summary>
    /// Sends only the own-guild request, using the same handler that GetGameAllInfo queues third.
    /// </summary>
    public void QueryGuildMyInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GuildMyInfo(new tNetworkReceiver(this, this.ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it replaces MyGuildInfo with a fresh object built from the response, so no field from
    /// an earlier load survives. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_person = res.ResultJson;
                GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
                GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json_person);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region NetherWorldValue
    /// <summary>
    /// Sends only the nether-world request, using the same handler that GetGameAllInfo queues
    /// fourth.
    /// </summary>
    public void QueryNetherWorldValue ()
    {
        Protocol.OnFinish = delegate(bool is_success)
       {
           if(is_success)
               NextStep();
       };

        Protocol.NetherWorldValue(new tNetworkReceiver(this , ResultNetherWorldValue , cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it replaces the guild data's nether-world value with a new object built from the
    /// response. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultNetherWorldValue(tResult _res , cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = _res.Status;

        switch(status)
        {
            case 200:
                GlobalData.Instance.GuildDataInfo.NetherWorldValue = new cNetherWorldValue();
                GlobalData.Instance.GuildDataInfo.NetherWorldValue.Build(_res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if(_res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(_res) , Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region useful data

    /// <summary>
    /// Sends only the tutorial-data request, using the same handler that GetGameAllInfo queues
    /// last.
    /// </summary>
    public void GetTutoData()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetTutoData(new tNetworkReceiver(this, this.ResultGetTutoData, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Unlocks the screen before checking the status. On 200 it marks each listed tutorial number
    /// as complete, applies the optional jumping-reward state and adds the tutorial hero. Errors
    /// show a popup whose OK reports 0.
    /// </summary>
    private void ResultGetTutoData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();

        int status = res.Status;

        switch (status)
        {
            case 200:
                cTutorialManager tutorialM = cTutorialManager.Instance;

                JsonData subList = res.ResultJson["list"];
                for (int i = 0; i < subList.Count; i++)
                {
                    // Each entry's tutorial_no is cast to int and recorded. An empty list marks
                    // nothing complete but still succeeds.
                    tutorialM.AddCompleteTutorial((int)subList[i]["tutorial_no"]);
                }

                if (res.ResultJson.ContainKey("jumping_reward"))
                {
                    int jump_state = (int)res.ResultJson["jumping_reward"];
                    // The raw integer is cast straight to cTutorialManager.EReceiveReward, so the
                    // server value must match that enum's numbering.
                    tutorialM.SetJumpingRewardFlag((cTutorialManager.EReceiveReward)jump_state);
                }

                // Runs after the completed list is filled, so the hero is added with the tutorial
                // state from this response.
                cTutorialManager.Instance.AddTutorialHero();

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                       DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };

                }
                break;
        }
    }

    #endregion

    #region Monthly Cash Item Info


    /// <summary>
    /// Sends only the party request, using the same handler that QueryGetAllInfo queues first.
    /// </summary>
    private void QueryGetPartyAll()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.GetPartyAll(new tNetworkReceiver(this, this.ResultGetPartyAll, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Rebuilds the placement groups. 200 and 404 share one case: 404 reports success and leaves
    /// the groups untouched. On 200 the groups are cleared, heroes are placed, talent sections are
    /// set, and the current group goes to the global placement. The screen is unlocked first,
    /// whatever the status.
    /// </summary>
    private void ResultGetPartyAll(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();
        int status = res.Status;

        switch (status)
        {
            case 200:
            case 404:
                if (status != 404)
                {
                    JsonData jRes = res.ResultJson;
                    JsonData json = jRes["party_list"];
                    int count = json.Count;
                    // Groups are cleared before refilling, so a hero removed on the server does
                    // not stay placed locally.
                    cPlacementGroupManager.Instance.ClearGroup();

                    cUserInfo userInfo = GlobalData.Instance.UserInfo;

                    for (var i = 0; i < count; i++)
                    {
                        int sortNo = Util.ParseInt(json[i]["sort_no"]);
                        cPlacementGroupManager.cGroupInfo groupInfo = cPlacementGroupManager.Instance.getGroupInfo(sortNo);
                        int slotNo = Util.ParseInt(json[i]["slot_no"]);
                        int hero_no = Util.ParseInt(json[i]["mercenary_no"]);
                        // is_leader equal to 1 marks the formation slot, and any other value is
                        // false.
                        bool isFoemation = (int)json[i]["is_leader"] == 1;

                        cHeroInfo hero_info = userInfo.GetHero(hero_no);
                        // A hero is placed only if the user owns it, its data is loaded and its
                        // status string contains "A". Heroes that fail this are skipped silently.
                        if ((hero_info != null) &&
                            (hero_info.hero_data != null) &&
                            (hero_info.hero_data.status.Contains("A")))
                        {
                            //용병 거래소 구매 or 서치된 용병은 게스트에 올라가면 배치된 용병 정보가 보이므로 배치 불가 처리.
                            if (hero_info.hero_status == cHeroInfo.EHeroStatus.Search ||
                                hero_info.hero_status == cHeroInfo.EHeroStatus.Hire)
                                continue;

                            // For example, sort_no 2, slot_no 3, mercenary_no 55 with is_leader 1
                            // puts hero 55 in slot 3 of group 2 as leader.
                            groupInfo.SetHero(slotNo, hero_no, isFoemation);
                        }
                        else
                        {

                        }
                    }


                    // Each party_talent_list entry sets the talent section of the group with that
                    // sort_no. The list is read with a direct indexer, so the key must be present
                    // whenever the status is 200.
                    json = jRes["party_talent_list"];
                    for (var i = 0; i < json.Count; i++)
                    {
                        int sortNo = Util.ParseInt(json[i]["sort_no"]);
                        int talentSection = Util.ParseInt(json[i]["talent_section"]);

                        cPlacementGroupManager.cGroupInfo groupInfo = cPlacementGroupManager.Instance.getGroupInfo(sortNo);
                        groupInfo.SetTalentSection(talentSection);
                    }


                    cPlacementGroupManager.cGroupInfo guestGroupInfo = cPlacementGroupManager.Instance.getGroupInfo(6);
                    cPlacementGroupManager.cGroupInfo guestchallengerGroupInfo = cPlacementGroupManager.Instance.getGroupInfo(7);

                    // The global placement gets whichever group the manager reports as current,
                    // after all slots and talent sections above are filled.
                    cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    /// <summary>
    /// Sends only the attendance-board request, using the same handler that QueryGetAllInfo queues
    /// second.
    /// </summary>
    public void QueryGetAttendanceBoard()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.GetAttendanceBoard(new tNetworkReceiver(this, this.ResultGetAttendanceBoard, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// On 200 it loads the attendance data. A global error reports 0. Any other error shows the
    /// error popup, and its OK clears the attendance data with null and reports 1, so a failed
    /// board never blocks the load.
    /// </summary>
    private void ResultGetAttendanceBoard(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.mAttendance.setData(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    if (status == 401)
                    {
                         Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                         _popup.clickOk = delegate
                         {
                             GlobalData.Instance.mAttendance.setData(null);
                             next_step_callback(1);
                         };
                    }
                    else
                    {
                        Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res), Popup.Type.OK);
                        _popup.clickOk = delegate
                        {
                            GlobalData.Instance.mAttendance.setData(null);
                            next_step_callback(1);
                        };
                    }
                    
                }
                break;
        }
    }

    /// <summary>
    /// Sends only the check-in request. Its OnFinish records today's day of the month in
    /// cAttendance.mLastDay before advancing. When ResultSetAttendance runs inside
    /// QueryGetAllInfo's sequence, that method's OnFinish applies instead, so mLastDay is written
    /// only through this method.
    /// </summary>
    public void QuerySetAttendance()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
            {
                cAttendance.mLastDay = cTime.ToDateTime(cTime.Now_Unix).Day;
                NextStep();
            }
        };
        Protocol.SetAttendance(new tNetworkReceiver(this, this.ResultSetAttendance, cNetworkManager.ERetryType.ForceRetry));

    }
    /// <summary>
    /// On 200 it allows the attendance popup and builds the check-in data. Every non-global error
    /// sets mSkipMakePopup first. Then 402 and 403 report success with no popup, and other statuses
    /// show the error popup and report 0.
    /// </summary>
    private void ResultSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.mAttendance.mSkipMakePopup = false;
                GlobalData.Instance.mAttendance.BuildSetAttendanceData(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    // The skip flag is set before the status split, so even the popup-then-failure
                    // path leaves the attendance popup suppressed.
                    GlobalData.Instance.mAttendance.mSkipMakePopup = true;
                    if (status == 402 || status == 403)   // 402:출석판 만료건. 403:이미 출석판 서버에 체크됨
                        next_step_callback(1);
                    else
                    {
                        Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res), Popup.Type.OK);
                        _popup.clickOk = delegate
                        {
                            next_step_callback(0);
                        };
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sends only the command-list request, using the same handler that QueryGetAllInfo queues
    /// last.
    /// </summary>
    public void QueryGetCommandList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.GetCommandList(new tNetworkReceiver(this, this.ResultGetCommandList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Unlocks the screen before the status is checked. A non-global error fails after a popup.
    /// </summary>
    private void ResultGetCommandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    // Each entry fills the three command slots of the row given by its sort_no.
                    // For example, sort_no 2 writes command_slot1 to 3 into mCommandSkill[2][0] to
                    // [2][2]. The sort_no must already be a valid row index.
                    JsonData json_array = res.ResultJson["command_list"];
                    cUserInfo userInfo = GlobalData.Instance.UserInfo;


                    for (int i = 0; i < json_array.Count; i++)
                    {
                        int sort_no = Util.ParseInt(json_array[i]["sort_no"]);
                        userInfo.mCommandSkill[sort_no][0] = Util.ParseInt(json_array[i]["command_slot1"]);
                        userInfo.mCommandSkill[sort_no][1] = Util.ParseInt(json_array[i]["command_slot2"]);
                        userInfo.mCommandSkill[sort_no][2] = Util.ParseInt(json_array[i]["command_slot3"]);
                    }


                    JsonData jsonPaidList = res.ResultJson["paid_command_list"];
                    // 무료 효과 리스트를 지우고, 유료 효과 리스트를 추가 한다.
                    List<DataFormCommand> commandList = GameData.Instance.mCommand.ToList();
                    GameData.Instance.mCommand.ClearHaveList();
                    for (int i = 0; i < commandList.Count; ++i)
                    {
                        DataFormCommand command = commandList[i];
                        // Free commands (money_type 0) are owned once the lord's level reaches
                        // their open_level. For example, at lord level 10 a command with
                        // open_level 12 is left out, and one with 10 is included.
                        if (command.open_level <= userInfo.LordInfo.Level && command.money_type == 0)
                            GameData.Instance.mCommand.Add_HaveList(command);
                    }

                    for (int i = 0; i < jsonPaidList.Count; i++)
                    {
                        // Paid commands are added by their info number with no level check, after
                        // the free ones.
                        int commandInfoNo = Util.ParseInt(jsonPaidList[i]["command_info_no"]);
                        DataFormCommand paidCommand = GameData.Instance.mCommand.Get(commandInfoNo);
                        GameData.Instance.mCommand.Add_HaveList(paidCommand);
                    }

                    next_step_callback(1);
                }
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region GetMyExchange
    /// <summary>
    /// Sends two exchange-list requests back to back, type 1 and type 2, each with its own handler,
    /// under one OnFinish. They are separate requests, not a queued sequence.
    /// </summary>
    public void GetMyExchangeItemInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.ExchangeItemList(1,
                                  new tNetworkReceiver(this, this.ResultGetMyFieldExchangeItemInfo, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ExchangeItemList(2,
                                  new tNetworkReceiver(this, this.ResultGetMyEvoStoneExchangeItemInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it builds the hero-piece exchange info from the type 1 response. The screen is
    /// unlocked first, whatever the status. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultGetMyFieldExchangeItemInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData response = res.ResultJson;
                GlobalData.Instance.mHeroPieceExchangeInfo.Build(response);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    /// <summary>
    /// Same flow as the type 1 handler, but the type 2 response builds the evolution-stone exchange
    /// info.
    /// </summary>
    private void ResultGetMyEvoStoneExchangeItemInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GlobalData.Instance.mEvoPieceExchangeInfo.Build(responseJson);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }
    #endregion

    #region Special Field Data

    /// <summary>
    /// Sends only the special-field request, using the same handler that QueryMonthInfo queues
    /// first.
    /// </summary>
    private void loadSpecialFieldData()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.SpecialFieldData(new tNetworkReceiver(this, this.ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Queues special fields, hot-time events and the monthly shop list. The hot-time handler
    /// builds the event list and step-shop group numbers, which QueryShopType reads in the next
    /// step, so this step must stay before it.
    /// </summary>
    private void QueryMonthInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.AddProtocolSeq_SpecialFieldData(this.ResultSpecialFieldData);
        Protocol.AddProtocolSeq_HotTimeEvent(this.ResultHotTimeEvent);
        Protocol.AddProtocolSeq_GetMonthlyShopItemList(this.ResultGetMonthlyShopItemList);
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Queues parties, attendance board, check-in and commands, in that order. The board must load
    /// before the check-in request, and the party handler needs the heroes loaded by getHeros.
    /// </summary>
    private void QueryGetAllInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.AddProtocolSeq_GetPartyAll(this.ResultGetPartyAll);
        Protocol.AddProtocolSeq_GetAttendanceBoard(this.ResultGetAttendanceBoard);
        Protocol.AddProtocolSeq_SetAttendance(this.ResultSetAttendance);
        Protocol.AddProtocolSeq_GetCommandList(this.ResultGetCommandList);
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Clears all four shop lists first, so running the chain again does not pile up duplicates. It
    /// then sends one request per shop type, lord-growth package and event or step shop. A
    /// successful finish starts netShopManager.Load, and NextStep runs only from Load's completion
    /// callback, not directly from OnFinish.
    /// </summary>
    private void QueryShopType()
    {
        GameInfo.Instance.netShopManager.InitEventShopList();
        GameInfo.Instance.netShopManager.InitFreeTryEventShopList();

        GameInfo.Instance.netShopManager.InitShopList();
        GameInfo.Instance.netShopManager.InitFreeTryShopList();

        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
            {
                //정보를 미리 받아올 수 있는 곳은 여기서 공통 처리 (정보를 모두 받고 메뉴목록이 다 준비되었는지 체크)
                GameInfo.Instance.netShopManager.loadComplete = delegate
                {
                    NextStep();

                };
                GameInfo.Instance.netShopManager.Load();
            }
        };
        // Each numbered shop type is its own request, all sharing ResultGetShopList, which adds to
        // the lists cleared above.
        Protocol.GetShopList(1, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(4, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(2, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(3, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(5, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(10, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        // Types 101, 102 and 103 use the lord-growth handler, which keeps only the first entry of
        // each response.
        for (int i = 101; i <= 103; ++i)
        {
            Protocol.GetShopList(i, new tNetworkReceiver(this, this.ResultGetShopLordGrowthPackage, cNetworkManager.ERetryType.ForceRetry));
        }
        Protocol.GetShopList(201, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GetShopList(1000, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));

        // ShopList is a separate call from GetShopList. Its handler works out the shop type from
        // the request input.
        Protocol.ShopList(112, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(102, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(114, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(115, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(116, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(118, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));
        Protocol.ShopList(117, new tNetworkReceiver(this, this.ResultShopList, cNetworkManager.ERetryType.ForceRetry));

        // 이벤트로 상점이 없어질 수도 있으니, 이벤트로 들어오는 데이터부터 받자
        List<cEventManager.cHotTimeEventData> eventShopList = GlobalData.Instance.mEventManager.GetHotTimeListByEventType(5);
        for (int shopIdx = 0; shopIdx < eventShopList.Count; ++shopIdx)
        {
            // Each hot-time event of type 5 supplies a shop number in event_value, requested like
            // the fixed types. The list comes from QueryMonthInfo's hot-time handler.
            Protocol.GetShopList(eventShopList[shopIdx].event_value, new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        }

        List<int> stepShopGroupNoList = GameInfo.Instance.netShopManager.StepShopGroupNoList;
        for (int i = 0; i < stepShopGroupNoList.Count; ++i)
        {
            // Step-shop group numbers were built by ResultHotTimeEvent. An empty list sends
            // nothing extra.
            Protocol.GetShopList(stepShopGroupNoList[i], new tNetworkReceiver(this, this.ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    /// <summary>
    /// On 200 it adds every shop entry and every free-try entry to the shop manager. Two known
    /// free-try item numbers also set a user timer and a new-content gacha time. The optional
    /// next-step list is added when present. Non-global errors report success so one missing shop
    /// does not stop the load.
    /// </summary>
    private void ResultGetShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_array = res.ResultJson["list"];
                for (int i = 0; i < json_array.Count; ++i)
                {
                    GameInfo.Instance.netShopManager.AddShopList(json_array[i]);
                }

                // 무료뽑기
                JsonData eventFreeTryList = res.ResultJson["free_try_list"];

                for (int i = 0; i < eventFreeTryList.Count; i++)
                {
                    GameInfo.Instance.netShopManager.AddFreeTryShopList(eventFreeTryList[i]);

                    int shopItemInfoNo = (int)eventFreeTryList[i]["shop_item_info_no"];
                    int remainTimeSec = (int)eventFreeTryList[i]["remain_try_second"];

                    // Only 10003 and 10004 are handled. Other free-try item numbers are still
                    // added above but set no timer.
                    switch (shopItemInfoNo)
                    {
                        case 10003:   // 엔시엔트(용기사)
                            GlobalData.Instance.UserInfo.mRareHeroFreeTime = remainTimeSec;
                            // The stored value is an absolute time: current unix time plus the
                            // remaining seconds. For example, now 1,000,000 with 3,600 remaining
                            // stores 1,003,600 in slot 0. The user info keeps the raw remaining
                            // seconds.
                            cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + remainTimeSec);
                            // The shop's new-content state is saved each time a free-gacha time
                            // changes.
                            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
                            break;

                        case 10004: // 테라(용기사)
                            GlobalData.Instance.UserInfo.mNormalHeroFreeTime = remainTimeSec;
                            cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + remainTimeSec);
                            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
                            break;

                        default:
                            break;
                    }
                }

                if (res.ResultJson.ContainKey("shop_buy_next_step"))
                {
                    GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// On 200 it reads the shop type back from the request input and appends each product to that
    /// type's list in MetaData.NetShopItemDB. A new list is created and registered when none
    /// exists. Non-global errors report success.
    /// </summary>
    private void ResultShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                // 응답 리스트에 현재 요청한 page type 이 들어있지 않다.
                // 요청시 사용한 값을 이용하자
                JsonData requestJsonData = JsonMapper.ToObject(res.Input);
                int ShopType = (int)requestJsonData["shop_type"];

                List<MetaData.cNetShopItemInfo> shopList = MetaData.GetNetShopDB(ShopType);
                if (shopList == null)
                {
                    shopList = new List<MetaData.cNetShopItemInfo>();
                    // The new list is registered before products are appended, so later
                    // GetNetShopDB calls for this type return this same list.
                    MetaData.NetShopItemDB.Add(ShopType, shopList);
                }

                JsonData productJsonData = res.ResultJson["products"];

                for (int i = 0; i < productJsonData.Count; ++i)
                {
                    MetaData.cNetShopItemInfo itemInfo = MetaData.cNetShopItemInfo.GetItem(productJsonData[i]);
                    // Products are appended to any list already stored for this type.
                    shopList.Add(itemInfo);
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }


    /// <summary>
    /// Only the first entry of the list is used as that package. An empty list adds nothing and
    /// still reports success.
    /// </summary>
    private void ResultGetShopLordGrowthPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_array = res.ResultJson["list"];
                if (json_array.Count > 0)
                {
                    GameInfo.Instance.netShopManager.AddLordGrowthPackageList(json_array[0]);
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }


    /// <summary>
    /// Sends only the monthly-shop list request, using the same handler that QueryMonthInfo queues
    /// last.
    /// </summary>
    public void QueryGetMonthlyShopItemList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetMonthlyShopItemList(new tNetworkReceiver(this, this.ResultGetMonthlyShopItemList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the shop manager builds the monthly shop data from the whole response. Non-global
    /// errors report success.
    /// </summary>
    private void ResultGetMonthlyShopItemList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_array = res.ResultJson;
                GameInfo.Instance.netShopManager.BuildMonthlyShopDataList(json_array);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// Two stages under one step. The first OnFinish runs after the own-monthly-info request. If
    /// that produced info, it replaces Protocol.OnFinish with a second delegate before sending the
    /// daily-reward request, so NextStep comes only after the reward reply. With no info it
    /// advances at once.
    /// </summary>
    public void QueryGetMyMonthlyShopInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
            {
                MetaData.tMyMonthlyShopInfoData myMonthInfo = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData;
                if (myMonthInfo != null)
                {
                    // Replacing the slot here, before the next request is sent, is what makes the
                    // daily-reward request's finish run this inner delegate and not the outer one
                    // again.
                    Protocol.OnFinish = delegate (bool is_success2) {
                        if (is_success2)
                            NextStep();
                    };

                    // The daily reward is requested for the monthly item number held in the info
                    // just loaded.
                    Protocol.MonthlyShopItemDailyReward(myMonthInfo.monthly_cash_item_info_no, new tNetworkReceiver(this, this.ResultMonthlyShopItemDailyReward, cNetworkManager.ERetryType.ForceRetry));
                }
                else
                {
                    NextStep();
                }
            }
        };

        Protocol.GetMyMonthlyShopInfo(new tNetworkReceiver(this, this.ResultGetMyMonthlyShopInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it replaces the user's monthly-shop info with a fresh object built from the response.
    /// On any other status the field keeps whatever it held before. Non-global errors, including
    /// 401, report success.
    /// </summary>
    private void ResultGetMyMonthlyShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_data = res.ResultJson;
                GlobalData.Instance.UserInfo.MyMonthlyShopInfoData = new MetaData.tMyMonthlyShopInfoData();
                GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.Build(json_data);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    // 해당 유저가 월간 아이템을 구매하지 않았슴
                    if (status == 401)
                    {

                    }

                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// On 200 the shop manager builds the daily-reward data. Non-global errors report success, so a
    /// failed reward lookup does not stop the load.
    /// </summary>
    private void ResultMonthlyShopItemDailyReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_array = res.ResultJson;
                GameInfo.Instance.netShopManager.BuildMonthlyItemDailyRewardDataList(json_array);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    #endregion

    #region IAP syncInAppPurchase

    /// <summary>
    /// Sets up in-app purchase and registers the user with it. NextStep runs from SetUser's
    /// callback, whatever change_json holds. It reads LordInfo.Level and the VIP level, so it must
    /// run after GetUserAllInfo has set both.
    /// </summary>
    void syncInAppPurchase()
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        int isMainSubInApp_Test = 2;

        // Init takes the string "nus", the market type and isMainSubInApp_Test, which is fixed at
        // 2 here.
        InAppPurchase.Instance.Init("nus", Util.GetMarketType(), isMainSubInApp_Test);
        // The user number and VIP level are passed as strings, the lord level as a number,
        // followed by NUSCMD and the nickname.
        InAppPurchase.Instance.SetUser(userInfo.mUserNo.ToString(),
									   userInfo.mNUSCMD,
                                       userInfo.LordInfo.Level,
                                       cVIPManager.Instance.GetMyVipLevel().ToString(),
                                       userInfo.mNick,
                                       delegate(string change_json)
                                       {
                                           NextStep();
                                       });
    }
    #endregion

    #region field

    /// <summary>
    /// Queues field clears, forced clears, new-land info, event-PvP parties, guild info and
    /// colosseum info as one sequence. Unlike QueryMyGuildDetailInfo, it queues the guild request
    /// without checking mGuildNo.
    /// </summary>
    public void QueryFieldInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.AddProtocolSeq_FieldClearList(this.ResultFieldList);
        Protocol.AddProtocolSeq_DungeonForceClearInfo(this.ResultGetForceClearInfo);
        Protocol.AddProtocolSeq_NewLandMyInfoSimple(this.ResultNewLandGetMyLandList);
        Protocol.AddProtocolSeq_EventPVPGetAllPartyList(this.ResultEventPVPPartyList);
        Protocol.AddProtocolSeq_GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, this.ResultMyGuildDetailInfo);
        Protocol.AddProtocolSeq_ColosseumMyInfo(this.ResultColosseumMyInfo);
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }


    /// <summary>
    /// Sends only the field-clear request, using the same handler that QueryFieldInfo queues first.
    /// </summary>
    public void QueryFieldClearList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.FieldClearList(new tNetworkReceiver(this, this.ResultFieldList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// On 200 it resets the cleared-stage record and adds each number from stages, passing false as
    /// the second argument each time. Non-global errors report success and leave the record as it
    /// was.
    /// </summary>
    private void ResultFieldList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                cFieldData fieldData = GlobalData.Instance.UserInfo.mField;
                // The reset comes before the loop, so the record holds exactly the stages in this
                // response.
                fieldData.FormatClearStage();
                JsonData jsonData = res.ResultJson["stages"];

                int data_count = jsonData.Count;
                for (int i = 0; i < data_count; ++i)
                {
                    // Each entry is a bare integer, not an object, so stages is expected to be a
                    // plain array of stage numbers.
                    fieldData.AddClearStage((int)jsonData[i], false);
                }
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }


    /// <summary>
    /// Sends only the forced-clear request, using the same handler that QueryFieldInfo queues
    /// second.
    /// </summary>
    public void GetForceClearInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.DungeonForceClearInfo(new tNetworkReceiver(this, this.ResultGetForceClearInfo, cNetworkManager.ERetryType.ForceRetry));

    }

    /// <summary>
    /// On 200 the user's forced-clear info is built from the response. Non-global errors report
    /// success.
    /// </summary>
    private void ResultGetForceClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.UserInfo.ForceClearInfo.Build(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }


    #endregion

    #region land+2

    /// <summary>
    /// Sends only the new-land request, using the same handler that QueryFieldInfo queues third.
    /// </summary>
    public void QueryNewLandInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.NewLandMyInfoSimple(new tNetworkReceiver(this, this.ResultNewLandGetMyLandList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the new-land manager builds the user's land info from the response. Errors show a
    /// popup whose OK reports 0, so a failure here stops the chain.
    /// </summary>
    private void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cNewLandManager.Instance.BuildMyInfo(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region New Land Hire Soldier

    /// <summary>
    /// Loads the user's hired-soldier list for new lands. Success advances the chain.
    /// </summary>
    public void QueryNewLandMyHireSoldierInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.NewLandGetMyHireSoldierList(new tNetworkReceiver(this, ResultGetMyHireSoldierList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the new-land manager builds the hired-soldier list. Errors show a popup whose OK
    /// reports 0.
    /// </summary>
    private void ResultGetMyHireSoldierList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cNewLandManager.Instance.BuildMyHireSoldierList(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region event pvp
    /// <summary>
    /// Sends only the event-PvP request, using the same handler that QueryFieldInfo queues fourth.
    /// </summary>
    public void QueryEventPVPPartyList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.EventPVPGetAllPartyList(new tNetworkReceiver(this, this.ResultEventPVPPartyList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it builds the event-PvP parties and then reads a simple hero list from the same
    /// response. Heroes go in through AddEventHero, apart from the heroes AddOldHero loads in
    /// getHeros. A missing hero list still reports success once the parties are built. Errors show
    /// a popup whose OK reports 0.
    /// </summary>
    private void ResultEventPVPPartyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cEventPVPManager.Instance.BuildPVPParty(responseJson);

                //req simple my hero list
                JsonData json = LocalDefine.getSimpleHeroListWithJsonData(res.ResultJson);
                if (json == null || !json.IsArray)
                {
                    next_step_callback(1);
                    break;
                }

                cHeroInfo info = null;
                int count = json.Count;
                for (int i = 0; i < count; i++)
                {
                    // Null results from AddDetailHero are skipped, as in ResultGetHeroList.
                    info = LocalDefine.AddDetailHero(json[i]);

                    if (info == null)
                    {
                        continue;
                    }

                    GlobalData.Instance.UserInfo.AddEventHero(info);
                }

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion

    #region guild detail info
    /// <summary>
    /// Users with no guild (mGuildNo zero or below) skip the request and advance at once. Otherwise
    /// the guild's detail is requested and a successful finish advances.
    /// </summary>
    public void QueryMyGuildDetailInfo()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
        {
            //guildStruggle은 따로 받는다.
            NextStep();
            return;
        }

        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, this.ResultMyGuildDetailInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it builds a new GuildInfo from the response. If its guild number matches MyGuildInfo,
    /// it rebuilds MyGuildInfo from the same JSON and stores the detail as the user's own.
    /// CurrentGuildDetailInfo is set either way. MyGuildInfo must already exist, which
    /// GetGameAllInfo provides earlier. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultMyGuildDetailInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GuildInfo guildInfo = new GuildInfo();
                guildInfo.Build(responseJson);

                //내길드와 검색한 길드가 일치하는 경우에는 내길드에도 세팅
                if (guildInfo.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
                {
                    // MyGuildInfo is rebuilt in place, not replaced, so other references to the
                    // same object see the updated fields.
                    GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
                    GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildInfo;
                }
                //항상 마지막에 검색한 길드의 상세정보가 들어간다.
                GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildInfo;

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    #endregion


    #region ColosseumMyInfo
    /// <summary>
    /// The colosseum is skipped while the lord is below the PvP minimum level. For example, level 9
    /// against a minimum of 10 advances at once, while level 10 sends the request. The minimum
    /// comes from the continue or login response.
    /// </summary>
    public void QueryColosseumMyInfo()
    {
        if (GlobalData.Instance.UserInfo.LordInfo.Level < GlobalData.Instance.UserInfo.pvp_user_min_level)
        {
            NextStep();
            return;
        }

        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.ColosseumMyInfo(new tNetworkReceiver(this, this.ResultColosseumMyInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the global colosseum info is built from the response. Non-global errors report
    /// success without changing it.
    /// </summary>
    private void ResultColosseumMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GlobalData.Instance.ColosseumMyInfo.Build(responseJson);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    #endregion



    #region Vip Info
    /// <summary>
    /// Sends only the VIP request, using the same handler that GetUserAllInfo queues second.
    /// </summary>
    public void GetVIPInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetVIPInfo(new tNetworkReceiver(this, this.ResultGetVipInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Resets the VIP manager before reading the status, so a failed request still leaves it at its
    /// initial state and not at stale data. On 200 it builds from the response. Non-global errors
    /// report success.
    /// </summary>
    private void ResultGetVipInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        cVIPManager.Instance.Init();
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_data = res.ResultJson;
                cVIPManager.Instance.Build(json_data);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }
    #endregion

    #region Get Event info
    /// <summary>
    /// Clears the reward info, then asks the VIP manager for event-reward info. Its callback works
    /// out the elapsed keep-alive time, stores it and advances. NextStep is called unconditionally
    /// in that callback, so this step never waits on a success flag.
    /// </summary>
    public void QueryGetEventRewardInfo()
    {
        GlobalData.Instance.UserInfo.RewardInfo.Init();
        cVIPManager.Instance.GetEventRewardInfo( delegate
        {
            // The keep-alive detail is used without a null check. Only its reward_list is checked,
            // and a null list leaves the elapsed time at 0.
            tEventRewardDatailInfo data = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.KeepAlive);
            int elapsed_time = 0;
            if (data.reward_list != null)
            {
                for(int i = 0; i < data.reward_list.Count; ++i)
                {
                    if(data.reward_list[i].RewardStaus != tEventRewardDatailInfo.ERewardStatus.DontAchieve)
                    {
                        // The elapsed keep-alive time is the largest idx*60 among rewards whose
                        // status is not DontAchieve. For example, indices 2 and 5 give 300, and none
                        // gives 0.
                        elapsed_time = Mathf.Max(elapsed_time, data.reward_list[i].idx * 60);
                    }
                }
            }
            // The value is stored whether or not any reward was reached, so 0 is written when none
            // was.
            cNewDateCheckManager.Instance.SetElapsedKeepAliveTime(elapsed_time);
            NextStep();
        });
    }

    #endregion

    #region Get Field Info

    /// <summary>
    /// On 200 the special-field list goes into MetaData from the fields key, and the global
    /// special-field data is built from the whole response. Errors show a popup whose OK reports 0.
    /// </summary>
    private void ResultSpecialFieldData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData json_data = res.ResultJson;
                MetaData.SetSpecialFieldDataList(json_data["fields"]);
                GlobalData.Instance.SpecialField.Build(json_data);

                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }


    #endregion

    #region Notify
    /// <summary>
    /// Sends two notify requests back to back, types 25 and 26, with one handler and one OnFinish.
    /// </summary>
    private void QuerySetNotiNewLand()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.SetNotify(25, new tNetworkReceiver(this, this.ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
        Protocol.SetNotify(26, new tNetworkReceiver(this, this.ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Each reply is matched to its request by reading noti_type back from the request input, and
    /// that notify type is then cleared. Non-global errors report success.
    /// </summary>
    private void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                JsonData sendJsonData = JsonMapper.ToObject(res.Input);
                int notiType = (int)sendJsonData["noti_type"];
                GlobalData.Instance.mNotifyInfo.clearNotifyType(notiType);
                next_step_callback(1);
                break;
            default:
                // 개별적으로 요청하니, 하나가 실패해도 넘어가자.
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }
    #endregion


    #region Sales Price Lock
    /// <summary>
    /// Loads the locked heroes and equipment for auto-selling. Success advances the chain.
    /// </summary>
    private void QueryGetSaleLockList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetSaleLockList(new tNetworkReceiver(this, this.ResultGetSaleLockList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the lock_info string is decompressed with LocalDefine.DeCompressString and parsed as
    /// JSON. An empty result reports success with nothing locked. The hero and equipment lists are
    /// each optional, and every number in them is added as a lock. Non-global errors report
    /// success.
    /// </summary>
    private void ResultGetSaleLockList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            // 개별적으로 요청하니, 하나가 실패해도 넘어가자.
            case 200:
                JsonData responseJson = res.ResultJson;
                string decompressedJson = LocalDefine.DeCompressString((string)responseJson["lock_info"]);

                if (string.IsNullOrEmpty(decompressedJson))
                {
                    next_step_callback(1);
                    // return here has the same effect as break: success is reported once, and
                    // nothing after the switch runs.
                    return;
                }

                JsonData LockInfoJsonData = JsonMapper.ToObject(decompressedJson);
                cAutoSellAndRegisterManager asarMgr = cAutoSellAndRegisterManager.Instance;

                if (LockInfoJsonData.ContainKey("lock_hero_no_list"))
                {
                    JsonData jsonLockHeroList = LockInfoJsonData["lock_hero_no_list"];
                    for (int i = 0; i < jsonLockHeroList.Count; ++i)
                    {
                        // Each list entry is a bare integer number. There is no check for repeats
                        // before AddLockHeroNo, and the same holds for equipment below.
                        int heroNo = (int)jsonLockHeroList[i];
                        asarMgr.AddLockHeroNo(heroNo);
                    }
                }

                if (LockInfoJsonData.ContainKey("lock_equip_no_list"))
                {
                    JsonData jsonLockEquipList = LockInfoJsonData["lock_equip_no_list"];
                    for (int i = 0; i < jsonLockEquipList.Count; ++i)
                    {
                        int equipNo = (int)jsonLockEquipList[i];
                        asarMgr.AddLockEquipNo(equipNo);
                    }
                }
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }
    #endregion

    #region Get Boost List
    /// <summary>
    /// Loads the active item boosts. Success advances the chain.
    /// </summary>
    private void QueryGetInvokedItemBoostList()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetInvokedItemBoostList(new tNetworkReceiver(this, this.ResultGetInvokedItemBoostList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the global boost info is built from the response. Non-global errors report success.
    /// </summary>
    private void ResultGetInvokedItemBoostList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        // 개별적으로 요청하니, 하나가 실패해도 넘어가자.
        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GlobalData.Instance.BoostInfo.Build(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }
    #endregion

    #region CostumeInfo

    /// <summary>
    /// Loads the user's costumes. Success advances the chain.
    /// </summary>
    private void QueryGetMyCostumeInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetMyCostumeInfo(new tNetworkReceiver(this, this.ResultGetMyCostumeInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the costume manager builds the user's costume list. Non-global errors report success.
    /// </summary>
    private void ResultGetMyCostumeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cCostumeManager.Instance.BuildMyCostumeList(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// Requests the top-selling costume list, with its own handler and an OnFinish that advances on
    /// success.
    /// </summary>
    private void QueryGetCostumeTopSale()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetCostumeTopSale(new tNetworkReceiver(this, this.ResultGetCostumeTopSale, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the costume manager builds the top-sale list. Non-global errors report success.
    /// </summary>
    private void ResultGetCostumeTopSale(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cCostumeManager.Instance.BuildCostumeTopSaleList(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    /// <summary>
    /// Requests the updated-costume list, with its own handler and an OnFinish that advances on
    /// success.
    /// </summary>
    private void QueryGetCostumeTopUpdate()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.GetCostumeTopUpdate(new tNetworkReceiver(this, this.ResultGetCostumeTopUpdate, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the costume manager builds the top-update list. Non-global errors report success.
    /// </summary>
    private void ResultGetCostumeTopUpdate(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                cCostumeManager.Instance.BuildCostumeTopUpdateList(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }


    #endregion

    #region Guild struggle
    /// <summary>
    /// Users with no guild advance at once. Otherwise the guild-struggle manager runs its own query
    /// and the chain advances only on EResult.Success. Any other result does not call NextStep.
    /// </summary>
    void QueryGuildStruggleMyInfo()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
        {
            NextStep();
            return;
        }
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate(cGuildStruggleQuery.EResult result)
        {
                if(result == cGuildStruggleQuery.EResult.Success)
                {
                    NextStep();
                }
        });
    }

    /// <summary>
    /// Same guard and flow as QueryGuildStruggleMyInfo, but for the reward check. It advances only
    /// on EResult.Success.
    /// </summary>
    void QueryGuildStruggleCheckReward()
    {
        if (GlobalData.Instance.UserInfo.mGuildNo <= 0)
        {
            NextStep();
            return;
        }
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleCheckReward(delegate(cGuildStruggleQuery.EResult result)
       {
           if(result == cGuildStruggleQuery.EResult.Success)
           {
               NextStep();
           }
       });
    }
    #endregion

    #region InfiniteOrdeal
    /// <summary>
    /// Loads the infinite-ordeal state. Success advances the chain.
    /// </summary>
    void QueryInfiniteOrdealInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.InfiniteOrdealInfo(new tNetworkReceiver(this, this.ResultInfiniteOrdealInfo, cNetworkManager.ERetryType.ForceRetry));

    }

    /// <summary>
    /// On 200 the user's ordeal info is replaced with a new object filled from the response.
    /// Non-global errors report success and keep the previous object.
    /// </summary>
    private void ResultInfiniteOrdealInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.UserInfo.InfiniteOrdealInfo = new tInfiniteOrdealInfo();
                GlobalData.Instance.UserInfo.InfiniteOrdealInfo.GetWithJsonData(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    #endregion

    #region newInfinite
    /// <summary>
    /// Loads the infinite-challenge state. Success advances the chain.
    /// </summary>
    void QueryInfiniteChallengeInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };
        Protocol.InfiniteChallengeInfo(new tNetworkReceiver(this, this.ResultInfiniteChallengeInfo, cNetworkManager.ERetryType.ForceRetry));

    }

    /// <summary>
    /// On 200 the user's challenge info is replaced with a new object filled from the response.
    /// Non-global errors report success and keep the previous object.
    /// </summary>
    private void ResultInfiniteChallengeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
                GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData(res.ResultJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    #endregion

    #region FieldClearInfo
    /// <summary>
    /// Queues one clear-info request per stage in sorted stage order, but only for stages whose
    /// field_info_no is below 200. For example, 150 is queued and 200 is skipped. All requests go
    /// out as one sequence under one OnFinish.
    /// </summary>
    public void QueryFieldClearInfo()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        DataStage stages = GameData.Instance.mStages;
        List<DataFormStage> list = stages.GetAllStagesWithSort();
        for (int i = 0; i < list.Count; ++i)
        {
            // 소탕, 진격은 패스
            if (list[i].field_info_no < 200)
            {
                Protocol.AddProtocolSeqWithResultList_FieldClearInfo(list[i].field_info_no, this.ResultFieldClearInfo);
            }
        }
        Protocol.SendProtocolSquence(new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it records the field's clear-count rewards and copies each listed stage's best star
    /// count and clear count into the stage data. A non-global error shows a popup whose OK reports
    /// 0 and then returns to the previous scene.
    /// </summary>
    private void ResultFieldClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                {
                    GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.Add(res.ResultJson);

                    JsonData stages = res.ResultJson["stages"];
                    int tCount = stages.Count;
                    DataStage stage = GameData.Instance.mStages;

                    for (int i = 0; i < tCount; i++)
                    {
                        // GetStage is used without a null check, so every stage_info_no in the
                        // reply must exist in the local stage data.
                        DataFormStage tFrom = stage.GetStage((int)stages[i]["stage_info_no"]);
                        tFrom.bestStarCnt = (int)stages[i]["best_star_cnt"];
                        tFrom.clearCnt = (int)stages[i]["clear_cnt"];
                    }
                    next_step_callback(1);
                }
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup _popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res), Popup.Type.OK);
                    _popup.clickOk = delegate
                    {
                        next_step_callback(0);

                        // The scene change comes after the failure report, so the queue is told
                        // before the scene is left.
                        SceneChanger.LoadLevelPrev();
                    };
                }
                break;
        }
    }

    #endregion

    #region OpenControlEvent
    /// <summary>
    /// Loads the open-control settings. Success advances the chain.
    /// </summary>
    void QueryOpenControl()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            if (is_success)
                NextStep();
        };

        Protocol.OpenControlList(new tNetworkReceiver(this, this.ResultOpenControl, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the event manager builds the open-control data. Non-global errors report success.
    /// </summary>
    private void ResultOpenControl(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GlobalData.Instance.mEventManager.OpenControlBuild(responseJson);
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }
    /// <summary>
    /// Sends only the hot-time request, using the same handler that QueryMonthInfo queues second.
    /// Its OnFinish unlocks the screen before checking success, so the lock is released even on
    /// failure.
    /// </summary>
    void QueryEventCheck()
    {
        Protocol.OnFinish = delegate (bool is_success) {
            ScreenLock.Instance.UnLock();
            if (is_success)
                NextStep();
        };

        Protocol.HotTimeEvent(new tNetworkReceiver(this, this.ResultHotTimeEvent, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 it builds the hot-time events, builds the step-shop group numbers that QueryShopType
    /// reads, and refreshes hero buffs for the new events. Non-global errors report success and
    /// leave all three as they were.
    /// </summary>
    private void ResultHotTimeEvent(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case 200:
                JsonData responseJson = res.ResultJson;
                GlobalData.Instance.mEventManager.HotTimeEventBuild(responseJson);
                GameInfo.Instance.netShopManager.BuildStepShopGroupNoList(responseJson);
                // Buffs are refreshed after the events are built, over the heroes getHeros loaded
                // earlier in the chain.
                GlobalData.Instance.UserInfo.UpdateHeroBuff();
                next_step_callback(1);
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// Last step. It starts the chat manager and the socket connection, then calls NextStep without
    /// waiting for the connection. NextStep then reaches its completion branch in the same call.
    /// </summary>
    void ConnectChat()
    {
        cChatManager.Instance.Init();
        // As the other chat restarts do (the title after an error, the account's reset): the window is made at the first scene
        // change, before the strings are read, so its chat type's name is set again now.
        cChatManager.Instance.chat.NormalChat.SetCurrentChatType(cChatManager.EChatType.NORMAL);

        // Connect is only started here. Nothing below depends on it having finished.
        SocketIOController.Instance.Connect();

        // Because this is the last entry in the array, this call runs the completion branch of
        // NextStep and then OnComplete.
        NextStep();
    }
}
