/*
 * Lets the player turn stored land resource of one type into items or gold. SetData picks the
 * resource type, loads its exchange entries from cNewLandManager and draws them. Each exchange
 * click adds one unit to mAddExchangeItemInfo, a pending count per entry, and submits at once
 * through OnChangeConfirm. Outside the tutorial that submit sends the exchange request followed by
 * a land-info refresh, and the OnFinish handler clears the pending counts and redraws after
 * success. BuildUI derives every count, lock and the storage bar from the stored amount minus the
 * material already pending.
 */
using System.Collections.Generic;
using UnityEngine;

using ItemExchangeResult = System.Collections.Generic.List<cExchangeItemInfoList.cExchangeItemInfo>;

/// <summary>
/// cUIPopupNewLandItemExchange
/// 내조각 교환
/// </summary>
public class cUIPopupNewLandItemExchange : PopupBase
{
	#region Member Variables

    [System.Serializable]
    public class cUINewlandItemExchageInfo
    {
        public UISprite Icon;
        public UILabel  HaveCount;
        public UILabel  GetCount;
        public GameObject CancelExchange;
    }

    [System.Serializable]
    public class cUIExchangeTargetInfo
    {
        public UISprite Icon;
        public UISprite NeedMaterialIcon;
        public UILabel  NameAndGetCount;
        public UILabel  NeedMaterialCount;
        /// <summary>
        /// Fills one target slot from an exchange entry. If either the target or the material item
        /// is missing from GameData, it returns before touching any widget, so the slot keeps what
        /// it showed before. The name label shows target_cnt times the item's item_amount:
        /// target_cnt 2 with item_amount 10 gives "Name x20".
        /// </summary>
        public void BuildUI(cExchangeItemInfoList.cExchangeItemInfo exchange_info)
        {
            DataFormItem get_item = GameData.Instance.mItems.Get(exchange_info.target_info_no);
            if (get_item == null)
            {
                return;
            }

            DataFormItem need_item = GameData.Instance.mItems.Get(exchange_info.material_item_info_no);
            if (need_item == null)
            {
                return;
            }

            this.Icon.spriteName           = get_item.icon;
            this.NeedMaterialIcon.spriteName = need_item.icon;
            this.NameAndGetCount.text      = get_item.name + " x" + exchange_info.target_cnt * get_item.item_amount;
            this.NeedMaterialCount.text    = "x" + exchange_info.material_item_cnt;
        }

        /// <summary>
        /// Gold variant: needs only the target item, sets no icons, and shows the localized gold
        /// label with the same target_cnt times item_amount product.
        /// </summary>
        public void BuildUIByGold(cExchangeItemInfoList.cExchangeItemInfo exchange_info)
        {
            DataFormItem get_item = GameData.Instance.mItems.Get(exchange_info.target_info_no);
            if (get_item == null)
            {
                return;
            }

            this.NeedMaterialCount.text = "x" + exchange_info.material_item_cnt;
            this.NameAndGetCount.text   = DataString.Get("UI_LABEL_SHOP_GOLD") + " " + exchange_info.target_cnt * get_item.item_amount;
        }
    }

    [System.Serializable]
    public class cItemLock
    {
        public GameObject Lock;
        public GameObject UnLock;
        /// <summary>
        /// Lock and UnLock are kept opposite, so exactly one of them is active after each call.
        /// </summary>
        public void BuildUI(bool is_lock)
        {
            Lock.SetActive(is_lock);
            UnLock.SetActive(!is_lock);
        }
    }

    /// <summary>
    /// Pending exchange for one entry, counting how many times the player has queued it; it is
    /// stored in mAddExchangeItemInfo under the same item_exchange_info_no it holds.
    /// </summary>
    private class ItemExchangeInfo
    {
        public int item_exchange_info_no;
        public int exchange_count;

        public void Build(int exchange_info_no, int count)
        {
            item_exchange_info_no = exchange_info_no;
            exchange_count        = count;
        }

        public void UpdateExchangeCount(int count)
        {
            this.exchange_count = count;
        }

    }

