/*
 * Lists the event PVP entries in a scroll view and shows the details and actions for the selected
 * one. The selection lives in cEventPVPManager.CurrEventPVPSeq. Start builds the list, Init picks
 * an earlier selection or the first event, and every click goes through OnClickEventPVP, which
 * stores the sequence, clears the rank data, refreshes the row highlights and rebuilds the labels
 * and buttons. The buttons check date and user conditions before loading the EventPVPLobby scene,
 * or fetch the rank list when needed and open the rank popup. onResume runs Init again so the view
 * follows the manager's state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 이벤트PVP의 파티, 배틀과 관련된 정보와, 순위를 보여준다.
/// </summary>
public class cUIEventPVPInfoList : PopupBase
{
    [SerializeField]
    public UIDraggablePanel2  EventScrollView;                  // 스크롤뷰 출력.
    [SerializeField]
    public UILabel     Name;                                // 이벤트PVP 이름.
    [SerializeField]
    public UILabel     Period;                              // 이벤트PVP 기간.
    [SerializeField]
    public UILabel     Desc;                                // 이벤트PVP 상세 설명.
    [SerializeField]
    public UILabel     Limit;                               // 이벤트PVP 제한 사항.
    [SerializeField]
    public GameObject  JoinButton;                          // 파티 구성 버튼.
    [SerializeField]
    public GameObject  BattleEnterButton;                             // 바로 전투 입장 버튼.    
    [SerializeField]
    public GameObject               ShowRankButton;                         // 순위 확인 버튼

    /// <summary>
    /// Rows returned by EventScrollView.Init; entries can be null and are skipped when highlights
    /// are refreshed.
    /// </summary>
    List<UIListItem> mEventListItem;
    /// <summary>
    /// Null means no event is selected; BuildUI and every button handler return early in that case.
    /// </summary>
    tEventPVPData    mCurrentData;

    #region 현재 선택된 이벤트 데이터 설정
    private void SetCurrentData(tEventPVPData data)
    {
        mCurrentData = data;
    }
    #endregion

    //------------------------------------------------------------------
    #region 초기화
    public override void Start()
    {
        // event scroll 생성
        MakeEventScrollView();

        mCurrentData = null;

        Init();
    }

    /// <summary>
    /// A sequence other than -1 means an event was chosen earlier, so it is selected again; if that
    /// sequence is not in the list, the details are emptied. Without an earlier choice the first
    /// event is selected, or the details are emptied when the list is empty.
    /// </summary>
    void Init()
    {
        cEventPVPManager cur_manager = cEventPVPManager.Instance;

        if (cur_manager.CurrEventPVPSeq != -1)
        {
            // 타이틀에 있다가 출전자가 지정되서 온 것이므로,
            // 해당 데이터를 강제로 클릭시킴.

            tEventPVPData data = cur_manager.EventPVPList.GetEventPVPData(cur_manager.CurrEventPVPSeq);
            if (data != null)
            {
                OnClickEventPVP(data);
            }
            else
            {
                EmptyUI();
            }
        }
        else
        {
            // 이벤트 리스트가 없으면 UI 초기화.
            if (cur_manager.EventPVPList.event_pvp_list.Count <= 0)
            {
                // 출전 가능한 이벤트 PVP가 없다.
                EmptyUI();
            }
            else
            {
                // 리스트에 있는 첫번째 이벤트 정보로 설정. 
                OnClickEventPVP(cur_manager.EventPVPList.event_pvp_list[0]);
            }
        }
    }

    /// <summary>
    /// Clears the selection and the detail labels and hides the join and battle enter buttons.
    /// </summary>
    void EmptyUI()
    {
        SetCurrentData(null);
        JoinButton.SetActive(false);
        BattleEnterButton.SetActive(false);

        // 선택된 룸 정보 초기화.
        Name.text = string.Empty;
        Period.text = string.Empty;
        Desc.text = string.Empty;
        Limit.text = string.Empty;
    }

    /// <summary>
    /// The row callback binds each row to the event at its index, sends its click to
    /// OnClickEventPVP and highlights it when its sequence matches the manager's current one.
    /// event_list is captured here, so rows read the list object the manager held when the view was
    /// built.
    /// </summary>
    void MakeEventScrollView()
    {
        tEventPVPDataList event_list = cEventPVPManager.Instance.EventPVPList;

        mEventListItem = EventScrollView.Init( event_list.event_pvp_list.Count , (UIListItem item , int index ) => {

            cUIEventPVPInfoListItem listItem = item.Target.GetComponent<cUIEventPVPInfoListItem>();

            listItem.SetData( event_list.event_pvp_list[index] );
            listItem.ItemClickCallBack = OnClickEventPVP;
            listItem.ActiveSelect( (cEventPVPManager.Instance.CurrEventPVPSeq == event_list.event_pvp_list[index].event_pvp_seq) );
        });
    }

    /// <summary>
    /// Sets the highlight again after a selection changes; rows with no component, no data or index
    /// -1 are skipped.
    /// </summary>
    void SetActiveEventListItem()
    {
        for( int i = 0; i < mEventListItem.Count; ++i)
        {
            if (mEventListItem[i] == null)
            {
                continue;
            }
            cUIEventPVPInfoListItem listItem = mEventListItem[i].Target.GetComponent<cUIEventPVPInfoListItem>();

            if (listItem == null)
            {
                continue;
            }

            if (listItem.Data == null || listItem.ListItem.Index == -1)
                continue;

            listItem.ActiveSelect( (cEventPVPManager.Instance.CurrEventPVPSeq == listItem.Data.event_pvp_seq) );
        }
    }

    /// <summary>
    /// While the event still has remaining time, the player sees join if no party is saved or
    /// battle enter if one is. After that, only the rank button shows.
    /// </summary>
    void BuildUI()
    {
        if (mCurrentData == null) return;
        // 타입에 따른 Desc 설정. 기간은 날짜, 나머지는 클릭시 팝업.
        Name.text       = mCurrentData.event_pvp_name;
        Period.text     = GetDatePeriod();
        Desc.text       = mCurrentData.event_pvp_desc;
        Limit.text      = cEventPVPManager.Instance.GetExceptDesc(mCurrentData.event_pvp_seq, cEventPVPExceptionCheck.ExceptMenu.All);

        // Button. 자신의 파티 소지여부, 이벤트PVP 진행시간을 체크.
        bool is_exist_party = cEventPVPManager.Instance.EventPVPParty.IsContainParty(mCurrentData.event_pvp_seq);
        
        if (cEventPVPManager.Instance.IsRemainTime( mCurrentData.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.All ) )
        {
            JoinButton.SetActive(!is_exist_party);
            BattleEnterButton.SetActive(is_exist_party);
            ShowRankButton.SetActive(false);
        }
        else
        {
            JoinButton.SetActive(false);
            BattleEnterButton.SetActive(false);
            ShowRankButton.SetActive(true);
        }
    }

    /// <summary>
    /// Hours and minutes are padded to two digits and year, month and day are not, so hour 9 and
    /// minute 5 give "09:05" while month 3 gives "3". Both ends use the same layout, joined by " ~
    /// ".
    /// </summary>
    string GetDatePeriod()
    {
        // unix timestamp를 datetime으로 치환.
        DateTime from_date = cTime.ToDateTime(mCurrentData.event_start_unix_timestamp);
        DateTime to_date = cTime.ToDateTime(mCurrentData.event_end_unix_timestamp);

        // 이벤트PVP 진행기간의 형식을 맞추자.
        string result = LocalDefine.GetConcatString(from_date.Year, ".", from_date.Month, ".", from_date.Day,
                                    " ", (from_date.Hour < 10) ? "0" + from_date.Hour : from_date.Hour.ToString(), ":", (from_date.Minute < 10) ? "0" + from_date.Minute : from_date.Minute.ToString(), " ~ ");
        result = LocalDefine.GetConcatString(result, to_date.Year, ".", to_date.Month, ".", to_date.Day,
                                " ", (to_date.Hour < 10) ? "0" + to_date.Hour : to_date.Hour.ToString(), ":", (to_date.Minute < 10) ? "0" + to_date.Minute : to_date.Minute.ToString());
        
        return result;

        #endregion
    }

    //------------------------------------------------------------------
    #region EventPVP클릭
    void OnClickEventPVP(tEventPVPData data)
    {
        // The manager's rank data is cleared on every selection; OnShowRank requests a new list
        // when that data is null or marked for refresh.
        SetCurrentData(data);
        cEventPVPManager.Instance.SetCurrEventPVPSeq( data.event_pvp_seq );
        cEventPVPManager.Instance.ClearEventPVPRank();

        // Highlights are refreshed here because a clicked row only highlights itself.
        SetActiveEventListItem();
        BuildUI();
    }

    #endregion

    //------------------------------------------------------------------
    #region 정보/이동 버튼 클릭

    /// <summary>
    /// 이벤트pvp 참여하기 버튼 클릭
    /// </summary>
    void OnJoinEvent()
    {
        if (mCurrentData == null) return;
        
        //  진행중인 상태에만 입장할 수 있음.
        if (cEventPVPManager.Instance.IsExceptDate(mCurrentData.event_pvp_seq, true))
        {
            // 참여할 수 없는 시간
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DATE"));
            return;
        }

        // The user condition check comes after the date check; both must pass before the core type
        // is switched and the lobby scene loads.
        if (cEventPVPManager.Instance.IsExceptUser(mCurrentData.event_pvp_seq, cEventPVPExceptionCheck.UserExceptType.All))
        {
            // 참여 조건 불충족.
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DESC"));
            return;
        }

        GlobalData.Instance.CoreType = ECoreType.EventPVP;
        SceneChanger.LoadLevel("EventPVPLobby");
    }

    /// <summary>
    /// 출격 진입.
    /// </summary>
    void OnBattleEnter()
    {
        // Entering battle checks only the date, with false as the flag, and skips the user
        // condition check that OnJoinEvent makes.
        if (mCurrentData == null) return;

        // 기간을 체크한다.
        if( cEventPVPManager.Instance.IsExceptDate( mCurrentData.event_pvp_seq , false ) )
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_CONDITION_LIMIT_DATE"));
            return;
        }


        GlobalData.Instance.CoreType = ECoreType.EventPVP;
        SceneChanger.LoadLevel("EventPVPLobby");
    }

    /// <summary>
    /// 순위보기.
    /// </summary>
    void OnShowRank()
    {
        if (mCurrentData == null ) return;

        // 자신의 순위 정보인에 대해 갱신 체크.
        if (cEventPVPManager.Instance.EventPVPRank == null || cEventPVPManager.Instance.EventPVPRank.is_refresh)
        {
            // The rank list is requested only when none is held or it is marked for refresh. The
            // popup then opens from the OnFinish handler after a successful response; otherwise it
            // opens at once from the data already held.
            ScreenLock.Instance.LockNetwork();

            Protocol.OnFinish = (is_success) =>
            {
                ScreenLock.Instance.UnLock();

                if (is_success)
                {
                    GameObject popup = LocalDefine.GetPopupPrefab("Popup_EventPVPRankInfo");
                    // The popup is added under the popup event handler's object, and its SetData
                    // reads the manager's rank list, so that list must be built before this point.
                    GameObject clone = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
                    cUIEventPVPRankInfo rankInfo = clone.GetComponent<cUIEventPVPRankInfo>();

                    rankInfo.SetData();
                }
            };

            Protocol.EventPVPGetRank(mCurrentData.event_pvp_seq,
                                     new tNetworkReceiver( this, ResultEventPVPGetRank, cNetworkManager.ERetryType.ForceRetry ) );
        }
        else
        {
            GameObject popup = LocalDefine.GetPopupPrefab("Popup_EventPVPRankInfo");
            GameObject clone = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
            cUIEventPVPRankInfo rankInfo = clone.GetComponent<cUIEventPVPRankInfo>();

            rankInfo.SetData();
        }
    }

    /// <summary>
    /// 이벤트Pvp 순위 리스트 결과 응답.
    /// </summary>
    void ResultEventPVPGetRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // 실패 처리.
        int status_code = res.Status;
        // A global error reports 0 at once; any other error reports 0 only after OK is pressed on
        // the notice popup.
        if (!(status_code == 200))
        {
            if (res.is_global_error)
            {
                next_step_callback(0);

                return;
            }

            Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res)  , Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
            };
            
            return;
        }

        // 순위 리스트 설정.
        cEventPVPManager.Instance.BuildPVPRank(res.ResultJson);

        // 다음 단계 큐 수행.
        next_step_callback(1);
    }
    #endregion

    /// <summary>
    /// Init runs again on return and may select an event again; BuildUI then rebuilds the details
    /// for the current selection and does nothing when there is none.
    /// </summary>
    protected override void onResume()
    {
        base.onResume();

        // 메인에 돌아오는 경우 Init() 해준다.
        Init();

        // 이벤트 pvp 라운지에서 돌아오는 경우를 대비.
        BuildUI();
    }

    /// <summary>
    /// Acts only in the BattleNormal scene while a battle view exists; it turns off the battle
    /// camera parent and the three battle UI cameras.
    /// </summary>
    void TurnOffBattleUI()
    {
        // 전투중에 팝업이 나오는 현상 제거.
        if (SceneChanger.CurrentScene == "BattleNormal" &&
            cBattleView.ViewInstance != null)
        {
            cBattleView.ViewInstance.BattleCameraParent.SetActive(false);
            cBattleView.ViewInstance.BattleUI.MainUICamera.enabled = false;
            cBattleView.ViewInstance.BattleUI.HudUICamera.enabled = false;
            cBattleView.ViewInstance.BattleUI.HPBarUICam.enabled = false;
        }
    }
}
