/*
 * Shows the enemy candidates of the current event PVP, lets the player pick one and starts a
 * battle against that pick. SetData takes the enemy list and event data from cEventPVPManager,
 * fills the leader slots and selects index 0. Each selection writes the target user number and
 * index back into the manager, and every later step reads the target from there. Starting a battle
 * first runs a local battle simulation, then plays an AP animation if the event costs AP, then
 * sends the simulated outcome to the server and loads the battle scene on success. A refresh
 * button requests the enemy list again, with a short cooldown kept in mRemainRefreshTime.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class cUIEventPVPGetEnemyList : PopupBase
{
    private const int MAX_REMAIN_PVP_CNT = 5;

    [SerializeField]
    public GameObject  mTopAddInfo;            //topAdd Tap

    [SerializeField]
    public cEventPVPEnemyLeader[]  mEnemyLeader;
    [SerializeField]
    public cEventPVPEnemyLeader    mEnemySelect;
    [SerializeField]
    public cEventPVPEnemyHero[]    mEnemyPartyHero;
    [SerializeField]
    public UIGrid                  mEHeroGrid;

    [SerializeField]
    public UILabel                 mBattleStart;
    [SerializeField]
    public UILabel                 mEnemyLevel;
    [SerializeField]
    public UILabel                 mEnemyNickname;
    [SerializeField]
    public UILabel                 mEnemyRank;

    [SerializeField]
    public GameObject  SwordAPParent;
    [SerializeField]
    public GameObject  SwordAPAniParent;
    [SerializeField]
    public UILabel[]   SwordAP;

    /// <summary>
    /// Holds the manager's own list object, not a copy, as of the last SetData call.
    /// </summary>
    List<tEventPVPEnemyData>    mEnemyList;
    tEventPVPData               mEventPVPData;
    /// <summary>
    /// Timestamp, in cTime.ToTimestamp units, before which a refresh is refused; it starts at 0, so
    /// the first refresh is not held back by a cooldown.
    /// </summary>
    int mRemainRefreshTime;


    /// <summary>
    /// Builds the top currency bar with HONOR and AP under mTopAddInfo before base.Awake runs; if
    /// the bar cannot be made, only an error popup appears and the popup carries on without it.
    /// </summary>
    public override void Awake()
    {
        GameObject go = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
        if (go != null)
        {
            go.transform.localScale = Vector3.one;
        }
        else
        {
            Popup.Show("TopAdd does not make Error!!");
        }

        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // Input stays locked until LocalDefine.WaitFrameDrop calls back, so nothing can be tapped
        // before CreateFinished has run.
        ScreenLock.Instance.LockWithoutImg();

        // 프레임 드랍시 두개의 팝업이 겹치는 현상 수정
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// Call this only after the manager holds an enemy list: SetSelectEnemy(0) reads element 0, so
    /// the list needs at least one enemy. The leaders are filled first so every active slot has its
    /// data before the highlight is set.
    /// </summary>
    public void SetData()
    {
        mEnemyList = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list;
        mEventPVPData = cEventPVPManager.Instance.EventPVPList.GetEventPVPData( cEventPVPManager.Instance.CurrEventPVPSeq );

        ShowEnemyLeader();
        SetSelectEnemy(0);
        BuildUI();
    }

    void BuildUI()
    {
        // The current sequence may not be found in the event list; the AP labels are then left as
        // they are.
        if (mEventPVPData == null)
            return;

        for (int i = 0; i < SwordAP.Length; ++i)
        {
            // Every sword AP label shows the cost joined to a leading minus, so need_ap 3 gives
            // "-3".
            SwordAP[i].text = LocalDefine.GetConcatString("-", mEventPVPData.need_ap);
        }

        // A cost of zero hides the whole AP display, and PlayEventPVP skips the animation in the
        // same case.
        SwordAPParent.SetActive(mEventPVPData.need_ap > 0);
    }

    /// <summary>
    /// Fills one leader slot per enemy in list order and hides the slots past the enemy count; the
    /// enemy count must not exceed mEnemyLeader.Length, since the first loop indexes the slots
    /// directly.
    /// </summary>
    public void ShowEnemyLeader()
    {
        int i = 0;
        for (; i < mEnemyList.Count; ++i)
        {
            mEnemyLeader[i].gameObject.SetActive(true);
            mEnemyLeader[i].SetData(mEnemyList[i]);
        }

        // cnt starts where the first loop stopped, so 2 enemies and 3 slots hides only slot 2.
        for (int cnt = i; cnt < mEnemyLeader.Length; ++cnt)
        {
            mEnemyLeader[cnt].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The three handlers map fixed leader slots to list indexes 0, 1 and 2.
    /// </summary>
    void OnSelectEnemy1()
    {
        SetSelectEnemy(0);
    }

    void OnSelectEnemy2()
    {
        SetSelectEnemy(1);
    }

    void OnSelectEnemy3()
    {
        SetSelectEnemy(2);
    }


    /// <summary>
    /// The manager keeps the chosen user number and index; doStartEventPVP, SetDamageMeterUserInfo
    /// and RequestEventPVPInfo all read TargetIndex back from the manager, not from this popup.
    /// </summary>
    public void SetSelectEnemy(int index)
    {
        cEventPVPManager.Instance.SetBattleTargetUserNo(mEnemyList[index].user_no);
        cEventPVPManager.Instance.SetBattleTargetIndex(index);

        for (int i = 0; i < mEnemyLeader.Length; ++i)
        {
            if (mEnemyLeader[i] != null)
            {
                // Only the non-null slot at index is highlighted; all other slots are cleared.
                mEnemyLeader[i].ActiveSelect(i == index);
            }
        }

        mEnemySelect.SetData(mEnemyList[index]);

        mEnemyLevel.text    = string.Format("LV.{0}", mEnemyList [ index ].level);
        mEnemyNickname.text = mEnemyList[index].nickname;
        // "#,##0" adds group separators and keeps at least one digit, so 12345 becomes "12,345"
        // and 0 becomes "0".
        mEnemyRank.text     = mEnemyList [ index ].rank.ToString("#,##0");

        SetEnemyPartyHero(index);
    }

    /// <summary>
    /// Slots past the enemy's mercenary count stay active but get SetData(null), so the grid always
    /// holds mEnemyPartyHero.Length entries before Reposition lays them out. The mercenary count
    /// must not exceed the slot count.
    /// </summary>
    void SetEnemyPartyHero(int idx)
    {
        int i = 0;
        for (i = 0; i < mEnemyList[idx].mercenary_list.Count; ++i)
        {
            mEnemyPartyHero[i].gameObject.SetActive(true);
            mEnemyPartyHero[i].SetData(mEnemyList[idx].mercenary_list[i]);
        }

        for (int cnt = i; cnt < mEnemyPartyHero.Length; ++cnt)
        {
            mEnemyPartyHero[cnt].gameObject.SetActive(true);
            mEnemyPartyHero[cnt].SetData(null);
        }

        mEHeroGrid.Reposition();
    }

    void doStartEventPVP()
    {
        // If the date check fails, the method shows a notice and stops before any target data is
        // stored or a simulation is started.
        if (cEventPVPManager.Instance.IsExceptDate(cEventPVPManager.Instance.CurrEventPVPSeq, true))
        {
            // 잘못된 시간대를 요청함. 체크.
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DATE"));
            return;
        }

        // 전투 상대의 레벨 정보를 백업. 이 데이터로 전투 시뮬레이트를 진행한다.
        LocalDefine.BattleStartData = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex].enemy_json_data;
        CreateSimulateData();
    }

    /// <summary>
    /// Locks input, shows the AP animation object and waits one second of scaled game time, then
    /// unlocks and runs callback.
    /// </summary>
    public IEnumerator SwordAPAnimation(PopupBase.ResultHandler callback = null)
    {
        ScreenLock.Instance.LockWithoutImg();

        SwordAPAniParent.SetActive(true);

        yield return new WaitForSeconds(1f);

        ScreenLock.Instance.UnLock();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Fills the damage meter names and loads the current placement group into cGlobalPlacement. It
    /// then hands the player's team to cBattleSimulateController with PlayEventPVP as the callback,
    /// so the server request is reached through that callback.
    /// </summary>
    void CreateSimulateData()
    {
        SetDamageMeterUserInfo();

        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> tLocationInfo = cGlobalPlacement.Instance.GetLocations();

        cBattleSimulateController tController = new cBattleSimulateController();
        tController.CreateBattleSimulateData(gameObject, GetUserTeamHeroInfoList(), PlayEventPVP, true);
    }

    /// <summary>
    /// The attacker is the local player (lord level and nickname); the defender is the enemy at the
    /// manager's TargetIndex.
    /// </summary>
    void SetDamageMeterUserInfo()
    {
        // 유저 정보 설정
        int user_lv = GlobalData.Instance.UserInfo.LordInfo.Level;
        string user_name = GlobalData.Instance.UserInfo.mNick;
        cDamageMeterManager.Instance.AttackerInfo.Build(user_lv, user_name);

        // 상대 유저 정보 설정
        tEventPVPEnemyData enemy_data = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex];
        cDamageMeterManager.Instance.DefenderInfo.Build(enemy_data.level, enemy_data.nickname);
    }

    /// <summary>
    /// When need_ap is above zero, the request waits for the one-second SwordAPAnimation; otherwise
    /// it is sent at once.
    /// </summary>
    void PlayEventPVP()
    {
        if (mEventPVPData.need_ap > 0)
        {
            StartCoroutine(SwordAPAnimation(RequestEventPVPInfo));
        }
        else
        {
            RequestEventPVPInfo();
        }
    }

    /// <summary>
    /// eventPVP 배틀 시작 정보(유저 파티) 결과 요청.
    /// </summary>
    void RequestEventPVPInfo()
    {
        // Protocol.OnFinish is also set by the refresh and rank requests, so it is assigned right
        // before sending. Its handler unlocks the screen and, only on success, switches the core
        // type to EventPVP and loads the BattleNormal scene.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                GlobalData.Instance.CoreType = ECoreType.EventPVP;
                SceneChanger.LoadLevelEventPVP("BattleNormal");
            }
        };
        
        cEventPVPManager pvp_manager = cEventPVPManager.Instance;

        
        // Sends the simulated result as 1 for a win or 0, a random seed, both levels, and both
        // sides' info from BattleSimulateDataManager; the simulation must therefore be finished
        // before this call.
        Protocol.EventPVPBattleStartWithReplay(pvp_manager.CurrEventPVPSeq,
                                                pvp_manager.TargetUserNo,
                                                pvp_manager.EventPVPEnemyList.enemy_list[pvp_manager.TargetIndex].rank,
                                                GlobalData.Instance.BattleSimulateDataManager.IsUserWin ? 1 : 0,
                                                string.Empty,
                                                cBattleRandom.GetRandomSeed(),
                                                GlobalData.Instance.UserInfo.LordInfo.Level,
                                                pvp_manager.EventPVPEnemyList.enemy_list[pvp_manager.TargetIndex].level,
                                                GlobalData.Instance.BattleSimulateDataManager.AttackerInfo,
                                                GlobalData.Instance.BattleSimulateDataManager.DefenderInfo,
                                                new tNetworkReceiver(this, ResultEventPVPStart, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Builds the player's team from the party saved for the current event. The five slots start at
    /// -1, and each party entry writes its mercenary number into its slot_no, which must lie
    /// between 0 and 4. Empty slots and mercenaries the user does not have are skipped, so the list
    /// can hold fewer than five heroes, or none.
    /// </summary>
    List<cHeroInfo> GetUserTeamHeroInfoList()
    {
        List<cHeroInfo> hero_list = new List<cHeroInfo>();

        // 유저의 월드 파티 진형 - ex) 0, 1, 2, 3, -1 의 슬롯 넘버를 ex) 0, 2, 3, 4, 1 등의 순서로 배치한다.
        List<tEventPVPParty.tEventPartyData> eventpvp_party = cEventPVPManager.Instance.EventPVPParty.GetEventParty(cEventPVPManager.Instance.CurrEventPVPSeq);
        
        cHeroInfo hero_info = null;

        // 이벤트PVP, 파티정보에서 출전 slot 위치의 hero index를 초기화 한다.
        int[] slot_heroindex = { -1, -1, -1, -1, -1 };
        int leader_index = -1;

        if (eventpvp_party != null)
        {
            for (int i = 0; i < eventpvp_party.Count; ++i)
            {
                slot_heroindex[eventpvp_party[i].slot_no] = eventpvp_party[i].mercenary_no;
                if (eventpvp_party[i].is_leader == 1)
                {
                    leader_index = eventpvp_party[i].mercenary_no;
                }
            }
        }

        int[] index_arr = LocalDefine.PositionIndex;

        for (int i = 0;i < slot_heroindex.Length; ++i)
        {
            if (slot_heroindex[i] == -1)
            {
                // 출전 슬롯이 비어있음.
                continue;
            }

            hero_info = GlobalData.Instance.UserInfo.GetHero(slot_heroindex[i]);
            if (hero_info == null)
            {
                // 출전 슬롯에 위치한 유저의 용병이 없음.
                continue;
            }

            // PositionIndex turns slot i into a cell of a three-column grid: cell 4 gives x 1, y
            // 1, and cell 5 gives x 2, y 1.
            hero_info.position = new Point2D( index_arr[i] % 3 , index_arr[i] / 3);
            hero_info.IsEnemy = false;
            hero_info.Init();
            // Each hero is marked as the player's side, initialised and given its skills from the
            // hero skill table before it joins the list.
            hero_info.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero_info.hero_info_no));
            hero_list.Add(hero_info);
        }

        return hero_list;
    }


    /// <summary>
    /// eventPVP 배틀 시작 정보(client 측의 시뮬 결과) 결과 응답.
    /// </summary>
    void ResultEventPVPStart(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // On any status other than 200, a global error reports 0 at once; any other error shows an
        // error popup and reports 0 only after OK is pressed.
        int status_code = res.Status;
        if (!(status_code == 200))
        {
            if (res.is_global_error)
            {
                next_step_callback(0);

                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res),
                        Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };
            
            return;
        }

        // On success the battle reward data is cleared and the whole result JSON is kept in the
        // manager for the result screen.
        MetaData.ClearBattleReward();
        LitJson.JsonData result = res.ResultJson;

        // 이벤트PVP 결과시에 쓰일 json 저장.
        cEventPVPManager.Instance.EventPVPCompleteResult = result;

        int use_ap = 0, current_ap = 0;

        #region ap 소모 일경우에.
        if (result.ContainKey("use_ap"))
        {
            use_ap = (int)result["use_ap"];
        }

        // AP is written back only when the server reports a positive use_ap and also sends
        // current_ap; otherwise the local AP stays unchanged.
        if (use_ap > 0)
        {
            if (result.ContainKey("current_ap"))
            {
                current_ap = (int)result["current_ap"];
                GlobalData.Instance.UserInfo.mAp = current_ap;
            }
        }
        #endregion

        next_step_callback(1);
    }

    void doRefresh()
    {
        // A refresh is refused while the cooldown timestamp is still ahead of the current time.
        if( mRemainRefreshTime - cTime.ToTimestamp() > 0 )
        {
            Popup.Show( DataString.Get("UI_TEXT_REFRESH_IMPOSSIBLE") , DataString.Get("UI_TEXT_REFRESH_IMPOSSIBLE_DESC") );
            return;
        }

        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();

            // The 5-unit cooldown starts when the request finishes, whether it succeeded or
            // failed: finishing at 1000 sets 1005, so a press at 1003 is refused (1005 - 1003 = 2
            // > 0) and a press at 1005 is allowed.
            mRemainRefreshTime = 5 + cTime.ToTimestamp();

            if (is_success)
            {
                // SetData reads the list that ResultEventPVPGetEnemyList stored in the manager and
                // selects the first enemy again.
                SetData();
            }
        };

        Protocol.EventPVPEnemyListWithReplay(cEventPVPManager.Instance.CurrEventPVPSeq,
                                            new tNetworkReceiver(this, ResultEventPVPGetEnemyList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Handles errors the same way as ResultEventPVPStart; on status 200 the manager rebuilds its
    /// enemy list from the result JSON before success is reported.
    /// </summary>
    void ResultEventPVPGetEnemyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status_code = res.Status;
        if (!(status_code == 200))
        {
            if (res.is_global_error)
            {
                next_step_callback(0);

                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res),
                        Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };

            return;
        }

        cEventPVPManager.Instance.BuildPVPEnemyList(res.ResultJson);

        next_step_callback(1);
    }

    void doBack()
    {
        ClosePopup();
    }

}