    public GameObject             ItemMine;
    /// <summary>
    /// ItemInfo, ItemTargetInfo and ItemExchangeLock are indexed in parallel by BuildUI, slot i
    /// matching list entry i.
    /// </summary>
    public cUINewlandItemExchageInfo[] ItemInfo;
    public cItemLock[]              ItemExchangeLock;
    public cUIExchangeTargetInfo[]  ItemTargetInfo;

    public GameObject GoldMine;
    public UILabel    GoldHave;
    public UILabel    GoldGet;
    public GameObject CancelExchangeGold;
    public cUIExchangeTargetInfo[]  GoldTargetInfo;
    public cItemLock[]              GoldExchangeLock;

    public UISprite ResourceIcon;
    public UISlider StorageItemSlider;
    public UILabel  StorageItemAmount;

    /// <summary>
    /// Resource type chosen in SetData; it drives the icon, the exchange list and the storage
    /// amounts read in BuildUI.
    /// </summary>
    private NewLandDefine.LandResourceType    mItemType;
    /// <summary>
    /// Exchange entries for mItemType in slot order; the click handlers address entries 0 to 2 by
    /// index.
    /// </summary>
    private ItemExchangeResult                mExchangeItemInfoList;
    /// <summary>
    /// Pending counts keyed by item_exchange_info_no. A key exists only after at least one click,
    /// and cancelling removes the whole key rather than decrementing it.
    /// </summary>
    private Dictionary<int, ItemExchangeInfo> mAddExchangeItemInfo = new Dictionary<int, ItemExchangeInfo>();

    #endregion

    #region Initialize

    /// <summary>
    /// Flattens the pending counts into {item_exchange_info_no, exchange_count} pairs, the shape
    /// the exchange request takes, in dictionary enumeration order. An empty dictionary gives an
    /// empty array.
    /// </summary>
    private int[][] GetAddExchangeItemInfoToArray()
    {
        List<int[]> return_value = new List<int[]>();

        Dictionary<int, ItemExchangeInfo>.Enumerator it = mAddExchangeItemInfo.GetEnumerator();
        while (it.MoveNext())
        {
            KeyValuePair<int, ItemExchangeInfo> pair = it.Current;

            int item_exchange_info_no = pair.Value.item_exchange_info_no;
            int exchange_count = pair.Value.exchange_count;
            return_value.Add(
                new int[2]
                {
					item_exchange_info_no,
                    exchange_count,
                }
            );
        }

        return return_value.ToArray();
    }

    /// <summary>
    /// Total resource the pending exchanges will consume: for each pending entry, material_item_cnt
    /// of every matching list entry times its count. An entry costing 10 queued twice plus one
    /// costing 25 queued once gives 45. Needs mExchangeItemInfoList, so SetData must run first.
    /// </summary>
    private int GetTotalAddExchangeItemAmount()
    {
        int return_value = 0;

        Dictionary<int, ItemExchangeInfo>.Enumerator it = mAddExchangeItemInfo.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<int, ItemExchangeInfo> pair = it.Current;

            int item_exchange_info_no = pair.Value.item_exchange_info_no;
            int exchange_count        = pair.Value.exchange_count;
            for (int i = 0; i < mExchangeItemInfoList.Count; i++)
            {
                if (mExchangeItemInfoList[i].item_exchange_info_no == item_exchange_info_no)
                {
                    return_value += mExchangeItemInfoList[i].material_item_cnt * exchange_count;
                }
            }
        }

