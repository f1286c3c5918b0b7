/*
 * Sends each guild struggle request to the server and stores the reply in client state. Every
 * public Query method locks the screen for networking, assigns Protocol.OnFinish a handler that
 * unlocks it and turns is_success into an EResult for the caller, then sends the request with a
 * tNetworkReceiver bound to a private Result handler. That handler fills cGuildStruggleManager or
 * GlobalData on status 200 and reports 1 or 0 through next_step_callback, often only after the
 * user confirms a popup. Result handlers receive only tResult, so some queries first save their
 * arguments in fields that the matching handler reads back.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Each query assigns Protocol.OnFinish, overwriting whatever handler the previous query set. The
/// fields below carry request arguments from a Query method to its Result handler, so they belong
/// to the latest call of that query.
/// </summary>
public class cGuildStruggleQuery
{
    /// <summary>
    /// Outcome passed to a caller's callback. Success and NetworkFailed come from every query.
    /// DontPlay is produced only by QueryGuildStruggleGiveUpList, when the reply holds a
    /// re_battle_dt that is still in the future.
    /// </summary>
    public enum EResult
    {
        Success = 0,
        NetworkFailed,
        DontPlay,
    }
    /// <summary>
    /// Callback type taken by every public Query method. It may be null: every call site checks
    /// before invoking it.
    /// </summary>
    public delegate void GuildStruggleResultDelegate(EResult result);

    /// <summary>
    /// Set by QueryGuildStruggleRank so that ResultGuildStruggleRank can pass the castle number to
    /// Rank.Build. That handler receives only the tResult, not the original argument.
    /// </summary>
    private int mRankCastleInfoNo = 0;
    /// <summary>
    /// Set by QueryGetGuildStruggleEnemyInfo. A value of 0 makes the result handler store the reply
    /// as the user's own space party data instead of enemy data.
    /// </summary>
    private int mEnemyCastleInfoNo = 0;
    /// <summary>
    /// Castle number of the latest seal request. It stays -1 until QueryGuildStruggleGetSeal runs,
    /// and the seal result handler uses it to find the party and castle whose token counts are
    /// reset.
    /// </summary>
    private int mGetSealCastleInfoNo = -1;
    /// <summary>
    /// Space number paired with mGetSealCastleInfoNo for the same lookup. It also stays -1 until
    /// the first seal request.
    /// </summary>
    private int mGetSealSpaceNum = -1;
    /// <summary>
    /// Whole reply of the latest successful give-up list request. The OnFinish handler of
    /// QueryGuildStruggleGiveUpList reads it to decide between Success and DontPlay. It is null
    /// until a 200 reply arrives and is never cleared afterwards.
    /// </summary>
    private JsonData mGiveUpJson = null;
    /// <summary>
    /// Read together with mHistoryType in ResultGuildStruggleHistory to pick which history object
    /// to build.
    /// </summary>
    private int mHistoryActionType = -1; // 1.공격 2.방어
    /// <summary>
    /// Only 0 and 1 are routed to a history object. Any other value stores nothing, yet the request
    /// still reports 1.
    /// </summary>
    private int mHistoryType = -1; // history type (0.길드 1.개인)

    // 길드 입장 확인처리
    void RefreshMyGuildInfo(cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Sets guild_no to 0 so local state treats the user as having no guild. Only after the
        // user presses OK does the lambda load Lobby and report failure, so the network step stays
        // open until the notice is dismissed. Result handlers call this on status 412 (start), 404
        // (give up), 402 (seal) and 403 (buy points).
        GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no = 0;
        Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_NO_GUILD"))
        .clickOk = ()
        =>
        {
            // The scene change is requested before the step is closed with 0.
            SceneChanger.LoadLevel("Lobby");
            next_step_callback(0);
        };
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 정보 조회
    public void QueryGuildStruggleInfo(int guild_no, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // This OnFinish body is the same in most queries. The screen lock taken before the
            // request is released first, on both success and failure. The outcome then becomes
            // Success or NetworkFailed, and a null callback is skipped.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleInfo(guild_no,
                                   new tNetworkReceiver(this, ResultGuildStruggleInfo, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the struggle info request. Status 200 rebuilds the manager's Info object from the
    /// JSON. Any other status reports 0, with a popup unless the result is marked as a global
    /// error.
    /// </summary>
    void ResultGuildStruggleInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Builds from the raw reply; this class does not check any keys first.
                    cGuildStruggleManager.Instance.Info.Build(json);

                    // A value of 1 marks the step as successful. Error paths below pass 0.
                    next_step_callback(1);
                }
                break;

            default:
                // A global error closes the step with 0 at once. This class shows no popup of its
                // own in that case.
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    // Shows the server's error text. The step is closed only when OK is pressed,
                    // so the request stays pending while the popup is open.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 지역 점령 길드원 랭크 조회
    public void QueryGuildStruggleRank(int castle_info_no, GuildStruggleResultDelegate callback)
    {
        // Saved before sending because ResultGuildStruggleRank needs the castle number and gets
        // only the tResult. A second rank query sent before the first reply overwrites it.
        mRankCastleInfoNo = castle_info_no;

        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleRank(castle_info_no,
                                   new tNetworkReceiver(this, ResultGuildStruggleRank, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Stores rank data keyed by the castle number saved in mRankCastleInfoNo. Failure handling
    /// matches the other simple queries.
    /// </summary>
    void ResultGuildStruggleRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Uses the field, not a parameter, to tell Rank.Build which castle the list
                    // belongs to.
                    cGuildStruggleManager.Instance.Rank.Build(mRankCastleInfoNo, json);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 입장 조회
    public void QueryGuildStruggleSearch(GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleSearch(new tNetworkReceiver(this, ResultGuildStruggleSearch, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Entry check reply. It adds a 401 case to the usual error handling: the user has been
    /// expelled from the guild.
    /// </summary>
    void ResultGuildStruggleSearch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // The Search data built here is read later by ResultGuildStruggleGetSeal
                    // through GetMyOccupyCastleData.
                    cGuildStruggleManager.Instance.Search.Build(json);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                // 강제 탈퇴
                else if (status == 401)
                {
                    // Shows the expelled message in place of the server text. After OK, it loads
                    // Lobby and then closes the step with 0.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.Get("UI_TEXT_POPUP_ERROR_GUILD_EXPELLED"), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        SceneChanger.LoadLevel("Lobby");
                        next_step_callback(0);
                    };
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 지역별 공간별 정보
    public void QueryGuildStruggleSpaceSearch(int castle_info_no, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleSpaceSearch(castle_info_no,
                                   new tNetworkReceiver(this, ResultGuildStruggleSpaceSearch, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply with per-space data for one castle. Status 200 rebuilds SpaceSearch. The castle number
    /// is not saved, so SpaceSearch.Build gets only the JSON.
    /// </summary>
    void ResultGuildStruggleSpaceSearch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Replaces the space data from the reply.
                    cGuildStruggleManager.Instance.SpaceSearch.Build(json);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    /////////////////////////////////////////////////////////////////////////
    // 적 또는 내(공간에 등록된 부대) 길드 쟁탈전 정보
    public void QueryGetGuildStruggleEnemyInfo(int castle_info_no, int space_num, GuildStruggleResultDelegate callback)
    {
        // Saved so the result handler can tell the two kinds of request apart. Castle 0 asks for
        // the user's own registered party; any other value asks for an enemy.
        mEnemyCastleInfoNo = castle_info_no;

        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GetGuildStruggleEnemyInfo(castle_info_no, space_num,
                                   new tNetworkReceiver(this, ResultGetGuildStruggleEnemyInfo, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Sends the reply to one of two places, depending on mEnemyCastleInfoNo. Example: a query with
    /// castle_info_no 0 calls MyInfo.BuildBySpaceParty, and a query with 5 calls EnemyInfo.Build.
    /// </summary>
    void ResultGetGuildStruggleEnemyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    
                    // Reads the field saved by the latest QueryGetGuildStruggleEnemyInfo call, so
                    // a newer call of that query changes which branch runs.
                    if (mEnemyCastleInfoNo == 0)
                    {
                        // Own-party data goes into MyInfo, not EnemyInfo.
                        cGuildStruggleManager.Instance.MyInfo.BuildBySpaceParty(json);
                    }
                    else
                    {
                        // Any non-zero castle number is treated as an enemy lookup.
                        cGuildStruggleManager.Instance.EnemyInfo.Build(json);
                    }

                    // Both branches report success the same way.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 시작
    public void QueryStartGuildStruggle(int castle_info_no, int space_num, int enemy_user_no, bool is_win, GuildStruggleResultDelegate callback)
    {
        // The hero list is taken from MyAttackParty when the request is built. It is sent as part
        // of the start request.
        List<tStruggleMercenaryData> heroes_data = cGuildStruggleManager.Instance.MyAttackParty.hero_list;

        // 시작 프로토콜에 사용될 각종 정보 셋팅
        string nick = GlobalData.Instance.UserInfo.mNick;
        // Level comes from LordInfo, while the nickname comes from UserInfo directly.
        int level = GlobalData.Instance.UserInfo.LordInfo.Level;
        // Sequence data, random seed, and attacker and defender info are gathered here. All of
        // them go into the start request.
        string sequence_data = cGuildStruggleManager.Instance.GetGuildStruggleSequenceData();
        // Seed from cBattleRandom, sent to the server with the battle data.
        int rand = cBattleRandom.GetRandomSeed();
        // Attacker and defender info come from BattleSimulateDataManager as strings and are sent
        // unchanged.
        string attacker_info = GlobalData.Instance.BattleSimulateDataManager.AttackerInfo;
        string defender_info = GlobalData.Instance.BattleSimulateDataManager.DefenderInfo;
        // Stays 0 when no weapon is selected, so the request always carries a number.
        int weapon_info_no = 0;
        // Without this check, SelectedWeapon.item_info_no would be read on a null weapon.
        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
            weapon_info_no = GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no;
        // Read from saved preferences under the talent-section key. It defaults to 0 when nothing
        // is stored.
        int talent_section = cCustomPrefs.GetInt(PlayerPrefsString.GetTalentSection(), 0);

        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // The party is cleared only when both the request succeeded and is_win was true. After
            // a failed request or a loss, MyAttackParty keeps its heroes.
            if (is_success)
            {
                // 방어 등록된 부대의 영웅 리스트 초기화
                if (is_win)
                {
                    // Runs before the caller's callback, so the callback already sees an empty
                    // party.
                    cGuildStruggleManager.Instance.MyAttackParty.ClearParty();
                }

                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.StartGuildStruggle(castle_info_no, space_num,
                                    enemy_user_no, is_win,
                                    heroes_data,
                                    nick, level,
                                    sequence_data,
                                    rand,
                                    attacker_info, defender_info,
                                    weapon_info_no,
                                    talent_section,
                                    new tNetworkReceiver(this, ResultStartGuildStruggle, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the battle start or result request. It applies the updated battle AP and may grant
    /// a supply weapon. Status 412 sends the user out through RefreshMyGuildInfo.
    /// </summary>
    void ResultStartGuildStruggle(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    // curBattleAp is read without a ContainKey check, unlike the weapon keys
                    // below.
                    var json = res.ResultJson;
                    
                    // 전투력 반영
                    cGuildStruggleManager.Instance.MyInfo.UpdateBattleAP((int)json["curBattleAp"]);

                    // 보급무기 관련(오류 체크)
                    int weapon_no = 0;
                    // The three weapon values default to 0. A reply without weapon keys therefore
                    // adds no item.
                    int weapon_info_no = 0;
                    // get_cnt stays 0 unless weapon_cnt is present.
                    int get_cnt = 0;

                    // Each weapon key is optional and read on its own.
                    if (json.ContainKey("weapon_no") == true)
                        weapon_no = (int)json["weapon_no"];
                    // The info number is read only if present; otherwise it stays 0.
                    if (json.ContainKey("weapon_info_no") == true)
                        weapon_info_no = (int)json["weapon_info_no"];
                    // weapon_cnt goes through Util.ParseInt, while the other two keys use a direct
                    // int cast.
                    if (json.ContainKey("weapon_cnt") == true)
                        get_cnt = Util.ParseInt(json["weapon_cnt"]);

                    // The item is added only for a positive weapon_no. Example: weapon_no 0 with
                    // weapon_cnt 3 adds nothing.
                    if (weapon_no > 0)
                    {
                        // Adds the weapon with the number, info number and count from the reply.
                        GlobalData.Instance.UserInfo.AddItem(weapon_no, weapon_info_no, get_cnt);
                    }

                    // Reached whether or not a weapon was granted.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else if (status == 412)
                {
                    // Status 412 clears the guild number and returns the user to Lobby, using the
                    // shared helper.
                    RefreshMyGuildInfo(next_step_callback);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 항복서버반영
    public void QueryGiveUpGuildStruggle(int castle_info_no, int space_num, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GiveUpGuildStruggle(castle_info_no, space_num,
                                   new tNetworkReceiver(this, ResultGiveUpGuildStruggle, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the give-up request. On 200 nothing is stored and only success is reported. Error
    /// statuses are split further in the inner switch.
    /// </summary>
    void ResultGiveUpGuildStruggle(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    // The reply is read but not used in this branch.
                    var json = res.ResultJson;

                    // Success is reported without changing any manager data.
                    next_step_callback(1);
                }
                break;

            default:
                // A global error closes the step with 0. The return skips the inner switch, so no
                // popup follows.
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }

                // Each status below chooses its own popup text and follow-up action.
                switch(status)
                {
                    // 404 runs the same guild-exit path as status 412 in the start handler.
                    case 404:   // 404
                        // RefreshMyGuildInfo closes the step after its popup, so nothing else runs
                        // here.
                        RefreshMyGuildInfo(next_step_callback);
                        break;

                    case 401:    // 401 상대 길드에 정상적인 부대 정보가 없음
                    case 403:       // 403 상대 길드에 부대 번호 등록이 완료되지 않음
                        // 401 and 403 share one notice text. After OK, the step closes with 0 and
                        // the scene stays the same.
                        Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_NOT_HAVE_GIVE_UP")) 
                        .clickOk = () =>
                        {
                            next_step_callback(0);
                        };
                        break;

                    // 402 shows a separate notice key about giving up.
                    case 402:    // 402
                        // Only the text key differs from the 401/403 branch.
                        Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_SHIELD_GIVE_UP"))
                        .clickOk = () =>
                        {
                            next_step_callback(0);
                        };
                        break;

                    case 405: // 405 시즌 종료
                        // Shows the server's message for the season-end status.
                        Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                        .clickOk = () =>
                        {
                            // Here the step is closed before the Lobby load is requested, the
                            // reverse of the order in the other Lobby-returning branches.
                            next_step_callback(0);
                            SceneChanger.LoadLevel("Lobby");
                        };
                        break;

                    default:
                        // Any other status shows the server's error text.
                        Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                        .clickOk = () =>
                        {
                            next_step_callback(0);
                        };
                        break;
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 공격/방어 내역 조회 <길드 쟁탈전용-기존에 있던 함수의 이름이 겹쳐서 다르게 씀>
    public void QueryGuildStruggleHistory(int guild_no, int action_type, int type, GuildStruggleResultDelegate callback)
    {
        // Both selectors are saved because ResultGuildStruggleHistory has only the tResult. They
        // pick which history object the reply fills.
        mHistoryActionType = action_type;
        // 0 selects guild history and 1 selects personal history, as read in the result handler.
        mHistoryType = type;

        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleHistory(guild_no, action_type, type,
                                    new tNetworkReceiver(this, ResultGuildStruggleHistory, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Routes the history reply by the two saved selectors. Example: type 1 with action 2 calls
    /// MyHistory.BuildByDefence. Type 0 with action 3 builds nothing but still reports 1.
    /// </summary>
    void ResultGuildStruggleHistory(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;

                    // Guild-wide history goes into GuildHistory.
                    if (mHistoryType == 0)
                    {
                        // Action 1 is the attack history.
                        if (mHistoryActionType == 1)
                        {
                            cGuildStruggleManager.Instance.GuildHistory.BuildByAttack(json);
                        }
                        else if (mHistoryActionType == 2)
                        {
                            // Action 2 is the defence history.
                            cGuildStruggleManager.Instance.GuildHistory.BuildByDefence(json);
                        }
                    }
                    else if (mHistoryType == 1)
                    {
                        // Personal history goes into MyHistory, with the same action split.
                        if (mHistoryActionType == 1)
                        {
                            cGuildStruggleManager.Instance.MyHistory.BuildByAttack(json);
                        }
                        else if (mHistoryActionType == 2)
                        {
                            cGuildStruggleManager.Instance.MyHistory.BuildByDefence(json);
                        }
                    }

                    // Success is reported even when no branch matched.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }


    //////////////////////////////////////////////////////////////////////////
    // 리플레이 데이터 조회
    public void QueryGuildStruggleReplayData(int history_seq, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleReplayData(history_seq,
                                    new tNetworkReceiver(this, ResultGuildStruggleReplayData, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the replay request. It builds replay data from the first entry of the replay_data
    /// array only.
    /// </summary>
    void ResultGuildStruggleReplayData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // replay_data is read without a ContainKey check.
                    JsonData replay_json = json["replay_data"];
                    // An empty array builds nothing but still reports success. Any entries after
                    // the first are ignored.
                    if (replay_json.Count > 0)
                        cGuildStruggleManager.Instance.ReplayData.Build(replay_json[0]);

                    // The step closes with 1 even if ReplayData was not rebuilt, so callers may
                    // see old replay data.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 옥새탈취
    public void QueryGuildStruggleGetSeal(int castle_info_no, int space_num, GuildStruggleResultDelegate callback)
    {
        // Saved with mGetSealSpaceNum so the result handler can find which party and castle to
        // reset.
        mGetSealCastleInfoNo = castle_info_no;
        // Read back by GetSpacePartyData in ResultGuildStruggleGetSeal.
        mGetSealSpaceNum = space_num;

        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleGetSeal(castle_info_no, space_num,
                                    new tNetworkReceiver(this, ResultGuildStruggleGetSeal, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the seal claim. It records reward data, resets token counts for the saved party and
    /// castle, then adds the reward item from the reply.
    /// </summary>
    void ResultGuildStruggleGetSeal(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    // The same reply object feeds OksaeRewardData, the party's last-token time and
                    // the item reward.
                    var json = res.ResultJson;

                    // 보상 받은 시간 저장 및 보상 받은 횟수 저장
                    cGuildStruggleManager.Instance.OksaeRewardData.Build(json);
                    
                    // Looks up the party saved by QueryGuildStruggleGetSeal. If nothing matches,
                    // that reset is skipped.
                    tGuildStruggleMyInfo.tSpacePartyData space_party_data 
                        = cGuildStruggleManager.Instance.MyInfo.GetSpacePartyData(mGetSealCastleInfoNo, mGetSealSpaceNum);
                    // A null result just skips the party update. The castle reset and item reward
                    // still run.
                    if (space_party_data != null)
                    {
                        // The last-token time is taken from the reply before the count is set to
                        // 0.
                        space_party_data.UpdateLastTokenDT(json);
                        // The party's token count is set to 0.
                        space_party_data.UpdateTokenCount(0);
                    }

                    // The same castle's token count in Search data is also reset, so both views
                    // match.
                    tGuildStruggleSearch.tMyOccupyCastleData my_occupy_castle_data 
                        = cGuildStruggleManager.Instance.Search.GetMyOccupyCastleData(mGetSealCastleInfoNo);
                    // Skipped when Search has no entry for this castle.
                    if (my_occupy_castle_data != null)
                    {
                        // The castle's token count is set to 0, matching the party reset above.
                        my_occupy_castle_data.UpdateTokenCount(0);
                    }

                    // 아이템 지급
                    int reward_item_no = (int)json["token_item_no"];
                    // Unlike the optional weapon keys in the start handler, all three reward keys
                    // are read without ContainKey checks.
                    int reward_item_info_no = (int)json["token_item_info_no"];
                    // add_token_cnt is the amount passed to AddItemAddCount.
                    int reward_item_cnt = (int)json["add_token_cnt"];

                    // Uses AddItemAddCount, not the AddItem call used for supply weapons.
                    GlobalData.Instance.UserInfo.AddItemAddCount(reward_item_no, reward_item_info_no, reward_item_cnt);

                    // Reached only after all updates above have run.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }

                // 401 shows the same notice key used by the give-up handler for statuses 401 and
                // 403.
                if (status == 401) // 401
                {
                    // After OK, the step closes with 0 and no scene change.
                    Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_GUILD_STRUGGLE_NOT_HAVE_GIVE_UP"))
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                else if (status == 402) // 402
                {
                    // 402 runs the guild-exit helper, which clears guild_no and loads Lobby.
                    RefreshMyGuildInfo(next_step_callback);
                }
                else if (status == 403) // 403
                {
                    // 403 shows the server's message and then loads Lobby.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        // The Lobby load is requested before the step closes.
                        SceneChanger.LoadLevel("Lobby");
                        next_step_callback(0);
                    };
                }
                else
                {
                    // Any other status shows the server's error text.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 길드쟁탈전 승점 구매
    public void QueryGuildStruggleBuyBattlePoint(string product_code, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleBuyBattlePoint(product_code,
                                            new tNetworkReceiver(this, ResultGuildStruggleBuyBattlePoint, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the battle point purchase. Both state updates are optional and depend on which keys
    /// the reply contains.
    /// </summary>
    void ResultGuildStruggleBuyBattlePoint(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    // Either key may be missing; each update is applied on its own.
                    var json = res.ResultJson;

                    // ap 증가
                    if (json.ContainKey("add_battle_ap") == true)
                        cGuildStruggleManager.Instance.MyInfo.AddBattleAP((int)json["add_battle_ap"]);

                    // 별보유량 변경
                    if (json.ContainKey("cur_star") == true)
                        GlobalData.Instance.UserInfo.mStar = (int)json["cur_star"];

                    // Reported even when neither key was present.
                    next_step_callback(1);
                }
                break;

            default:
                // A global error returns early, so the 403 check never runs.
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }

                if (status == 403) // 403 길드쟁탈전에 속해 있지 않습니다.
                {
                    // 403 runs the shared guild-exit path.
                    RefreshMyGuildInfo(next_step_callback);
                }
                else
                {
                    // Any other status shows the server's error text.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 고용했던 부대 조회
    public void QueryGetRegisteredHireSoldierList(GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // This query is also run after a successful hire, through the nested call in
            // QueryHireSoldier.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.NewLandGetHireSoldierList(1,
                                    new tNetworkReceiver(this, ResultGetHireSoldierList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the hired-soldier list. Status 200 rebuilds RegisterHireSoldier.
    /// </summary>
    void ResultGetHireSoldierList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Replaces the registered hire list from the reply. The caller in
                    // QueryHireSoldier relies on this refresh.
                    cGuildStruggleManager.Instance.RegisterHireSoldier.Build(json);

                    // This success is what the hire flow's nested callback forwards to the caller.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 용병 고용
    public void QueryHireSoldier(int castle_info_no, int space_num, int hire_soldier_seq, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // A successful hire does not call the caller's callback directly.
            if (is_success)
            {
                // After a hire succeeds, the hired-soldier list is fetched again so the manager
                // matches the server. That nested query replaces Protocol.OnFinish and locks the
                // screen again. Its result, success or failure, is passed on to the caller's callback.
                QueryGetRegisteredHireSoldierList((result) => 
                {
                    if (callback != null)
                        callback(result);
                });
            }
            else
            {
                // A failed hire reports NetworkFailed, and the list is not refreshed.
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.NewLandSetHireSoldier(0, 0,
                                        hire_soldier_seq, castle_info_no, space_num,
                                        new tNetworkReceiver(this, ResultHireSoldier, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the hire request. On 200 it sets gold to the server's value. 411 shows a notice and
    /// returns to Lobby.
    /// </summary>
    void ResultHireSoldier(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    // current_gold is read without a ContainKey check.
                    var json = res.ResultJson;

                    // 소지 골드 재설정
                    GlobalData.Instance.UserInfo.mGold = (int)json["current_gold"];

                    // After this, the OnFinish of QueryHireSoldier may start the list refresh.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                    return;
                }

                // 411 uses the notice title with the server's own message.
                if (status == 411) // 411
                {
                    Popup.ShowUpFader(DataString.Get("UI_TITLE_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        // Loads Lobby first, then closes the step.
                        SceneChanger.LoadLevel("Lobby");
                        next_step_callback(0);
                    };
                }
                else
                {
                    // Any other status shows the server's error text.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }


    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 나의 정보(버프 캐릭터 등)
    public void QueryGuildStruggleMyInfo(GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // Uses the same OnFinish pattern as the other simple queries.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleMyInfo(new tNetworkReceiver(this, ResultGuildStruggleMyInfo, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the user's own struggle info. Status 200 rebuilds MyInfo. A 401 means the user was
    /// expelled, handled as in the entry check reply.
    /// </summary>
    void ResultGuildStruggleMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Replaces MyInfo data, including the data that AddBattleAP and UpdateBattleAP
                    // change elsewhere in this class.
                    cGuildStruggleManager.Instance.MyInfo.Build(json);
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                // 강제 탈퇴
                else if (status == 401)
                {
                    // Shows the same expelled text and Lobby return as in
                    // ResultGuildStruggleSearch.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.Get("UI_TEXT_POPUP_ERROR_GUILD_EXPELLED"), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        SceneChanger.LoadLevel("Lobby");
                        next_step_callback(0);
                    };
                }
                else
                {
                    // Any other status shows the server's error text.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }


    //////////////////////////////////////////////////////////////////////////
    // 길드 쟁탈전 점령 랭크
    public void QueryGuildStruggleOccupyRank(int guild_no, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // Same mapping as the other simple queries.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleOccupyRank(guild_no,
                                        new tNetworkReceiver(this, ResultGuildStruggleOccupyRank, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the occupation ranking. Status 200 rebuilds OccupyRank.
    /// </summary>
    void ResultGuildStruggleOccupyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:   // 200
                {
                    var json = res.ResultJson;
                    // Replaces OccupyRank from the reply. The guild number sent is not saved.
                    cGuildStruggleManager.Instance.OccupyRank.Build(json);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 항복 리스트
    public void QueryGuildStruggleGiveUpList(int castle_info_no, int space_num, GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // On success, reads mGiveUpJson, which only ResultGuildStruggleGiveUpList writes, to
            // decide whether a rematch is allowed yet.
            if (is_success)
            {
                // Callback calls in this success branch depend on mGiveUpJson not being null.
                if (mGiveUpJson != null)
                {
                    // With no re_battle_dt key, the result is Success straight away.
                    if (mGiveUpJson.ContainKey("re_battle_dt") == true)
                    {
                        // Compared as Unix time. Example: with cTime.Now_Unix at 1000, a
                        // re_battle_dt of 900 gives Success and 1200 gives DontPlay.
                        int dt = (int)mGiveUpJson["re_battle_dt"];
                        // Equal values count as allowed, so a time of exactly re_battle_dt gives
                        // Success.
                        if (cTime.Now_Unix >= dt)
                        {
                            if (callback != null)
                                callback(EResult.Success);
                        }
                        else
                        {
                            // A time still in the future gives DontPlay, not a network error.
                            if (callback != null)
                                callback(EResult.DontPlay);
                        }
                    }
                    else
                    {
                        // A reply without a waiting time counts as allowed.
                        if (callback != null)
                            callback(EResult.Success);
                    }
                }
            }
            else
            {
                // A failed request reports NetworkFailed, whatever an earlier reply left in
                // mGiveUpJson.
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleGiveUpList(castle_info_no, space_num,
                                        new tNetworkReceiver(this, ResultGuildStruggleGiveUpList, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the give-up list. Status 200 keeps the whole reply in a field instead of building
    /// manager data.
    /// </summary>
    void ResultGuildStruggleGiveUpList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Kept for the OnFinish handler of QueryGuildStruggleGiveUpList, which reads
                    // re_battle_dt from it.
                    mGiveUpJson = json;

                    // Only the reply is stored here; the rematch check happens in the OnFinish
                    // handler.
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    // Any other non-global status shows the server's error text. mGiveUpJson is
                    // left as it was.
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 보상 수령
    public void QueryGuildStruggleGetReward(GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // Same mapping as the other simple queries.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleGetReward(new tNetworkReceiver(this, ResultGuildStruggleGetReward, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the reward claim. Status 200 rebuilds RewardData.
    /// </summary>
    void ResultGuildStruggleGetReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Replaces RewardData from the reply.
                    cGuildStruggleManager.Instance.RewardData.Build(json);
                    
                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 클리어 후 보상 수령가능여부 체크
    public void QueryGuildStruggleCheckReward(GuildStruggleResultDelegate callback)
    {
        // 스크린 잠금(네트워크)
        ScreenLock.Instance.LockNetwork();

        // 실패시 프로토콜 정리 호출
        Protocol.OnFinish = (is_success)
        =>
        {
            // 스크린 잠금 해제(네트워크)
            ScreenLock.Instance.UnLock();

            // Same mapping as the other simple queries.
            if (is_success)
            {
                if (callback != null)
                    callback(EResult.Success);
            }
            else
            {
                if (callback != null)
                    callback(EResult.NetworkFailed);
            }
        };

        // Protocol
        Protocol.GuildStruggleCheckReward(new tNetworkReceiver(this, ResultGuildStruggleCheckReward, cNetworkManager.ERetryType.ForceRetry));
    }
    /// <summary>
    /// Reply to the reward check. Status 200 rebuilds CheckReward; other statuses use the common
    /// error handling.
    /// </summary>
    void ResultGuildStruggleCheckReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                {
                    var json = res.ResultJson;
                    // Replaces CheckReward from the reply.
                    cGuildStruggleManager.Instance.CheckReward.Build(json);

                    next_step_callback(1);
                }
                break;

            default:
                if (res.is_global_error == true)
                {
                    next_step_callback(0);
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK)
                    .clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

}
