/*
 * Drives a five-tab inventory popup for hero pieces, strengthen stones, materials, jewels and
 * equipment, each with its own scroll view, empty-state UI and sort menu. Tab and mode changes are
 * stored and then sent through an internal cSubject that has this popup as an observer, and
 * UpdateSubject does the list fetch, UI toggling and sort-menu build. Sorting re-reads a tab's
 * list from GlobalData.Instance.UserInfo and re-inits its scroll view, whose rows send taps to
 * per-tab click handlers. Sell mode either opens a single-sale popup or collects up to ten
 * equipment picks for one multi-sale request, and slot purchases and sales update the user info
 * from server replies.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

//! 인벤토리
/*!
 * 
 * 인벤토리를 출력하는 UI
 * 종류별로 묶인 아이템들을 표시해주는 스크롤뷰와 각 아이템 종류 탭에 따라 활성화되는 UI 요소들을 갖고있다
 */
public class cUIInventory : PopupBase, IObserver {
    /// <summary>
    /// Number of real tabs, TapType values 1 to 5. Every per-tab array here is indexed by
    /// (int)TapType - 1, so HeroPiece maps to 0 and Equip to 4. UpdateUI loops over exactly this
    /// many entries.
    /// </summary>
    private const int MAX_ITEM_GROUP_TYPE = 5;
    /// <summary>
    /// Carries tab and choice-mode changes. Awake attaches this popup to it, so each Notify is
    /// handled by UpdateSubject below.
    /// </summary>
    private cSubject mNotifier = new cSubject();

    //! 탭의 타입
    public enum TapType {
        None = 0,
        HeroPiece,          //< 영웅조각
        StrengthenStone,    //< 강화석
        Material,           //< 재료
        Jewel,              //< 보석
        Equip,              //< 장비
    }
    //! 선택 타입
    public enum EChoiceType {
        Normal = 0,		//< 내용물을 확인
        Sell,			//< 판매
    }
    /**
    * 탭 UI. 탭을 눌렀을때 활성화 되는 이미지
    */
    [System.Serializable]
    public class cTapActive {
        public GameObject ActiveImg;    //< 활성 이미지
        public GameObject InActiveImg;  //< 비활성 이미지
    }

    /// <summary>
    /// Like TypeParents, ScrollView, NonePiece and NewIcon below, this must hold at least
    /// MAX_ITEM_GROUP_TYPE entries in tab order, because UpdateUI and MakeScrollView index them by
    /// (int)TapType - 1.
    /// </summary>
    public cTapActive[] TapActive;
    public GameObject[] TypeParents;                    //< 각 타입별 UI 루트

    public UIDraggablePanel2[] ScrollView;              //< 스크롤뷰
    public GameObject[] NonePiece;                      //< 비어있을 경우 나타나는 UI
    public GameObject[] NewIcon;                        //< 새로운 UI가 있을때 표시해주는 느낌표 아이콘
    public GameObject SetSellButton;                    //< 판매 설정 버튼
    public GameObject SellTypeButton;                   //< 판매 실행 버튼
    /// <summary>
    /// Shows how many equipment pieces are picked for multi-sale against the limit of ten, and
    /// their summed sell price. UpdateSellUI calls Init(10) on it when equip sell mode starts.
    /// </summary>
    public cMultiFire EquipSellButton;                  //< 다중판매 버튼
    public UILabel CurrentItemCount;                    //< 현재 아이템 수
    public UILabel MaxItemCount;                        //< 최대 아이템 수
    public UILabel CurrentEquipCount;                   //< 현재 장비 수
    public UILabel MaxEquipCount;                       //< 최대 장비 수
    /// <summary>
    /// Shown on every item tab. EquipCountParent replaces it on the Equip tab, and UpdateUI
    /// switches the two on every tab change.
    /// </summary>
    public GameObject InventoryCountParent;             //< 수량 표시 UI
    public GameObject EquipCountParent;                 //< 장비 표시 UI
    /// <summary>
    /// Visible on the Equip, Jewel and Material tabs and hidden on the other two; OnMakeEquip
    /// handles its press.
    /// </summary>
    public GameObject MakeEquipButton;                  //< 장비 제작창 이동 버튼
    
    public GameObject TopInfo;                          //< 재화 표시 UI
    public cUISortMenu SortMenu;                        //< 정렬 UI

    /// <summary>
    /// Rows returned by each scroll view's Init, one entry per tab index. An entry stays null until
    /// MakeScrollView has run for that tab, and UpdateSellUI walks the Equip entry.
    /// </summary>
    public List<UIListItem>[] ScrollItems {
        get { return mScrollItems; }
    }
    /// <summary>
    /// Read by every click handler to choose between a detail popup and selling.
    /// </summary>
    public EChoiceType ChoiceType {
        get { return mChoiceType; }
    }

    /// <summary>
    /// The tab currently shown. UpdateItemCount, UpdateSellUI, DoSetChoiceTypeSell and onResume
    /// branch on it.
    /// </summary>
    private TapType mActiveType;
    /// <summary>
    /// Tab whose sort menu was built last. It is null before the first build, so the first
    /// MakeSortMenu call always builds, and later calls for the same tab return early.
    /// </summary>
    private TapType? _LastSortMenu;
    /// <summary>
    /// Item lists per tab index. Each starts null and is filled by SetScrollList or SortItem, and
    /// UpdateUI treats null as empty. The Equip slot is never filled here, because equipment uses
    /// mEquipScrollList.
    /// </summary>
    private List<cItemInfo>[] mScrollList = new List<cItemInfo>[MAX_ITEM_GROUP_TYPE];          //< 아이템 스크롤 뷰
    private List<cEquipInfo> mEquipScrollList = new List<cEquipInfo>();                         //< 장비 스크롤 뷰
    private List<UIListItem>[] mScrollItems = new List<UIListItem>[MAX_ITEM_GROUP_TYPE];        //< 화면에 보이는 아이템들