        return return_value;
    }

	public override void Start()
	{
		base.Start ();

		// Input stays blocked, without an overlay image, until the frame-drop wait ends; then the
		// lock is released and creation is reported finished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(
			delegate() {
				ScreenLock.Instance.UnLock();
				CreateFinished();
			}
		);
	}
    #endregion
    #region Public Implementation
    public void SetData(NewLandDefine.LandResourceType item_type)
    {
        mItemType = item_type;
        // The list must be loaded before BuildUI, which indexes it for every slot.
        mExchangeItemInfoList = cNewLandManager.Instance.GetExchangeItemInfoListByLandResourceType(mItemType);

        BuildUI();
    }
    #endregion

    #region UI Proc

    private void BuildUI()
    {
        cNewLandMyInfo land_info = cNewLandManager.Instance.NewLandMyInfo;

        this.ResourceIcon.spriteName = GetResourceIconName(mItemType);

        {
            // Only the item panel is drawn; the gold panel is always hidden here.
            this.GoldMine.SetActive(false);
            this.ItemMine.SetActive(true);

            // Loops over UI slots, not entries. Slots past the end of the list are skipped and
            // keep their old contents. Filled slots also need matching elements in ItemTargetInfo
            // and ItemExchangeLock.
            for (int i = 0; i < this.ItemInfo.Length; ++i)
            {
                if (this.mExchangeItemInfoList.Count <= i)
                {
                    continue;
                }

                DataFormItem item = GameData.Instance.mItems.Get(mExchangeItemInfoList[i].target_info_no);

                if (item == null)
                {
                    continue;
                }

                cItemInfo exchange_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item.itemInfoNo);

                int have_item_count = 0;
                // A missing inventory entry and a count of zero or below both display as 0.
                if (exchange_item == null || exchange_item.mCount <= 0)
                {
                    have_item_count = 0;
                }
                else
                {
                    have_item_count = exchange_item.mCount;
                }
                int  item_exchange_info_no = mExchangeItemInfoList[i].item_exchange_info_no;

                this.ItemInfo[i].Icon.spriteName = item.icon;
                this.ItemInfo[i].HaveCount.text  = have_item_count.ToString();

                // get_count (pending count times material cost) only decides whether the "+" label
                // and cancel button show. The label itself shows items to receive: queued twice
                // with target_cnt 3 and item_amount 5 gives "+30".
                int get_count = 0;
                if (mAddExchangeItemInfo.ContainsKey(item_exchange_info_no))
                {
                    get_count = mAddExchangeItemInfo[item_exchange_info_no].exchange_count * this.mExchangeItemInfoList[i].material_item_cnt;
                }

                if (get_count > 0)
                {
                    this.ItemInfo[i].GetCount.text = "+" + (mAddExchangeItemInfo[item_exchange_info_no].exchange_count * ( this.mExchangeItemInfoList[i].target_cnt * item.item_amount ) );
                    this.ItemInfo[i].CancelExchange.SetActive(true);
                }
                else
                {
                    this.ItemInfo[i].GetCount.text = string.Empty;
                    this.ItemInfo[i].CancelExchange.SetActive(false);
                }

                this.ItemTargetInfo[i].BuildUI(mExchangeItemInfoList[i]);

                // A slot locks when the resource left after all pending exchanges cannot pay for
                // one more of this entry. With 300 stored, 200 pending and a cost of 150, 100 <
                // 150 locks it.
                this.ItemExchangeLock[i].BuildUI(
                    land_info.GetAllStorageAmount(mItemType) - GetTotalAddExchangeItemAmount()
                    < mExchangeItemInfoList[i].material_item_cnt
                );
            }

            // Bar and label show the resource still free after pending exchanges against storage
            // capacity. 300 stored, 100 pending and capacity 1000 give 0.2 and "200/1000".
            this.StorageItemSlider.value = (float)(land_info.GetAllStorageAmount(mItemType) - GetTotalAddExchangeItemAmount()) / land_info.m_baseInfo.GetMaxItemStorage();
            this.StorageItemAmount.text = (land_info.GetAllStorageAmount(mItemType) - GetTotalAddExchangeItemAmount()) + "/" + land_info.m_baseInfo.GetMaxItemStorage();
        }
    }

    private string GetResourceIconName(NewLandDefine.LandResourceType type)
    {
        switch (type)
        {
            case NewLandDefine.LandResourceType.water: return "cs_icon_water";
            case NewLandDefine.LandResourceType.fire: return "cs_icon_fire";
            case NewLandDefine.LandResourceType.wood: return "cs_icon_green";
            case NewLandDefine.LandResourceType.none: return "cs_icon_mu";
        }

        // Any type outside the four cases gets an empty sprite name.
        return string.Empty;
    }
