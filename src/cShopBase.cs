/*
 * Main shop popup with six tabs, each a scroll view over its own list of shop items. setData
 * builds the top currency bar and starts netShopManager.Load. Its completion, DoNetCompete, splits
 * ShopList into per-tab lists, shows or hides the hot-time tab and initializes every scroll view,
 * then either picks the opening tab or runs the caller's callback. Changing tabs only moves
 * mTabState and swaps which scroll view is active. Purchases end in RefreshShop, which rebuilds
 * lists and views without changing the selected tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine;
using LitJson;

public class cShopBase : PopupBase
{	
	// 탭
	protected const int _dTAB_GOTCHA = 0;
	protected const int _dTAB_STAR = 1;
	protected const int _dTAB_AP = 2;
	protected const int _dTAB_GOLD = 3;
	protected const int _dTAB_SPECIAL = 4;
	protected const int _dTAB_HOTTIME = 5;
	protected const int _dTAB_MAX = 6;

	protected cUserInfo mUser;
	protected int rareBuyStraight;

	private const int MAX_MILEAGE = 120000;

	public GameObject mTopInfoObject;

	public UIDraggablePanel2[] mScrollViews = new UIDraggablePanel2[_dTAB_MAX];

	public UIGrid mTabGrid;
	public UIImageButton[] mImgBtnTab = new UIImageButton[_dTAB_MAX];
	public UISprite[] mSprTabIcons = new UISprite[_dTAB_MAX];
	public UILabel[] mLblTab = new UILabel[_dTAB_MAX];

    public GameObject mSpeechPostion;
  
    public SkeletonAnimation SkShopAnimation;

    public UILabel MileagePoint;

	// 탑 정보 
	protected cTopAddInfo mTopAddInfo;
	// 리스트
	protected List<MetaData.tShopListData>[] mLists = new List<MetaData.tShopListData>[_dTAB_MAX];
	protected int mTabState;
    private GameObject mSpeechBubbleShop;
    private cSpeechBubble mSpeechBubble;
    private ShopItemData cashItem;
  
    protected string[] tab_icons_active = new string[]{"cs_shop_tab_icon_gacha_active", "cs_shop_tab_icon_cash_active", "cs_shop_tab_icon_ap_active", "cs_shop_tab_icon_gold_active", "cs_shop_tab_icon_package_active", "cs_shop_tab_icon_package_active", "cs_shop_tab_icon_package_active"};
	protected string[] tab_icons_inactive = new string[]{"cs_shop_tab_icon_gacha_inactive", "cs_shop_tab_icon_cash_inactive", "cs_shop_tab_icon_ap_inactive", "cs_shop_tab_icon_gold_inactive", "cs_shop_tab_icon_package_inactive", "cs_shop_tab_icon_package_inactive", "cs_shop_tab_icon_package_inactive"};

  public override void Awake() {
		base.Awake();
        mTabGrid.Reposition();

	}
	
	public override void Start() {
		base.Start();

		// 모든 그림이 다 불리고 난 뒤에
		LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
		});
	}


    /// <summary>
    /// Caller's completion from setData; when it is set, DoNetCompete runs it once instead of
    /// choosing a tab.
    /// </summary>
    cNetShopListManager.ShoptListLoadComplete mDoNetCompCallback;

	public virtual void setData(cNetShopListManager.ShoptListLoadComplete callback) {
		mDoNetCompCallback = callback;

		mUser = GlobalData.Instance.UserInfo;
		
		// 상단 정보
		GameObject obj = Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
		if (obj != null) {
            mTopAddInfo = obj.GetComponent<cTopAddInfo>();
		}

        // Registered before Load is called so that DoNetCompete runs when loading completes.
        GameInfo.Instance.netShopManager.loadComplete = new cNetShopListManager.ShoptListLoadComplete(DoNetCompete);
		GameInfo.Instance.netShopManager.Load();
	}

    void DoNetCompete() {
        ScreenLock.Instance.UnLock();

        makeShopInfo();
        BuildUI();
        InitScrollViews();

        if (mDoNetCompCallback == null) {
            // The shop opens on the gacha tab only when every special-tab offer is used up: all
            // lord growth packages bought, the monthly info meets each bonus day, and all group 5
            // items are sold out.
            bool bLordAlreadyBuy = GameInfo.Instance.netShopManager.getLordGrowth_All_AlreadyBuy();

            bool bIsSpecialInfo = false;
            bool bIsLimitedInfo = false;

            List<MetaData.tMonthlyShopData> mMonthlyShopData = GameInfo.Instance.netShopManager.MonthlyShopDataList;
            // bIsSpecialInfo ends true only if the user has monthly info whose remain_day is at
            // least every entry's renewal_bonus_day. The first entry above remain_day sets it
            // false and stops the loop. With no entries or no monthly info it stays false.
            // Example: remain_day 10 against bonus days 7 and 15 fails on 15.
            for( int i = 0; i < mMonthlyShopData.Count; i++) {
                if(GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo) {
                    if( GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= mMonthlyShopData[i].renewal_bonus_day) {
                        bIsSpecialInfo = true;
                    } else {
                        bIsSpecialInfo = false;
                        break;
                    }
                }
            }

            Dictionary<int, MetaData.tShopListData> mShopListData = GameInfo.Instance.netShopManager.ShopList;
            // bIsLimitedInfo ends true only if every group 5 item has a positive buy_count_limit
            // that buy_count has reached. An unlimited or unsold item sets it false and stops the
            // loop, and with no group 5 items it stays false.
            foreach(KeyValuePair<int, MetaData.tShopListData> item in mShopListData) {
                if (item.Value.shop_group_no == 5) {
					if(item.Value.buy_count_limit > 0 && item.Value.buy_count >= item.Value.buy_count_limit) {
						bIsLimitedInfo = true;
					} else {
						bIsLimitedInfo = false;
						break;
					}
                }
            }

			// && binds tighter than ||, so the tutorial alone is enough to open the gacha tab.
			if (cTutorialManager.Instance.IsTutorial() ||
				bLordAlreadyBuy && bIsSpecialInfo && bIsLimitedInfo)
			{
                setTab (_dTAB_GOTCHA);
			}
			else {
				setTab (_dTAB_SPECIAL);
			}}
        else {
            // No tab is chosen on this path. The callback is cleared after it runs, so the next
            // completion picks a tab.
            mDoNetCompCallback();
            mDoNetCompCallback = null;
        }
    }

	public void BuildUI () {	
		CheckHotTimeTabButton ();
		// Shown with group separators, e.g. 1234567 shows as 1,234,567 under a culture that uses
		// commas.
		MileagePoint.text = GlobalData.Instance.UserInfo.Mileage.ToString ("#,##0");
	}

	public virtual void doDragonBall() { 
		setTab(_dTAB_STAR);
        // Tapjoy 광고 노출
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.Purchasejewels);
	}

	public virtual void doAPAdd() { 
		setTab(_dTAB_AP);
        // Tapjoy 광고 노출
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.Purchasestamina);
	}

	public virtual void doGoldAdd() {
		setTab(_dTAB_GOLD);
        // Tapjoy 광고 노출
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.Purchasegold);
	}

	protected void makeShopInfo() {
		// A new array is built on every call, so a tab that gets no items is null again until
		// MakeScrollView fills it.
		mLists = new List<MetaData.tShopListData>[_dTAB_MAX];
		mLists[_dTAB_GOTCHA] = new List<MetaData.tShopListData>();
		// Group numbers taken from hot-time events of type 5 that are in progress; hot-time items
		// outside these groups are skipped below.
		List<int> gotcha_list = GetProgressHotTimeShopGroupNo ();
		foreach (KeyValuePair<int, MetaData.tShopListData> item in GameInfo.Instance.netShopManager.ShopList) {
			MetaData.tShopListData data = item.Value;

			// Groups 6 through 89999 never reach a tab.
			if(data.shop_group_no > 5 && data.shop_group_no < 90000){
				continue;
			}

			if( data.IsHotTimeShop() ){
                //튜토리얼중에는 히든 쉐입 보여주지 않는다..
                if(cTutorialManager.Instance.IsTutorial() ) {
                    continue;
                }

				if(!gotcha_list.Contains(data.shop_group_no))
					continue;

                //가차쪽으로 들어가는것과 집합체 쪽으로 들어가는걸 구분해준다..
                if (LocalDefine.IsGachaShop (data)) {
                    // The gacha list is created at the start of this method, so this line and the
                    // Sort below do not need a group 1 item to exist.
                    mLists[_dTAB_GOTCHA].Insert (0, data);
                } else {
                    if (mLists [_dTAB_HOTTIME] == null) {
                        mLists [_dTAB_HOTTIME] = new List<MetaData.tShopListData> ();
                    }
                    mLists [_dTAB_HOTTIME].Add (data);
                }
			}else{
				// Groups 1 to 5 map to tabs 0 to 4; e.g. group 3 goes to mLists[2], the AP tab.
				if(mLists[data.shop_group_no-1] == null){
					mLists[data.shop_group_no-1] = new List<MetaData.tShopListData>();
				}
				mLists[data.shop_group_no-1].Add(data);
			}
		}

		// Ascending sort_no orders the whole gacha tab, including the hot-time gacha entries
		// inserted at the front above.
		mLists[_dTAB_GOTCHA].Sort(delegate(MetaData.tShopListData x, MetaData.tShopListData y) {
			return x.sort_no.CompareTo(y.sort_no);
		});

		// 용사님 성장 패키지 상점 정보 만들기
		foreach(KeyValuePair<int, MetaData.tLordGrowthPackageData> item in GameInfo.Instance.netShopManager.LordGrowthPackageList) {
            // Each qualifying package is inserted at index 0, so packages come before the group 5
            // items and in reverse enumeration order: packages A then B give B, A, then the group
            // items.
            if (item.Value.shop_item_info_no > 0)
			{
				if(mLists[_dTAB_SPECIAL] == null){
					mLists[_dTAB_SPECIAL] = new List<MetaData.tShopListData>();
				}
				mLists[_dTAB_SPECIAL].Insert(0, item.Value);
			}
		}
	}

	private List<int> GetProgressHotTimeShopGroupNo(){
		List<int> gotcha_list = new List<int> ();
		cEventManager ev_manager = GlobalData.Instance.mEventManager;
		List<cEventManager.cHotTimeEventData> hottime_list = ev_manager.GetHotTimeListByEventType(5);
		for (int i = 0; i < hottime_list.Count; i++) {
			if(!ev_manager.IsProgressHotTimeEvent(hottime_list[i].event_seq, null)){
				continue;
			}
			// event_value is the number that makeShopInfo matches against shop_group_no.
			gotcha_list.Add(hottime_list[i].event_value);
		}
		return gotcha_list;
	}

    private void CheckHotTimeTabButton() {
		//리스트가 없으면 만들 일이 없다..
		if (mLists == null || mLists [_dTAB_HOTTIME] == null || mLists [_dTAB_HOTTIME].Count <= 0) {
			if(mImgBtnTab != null && mImgBtnTab[_dTAB_HOTTIME] != null){
				mImgBtnTab[_dTAB_HOTTIME].gameObject.SetActive(false);
			}
		} else {
			if(mImgBtnTab != null && mImgBtnTab[_dTAB_HOTTIME] != null){
				mImgBtnTab[_dTAB_HOTTIME].gameObject.SetActive(true);
			}
		}
		if (mTabGrid != null) {
			mTabGrid.Reposition();
		}
	}

	// 하단창들 초기화
	protected void InitScrollViews () {
		for(int i = 0; i < _dTAB_MAX; i++) {
			MakeScrollView(i);
		}
	}

    void MakeScrollView ( int state ) {
        switch (state) {

            case _dTAB_SPECIAL:
                {
                    // Special rows are the monthly entries followed by the group 5 and lord growth
                    // items, so the count adds both sources.
                    int totalCount = 0;

                    totalCount += GameInfo.Instance.netShopManager.MonthlyShopDataList.Count;

                    if (mLists[state] != null) {
                        totalCount += mLists[state].Count;
                    }

                    mScrollViews[state].Init(totalCount, (item, index) => {
                        SetUIShopListItemBySpecial(item, state, index);
                    });
                }
                break;

            default:
                {
                    // A tab with no list is shown with no rows.
                    if (mLists[state] == null) {
                        mLists[state] = new List<MetaData.tShopListData>();
                    }

                    this.mScrollViews[state].Init(mLists[state].Count, (item, index) => {
                        this.setUIShopListItem(item, state, index);
                    });
                }
                break;
        }
	}

    /// <summary>
    /// type is the tab index and index the row within mLists[type]; a purchase from the row
    /// rebuilds the shop.
    /// </summary>
    void setUIShopListItem ( UIListItem item, int type, int index ) {
		cShopListItem shopItem = item.Target.GetComponent<cShopListItem>();
		shopItem.SetData(cShopListItem.DataType.Basic, mLists[type][index]);
		shopItem.BuyCompleteCallback = this.RefreshShop;
	}

    void SetUIShopListItemBySpecial(UIListItem item, int type, int index) {
        
        int monthlyCount = GameInfo.Instance.netShopManager.MonthlyShopDataList.Count;

        // Rows below monthlyCount show monthly offers, and later rows are shifted down by
        // monthlyCount. Example: with 2 monthly entries, row 3 shows mLists[type][1].
        if (index < monthlyCount)
        {
            cShopListItem monthlyItem = item.Target.GetComponent<cShopListItem>();
            monthlyItem.SetDataByMonthlyShop(cShopListItem.DataType.Monthly, GameInfo.Instance.netShopManager.MonthlyShopDataList[index]);
            monthlyItem.BuyCompleteCallback = this.RefreshShop;
        }
        else {
            cShopListItem shopItem = item.Target.GetComponent<cShopListItem>();
            shopItem.SetData(cShopListItem.DataType.Basic, mLists[type][index - monthlyCount]);
            shopItem.BuyCompleteCallback = this.RefreshShop;
        }
    }

    //UpdateTabs 그림 갱신.	
	void updateTabs() {
		for (int i = 0; i < _dTAB_MAX; i++) {
			setBtnTabImage(i);
            // Only the selected tab's view stays active, so switching tabs neither rebuilds nor
            // reloads any list.
            mScrollViews[i].gameObject.SetActive(i == mTabState);
		}
  }
    //그림 세팅
    void setBtnTabImage(int i) {
        // The selected tab gets the yellow image, active icon, white label and a fixed outline;
        // the others get the plain image, inactive icon, grey label and no effect.
        bool isActive = i == mTabState;
        mImgBtnTab[i].SetImages(isActive ? "tap_normal_yellowl" : "tap_none");
        if (isActive) {
            mSprTabIcons[i].spriteName = tab_icons_active[i];
            mLblTab[i].color = Color.white;
            mLblTab[i].effectStyle = UILabel.Effect.Outline;
            mLblTab[i].effectColor = new Color(0.6117647f, 0.38039216f, 0.050980393f, 1);
            mLblTab[i].effectDistance = new Vector2(1, 1);
        } else {
            mSprTabIcons[i].spriteName = tab_icons_inactive[i];
            mLblTab[i].color = new Color(0.70980394f, 0.7254902f, 0.73333335f, 1);
            mLblTab[i].effectStyle = UILabel.Effect.None;
        }
    }

	// 상태바꾸기
	protected void setTab (int idx) {
		mTabState = idx;
		updateTabs();
	}



	public void doTabA() {
		setTab(_dTAB_GOTCHA);
	}

	public void doTabB() {
		setTab(_dTAB_STAR);
	}

	public void doTabC() {
		setTab(_dTAB_AP);
	}

	public void doTabD() {
		setTab(_dTAB_GOLD);
	}

    //월정액...
    public void doTabSpecial() {
        setTab(_dTAB_SPECIAL);
    }

    public void doTabHotTime(){
		setTab (_dTAB_HOTTIME);
	}
		
	public virtual void doBack() {
		ClosePopup();
	}

    void AIBBuy(ShopItemData data) {
    }

    public void onClosedAIB() {
        ScreenLock.Instance.UnLock();
    }

    /// <summary>
    /// The code is not used; a fixed message is shown and the screen lock is released.
    /// </summary>
    public void IABError(int code) {
        Popup.Show(DataString.Get("IAB_ERROR"));
        ScreenLock.Instance.UnLock();
    }

    private void doTouchMe()
    {
        // The int overload excludes the upper bound, so index runs 2162 to 2171 and returnIndex 1
        // to 10; e.g. 2165 plays sound 2165 and animation "talk_04".
        int index = UnityEngine.Random.RandomRange(2162, 2172);
        ESoundManager.Instance.Play(index, false);
        int returnIndex = index - 2161;

        SkShopAnimation.AnimationName = "talk_" + returnIndex.ToString("D2");
        SkShopAnimation.loop = false;
        SkShopAnimation.state.Complete += OnComplete;

    }

    private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        SkShopAnimation.loop = true;
        SkShopAnimation.AnimationName = "idle";
    }

    private void hideSpeech() {
        mSpeechBubbleShop.SetActive(false);
    }

    public override void OnDestroy()
    {
        mSpeechBubbleShop = null;
        mSpeechBubble = null;
    }

    private void RefreshShop() {
      // The selected tab stays, because mTabState and the views' active states are not touched
      // here.
      makeShopInfo();
      CheckHotTimeTabButton();
      InitScrollViews();  
    }

    //마일리지 교환
    void OnExchangeMileage() {
        int mileage = GlobalData.Instance.UserInfo.Mileage;

        MetaData.tShopListData exchange_shop_data = null;

        List<MetaData.tShopListData> shop_group_201_data = GameInfo.Instance.netShopManager.GetShopGroupList(201);
        // Picks the highest sale_cost in group 201 that the mileage covers, keeping the first one
        // found on ties. Example: mileage 2500 with costs 1000, 2000 and 3000 chooses 2000.
        for (int i = 0; i < shop_group_201_data.Count; ++i) {
            if (mileage >= shop_group_201_data[i].sale_cost) {
                if (exchange_shop_data == null)
                    exchange_shop_data = shop_group_201_data[i];
                else {
                    if (exchange_shop_data.sale_cost < shop_group_201_data[i].sale_cost)
                        exchange_shop_data = shop_group_201_data[i];
                }
            }
        }

        if (exchange_shop_data == null) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MILEAGE_LACK"));
            return;
        }

        Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MILEAGE_ASK_EXCHANGE"), Popup.Type.YESNO);
        popup.clickOk = () => {
            // The purchase goes ahead only when purchaseManager accepts the data; RefreshShop is
            // passed as its completion.
            if (GameInfo.Instance.purchaseManager.setData(exchange_shop_data, RefreshShop)) {
                GameInfo.Instance.purchaseManager.BuyShopItem();
            }
        };
    }

    void OnMileageShop() {
        ScreenLock.Instance.LockNetwork();

        // Set before the request is sent; the mileage popup is created only on success, as a child
        // of the popup event handler's object.
        Protocol.OnFinish = (is_success) => {
            ScreenLock.Instance.UnLock();

            if (is_success) {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Mileage_New");
                GameObject dialog_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            }
        };

        Protocol.GetAccumMileage(
           new tNetworkReceiver(this, this.ResultGetAccumMileage, cNetworkManager.ERetryType.ForceRetry)
       );
    }

    void ResultGetAccumMileage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int status = res.Status;
        switch (status) {
            case 200: {
                    GlobalData.Instance.UserInfo.AccumMileageData.Build(res.ResultJson);
                    next_step_callback(1);
                }
                break;

            default: {
                    if (res.is_global_error) {
                        next_step_callback(0);
                        break;
                    }

                    switch (status) {
                        case 401: {
                                next_step_callback(1);
                                break;
                            }

                        default: {
                                Popup popup = Popup.ShowUpFader(
                                    DataString.Get("NETWORK_ERROR_NOTICE"),
                                    DataString.GetNetErrMsg(res),
                                    Popup.Type.OK
                                    );
                                // Unlike 401, other errors hold the queue until OK is pressed and
                                // then advance it with 0.
                                popup.clickOk = () => {
                                    next_step_callback(0);
                                };
                            }
                            break;
                    }
                }
                break;
        }
    }

	void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					// The shop type is read from the request input, not the response, so the data
					// goes to the shop that was requested.
					JsonData jsonRoot = LitJson.JsonMapper.ToObject(res.Input);
					int type = (int)jsonRoot["trade_shop_type"];
					GlobalData.Instance.ShopData.Build(type, res.ResultJson);
                    next_step_callback(1);
                }
                break;

            default:
                {
					if (res.is_global_error)
                    {
                        next_step_callback(0);
                        break;
                    }

                    Popup popup = Popup.ShowUpFader(
                        DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res),
                        Popup.Type.OK
                        );
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

}