    /// <summary>
    /// Equipment picked for multi-sale, at most ten. It is cleared when leaving the equip tab or
    /// when returning to Normal mode on it, and ResultSellEquipItem reads it to remove the sold
    /// pieces from the user info.
    /// </summary>
    private List<cEquipInfo> mSellEquipList = new List<cEquipInfo>();   //< 판매 대상에 들어간 장비들 리스트

    //아마도 정렬 옵션(맞추고자 하는목표)
    private cItemInfo.ESortType mItemSortType;
    /// <summary>
    /// Last equipment sort key, Grade until a sort-menu entry changes it; onResume reapplies it.
    /// </summary>
    private cEquipInfo.ESortType mEquipSortType = cEquipInfo.ESortType.Grade;

    //판매(다중판매,단일판매)..
    private EChoiceType mChoiceType = EChoiceType.Normal;
                                                                  
    private static PopupBase.ResultHandler clickOk;

    public void AddObserver(IObserver observer) {
        this.mNotifier.Attach(observer);
    }
    public void RemoveObserver(IObserver observer) {
        this.mNotifier.Deatch (observer);
    }
    public void NotifyObserver(cSubjectParam param) {
        mNotifier.Notify(param);
    }

    public override void Awake() {
        base.Awake();

        // Registers the popup as its own observer. Without this, SetActiveTapType and
        // SetChoiceType would store state but never reload lists, toggle buttons or build the sort
        // menu.
        AddObserver(this);
    }

