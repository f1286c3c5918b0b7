/*
 * Runs the guild struggle lobby scene: the member and occupied-city lists, per-castle guild
 * rankings, member occupy-point rankings, and the buttons that open history, reward, shop and the
 * struggle map. Start records the visit time, builds the top bar, picks castle 1001 for ranking,
 * reads the member list and builds the UI. Most data comes from cGuildStruggleManager: handlers
 * first run a FuncQuery request, then rebuild their scroll view from the manager inside the
 * callback. The sort menus and the list builders share mMemberDataList and mCurrRankCastleInfoNo,
 * and the nested comparers order members for the member sort menu.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;


public class cUIGuildStruggleLobby : SceneManager
{
    /// <summary>
    /// Orders members in a chosen direction. Subclasses compare one key and apply ParseAlign
    /// themselves, and Compare falls back to nickname order in the same direction when that key
    /// ties.
    /// </summary>
    public abstract class CompareBase : IComparer<tGuildStruggleInfo.tGuildMemberData>
    {
        private cUISortMenu.EAlign mAlign;
        protected abstract int CompareImpl(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2);

        public CompareBase(cUISortMenu.EAlign align)
        {
            this.mAlign = align;
        }

        /// <summary>
        /// Ascending passes the result through and Descending flips its sign, so -5 becomes 1 and 3
        /// becomes -1; any other align value passes through unchanged.
        /// </summary>
        protected int ParseAlign(int ret)
        {
            switch( mAlign )
            {
                case cUISortMenu.EAlign.Ascending:
                    return ret;
                case cUISortMenu.EAlign.Descending:
                    if( ret < 0 ) return 1;
                    else if( ret > 0 ) return -1;
                    else return 0;
                default:
                    return ret;
            }   
        }


        public int Compare(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2)
        {
            int ret = this.CompareImpl(s1, s2);
            // A nonzero key result already carries the direction, so it is returned as it is; only
            // ties reach the nickname comparison.
            if( ret != 0 ) return ret;

            return this.DefaultCompare(s1, s2);
        }

        protected int DefaultCompare(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2)
        {
            // Uses string.CompareTo on s1's nick_name, so a null nick_name on s1 throws a
            // NullReferenceException.
            return this.ParseAlign( s1.nick_name.CompareTo(s2.nick_name) );
        }
    }


    public class CompareGuildGrade : CompareBase
    {
        public CompareGuildGrade(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2)
        {
            // Grades are compared by their integer enum value.
            return this.ParseAlign(((int)s1.GetGrade()).CompareTo((int)s2.GetGrade()));
        }
    };

    public class CompareOccupyCount : CompareBase
    {
        public CompareOccupyCount(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2)
        {
            // Each comparison fetches both members' occupied-space lists from the manager, so
            // every comparison costs two lookups.
            int s1_occuy_count = cGuildStruggleManager.Instance.Info.GetOccupySpaceListByMember(s1.user_no).Count;
            int s2_occuy_count = cGuildStruggleManager.Instance.Info.GetOccupySpaceListByMember(s2.user_no).Count;
            return this.ParseAlign(s1_occuy_count.CompareTo(s2_occuy_count));
        }
    }

    public class CompareLevel : CompareBase
    {
        public CompareLevel(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(tGuildStruggleInfo.tGuildMemberData s1, tGuildStruggleInfo.tGuildMemberData s2)
        {
            return this.ParseAlign(s1.level.CompareTo(s2.level));
        }
    }
    
    //-------------------------------------------------------------------
    public GameObject               TopAdd;

    public GameObject               LeftUI;
    public GameObject               OccupyInfoParent;
    public GameObject               CityGuildRankParent;
    public GameObject               OccupyPointRankParent;

    public UIDraggablePanel2        MemberOccupyScrollView;
    public UIDraggablePanel2        CityOccupyScrollView;
    public UILabel                  lbl_NoCityOccupied;
    public UIDraggablePanel2        CityGuildRankScrollView;
    public UIDraggablePanel2        OccupyPointRankScrollView;

    public GameObject               objColdTime;

    public UILabel                  OccupyCount;
    public cUISortMenu              MemberSortMenu;
    public cUISortMenu              CityRankSortMenu;
    public GameObject               NewReward;

    /// <summary>
    /// Member rows in display order; the sort menu handlers re-sort this list in place, and the
    /// scroll view callback reads it by index.
    /// </summary>
    private List<tGuildStruggleInfo.tGuildMemberData> mMemberDataList;

    /// <summary>
    /// Castle whose guild ranking is shown. SortMenuCityRank sets it to 1001 plus the menu index,
    /// so 1001 matches the first city menu entry.
    /// </summary>
    private int                     mCurrRankCastleInfoNo;
    
    //-------------------------------------------------------------------
    private void SetCurrRankCastleInfoNo(int castle_info_no)
    {
        mCurrRankCastleInfoNo = castle_info_no;
    }

    //-------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // Stores the current Unix time under the guild struggle action time key when the lobby
        // opens.
        cCustomPrefs.SetInt(
            PlayerPrefsString.GetGuildStruggleActionTime(),
            cTime.Now_Unix, true);

        Util.makeTopAdd(TopAdd, MoneyCostType.OKSAE_POINT, true, true, MoneyCostType.STRUGGLE_BATTLE_AP);

        // Both tabs are activated here, and the final OnTabOccupyInfo call in InitUI hides the
        // city rank tab again.
        OccupyInfoParent.SetActive(true);
        CityGuildRankParent.SetActive(true);
        OccupyPointRankParent.SetActive(false);

        SetCurrRankCastleInfoNo(1001);

        InitData();
        InitUI();

        // The flag is cleared before entering, so the map opens only once per request.
        if (GlobalData.Instance.GoToStruggleMap == true)
        {
            GlobalData.Instance.GoToStruggleMap = false;
            OnEnterGuildStruggle();
        }
    }

    public override void onResume()
    {
        base.onResume();

        // On returning to this scene, refreshes struggle info for the user's guild and rebuilds
        // the member and city lists only when the query succeeds.
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(
            GlobalData.Instance.UserInfo.mGuildNo,
            (cGuildStruggleQuery.EResult r) =>
        {
            if (r == cGuildStruggleQuery.EResult.Success)
            {
                MakeMemberOccupyScrollView();
                MakeCityOccupyScrollView();
            }
        });
    }

    private void InitData()
    {
        // The first order is guild grade descending, with ties broken by nickname, also
        // descending, because DefaultCompare uses the same direction.
        mMemberDataList = cGuildStruggleManager.Instance.Info.guild_member_list;
        mMemberDataList.Sort(new CompareGuildGrade(cUISortMenu.EAlign.Descending));
    }

    private void InitUI()
    {
        // The city guild rank list is not built here; it is built from the city rank tab and sort
        // menu handlers.
        BuildUI();
        BuildMemberSortMenu();
        BuildCityRankSortMenu();

        MakeMemberOccupyScrollView();
        MakeCityOccupyScrollView();

        OnTabOccupyInfo();
    }

    private void BuildUI()
    {
        int occupy_count = cGuildStruggleManager.Instance.Info.occupy_castle_list.Count;
        OccupyCount.text = occupy_count.ToString();

        NewReward.SetActive(cNavigationManager.Instance.IsNewContent(
            cNavNewContentManager.EContent.GuildStruggle) );

        bool IsColdTime = cGuildStruggleManager.Instance.IsColdTime;
        // objColdTime is optional; when it is null, the cold-time indicator is skipped.
        if (objColdTime != null)
        {
            objColdTime.SetActive(IsColdTime);
        }
    }

    //-------------------------------------------------------------------
    private void MakeMemberOccupyScrollView()
    {
        if (mMemberDataList == null)
        {
            return;
        }

        // The callback binds each row to mMemberDataList[index], so the rows show the current sort
        // order; ScrollRatio is set to 0 after each rebuild.
        MemberOccupyScrollView.Init(mMemberDataList.Count, (item, index) =>
        {
            cUIGuildStruggleMemberListItem ListItem = item.Target.GetComponent<cUIGuildStruggleMemberListItem>();
            ListItem.SetData(mMemberDataList[index]);

            return;
        });

        MemberOccupyScrollView.ScrollRatio = 0f;
    }

    private void MakeCityOccupyScrollView()
    {
        List<tGuildStruggleInfo.tOccupyCastleData> castle_data_list = 
            cGuildStruggleManager.Instance.Info.occupy_castle_list;

        CityOccupyScrollView.Init(castle_data_list.Count, (item, index) =>
        {
            cUICityOccupyListItem ListItem = item.Target.GetComponent<cUICityOccupyListItem>();
            ListItem.SetData(castle_data_list[index]);

            return;
        });

        CityOccupyScrollView.ScrollRatio = 0f;

        // The empty-state label is shown only when no castle is occupied.
        lbl_NoCityOccupied.gameObject.SetActive(castle_data_list.Count == 0);
    }

    private void MakeCityGuildRankScrollView(cUISortMenu.EAlign align = cUISortMenu.EAlign.Ascending)
    {
        // Nothing is rebuilt during cold time, or when no ranking data exists for the current
        // castle.
        if (cGuildStruggleManager.Instance.IsColdTime)
        {
            return;
        }

        tGuildStruggleRank.tCastleRankData CastleData = cGuildStruggleManager.Instance.Rank.GetCastleRankData(mCurrRankCastleInfoNo);
        if (CastleData == null)
        {
            return;
        }

        List<tGuildStruggleRank.tCastleRankData.tGuildData> GuildRankList = null;

        // Ascending orders by struggle_rank from high value to low, and Descending from low to
        // high; both break ties by higher occupy_point first. Any other align value leaves the
        // list null and the view untouched.
        switch (align)
        {
            case cUISortMenu.EAlign.Ascending:
                GuildRankList = CastleData.today_guild_list.OrderByDescending(a => a.struggle_rank).ThenByDescending(b => b.occupy_point).ToList();
                break;
            case cUISortMenu.EAlign.Descending:
                GuildRankList = CastleData.today_guild_list.OrderBy(a => a.struggle_rank).ThenByDescending(b => b.occupy_point).ToList();
                break;
        }

        if (GuildRankList != null)
        {
            CityGuildRankScrollView.Init(GuildRankList.Count, (item, index) =>
            {
                cUICityGuildRankListItem ListItem = item.Target.GetComponent<cUICityGuildRankListItem>();
                ListItem.SetData(GuildRankList[index]);

                return;
            });

            CityGuildRankScrollView.ScrollRatio = 0f;
        }
    }

    private void MakeOccupyPointRankScrollView()
    {
        List<tGuildStruggleOccupyRank.tMemberData> memberlist = cGuildStruggleManager.Instance.OccupyRank.member_list;
        // Sorts the manager's member_list in place by occupy_point, highest first, because y is
        // compared to x.
        memberlist.Sort(delegate(tGuildStruggleOccupyRank.tMemberData x, tGuildStruggleOccupyRank.tMemberData y)
                {
                    return y.occupy_point.CompareTo(x.occupy_point);
                });

        OccupyPointRankScrollView.Init(memberlist.Count, (item, index) =>
            {
                cUIStruggleOccupyPointRankListItem ListItem = item.Target.GetComponent<cUIStruggleOccupyPointRankListItem>();
                // The rank shown comes from each member's GetRank, not from its position in the
                // sorted list.
                ListItem.SetData(memberlist[index], memberlist[index].GetRank());

                return;
            });

        OccupyPointRankScrollView.ScrollRatio = 0f;
    }

    //-------------------------------------------------------------------
    private void doBack()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    private void OnBattleHistory()
    {
        int GuildNo = GlobalData.Instance.UserInfo.mGuildNo;
        // A negative guild number ends here with no popup.
        if (GuildNo < 0)
        {
            return;
        }

        bool IsPossibleDefenceData = cGuildStruggleManager.Instance.GuildHistory.is_possible_defence_data;
        
        // When is_possible_defence_data is set, the history is queried first and the popup opens
        // only on success; otherwise the popup opens at once with the manager's existing history.
        if (IsPossibleDefenceData == true)
        {
            cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleHistory(GuildNo, 2, 0,
            (cGuildStruggleQuery.EResult result) =>
            {
                if (result == cGuildStruggleQuery.EResult.Success)
                {
                    GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
                    GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                    cUIGuildStruggleHistory popup = go.GetComponent<cUIGuildStruggleHistory>();
                    popup.SetData(cUIGuildStruggleHistory.ESetType.Guild);
                }
            });
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_History");
            GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            cUIGuildStruggleHistory popup = go.GetComponent<cUIGuildStruggleHistory>();
            popup.SetData(cUIGuildStruggleHistory.ESetType.Guild);
        }
    }

    private void OnGetReward()
    {
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleGetReward(
            (cGuildStruggleQuery.EResult result) =>
        {
            // The reward flag is cleared and the lobby UI rebuilt whatever the result; the
            // acquisition popup opens only on success.
            cGuildStruggleManager.Instance.CheckReward.UpdateRewardFlag(false);
            BuildUI();

            if (result == cGuildStruggleQuery.EResult.Success)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Reward_Acquisition");
                GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            }
        });
    }

    private void OnOksaeShop()
    {
        // The network lock is taken and Protocol.OnFinish is assigned before the shop request
        // starts, so the handler is in place when the request completes; the lock is released on
        // both success and failure.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (is_request_success) =>
            {
                ScreenLock.Instance.UnLock();

                if (is_request_success == true)
                {
                    GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Normal");
                    GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                    cUINormalShop popup = go.GetComponent<cUINormalShop>();
                    popup.SetData(cUINormalShop.ETabType.Oksae);
                }
            };

        GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
    }
    
    /// <summary>
    /// Handles the trade shop info result. Any status other than 200 reports 0 to
    /// next_step_callback, either at once for a global error or after the user closes the error
    /// popup. On success it reads trade_shop_type from the request's input JSON, builds the shop
    /// data from the result JSON and reports 1.
    /// </summary>
    private void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int stat = res.Status;
        if (stat != 200)        // 200
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK);

            popup.clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData body = JsonMapper.ToObject(res.Input);
        int trade_shop_type = (int)body["trade_shop_type"];

        GlobalData.Instance.ShopData.Build(trade_shop_type, res.ResultJson);
      
        next_step_callback(1);
    }
   
    private void OnTabOccupyInfo()
    {
        OccupyInfoParent.SetActive(true);
        CityGuildRankParent.SetActive(false);
    }

    private void OnTabCityGuildRank()
    {
        OccupyInfoParent.SetActive(false);
        CityGuildRankParent.SetActive(true);

        tGuildStruggleRank.tCastleRankData CastleData =
            cGuildStruggleManager.Instance.Rank.GetCastleRankData(mCurrRankCastleInfoNo);

        // The ranking is queried only when it is absent or flagged for refresh, and is then built
        // in Ascending order; otherwise the view built earlier is left as it is.
        if (CastleData == null || CastleData.is_must_refresh_data == true)
        {
            cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleRank(mCurrRankCastleInfoNo,
                (cGuildStruggleQuery.EResult result) =>
            {
                if (result == cGuildStruggleQuery.EResult.Success)
                {
                    MakeCityGuildRankScrollView(cUISortMenu.EAlign.Ascending);
                }
            });
        }
        
    }

    private void OnOccupyPointRank()
    {
        int GuildNo = GlobalData.Instance.UserInfo.mGuildNo;

        // The left panel is swapped for the occupy point ranking only after the query succeeds.
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleOccupyRank( GuildNo,
            (cGuildStruggleQuery.EResult result) =>
        {
            if (result == cGuildStruggleQuery.EResult.Success)
            {
                LeftUI.SetActive(false);
                OccupyPointRankParent.SetActive(true);
                MakeOccupyPointRankScrollView();
            }
        });
    }

    private void OnCloseOccupyPointRank()
    {
        LeftUI.SetActive(true);
        OccupyPointRankParent.SetActive(false);
    }

    private void OnEnterGuildStruggle()
    {
        // Entry is blocked from 23:30 through 00:30 inclusive, judged by the hour and minute of
        // cTime.ToDateTime of the current time. For example, 23:45 and 00:30 show the ranking
        // notice, while 23:29 and 00:31 go on to the search query.
        System.DateTime dtTime = cTime.ToDateTime(cTime.Now_Unix);
        if (dtTime.Hour == 23)
        {
            if (dtTime.Minute >= 30)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CALCULATE_RANKING_TIME"));
                return;
            }
        }
        else if (dtTime.Hour == 0)
        {
            if (dtTime.Minute <= 30)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CALCULATE_RANKING_TIME"));
                return;
            }
        }

        // The struggle map popup opens only after a successful search query.
        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleSearch((cGuildStruggleQuery.EResult result) =>
        {
            if (result == cGuildStruggleQuery.EResult.Success)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_Map");
                GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            }
        });
    }

    //-------------------------------------------------------------------
    private void BuildCityRankSortMenu()
    {
        // Menu entries are the main-type castles in the order ToListByCastleType returns them.
        // SortMenuCityRank maps position i to castle number 1001 + i, so this order has to follow
        // castle numbering.
        List<DataFormGuildCastleInfo> castleList = GameData.Instance.mGuildCastleInfo.ToListByCastleType(DataGuildCastleInfo.ECastleType.Main);
        string[] resultArr = new string[castleList.Count];
        for (int i = 0; i < resultArr.Length; ++i)
            resultArr[i] = castleList[i].castle_name;

        cUISortMenu.tSortData[] sortData = new cUISortMenu.tSortData[castleList.Count];
        for (int i = 0; i < sortData.Length; ++i)
        {
            sortData[i] = new cUISortMenu.tSortData( resultArr[i], SortMenuCityRank );
        }

        CityRankSortMenu.MakeMenu( sortData, 0 );
    }
    private void SortMenuCityRank(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        // For example, the third entry, Index 2, selects castle 1003.
        int castle_info_no = data.Index + 1001;
        SetCurrRankCastleInfoNo( castle_info_no );

        tGuildStruggleRank.tCastleRankData CastleData =
            cGuildStruggleManager.Instance.Rank.GetCastleRankData(castle_info_no);

        // Stored ranking data is reused unless it is missing or flagged for refresh; the chosen
        // align is passed through either way.
        if (CastleData == null || CastleData.is_must_refresh_data == true)
        {
            cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleRank(castle_info_no,
                (cGuildStruggleQuery.EResult result) =>
            {
                if (result == cGuildStruggleQuery.EResult.Success)
                {
                    MakeCityGuildRankScrollView(align);
                }
            });
        }
        else
        {
            MakeCityGuildRankScrollView(align);
        }
    }

    private void BuildMemberSortMenu()
    {
        // Three member sort keys; each handler re-sorts mMemberDataList in place in the chosen
        // direction and rebuilds the member list.
        cUISortMenu.tSortData[] menu = new cUISortMenu.tSortData[3]{
            new cUISortMenu.tSortData(DataString.Get("UI_TEXT_GUILD_GRADE"),  this.SortMenuGuildGrade),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_OCCUPY_COUNT"),  this.SortMenuOccupyCount),
            new cUISortMenu.tSortData(DataString.Get("UI_TEXT_LEVEL"),        this.SortMenuLevel)};
        MemberSortMenu.MakeMenu(menu);
    }

    private void SortMenuGuildGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mMemberDataList.Sort(new CompareGuildGrade(align));
        MakeMemberOccupyScrollView();
    }

    private void SortMenuOccupyCount(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mMemberDataList.Sort(new CompareOccupyCount(align));
        MakeMemberOccupyScrollView();
    }

    private void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mMemberDataList.Sort(new CompareLevel(align));
        MakeMemberOccupyScrollView();
    }

}