#endregion

    #region On Clicks
    /// <summary>
    /// Click handlers 1 to 3 map to list indices 0 to 2.
    /// </summary>
    private void OnItemExchange1()
    {
        AddExchangeItemInfoList(0);
    }

    private void OnItemExchange2()
    {
        AddExchangeItemInfoList(1);
    }

    private void OnItemExchange3()
    {
        AddExchangeItemInfoList(2);
    }

    /// <summary>
    /// Adds one to the pending count of the entry at index, creating it with count 1 on the first
    /// click, and then submits straight away. An index past the end of the list does nothing.
    /// </summary>
    private void AddExchangeItemInfoList(int index)
    {
        if (index >= this.mExchangeItemInfoList.Count)
        {
            return;
        }

        int exchange_info_no = this.mExchangeItemInfoList[index].item_exchange_info_no;
        if (mAddExchangeItemInfo.ContainsKey(exchange_info_no))
        {
            int return_value = mAddExchangeItemInfo[exchange_info_no].exchange_count;
            mAddExchangeItemInfo[exchange_info_no].UpdateExchangeCount(return_value + 1);
        }
        else
        {
            ItemExchangeInfo item = new ItemExchangeInfo();
            item.Build(exchange_info_no, 1);
            mAddExchangeItemInfo.Add(exchange_info_no, item);
        }

        OnChangeConfirm();
    }

    /// <summary>
    /// Cancelling drops this entry's whole pending count, then redraws.
    /// </summary>
    private void OnRemoveItemExchange1()
    {
        RemoveAddExchangeItemInfoList(0);
        BuildUI();
    }

    private void OnRemoveItemExchange2()
    {
        RemoveAddExchangeItemInfoList(1);
        BuildUI();
    }

    private void OnRemoveItemExchange3()
    {
        RemoveAddExchangeItemInfoList(2);
        BuildUI();
    }

    /// <summary>
    /// Clears every pending exchange, not just a gold one.
    /// </summary>
    private void OnRemoveGoldExchange()
    {
        mAddExchangeItemInfo.Clear();
        BuildUI();
    }

    private void RemoveAddExchangeItemInfoList(int index)
    {
        if (index >= this.mExchangeItemInfoList.Count)
        {
            return;
        }

        int exchange_info_no = this.mExchangeItemInfoList[index].item_exchange_info_no;
        if (mAddExchangeItemInfo.ContainsKey(exchange_info_no))
        {
            mAddExchangeItemInfo.Remove(exchange_info_no);
        }
    }

    private void OnChangeConfirm()
    {
        // 튜토리얼일땐 네트워킹 처리를 하지 않는다
        if (cTutorialManager.Instance.IsTutorial())
        {
            // Tutorial branch: closes this popup and shows a reward locally without sending any
            // request.
            ClosePopup();

            GameObject reward_receive_popup = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
            GameObject reward_receive_obj   = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, reward_receive_popup);
            cUIPopupRewardItem reward_item  = reward_receive_obj.GetComponent<cUIPopupRewardItem>();

            // This method is only called from AddExchangeItemInfoList after it has added an entry,
            // so the array holds at least one pair here.
            int[][] exchange_info_arr = GetAddExchangeItemInfoToArray();

            // Only the first pending pair is used. The reward count is the entry's target_cnt, not
            // scaled by the pending count, and the pending counts are left as they are on this
            // path.
            DataFormItemExchangeInfo exchange_data = GameData.Instance.mItemExchangeInfo.Get(exchange_info_arr[0][0]);

            // The reward item uses number -1 and is only displayed, not added to the inventory.
            cItemInfo item_data = new cItemInfo(-1, exchange_data.target_info_no, true);
            item_data.mCount = exchange_data.target_cnt;

            reward_item.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), item_data);
			LocalDefine.WaitFrameDropWithTweenAutoTouchLock(reward_receive_obj, reward_item, true, 
				delegate(ICreateListener lisntener) {
					lisntener.CreateFinished();
				}
			);
            reward_item.closedCallback = delegate
            {
            };
        }
        else
        {
            if (GetTotalAddExchangeItemAmount() <= 0)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXCHANGE_RESOURCE_NEED_SELECT"));
            }
            else
            {
                // The network lock stays up until the OnFinish handler runs. That handler clears
                // pending counts and redraws only on success, so after a failure the player's
                // selection remains.
                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = delegate(bool is_success)
                {
                    ScreenLock.Instance.UnLock();
                    if (is_success)
                    {
                        mAddExchangeItemInfo.Clear();
                        BuildUI();
                    }
                };
                Protocol.NewLandExchangeLandPiece(GetAddExchangeItemInfoToArray(), new tNetworkReceiver(this, ResultNewLandExchangeLandPiece, cNetworkManager.ERetryType.ForceRetry));
                // Queued after the exchange request; its handler rebuilds cNewLandManager's land
                // info from the response, and BuildUI then reads that info for storage amounts.
                Protocol.NewLandMyInfo(new tNetworkReceiver(this, ResultNewLandGetMyLandList, cNetworkManager.ERetryType.ForceRetry));
            }
        }
    }
    #endregion

    #region Network Protocol
    // 내조각 교환 패킷
    private void ResultNewLandExchangeLandPiece(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int res_status = res.Status;
        // On a non-200 status, a global error passes 0 straight on; otherwise an error popup is
        // shown and 0 is passed when it is dismissed.
        if (res_status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
                delegate ()
            {
                next_step_callback(0);
            };

            return;
        }

        LitJson.JsonData json = res.ResultJson;

        // Each received entry that has add_item_no becomes a cItemInfo with the added count, is
        // added to the player's inventory and gets its own reward popup; entries without that key
        // are skipped.
        if (json.Contains("received_item_list") == true)
        {
            LitJson.JsonData received_item_list = json["received_item_list"];
            for (int i = 0; i < received_item_list.Count; ++i)
            {
                if (received_item_list[i].Contains("add_item_no") == false)
                {
                    continue;
                }

                int add_item_no = (int)received_item_list[i]["add_item_no"];
                int add_item_info_no = (int)received_item_list[i]["add_item_info_no"];
                int add_item_cnt = (int)received_item_list[i]["add_item_cnt"];
                int current_item_cnt = (int)received_item_list[i]["current_item_cnt"];

                cItemInfo reward = new cItemInfo(add_item_no, add_item_info_no, true);
                reward.mCount = add_item_cnt;
                if (reward != null)
                {
                    GameObject reward_receive_popup = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
                    GameObject reward_receive_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, reward_receive_popup);
                    cUIPopupRewardItem reward_item = reward_receive_obj.GetComponent<cUIPopupRewardItem>();

                    // [공통처리]아이템 업데이트
                    GlobalData.Instance.UserInfo.AddItem(reward);

                    reward_item.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), reward);
					LocalDefine.WaitFrameDropWithTweenAutoTouchLock(reward_receive_obj, reward_item, false, null);
                    reward_item.closedCallback = delegate
                    {
                    };
                }
            }
        }

        // Gold is replaced by the server's current_gold rather than incremented, and a separate
        // reward popup shows the added amount.
        int add_gold = (int)json["add_gold"];
        if(add_gold > 0)
        {
            GlobalData.Instance.UserInfo.mGold = (int)json["current_gold"];

            GameObject reward_receive_popup = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
            GameObject reward_receive_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, reward_receive_popup);
            cUIPopupRewardItem reward_item = reward_receive_obj.GetComponent<cUIPopupRewardItem>();

            reward_item.setCustomData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), null, 1, add_gold);
        }

        // 1 reports this queue step as successful, as 0 reports failure above.
        next_step_callback(1);
    }

    // 내근거지 목록 조회
    private void ResultNewLandGetMyLandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int res_status = res.Status;
        if (res_status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
                delegate ()
            {
                next_step_callback(0);
            };

            return;
        }

        LitJson.JsonData result_data = res.ResultJson;
        // The whole response rebuilds the manager's land info, which BuildUI reads for storage
        // amounts.
        cNewLandManager.Instance.BuildMyInfo(result_data);

        next_step_callback(1);
    }
    #endregion

}