    void Start() {
        // Builds the currency bar under TopInfo for the HONOR and AP cost types.
        Util.makeTopAdd(this.TopInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

        // Input stays locked until LocalDefine.WaitFrameDrop runs its callback, which unlocks the
        // screen and then calls CreateFinished.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(delegate() {
            ScreenLock.Instance.UnLock();
            this.CreateFinished();
        });
    }
    
    //! 닫기버튼
    public override void ClosePopup() {
        base.ClosePopup();
    }

    //! 현재 탭을 정한다
    private void SetActiveTapType(TapType type) {
        // The field is set before notifying because handlers reached through the notifier, such as
        // UpdateSellUI and UpdateItemCount, read mActiveType rather than the parameter.
        mActiveType = type;
        mNotifier.Notify(new cItemTapTypeParam(type));
        UpdateItemCount(); 
    }

    private void SetChoiceType(EChoiceType type) {
        // Stored before notifying so that ChoiceType already holds the new mode when UpdateSellUI
        // and later row taps run.
        this.mChoiceType = type;
        this.mNotifier.Notify(new cInventoryChoiceTypeParam(type));
    }
    //! 수량 갱신
    private void UpdateItemCount() {
        // On the Equip tab the labels show owned equipment against mMaxEquipSlot, for example 57
        // and 100. Every other tab shares one pair of labels that counts item kinds outside the
        // NORMAL group against mMaxItemSlot.
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        switch (mActiveType) {
            case TapType.Equip:
                CurrentEquipCount.text = user_info.mEquips.Count.ToString();
                MaxEquipCount.text = user_info.mMaxEquipSlot.ToString();
                break;
            default:
                CurrentItemCount.text = user_info.GetItemKindCountByExceptItemGroupType(cItemInfo.EItemGroupType.NORMAL).ToString();
                MaxItemCount.text = user_info.mMaxItemSlot.ToString();
                break;
        }
    }
    //인벤토리 바로가기 시 데이터 설정
    /*!
     * @param 출력할 타입
     */
    public void SetData(TapType tap_type = TapType.HeroPiece, EChoiceType choice_type = EChoiceType.Normal) {
        // Tab first, then mode. UpdateSellUI, reached through SetChoiceType, branches on
        // mActiveType, so the reverse order would set up the sell buttons for the previous tab.
        // With the defaults the popup opens on hero pieces in Normal mode.
        SetActiveTapType(tap_type);
        SetChoiceType(choice_type);
        UpdateItemCount();
    }

    //! 정렬 되지 않은 스크롤뷰 생성
    private void SetScrollList(TapType type) {
        // Loads the tab's list unsorted from the user info. Item tabs use (int)type - 1 as the
        // slot and the same number cast to EItemGroupType, so Jewel (4) fills slot 3 with the
        // group whose value is 4.
        switch (type) {
            case TapType.Equip:
                mEquipScrollList = GlobalData.Instance.UserInfo.GetEquipList();
                break;
            default:
                mScrollList[(int)type - 1] = GlobalData.Instance.UserInfo.GetItemListByItemGroupType((cItemInfo.EItemGroupType)type);
                break;
        }
    }
    //! UI 갱신
    private void UpdateUI(TapType type) {
        // Runs over all five tab slots. Each slot i shows its root and active image only when it
        // matches the chosen tab, and refreshes its new-content icon. The switch below depends on
        // the chosen type, not on i, so the count panels and buttons get the same settings on
        // every pass while NonePiece[i] is set per slot.
        for (int i = 0; i < MAX_ITEM_GROUP_TYPE; ++i) {
            TypeParents[i].SetActive((i == (int)type - 1));
            TapActive[i].ActiveImg.SetActive((i == (int)type - 1));
            TapActive[i].InActiveImg.SetActive((i != (int)type - 1));
            SetNewIcon(i);

            switch(type) {
                case TapType.Equip:
                    {
                        this.InventoryCountParent.SetActive(false);
                        this.EquipCountParent.SetActive(true);

                        // On the Equip tab, every slot's empty-state object follows the equipment
                        // list.
                        if (this.mEquipScrollList != null && this.mEquipScrollList.Count > 0) {
                            this.NonePiece[i].SetActive(false);
                        } else {
                            this.NonePiece[i].SetActive(true);
                        }

                        // The sell buttons are swapped only while in Sell mode. The multi-sell
                        // count and cost labels are refreshed either way from mSellEquipList, with
                        // ten as the limit.
                        if (mChoiceType == EChoiceType.Sell) {
                            this.SellTypeButton.SetActive(false);
                            this.EquipSellButton.gameObject.SetActive(true);
                        }
                        this.EquipSellButton.UpdateCount(this.mSellEquipList.Count, 10);
                        this.EquipSellButton.UpdateCost( this.GetSellEquipListCost());

                        this.MakeEquipButton.SetActive(true);
                    }
                    break;
                case TapType.Jewel:
                    {
                        this.InventoryCountParent.SetActive(true);
                        this.EquipCountParent.SetActive(false);

                        // A null list means that tab has not been loaded yet, and it shows as
                        // empty.
                        if (this.mScrollList[i] != null && this.mScrollList[i].Count > 0) {
                            this.NonePiece[i].SetActive(false);
                        } else {
                            this.NonePiece[i].SetActive(true);
                        }

                        // Leaving the equip tab in Sell mode swaps the multi-sell button back to
                        // the single-sell button.
                        if (mChoiceType == EChoiceType.Sell) {
                            this.SellTypeButton.SetActive(true);
                            this.EquipSellButton.gameObject.SetActive(false);
                        }
                        this.MakeEquipButton.SetActive(true);
                    }
                    break;
                case TapType.Material:
                    {
                        this.InventoryCountParent.SetActive(true);
                        this.EquipCountParent.SetActive(false);

                        if (this.mScrollList[i] != null && this.mScrollList[i].Count > 0) {
                            this.NonePiece[i].SetActive(false);
                        } else {
                            this.NonePiece[i].SetActive(true);
                        }

                        if (mChoiceType == EChoiceType.Sell) {
                            this.SellTypeButton.SetActive(true);
                            this.EquipSellButton.gameObject.SetActive(false);
                        }
                        this.MakeEquipButton.SetActive(true);
                    }
                    break;
                default:
                    {
                        this.InventoryCountParent.SetActive(true);
                        this.EquipCountParent.SetActive(false);

                        if (this.mScrollList[i] != null && this.mScrollList[i].Count > 0) {
                            this.NonePiece[i].SetActive(false);
                        } else {
                            this.NonePiece[i].SetActive(true);
                        }

                        if (mChoiceType == EChoiceType.Sell) {
                            this.SellTypeButton.SetActive(true);
                            this.EquipSellButton.gameObject.SetActive(false);
                        }
                        // HeroPiece and StrengthenStone land here and, unlike Jewel and Material,
                        // hide the equipment crafting button.
                        this.MakeEquipButton.SetActive(false);
                    }
                    break;
            }
        } 
    }
    
    //! 새로운 UI 가 있을때 표시해주는 UI에 대한 설정
    /*!
     * @param 아이템 타입
     */
    void SetNewIcon(int index) {
        // The slot index doubles as the content index for the Inventory new-content check, so icon
        // i follows tab i + 1.
        NewIcon[index].SetActive(
            cNavigationManager.Instance.IsNewContent(
            cNavNewContentManager.EContent.Inventory
            , index));
    }
    
    //! 스크롤뷰 생성
    /*!
     * @param 생성할 타입
     */
    void MakeScrollView(TapType type) {
        // The item tabs share one row setup below and differ only in which click handler their
        // rows receive. Equip returns early with its own row type.
        cUIInventoryListItem.InventoryItemDelegate ItemClickCallback = null;
        switch (type) {
            case TapType.Equip:
                // Init gets the row count and a fill delegate that receives a row and its list
                // index. Each equipment row is bound to its info, sends taps to ClickEquip, and is
                // checked when that info is already in mSellEquipList, so picks stay checked after
                // a rebuild.
                mScrollItems[(int)type - 1] = ScrollView[(int)type - 1].Init(mEquipScrollList.Count, delegate (UIListItem item, int index) {
                    var equip_item = item.Target.GetComponent<cUIInventoryEquipListItem>();
                    var equip_info = mEquipScrollList[index];
					equip_item.SetData(equip_info);
                    equip_item.ClickEquipItemCallback = (new cUIInventoryEquipListItem.InventoryEquipItemDelegate(ClickEquip));
                    equip_item.SetCheck(mSellEquipList.Contains(equip_item.EquipInfo));
                });
                return;
            case TapType.HeroPiece:
                ItemClickCallback = (new cUIInventoryListItem.InventoryItemDelegate(ClickHeroPiece));
                break;
            case TapType.StrengthenStone:
                ItemClickCallback = (new cUIInventoryListItem.InventoryItemDelegate(ClickStrengthenStone));
                break;
            case TapType.Material:
                ItemClickCallback = (new cUIInventoryListItem.InventoryItemDelegate(ClickMaterial));
                break;
            case TapType.Jewel:
                ItemClickCallback = (new cUIInventoryListItem.InventoryItemDelegate(ClickJewel));
                break;
        }

        //목표 아템데이터
        this.mScrollItems[(int)type - 1] = this.ScrollView[(int)type - 1].Init(mScrollList[(int)type - 1].Count, delegate (UIListItem item, int index) {
            var inventory_item = item.Target.GetComponent<cUIInventoryListItem>();
            var item_info = mScrollList[(int)type - 1][index];
            inventory_item.SetData(item_info);
            inventory_item.ClickItemCallback = ItemClickCallback;
        });
    }
    //! 정렬 메뉴 생성 델리게이트
    /*!
     * @param 정렬할 타입
     */
    private void MakeSortMenu(TapType type) {
        // Rebuilding is skipped when the same tab asks again, so switching between tabs rebuilds
        // the menu, while repeated refreshes of one tab keep the existing menu.
        if (_LastSortMenu != null && _LastSortMenu == type)
            return;
        else
            _LastSortMenu = type;

        // Each entry pairs a localized label with a delegate that receives the chosen align.
        // Equipment entries call SortEquip, and item entries call SortItem with the tab captured
        // here.
        switch (type) {
            case TapType.Equip:
                this.SortMenu.MakeMenu(new cUISortMenu.tSortData[] {
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.Grade, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_NEW"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.EquipNo, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_ENCHANT"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.Enchant, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_RARE"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.Rare, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_STR"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.STR, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_DEF"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.DEF, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_NAME"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortEquip(cEquipInfo.ESortType.Name, align);
                        }),
                });
                break;
            case TapType.HeroPiece:
                // The grade entry for hero pieces sorts by ExchangeGrade, while the remaining item
                // tabs use Grade.
                this.SortMenu.MakeMenu(new cUISortMenu.tSortData[] {
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.ExchangeGrade, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_NEW"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.IsNew, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_COUNT"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.Count, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_NAME"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.Name, align);
                        }),
                });
                break;
            default:
                this.SortMenu.MakeMenu(new cUISortMenu.tSortData[] {
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.Grade, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_HERO_ALIGN_NEW"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.IsNew, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_COUNT"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                                this.SortItem(type, cItemInfo.ESortType.Count, align);
                        }),
                    new cUISortMenu.tSortData(
                        DataString.Get("UI_LABEL_ALIGN_NAME"),
                        delegate(cUISortMenu.tSortData menu_data, cUISortMenu.EAlign align) {
                            this.SortItem(type, cItemInfo.ESortType.Name, align);
                        })
                });
                break;
        }
    }

    //! 아이템 정렬
    /*!
     * @param 정렬할 타입
     * @param 정렬 방식
     * @param 오름,내림 차순
     */
    void SortItem(TapType type, cItemInfo.ESortType sortType, cUISortMenu.EAlign align) {
        // Stores the key for onResume, then re-reads the group from the user info instead of
        // reordering the current list, so items gained or lost since the last build appear. The
        // rebuild then recreates the scroll rows.
        this.mItemSortType = sortType;

        this.mScrollList[(int)type - 1] = cItemInfo.Sort(GlobalData.Instance.UserInfo.GetItemListByItemGroupType((cItemInfo.EItemGroupType)type), sortType, align);
        MakeScrollView(type);
    }
    //! 장비 정렬
    /*!
     * @param 정렬 방식
     * @param 오름,내림 차순
     */
    private void SortEquip(cEquipInfo.ESortType sortType, cUISortMenu.EAlign align) {
        // Same as SortItem for equipment: the key is stored, the full list is re-read and sorted,
        // and the Equip scroll view is rebuilt.
        this.mEquipSortType = sortType;
        this.mEquipScrollList = cEquipInfo.Sort(GlobalData.Instance.UserInfo.GetEquipList(), sortType, align);

        MakeScrollView(TapType.Equip);
    }

    //아래 Do~ 함수들은 모두 버튼의 OnClick 같은 동작이 실행될때 수행되는 동작을 함수화 해놓은것

    //! 영웅 조각 탭 활성화
    private void DoShowHeroPiece() {
        // Reselecting a tab reloads and redraws it through the notifier. The hero piece touch
        // popup also uses this method as its after-exchange callback.
        this.SetActiveTapType(TapType.HeroPiece);
    }
    //! 강화석 탭 활성화
    private void DoShowStrengthenStone() {
        this.SetActiveTapType(TapType.StrengthenStone);
    }
    //! 재료 탭 활성화
    private void DoShowMaterial() {
        this.SetActiveTapType(TapType.Material);
    }
    //! 보석 탭 활성화
    private void DoShowJewel() {
        this.SetActiveTapType(TapType.Jewel);
    }
    //! 장비 탭 활성화
    private void DoShowEquip() {
        // Unlike the other tabs, entering Equip also forces Normal mode, which through
        // UpdateSellUI clears any pending multi-sale picks and unchecks the rows.
        this.SetActiveTapType(TapType.Equip);
        this.SetChoiceType(EChoiceType.Normal);
    }
    //! 장비 제작 버튼.. 장비 제작 팝업 
    private void OnMakeEquip() {
        // While the MAKE_EQUIP menu is locked, a notice is shown instead of the recipe popup.
        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.EMenuLockType.MAKE_EQUIP)) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
            DataString.Get("UI_UNLOCK_TOOLTIP_MAKE_EQUIP"));
            return;
        }

        var popup_obj = LocalDefine.GetPopupPrefab("Popup_ChoiceMakeRecipe");
        // Parented under UICamera.popupEventHandler, like most popups opened here.
        var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
    }
    //! 장비 판매 확인창
    private void DoSetChoiceTypeSell() {
        // On the Equip tab this opens the auto-sell popup instead of switching to Sell mode. Other
        // tabs simply enter Sell mode.
        switch (this.mActiveType) {
            case TapType.Equip:
                {
                    var popup_obj = LocalDefine.GetPopupPrefab("Popup_Multiple_Sales_Eq");
                    var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);

                    var ui = instance_popup_obj.GetComponent<cUIAutoSellEquip>();
                    ui.EquipSellCallback = delegate () {
                        // On success the popup closes and the equip tab is rebuilt in this order:
                        // tab reset, Normal mode (which clears the picks), a re-sort request to
                        // the sort menu, then a fresh scroll view.
                        cAutoSellAndRegisterManager.Instance.OnAutoSellEquip(delegate (cAutoSellAndRegisterManager.EResult result) {
                            if (result == cAutoSellAndRegisterManager.EResult.Success) {
                                ui.ClosePopup();
                                this.SetActiveTapType(TapType.Equip);
                                this.SetChoiceType(EChoiceType.Normal);
                                SortMenu.ReSortMenu();
                                this.MakeScrollView(TapType.Equip);
                            }
                        });
                    };
                }
                break;
            default:
                this.SetChoiceType(EChoiceType.Sell);
                break;
        }
    }
    private void DoSetChoiceTypeNormal() {
        this.SetChoiceType(EChoiceType.Normal);
    }

    //! 업데이트
    public void UpdateSubject(cSubjectParam param) {
        // The two checks run independently, but each parameter type matches only one branch.
        if (param is cItemTapTypeParam) {
            this.UpdatePieceSubject(param as cItemTapTypeParam);
        }
        if (param is cInventoryChoiceTypeParam) {
            this.UpdateChoiceTypeSubject(param as cInventoryChoiceTypeParam);
        }
    }

    /* Subject 갱신함수. 일단 파라미터 내용만 보고 어디서 호출된건지 알 수 있으면 충분할것 같아서 Def로 안만들고 그냥 넣었음 */
    private void UpdatePieceSubject(cItemTapTypeParam param) {
        // Order matters: the list must be loaded before UpdateUI tests it for emptiness, and
        // UpdateUI also refreshes the multi-sell labels from the current picks.
        this.SetScrollList(param.Type);
        this.UpdateUI(param.Type);
        this.MakeSortMenu(param.Type);

        // Switching to any non-equip tab drops pending equipment picks; refreshing the Equip tab
        // keeps them.
        switch (param.Type) {
            case TapType.Equip:
                break;
            default:
                this.mSellEquipList.Clear();
                break;
        }
    }

    private void UpdateChoiceTypeSubject(cInventoryChoiceTypeParam param) {
        this.UpdateSellUI(param.Type);
    }

    //! 판매 UI 갱신
    private void UpdateSellUI(EChoiceType type) {
        // On the equip tab every row is unchecked first. This reads the Equip entry of
        // ScrollItems, so MakeScrollView(TapType.Equip) must have run earlier or the entry is
        // null.
        if (mActiveType == TapType.Equip) {
            for (int i = 0; i < ScrollItems[(int)TapType.Equip - 1].Count; ++i) {
                var equip_item = ScrollItems[(int)TapType.Equip - 1][i].Target.GetComponent<cUIInventoryEquipListItem>();
                equip_item.SetCheck(false);
            }
            // Normal drops the picks and shows the sell toggle. Sell hides the toggle and shows
            // the multi-sell button, reset to a limit of ten.
            switch (type) {
                case EChoiceType.Normal:
                    mSellEquipList.Clear();
                    this.SetSellButton.SetActive(true);
                    this.SellTypeButton.SetActive(false);
                    this.EquipSellButton.gameObject.SetActive(false);
                    break;
                case EChoiceType.Sell:
                    this.SetSellButton.SetActive(false);
                    this.SellTypeButton.SetActive(false);
                    this.EquipSellButton.gameObject.SetActive(true);
                    this.EquipSellButton.Init(10);
                    
        break;
            }
        } else {
            // Other tabs only swap the toggle for the single-sell button.
            switch (type) {
                case EChoiceType.Normal:
                    this.SetSellButton.SetActive(true);
                    this.SellTypeButton.SetActive(false);
                    this.EquipSellButton.gameObject.SetActive(false);
                    break;
                case EChoiceType.Sell:
                    this.SetSellButton.SetActive(false);
                    this.SellTypeButton.SetActive(true);
                    this.EquipSellButton.gameObject.SetActive(false);
                    break;
            }
        }
    }

    //마우스 클릭했을때 실행
    /*!
     * @param 어떤 아이템을 클릭했는지
     */
    //! 아이템 터치 이벤트
    private void ClickHeroPiece(cItemInfo item_info) {
        // A null item is ignored. In Normal mode a piece with no exchange entry also opens
        // nothing.
        if (item_info == null) {
            return;
        }

        switch (ChoiceType) {
            case EChoiceType.Normal:
                var exchange_info = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(item_info.mItemInfoNo);
                if (exchange_info == null) {
                    return;
                }

                // Builds a display hero for the popup from the exchange target's game data.
                var hero_info = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(exchange_info.target_info_no));

                var popup_obj = LocalDefine.GetPopupPrefab("Popup_InventoryItemTouchByHeroPiece");
                var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
                var ui = instance_popup_obj.GetComponent<cUIInventoryItemTouchByHeroPiece>();
                if (ui == null) {
                    return;
                }
                ui.SetData(hero_info, exchange_info);
                // After an exchange the popup calls DoShowHeroPiece, which reloads the pieces
                // through the tab notification.
                ui.AfterExchangeHeroCallback = this.DoShowHeroPiece;

                break;
            case EChoiceType.Sell:
                ShowSellItemPopup(item_info);
                break;
        }
    }//end of HeroPiece

    //! 아이템 터치 이벤트
    private void ClickStrengthenStone(cItemInfo item_info) {
        // Normal mode asks a yes/no question, and on yes the hero upgrade popup opens with a null
        // parent, unlike the popups placed under UICamera.popupEventHandler.
        switch (ChoiceType) {
            case EChoiceType.Normal:
                Popup.Show(DataString.Get("UI_TITLE_NOTICE")
                         , DataString.Get("UI_TEXT_HERO_UPGRADE_BY_STRENGTHEN_STONE_DESC")
                         , Popup.Type.YESNO
                         ).clickOk = delegate () {
                    //강화석으로 영웅 승급 화면으로 바로가기
                    var pop_hero_upgrade_object = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroUpgrade_New");
                    var instant_popup_hero_upgrade = NGUITools.AddChild(null, pop_hero_upgrade_object);
                    var script_popup_hero_upgrade = instant_popup_hero_upgrade.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
                    script_popup_hero_upgrade.setData_NoneBase();

                };
                break;
            case EChoiceType.Sell:
                ShowSellItemPopup(item_info);
                break;
        }
    }//end of StrenStone

    //! 아이템 터치 이벤트
    private void ClickMaterial(cItemInfo item_info) {
        switch (ChoiceType) {
            case EChoiceType.Normal:

                // The detail popup depends on the material's item type. Item types other than the
                // three listed do nothing in Normal mode.
                switch (item_info.ItemType) {
                    case cItemInfo.EItemType.PLUNDER:
                        {

                            // Plunder materials look up their exchange entry in the evolution
                            // piece table, and the popup reloads the material tab after an
                            // exchange.
                            var exchange_info = GlobalData.Instance.mEvoPieceExchangeInfo.GetExchangeInfoItem(item_info.mItemInfoNo);
                            var popup_obj = LocalDefine.GetPopupPrefab("Popup_InventoryItemTouchByMaterialStrengthenStone");
                            var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
                            var ui = instance_popup_obj.GetComponent<cUIInventoryItemTouchByMaterialStrengthenStone>();
                            ui.SetData(item_info, exchange_info);
                            ui.AfterExchangeItemCallback = this.DoShowMaterial;
                        }
                        break;
                    case cItemInfo.EItemType.NORMAL:
                        {
                            var popup_obj = LocalDefine.GetPopupPrefab("Popup_InventoryItemTouchByMaterialEquip");
                            var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
                            var ui = instance_popup_obj.GetComponent<cUIInventoryItemTouchByMaterialEquip>();
                            ui.SetData(item_info);
                        }
                        break;
                    case cItemInfo.EItemType.SIEGE_MATERIAL:
                        // A guild number of 0 counts as no guild, and this blocks the
                        // weapon-making popup with a notice.
                        if (GlobalData.Instance.UserInfo.mGuildNo == 0) {
                            Popup.Show(DataString.Get("UI_TITLE_NOTICE")
                                , DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD")
                            );
                            break;
                        }

                        var popup_obj_wp = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
                        var instance_popup_obj_wp = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj_wp);
                        break;
                }

                break;
            case EChoiceType.Sell:
                ShowSellItemPopup(item_info);
                break;
        }
    }

    //! 아이템 터치 이벤트
    private void ClickJewel(cItemInfo item_info) {
        switch (ChoiceType) {
            case EChoiceType.Normal:
                // Jewels and equipment (in Normal mode) each open their own detail popup and pass
                // it only the tapped item's info.
                var popup_obj = LocalDefine.GetPopupPrefab("Popup_InventoryItemTouchByJewel");
                var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
                var ui = instance_popup_obj.GetComponent<cUIInventoryItemTouchByJewel>();
                ui.SetData(item_info);
                break;
            case EChoiceType.Sell:
                ShowSellItemPopup(item_info);
                break;
        }
    }//end of Jewel

    //! 아이템 터치 이벤트
    private void ClickEquip(cUIInventoryEquipListItem equip_item) {
        switch (ChoiceType) {
            case EChoiceType.Normal:
                var popup_obj = LocalDefine.GetPopupPrefab("Popup_InventoryItemTouchByEquip");
                var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
                var ui = instance_popup_obj.GetComponent<cUIInventoryItemTouchByEquip>();
                ui.SetData(equip_item.EquipInfo);
                break;
            case EChoiceType.Sell:
                // A tap toggles a pick. A picked piece is removed and unchecked, and a new one is
                // added and checked while fewer than ten are picked. At ten picks, the tap offers
                // to sell the current picks and adds nothing, so an 11th tap leaves the list at
                // 10.
                if (mSellEquipList.Contains(equip_item.EquipInfo)) {
                    mSellEquipList.Remove(equip_item.EquipInfo);
                    equip_item.SetCheck(false);
                } else {
                    if (mSellEquipList.Count >= 10) {
                        Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_TITLE")
                            , DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_ASK"), Popup.Type.YESNO).clickOk = delegate() {
                                DoMultiSellEquip();
                        };
                        return;
                    } else {
                        mSellEquipList.Add(equip_item.EquipInfo);
                        equip_item.SetCheck(true);
                    }
                }

                // The count and summed-price labels refresh after each toggle. The ten-limit
                // branch returns before reaching them.
                this.EquipSellButton.UpdateCount(this.mSellEquipList.Count, 10);
                this.EquipSellButton.UpdateCost( this.GetSellEquipListCost());
                break;
        }
    }//end of Equip 

    private void ShowSellItemPopup(cItemInfo item_info) {
        var popup_obj = LocalDefine.GetPopupPrefab("Popup_SellItem");
        var instance_popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
        var ui = instance_popup_obj.GetComponent<cUIInventorySellItem>();
        ui.SetData(item_info);
        // When the sale popup closes, the sort menu is asked to re-sort so the list is built again
        // after the sale.
        ui.closedCallback = delegate () {
            this.SortMenu.ReSortMenu();
        };
    }

    //! resume
    protected override void onResume() {
        base.onResume();

        // On return from another popup, the tab and mode are sent again so lists, buttons and
        // counts follow data that may have changed, then the last sort key is reapplied with the
        // sort menu's current Align. Sending the mode again on the Equip tab also clears pending
        // picks.
        this.SetActiveTapType(this.mActiveType);
        this.SetChoiceType(this.mChoiceType);
        this.UpdateItemCount();

        if (this.mActiveType == TapType.Equip) {
            this.SortEquip(this.mEquipSortType, this.SortMenu.Align);
        } else {
            this.SortItem(this.mActiveType, this.mItemSortType, this.SortMenu.Align);
        }
    }

    //! 장비 확장
    private void OnBuyEquipSlot() {
        var title = DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_TITLE");
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        var currentMaxSlot = userInfo.mMaxEquipSlot;  //< 현재의 슬롯갯수
        // The purchase is refused once the equipment limit has reached 300.
        if (currentMaxSlot >= 300) {
            Popup.Show(title, DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_MAX")
                , Popup.Type.OK
            );
            return;
        }
        // The price and slot gain default to 100 stars and 20 slots, and are replaced by the shop
        // entry when MetaData returns one.
        int paymentStar = 100; int addSlot = 20;
        MetaData.cNetShopItemInfo shop_data = MetaData.GetNetShopInfo(
    	115, 1);
        if (shop_data != null) {
            paymentStar = shop_data.prime_cost;
            addSlot = shop_data.amount;
        }
        string msg = DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD"
                   , new object[] { "<>STAR<>", paymentStar, "<>SLOT<>", addSlot });

        var btn_msg = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_EXPAND");
        var cancel_msg = DataString.Get("UI_TEXT_CANCEL_GAP");

        Popup.Show(title, msg, Popup.Type.YESNO, 0, null, btn_msg, cancel_msg).clickOk = delegate () {
            // Stars are checked when the player confirms, not when the dialog opens. If the
            // balance is short, the charge shop opens and no request is sent.
            if (GlobalData.Instance.UserInfo.mStar < paymentStar) {
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
                return;
            }
            this.QueryBuyEquipInven();
        };
    }//end of BuyEquipSlot

    //! 장비 확장 요청 메세지 전송
    private void QueryBuyEquipInven() {
        ScreenLock.Instance.LockNetwork();
        // OnFinish is assigned before the request. On success it reads the slot gain from the same
        // shop entry again and shows it with userInfo.mMaxEquipSlot, which holds the new total
        // only once ResultBuyEquipInven has stored slot_cnt.
        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();
            if (is_success) {
                int addSlot = 20;
                MetaData.cNetShopItemInfo shop_data = MetaData.GetNetShopInfo(
                115, 1);
                if (shop_data != null) {
                    addSlot = shop_data.amount;
                }

                cUserInfo userInfo = GlobalData.Instance.UserInfo;

                Popup.Show(DataString.Get("POPUP_BUY_EQUIP_INVEN_TITLE")
                         , DataString.Get("POPUP_BUY_EQUIP_INVEN_PHRASE"
                         , new object[] { "<>ADD<>", addSlot, "<>EA<>", userInfo.mMaxEquipSlot.ToString() })
                         , Popup.Type.OK
                );

                this.UpdateItemCount();
            }
        };
        // The reply goes to ResultBuyEquipInven, and the receiver is created with the ForceRetry
        // retry type.
        Protocol.BuyEquipInven(new tNetworkReceiver(this, this.ResultBuyEquipInven, cNetworkManager.ERetryType.ForceRetry));
    }//end of QueryBuyEquipInvent

    /**
     * 장비 인벤토리 확장 복귀
     */
    private void ResultBuyEquipInven(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int status = res.Status;

        // Any status other than 200 reports 0 to the queue: at once for a global error, otherwise
        // only after the player dismisses the error popup.
        if (status != 200) {
            if (res.is_global_error) {
                //! 글로벌 시스템 오류는 무조건 재시도.
                next_step_callback(0);
            } else {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK
                ).clickOk = delegate () {
                    next_step_callback(0);
                };
            } return;
		}
		if(status == 405 /* BUY_64CNT_LIMIT_INVEN */) {
            //! 장비 인벤토리의 최대 구매 한계치
            string title = DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_TITLE");
            Popup.Show(title, DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_MAX")
                , Popup.Type.OK
            );
            return;
        }     
                       
        // On 200, the reply's slot_cnt and star overwrite the local equipment limit and star
        // balance, and then 1 is reported to the queue.
        JsonData resultJosn = res.ResultJson;                                               //! 결과 데이터

        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        userInfo.mMaxEquipSlot = (int)resultJosn["slot_cnt"];
        userInfo.mStar = (int)resultJosn["star"];

        //! 다음 명령 수행
        next_step_callback(1);
    }//end of ResultBuyEquipSlot
    
    #region "아이템 인벤 확장"
    //! 재료 장비 인벤 확장
    private void OnBuyItemSlot() {
        var title = DataString.Get("POPUP_ASK_BUY_ITEM_INVEN_ADD_TITLE");
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
		
        var currentMaxSlot = userInfo.mMaxItemSlot;  //< 현재의 슬롯갯수
        // Item slots stop at 400, and the price and slot gain come from a separate shop entry
        // using the same defaults as the equipment path.
        if (currentMaxSlot >= 400) {
            Popup.Show(title, DataString.Get("POPUP_ASK_BUY_ITEM_INVEN_ADD_MAX")
                , Popup.Type.OK
            );
            return;
        }
		
        int paymentStar = 100; int addSlot = 20;
        MetaData.cNetShopItemInfo shop_data = MetaData.GetNetShopInfo(
      	114, 1);
	if (shop_data != null) {
            paymentStar = shop_data.prime_cost;
            addSlot = shop_data.amount;
        }
        string msg = DataString.Get("POPUP_ASK_BUY_ITEM_INVEN_ADD"
                   , new object[] { "<>STAR<>", paymentStar, "<>SLOT<>", addSlot });

        var btn_msg = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_EXPAND");
        var cancel_msg = DataString.Get("UI_TEXT_CANCEL_GAP");

        Popup.Show(title, msg, Popup.Type.YESNO, 0, null, btn_msg, cancel_msg).clickOk = delegate () {
            // Same confirm-time star check as the equipment purchase: if the balance is short, the
            // charge shop opens and no request is sent.
            if (GlobalData.Instance.UserInfo.mStar < paymentStar) {
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
                return;
            }
            this.QueryBuyItemInven();
        };
    }//end of BuyEquipSlot

    //! 재료 인벤 확장 요청
    private void QueryBuyItemInven() {
        ScreenLock.Instance.LockNetwork();
        // Same flow as the equipment purchase, except that the result popup shows mMaxItemSlot and
        // ends by refreshing the item labels.
        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();
            if (is_success) {
                int addSlot = 20;
                MetaData.cNetShopItemInfo shop_data = MetaData.GetNetShopInfo(
                114, 1);
                if (shop_data != null) {
                    addSlot = shop_data.amount;
                }

                cUserInfo userInfo = GlobalData.Instance.UserInfo;

                Popup.Show(DataString.Get("POPUP_BUY_ITEM_INVEN_TITLE")
                         , DataString.Get("POPUP_BUY_ITEM_INVEN_PHRASE"
                         , new object[] { "<>ADD<>", addSlot, "<>EA<>", userInfo.mMaxItemSlot.ToString() })
                         , Popup.Type.OK
                );

                this.UpdateItemCount();
            }
        };
        Protocol.BuyItemInven(new tNetworkReceiver(this, this.ResultBuyItemInven, cNetworkManager.ERetryType.ForceRetry));
    }

    /**
     * 재료 장비 인벤토리 확장 완료
     */
    private void ResultBuyItemInven(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int status = res.Status;

        // Error handling matches the equipment reply: report 0 at once for a global error, or
        // after the error popup is dismissed.
        if (status != 200) {
            if (res.is_global_error) {
                //! 글로벌 시스템 오류는 무조건 재시도.
                next_step_callback(0);
            } else {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK
                ).clickOk = delegate () {
                    next_step_callback(0);
                };
            }
            return;
        }

        JsonData resultJosn = res.ResultJson;                                               //! 결과 데이터      
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        // Same as the equipment reply, except that the star balance arrives under current_star.
        userInfo.mMaxItemSlot = (int)resultJosn["slot_cnt"];
        userInfo.mStar = (int)resultJosn["current_star"];

        //! 다음 명령 수행
        next_step_callback(1);
    }//end of ResultBuyItemSlot
    #endregion 
    //! 판매 예정 장비들의 판매가격 리스트
    /*!
     * @return 판매가격
     */
    private int GetSellEquipListCost() {
        // Sums GetSellCost over the picks. Picks worth 100, 250 and 50 give 400, and an empty list
        // gives 0.
        int total = 0;
        for (int total_count = 0; total_count < this.mSellEquipList.Count; total_count++) {
            total += mSellEquipList[total_count].GetSellCost();
        }
        return total;
    }

    //! 3등급 이상 장비를 갖고 있는지 체크
    /*!
     * @return 판매 대상에 3등급 이상 장비가 있는지 여부
     */
    private bool IsFireOverThreeGrade() {
        // Returns true as soon as any pick has a form.mGrade of 3 or more. Picks of grades 1 and 2
        // only give false.
        for (int i = 0; i < this.mSellEquipList.Count; ++i) {
            if (this.mSellEquipList[i].form.mGrade >= 3) {
                return true;
            }
        }
        return false;
    }
    /**
     * @brief 다중판매.
     */
    private void DoMultiSellEquip() {
        // With nothing picked, no request is sent and no prompt is shown.
        if (this.mSellEquipList.Count == 0) {
            // 판매할 장비가 선택되지 않았다.
            return;
        }

        // Picks of grade 3 or more need a yes/no confirmation first; otherwise the sale starts at
        // once.
        if (this.IsFireOverThreeGrade()) {
            Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_TITLE")
                , DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_OVER_GRADE")
                , Popup.Type.YESNO
                ).clickOk = delegate () {
                    this.SellEquipList();
                };
        } else {
            this.SellEquipList();
        }
    }
    //! 장비 판매
    private void SellEquipList() {
        // Equipment numbers are sent in pick order, one per pick.
        int[] equipNoList = new int[this.mSellEquipList.Count];
        for (int index = 0; index < this.mSellEquipList.Count; ++index) {
            equipNoList[index] = this.mSellEquipList[index].mEquipNo;
        }

        ScreenLock.Instance.LockNetwork();
        // On success the equip tab is reset, Normal mode is set (which clears mSellEquipList and
        // unchecks rows), the sort menu is asked to re-sort, and the equip scroll view is rebuilt.
        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();
            if (is_success) {
                this.SetActiveTapType(TapType.Equip);
                this.SetChoiceType(EChoiceType.Normal);
                SortMenu.ReSortMenu();
                this.MakeScrollView(TapType.Equip);
            }
        };
        Protocol.EquipSell(equipNoList, new tNetworkReceiver(this, this.ResultSellEquipItem, cNetworkManager.ERetryType.ForceRetry));
    }

    /**
     * 장비 판매에 대한 응답.
     */
    private void ResultSellEquipItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
        int status = res.Status;

        if (status != 200) {
            if (res.is_global_error) {
                //! 글로벌 시스템 오류는 무조건 재시도.
                next_step_callback(0);
            } else {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK
                ).clickOk = delegate () {
                    next_step_callback(0);
                };
            }
            return;
        }

        // mSellEquipList must still hold the sold picks here, because exactly those numbers are
        // removed from the user info. The OnFinish path set in SellEquipList clears the list.
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        for (int i = 0; i < this.mSellEquipList.Count; ++i) {
            userInfo.RemoveEquip(this.mSellEquipList[i].mEquipNo);
        }

        // Gold is overwritten with the server's current_gold. add_gold is only shown in the
        // notice, with an empty name.
        userInfo.mGold = (int)res.ResultJson["current_gold"];
        var addGold = (int)res.ResultJson["add_gold"];
        Popup.Show(DataString.Get("UI_TITLE_NOTICE")
                   , DataString.Get("UI_LABEL_EQUIP_ITEM_SELL_DESC"
                   , "<>NAME<>", string.Empty
                   , "<>GOLD<>", addGold)
        );
        next_step_callback(1);
    }
}//end of Class
