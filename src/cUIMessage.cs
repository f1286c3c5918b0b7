/*
 * A mailbox popup loads the player's messages from the server, sorts them into five tab lists
 * (all, honor, gift, AP, text message) and shows one scroll view per tab. Entry runs setData(),
 * then getMessageList, then ResultMessageList, then setData(JsonData), which builds mLists through
 * makeList, fills the views and selects the ALL tab. Claims go from receiveMessageItem or
 * doRewardGetAll through slot and cap checks to a MessageReceive request; ResultReceiveMessageItem
 * then applies currencies and removes the claimed rows. mLists, mState, mChooseMessageListItem and
 * mReceiveMessageReceiveType are shared between the request senders and their result handlers, and
 * each request assigns Protocol.OnFinish right before it is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Linq;

// 메시지(우편함)
public class cUIMessage : cPopupBaseListener
{
	/// <summary>
	/// Tab indices. The same index selects a list in mLists, a scroll view, a tab button and a new
	/// icon, and _dMAX (5) is the size of every per-tab array.
	/// </summary>
	public const int _dALL = 0;
	public const int _dHONOR = 1;
	public const int _dGIFT = 2;
	public const int _dAP = 3;
	public const int _dMESSAGE = 4;
	public const int _dMAX = 5;

	/// <summary>
	/// Per-tab widgets indexed by the tab constants above. SetTab and updateScrollView skip any
	/// slot left null.
	/// </summary>
	public UIDraggablePanel2[] mScrollViews = new UIDraggablePanel2[_dMAX];
	public UIImageButton[] mImgBtns = new UIImageButton[_dMAX];
	public GameObject mImgBtnRewardGetAll;
	public GameObject[] mNewIcons = new GameObject[_dMAX];
	public GameObject[] mTabIconsEnable = new GameObject[_dMAX];
	public GameObject[] mTabIconsDisabled = new GameObject[_dMAX];
	public UILabel[] mTabLabel = new UILabel[_dMAX];

	/// <summary>
	/// Index of the selected tab. setScrollList sets it, and updateButton and
	/// receiveMessageItemTabAll read it.
	/// </summary>
	int mState = 0;

	cMessageManager mManager = new cMessageManager();
	/// <summary>
	/// One list per tab, filled by makeList. A claimed or deleted row is removed by object
	/// reference from both its own tab list and the ALL list.
	/// </summary>
	List<cMessageItem>[] mLists = new List<cMessageItem>[_dMAX];

	/// <summary>
	/// Set once the lists have been built in setData(JsonData). Until then, ClosePopup does
	/// nothing.
	/// </summary>
	private bool mIsLateUpdateCalled = false;
	public GameObject mTopInfoObject;

	/// <summary>
	/// Row the player tapped. It is null for a claim-all request, and ResultReceiveMessageItem
	/// picks its list-update path from it.
	/// </summary>
	cUIMessageListItem mChooseMessageListItem = null;

	/// <summary>
	/// Receive type of the last claim request. ResultReceiveMessageItem checks for 9 to choose
	/// which popup to show on status 401.
	/// </summary>
	int mReceiveMessageReceiveType = -1;
	
	#region cPopup
	public override void Start()
	{
		base.Start();

		// 진입 프레임 방지 빠른 진입
		GlobalData.Instance.mAttendance.makePopup(null, false);

		// The screen is unlocked and CreateFinished is called only after LocalDefine.WaitFrameDrop
		// invokes this delegate.
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();

			CreateFinished();
		});
	}

	public override void Update()
	{
		base.Update();
	}

	void LateUpdate()
	{ }

	/// <summary>
	/// Entry point. It selects the ALL tab, hides every new icon, requests the list from the server
	/// and builds the top currency bar.
	/// </summary>
	public void setData()
	{
		SetDefaultTab();

		for (int i = 0; i < mNewIcons.Length; ++i)
			mNewIcons[i].SetActive(false);

		getMessageList();

		// 보석 골드 스태미나 탑메뉴 처리
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
	}

	// 팝업 진입시 연출이 필요할 경우 override
	public override void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null)
	{
		// Plays no animation; it only calls the callback so creation can go on.
		if (callback != null)
		{
			callback(this);
		}
	}
	#endregion
	void SetDefaultTab()
	{
		SetTab(_dALL);
	}

	/// <summary>
	/// Rebuilds mManager from the "message_list" array. With zero messages and notify 10 still set,
	/// it first sends SetNotify and builds the lists only in that request's OnFinish, whether or
	/// not it succeeded. Otherwise it builds them at once. Both paths end with the ALL tab shown
	/// and mIsLateUpdateCalled set.
	/// </summary>
	public void setData(JsonData data)
	{
		mManager.Clear();

		JsonData list = data["message_list"];
		int count = list.Count;
		for (int i = 0; i < count; ++i)
			mManager.addMessage(list[i]);

		// 최초 위치 조정
		GlobalData.cNotifyInfo notiInfo = GlobalData.Instance.mNotifyInfo;
		if (notiInfo.isNotify(10) && count == 0)
		{
			int noti_type = 10;
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = delegate (bool is_success) {
				ScreenLock.Instance.UnLock();

				// The popup may already be gone when the request ends, so the lists are built only
				// while gameObject is still there.
				if (this.gameObject != null)
				{
					makeList();
					initScrollViewAll();
					setScrollList(_dALL);
					mIsLateUpdateCalled = true;
				}
			};
			Protocol.SetNotify(noti_type, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
			return;
		}

		makeList();
		initScrollViewAll();
		setScrollList(_dALL);

		mIsLateUpdateCalled = true;
	}

	/// <summary>
	/// On 200 it clears the notify type that the server echoes in res.Input and moves the queue on
	/// with 1. A global error passes 0, and any other status calls neither.
	/// </summary>
	void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
				JsonData result = JsonMapper.ToObject(res.Input);
				int noti_type = (int)result["noti_type"];
				GlobalData.Instance.mNotifyInfo.clearNotifyType(noti_type);
				next_step_callback(1);
				break;
			default:
				{
					if (res.is_global_error)
					{
						next_step_callback(0);
					}
				}
				break;
		}
	}

	/// <summary>
	/// The order of this array must match the tab constants: index 2 (_dGIFT) maps to the ITEM
	/// message type. For example, i = 3 stores the AP list in mLists[_dAP].
	/// </summary>
	void makeList()
	{
		cMessageManager.EMessageItemType[] types = {
			cMessageManager.EMessageItemType.ALL,
			cMessageManager.EMessageItemType.HONOR,
			cMessageManager.EMessageItemType.ITEM,
			cMessageManager.EMessageItemType.AP,
			cMessageManager.EMessageItemType.MESSAGE
			};

		for (int i = 0; i < _dMAX; ++i)
		{
			mLists[i] = mManager.getMessageList(types[i]);

			// tab의 new갯수 리셋
			if (types[i] == cMessageManager.EMessageItemType.ALL)
				continue;
			
			cNavNewContentManager.SetMessageCount(i, mLists[i].Count);
		}
		// 로컬(client) 저장버전으로 교체
		cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Message);
	}

	/// <summary>
	/// Removes every row with this message_no from all five lists. The j-- after RemoveAt makes the
	/// loop check the element that moved into index j. For example, with rows 7, 7, 3 and
	/// message_no 7, it removes index 0 twice, then keeps 3.
	/// </summary>
	void removeScrollViewItem(int message_no)
	{
		for (int i = 0; i < mLists.Length; ++i)
		{
			for (int j = 0; j < mLists[i].Count; ++j)
			{
				if (mLists[i][j].message_no == message_no)
					mLists[i].RemoveAt(j--);
			}
		}
	}

	/// <summary>
	/// True when any tab holds at least one row. It returns false when mLists or any single list is
	/// still null, so it also reads as empty before makeList has run.
	/// </summary>
	bool hasScrollViewItem()
	{
		if (mLists == null)
			return false;

		int count = 0;
		for (int i = 0; i < mLists.Length; ++i)
		{
			if (mLists[i] == null)
				return false; // ListError
			count += mLists[i].Count;
		}

		return count > 0;
	}

	/// <summary>
	/// Rebuilds all five views, then writes the non-ALL counts to the navigation new-content
	/// counter.
	/// </summary>
	void initScrollViewAll(bool is_refresh = true)
	{
		for (int i = 0; i < _dMAX; ++i)
			initScrollView(i, is_refresh);

		// new 아이콘 처리
		updateNewContent();
	}

	/// <summary>
	/// A tab whose list was never built is cleared and scrolled to the top, not filled.
	/// </summary>
	void initScrollView(int tab, bool is_refresh = true)
	{
		if (mLists[tab] == null)
		{
			mNewIcons[tab].SetActive(false);
			mScrollViews[tab].RemoveAll();
			mScrollViews[tab].ScrollRatio = 0;
			return;
		}

		updateScrollView(tab, is_refresh);
	}

	/// <summary>
	/// The tab's new icon is shown whenever its list has rows. Init gets the row count and a
	/// callback that fills each visible row by index. is_refresh resets the scroll position to 0.
	/// After a single claim, the claimed tab passes false so its position is kept.
	/// </summary>
	void updateScrollView(int tab, bool is_refresh)
	{
		if (mNewIcons == null || mNewIcons[tab] == null ||
			mScrollViews == null || mScrollViews[tab] == null)
			return;

		mNewIcons[tab].SetActive(mLists[tab].Count > 0);
		if (mLists[tab].Count == 0)
		{
			mScrollViews[tab].RemoveAll();
			mScrollViews[tab].ScrollRatio = 0;
			return;
		}

		mScrollViews[tab].Init(mLists[tab].Count, delegate (UIListItem item, int index)
		{
			setUIMessageListItem(item, tab, index);
		});

		if (is_refresh)
			mScrollViews[tab].ScrollRatio = 0;
	}

	/// <summary>
	/// Hands the row widget the message at index in this tab's list, plus the tab number the row
	/// later reports back as mTab.
	/// </summary>
	void setUIMessageListItem(UIListItem item, int tab, int index)
	{
		cUIMessageListItem script = item.Target.GetComponent<cUIMessageListItem>();

		script.setData(this, mLists[tab][index], tab);
	}

	/// <summary>
	/// Each tab handler only passes its tab constant to setScrollList.
	/// </summary>
	void doAll()
	{
		setScrollList(_dALL);
	}

	void doHonor()
	{
		setScrollList(_dHONOR);
	}

	void doItem()
	{
		setScrollList(_dGIFT);
	}

	void doStar()
	{
		setScrollList(_dAP);
	}

	void doMessage()
	{
		setScrollList(_dMESSAGE);
	}

	/// <summary>
	/// Records the tab in mState, restyles the tabs and shows or hides the claim-all button.
	/// </summary>
	void setScrollList(int idx)
	{
		if (gameObject == null)
			return;

		mState = idx;

		SetTab(idx);
		updateButton();
	}

	/// <summary>
	/// Marks tab idx as selected and every other tab as not: label colour and outline, button
	/// image, enabled or disabled icon, and only the selected tab's scroll view stays active.
	/// </summary>
	void SetTab(int idx)
	{
		if (gameObject == null)
			return;
		for (int i = 0; i < _dMAX; ++i)
		{
			if (mTabLabel[i] != null)
			{
				if (i == idx)
				{
					mTabLabel[i].color = Color.white;
					mTabLabel[i].effectStyle = UILabel.Effect.Outline;
					mTabLabel[i].effectColor = new Color(0.058823529411764705882352941176471f, 0.30196078431372549019607843137255f, 0.5294117647058823529411764705882f);
					mTabLabel[i].effectDistance = new Vector2(1, 1);
				}
				else
				{
					mTabLabel[i].effectStyle = UILabel.Effect.None;
					mTabLabel[i].color = new Color(0.70980392156862745098039215686275f, 0.72549019607843137254901960784314f, 0.73333333333333333333333333333333f);
				}
			}

			if (mImgBtns[i] != null)
			{
				mImgBtns[i].SetImages(i == idx ? "tap_normal" : "tap_none");
			}

			if (mTabIconsEnable[i] != null)
			{
				mTabIconsEnable[i].SetActive(i == idx);
			}

			if (mTabIconsDisabled[i] != null)
			{
				mTabIconsDisabled[i].SetActive(i != idx);
			}
			
			if (mScrollViews[i] != null)
				mScrollViews[i].gameObject.SetActive(i == idx);
		}
	}

	/// <summary>
	/// Text messages can only be deleted, so the claim-all button is hidden on the message tab.
	/// </summary>
	void updateButton()
	{
		if (mImgBtnRewardGetAll != null)
			mImgBtnRewardGetAll.SetActive(mState != _dMESSAGE);
	}

	void doRewardGetAll()
	{
		receiveMessageItemTabAll(mState);
	}

	/// <summary>
	/// Records the time of this mailbox action in prefs, then asks the server to claim everything
	/// in the current tab. The receive type comes from mState. For example, mState = _dGIFT (2)
	/// gives types[2] = 3. mChooseMessageListItem is set to null so the result handler updates from
	/// the server's list, not from one row.
	/// </summary>
	void receiveMessageItemTabAll(int state)
	{
		cCustomPrefs.SetInt(PlayerPrefsString.GetMessageBoxActionTime(), cTime.Now_Unix);

		// The message tab has no reward to claim, so nothing is sent.
		if (mState == _dMESSAGE)
			return;

		mChooseMessageListItem = null;

		int[] types = { 1, 2, 3, 4 };

		mReceiveMessageReceiveType = types[mState];
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				// On success this may clear the mailbox notify if every tab is now empty. A failed
				// request is refetched only for the status checked below.
				UpdateSetNoti();
			}
			else
			{
				if (Protocol.GetResult(ServerCmd.GET_MESSAGE_ITEM).Status == 401) //no_item 일경우
					RefreshUI();
			}
		};
		Protocol.MessageReceive(mReceiveMessageReceiveType, 0, 0, new tNetworkReceiver(this, ResultReceiveMessageItem, cNetworkManager.ERetryType.ForceRetry));
	}

	void doClose()
	{
		ClosePopup();
	}
	#region cPopup
	/// <summary>
	/// Closing only works once the lists have been built. It then saves user prefs before the base
	/// close.
	/// </summary>
	public override void ClosePopup()
	{
		if (mIsLateUpdateCalled)
		{
			cCustomPrefs.Save_UserData();
			base.ClosePopup();
		}
	}
	#endregion
	public override void popupBaseClick(cUIScrollListBase item)
	{
		receiveMessageItem((cUIMessageListItem)item);
	}

	/// <summary>
	/// Handles a tap on one row. Text-message rows are deleted on the server. For hero, equipment
	/// and some box items, a full slot opens a yes/no popup that jumps to the matching management
	/// screen on OK, and nothing is claimed. Boost items, choice coupons and the capped item each
	/// end in their own branch. Every other row reaches the QueryReceiveMessage call at the end.
	/// </summary>
	public void receiveMessageItem(cUIMessageListItem item)
	{
		cCustomPrefs.SetInt(PlayerPrefsString.GetMessageBoxActionTime(), cTime.Now_Unix);

		mChooseMessageListItem = item;

		if (mChooseMessageListItem.mTab == _dMESSAGE)
		{
			// 메시지는 메시지 자체 삭제임므로 타입만 메시지이면 삭제 처리
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if (is_success)
				{
					UpdateSetNoti();
				}
				else
				{
					if (Protocol.GetResult(ServerCmd.DELETE_TEXT_MESSAGE).Status == 402) //no_content 일경우
						RefreshUI();
				}
			};
			// The delete request goes to ResultRemoveMessage, which drops the row from the message
			// and ALL lists.
			Protocol.MessageDeleteWithTextMessage(mChooseMessageListItem.mMessageItem.message_no, new tNetworkReceiver(this, ResultRemoveMessage, cNetworkManager.ERetryType.ForceRetry));
		}

		else if (item.mMessageItem.target_type == Types.REWARD_TYPE_HERO) 
		{
			// 영웅을 받을 경우
			if (GlobalData.Instance.UserInfo.isHeroSlotFull)
			{
				Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_HEROSLOT_MAX"), Popup.Type.YESNO).clickOk = () =>
				{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
				};
				return;
			}
		}

		else if (item.mMessageItem.target_type == Types.REWARD_TYPE_EQUIP) 
		{
			// 장비를 얻는 경우
			if (GlobalData.Instance.UserInfo.isEquipSlotFull)
			{
				Popup.Show(DataString.Get("POPUP_ALERT_EQUIPSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_EQUIPSLOT_MAX")
				, Popup.Type.YESNO).clickOk = () =>
				{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory_Equip);
				};
				return;
			}
		}

		else if (item.mMessageItem.target_type == Types.REWARD_TYPE_ITEM) // 아이템을 얻을 경우
		{
			DataFormItem itemData = GameData.Instance.mItems.Get(item.mMessageItem.target_info_no);
			if (itemData != null)
			{
				switch (itemData.itemType)
				{
					// This case adds no check, so it falls through to the normal claim at the end.
					case (int)cItemInfo.EItemType.RANDOMBOX: // 가차류는 바로 열지 않고 받기만

						break;
					// These boxes can hold both heroes and equipment, so both slot limits are
					// checked, hero first.
					case (int)cItemInfo.EItemType.BUNDLEBOX: // 가차 코인류
						if (GlobalData.Instance.UserInfo.isHeroSlotFull)
						{
							Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_HEROSLOT_MAX"), Popup.Type.YESNO).clickOk = () =>
							{
								cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
							};
							return;
						}

						if (GlobalData.Instance.UserInfo.isEquipSlotFull)
						{
							Popup.Show(DataString.Get("POPUP_ALERT_EQUIPSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_EQUIPSLOT_MAX")
							, Popup.Type.YESNO).clickOk = () =>
							{
								cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory_Equip);
							};
							return;
						}
						break;

					case (int)cItemInfo.EItemType.MER_BOX: // 영웅소환 코인류
						if (GlobalData.Instance.UserInfo.isHeroSlotFull)
						{
							Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_HEROSLOT_MAX"), Popup.Type.YESNO).clickOk = () =>
							{
								cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
							};
							return;
						}

						break;
					case (int)cItemInfo.EItemType.EQUIP_BOX: // 보석 코인류
						if (GlobalData.Instance.UserInfo.isEquipSlotFull)
						{
							Popup.Show(DataString.Get("POPUP_ALERT_EQUIPSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_EQUIPSLOT_MAX")
							, Popup.Type.YESNO).clickOk = () =>
							{
								cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory_Equip);
							};
							return;
						}
						break;

					case (int)cItemInfo.EItemType.GOLD_BOOST:
					case (int)cItemInfo.EItemType.EXP_BOOST:
					case (int)cItemInfo.EItemType.ITEM_DROP_BOOST:
						// Claiming a boost item applies it at once, so the player confirms first.
						// If the same boost still has time left, the text names the boost type
						// instead of the item.
						MetaData.tBoostData.tItemBoostData boostData = GlobalData.Instance.BoostInfo.GetItemBoostData(itemData.itemType);
						if (boostData != null && boostData.remain_boost_sec > 0)
						{
							string type = GetBoostTypeString(itemData.itemType);
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ALREADY_BOOST_USE_ASK", "<>TYPE<>", type, "<>DESC<>", itemData.desc), Popup.Type.OKCANCEL).clickOk = () => {
								QueryReceiveMessage(item);
							};
							return;
						}
						else
						{
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BOOST_USE_ASK", "<>ITEM<>", itemData.name, "<>DESC<>", itemData.desc), Popup.Type.OKCANCEL).clickOk = () => {
								QueryReceiveMessage(item);
							};
						}
						return;

					case (int)cItemInfo.EItemType.CHOICE_COUPON:
						// 선택 영웅 or 선택 장비 쿠폰
						ShowChoiceCouponPopup(item, itemData);
						return;

					// The item count is capped at 9999. For example, holding 9990 and claiming 20
					// gives 10010 > 9999, so a yes/no popup warns before the claim. Holding 9999
					// shows a notice only, and nothing is sent.
					case (int)cItemInfo.EItemType.OKSAE_POINT:
						// 무한의 돌 수량 최대치 체크
						int monarchy_ticket_cnt = 0;
						if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(MetaData.OKSAE_POINT_INFO_NO) != null)
							monarchy_ticket_cnt = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(MetaData.OKSAE_POINT_INFO_NO).mCount;

						if (monarchy_ticket_cnt >= 9999)
						{
							// 최대치일때 제한걸기
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CURRENT_MAX_OKSAE_COUNT"));
						}
						else if ((item.mMessageItem.target_cnt + monarchy_ticket_cnt) > 9999)
						{
							// 최대치가 넘어갈때 메세지 띄우고 정보는 삭제 되면서 보상은 잘리고 메세지 삭제. 무한의 돌은 최대치 까지만 표시
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_DONT_GET_OVER_OKSAE_COUNT"), Popup.Type.YESNO).clickOk = () => {
								QueryReceiveMessage(item);
							};
						}
						else
						{
							QueryReceiveMessage(item);
						}
						return;
				}
			}
		}

		// The message-tab branch has already sent a delete request, so it must not also send a
		// claim.
		if (mChooseMessageListItem.mTab != _dMESSAGE)
			QueryReceiveMessage(item);
	}

	/// <summary>
	/// Opens a picker for a choice coupon. Only the first entry's reward_type decides between the
	/// equipment and hero pickers, and an empty list or any other reward type shows nothing. The
	/// picked item's info number is sent with the claim. A null pick sends nothing.
	/// </summary>
	void ShowChoiceCouponPopup(cUIMessageListItem message_item, DataFormItem item_data)
	{
		List<DataFormGachaSelect> formList = GameData.Instance.mGachaSelect.ToListByItemInfoNo(item_data.itemInfoNo);
		if (formList.Count <= 0)
			return;

		// 가차셀렉트에서 1개만 있는 이유는 중복 아이템이 있을지도 모르는 가능성을 보이나 동일 아이템으로 선행해서 사용함.
		switch (formList[0].reward_type)
		{
			case Types.REWARD_TYPE_EQUIP: // 장비
				if (GlobalData.Instance.UserInfo.isEquipSlotFull)
				{
					Popup.Show(DataString.Get("POPUP_ALERT_EQUIPSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_EQUIPSLOT_MAX"), Popup.Type.YESNO).clickOk = () =>
					{
						cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory_Equip);
					};
					return;
				}

				GameObject prefab_equip = LocalDefine.GetPopupPrefab("Popup_Reward_Weapon_Select");
				// The equipment picker is attached under the popup event handler's object, while
				// the hero picker below is added with a null parent.
				GameObject popup_obj_equip = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab_equip);
				cUIChoiceCouponEquip script_equip = popup_obj_equip.GetComponent<cUIChoiceCouponEquip>();
				script_equip.SetData(formList);

				script_equip.SelectEquipCallback = (cEquipInfo equip_info) =>
				{
					if (equip_info != null)
						QueryReceiveChoiceCoupon(message_item, equip_info.form.mEquipInfoNo);
				};
				break;
			case Types.REWARD_TYPE_HERO: // 영웅				
				if (GlobalData.Instance.UserInfo.isHeroSlotFull)
				{
					Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_MESSAGE_HEROSLOT_MAX"), Popup.Type.YESNO).clickOk = () =>
					{
						cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
					};
					return;
				}

				GameObject prefab_hero = LocalDefine.GetPopupPrefab("Popup_Reward_Character_Select");
				GameObject popup_obj_hero = NGUITools.AddChild(null, prefab_hero);
				cUIChoiceCouponCharacter script_hero = popup_obj_hero.GetComponent<cUIChoiceCouponCharacter>();
				script_hero.SetData(formList);

				script_hero.SelectHeroCallback = (cHeroInfo hero_info) =>
				{
					if (hero_info != null)
						QueryReceiveChoiceCoupon(message_item, hero_info.hero_data.heroInfoNo);
				};
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Claims one coupon row with receive type 5, sending the row's message_no and the chosen info
	/// number as the extra parameter. The result goes through the same ResultReceiveMessageItem
	/// path as other claims.
	/// </summary>
	void QueryReceiveChoiceCoupon(cUIMessageListItem item, int param)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				UpdateSetNoti();
			}
			else
			{
				if (Protocol.GetResult(ServerCmd.GET_MESSAGE_ITEM).Status == 401) //no_item 일경우
					RefreshUI();
			}
		};
		Protocol.MessageReceive(5, item.mMessageItem.message_no, param, new tNetworkReceiver(this, ResultReceiveMessageItem, cNetworkManager.ERetryType.ForceRetry));
	}
	#region ScrollItem 제거
	/// <summary>
	/// On 200 it updates only the lists and views of the message tab and ALL, then refreshes the
	/// new-content counts before moving the queue on.
	/// </summary>
	void ResultRemoveMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
				// The row is removed from its own tab's list, which is the message tab here, and from ALL,
				// which also lists a text that names a reward.
				mLists[mChooseMessageListItem.mTab].Remove(mChooseMessageListItem.mMessageItem);
				mLists[_dALL].Remove(mChooseMessageListItem.mMessageItem);

				// 로컬(client) 저장버전으로 교체
				cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Message);

				initScrollView(mChooseMessageListItem.mTab);
				initScrollView(_dALL);
				updateNewContent();

				next_step_callback(1);
				break;
			default:
				{
					if (res.is_global_error)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}
	#endregion

	/// <summary>
	/// Gives the localized label for the three boost item types and an empty string for any other
	/// type.
	/// </summary>
	string GetBoostTypeString(int item_type)
	{
		switch ((cItemInfo.EItemType)item_type)
		{
			case cItemInfo.EItemType.GOLD_BOOST: return DataString.Get("UI_LABEL_GOLD");
			case cItemInfo.EItemType.EXP_BOOST: return DataString.Get("UI_LABEL_EXP");
			case cItemInfo.EItemType.ITEM_DROP_BOOST: return DataString.Get("UI_LABEL_ITEM");
		}
		return string.Empty;
	}

	/// <summary>
	/// Claims a single row with receive type 9 and its message_no. Setting the field here lets
	/// ResultReceiveMessageItem pick the error popup for this case.
	/// </summary>
	void QueryReceiveMessage(cUIMessageListItem item)
	{
		// 정상 지급일 경우+팝업 출력 (메시지함 지급)
		mReceiveMessageReceiveType = 9;

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				UpdateSetNoti();
			}
			else
			{
				if (Protocol.GetResult(ServerCmd.GET_MESSAGE_ITEM).Status == 401) //no_item 일경우
					RefreshUI();
			}
		};
		Protocol.MessageReceive(mReceiveMessageReceiveType, item.mMessageItem.message_no, 0, new tNetworkReceiver(this, ResultReceiveMessageItem, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Pushes each non-ALL tab's row count to the new-content counter, treating a list that was
	/// never built as 0.
	/// </summary>
	void updateNewContent()
	{
		for (int i = 0; i < mLists.Length; ++i)
		{
			if (i == _dALL)
				continue;

			cNavNewContentManager.SetMessageCount(i, (mLists[i] == null ? 0 : mLists[i].Count));
		}
	}

	#region ScrollItem 받기
	/// <summary>
	/// On 200 the queue is moved on first, and the reward is applied in
	/// GlobalData.rewardFromMessage's callback. Server totals overwrite local currencies only when
	/// the matching add_ value is positive. For example, add_gold = 0 leaves mGold as it is even if
	/// "gold" differs. Missing hero-card keys count as 0.
	/// </summary>
	void ResultReceiveMessageItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();

		int status = res.Status;
		switch (status)
		{
			case 200:
				JsonData data = res.ResultJson;
				next_step_callback(1);

				GlobalData.Instance.rewardFromMessage(data, delegate ()
				{
					// 테이블 정보로 재화 최신화
					int gold = Util.ParseInt(data["gold"]);
					int star = Util.ParseInt(data["star"]);
					int ap = Util.ParseInt(data["ap"]);
					int honor = Util.ParseInt(data["honor"]);
					int hero_card = Util.ParseInt(data["hero_card"]);
					int honor_item_no = Util.ParseInt(data["honor_item_no"]);
					int yongok = Util.ParseInt(data["yongok"]);

					int add_gold = Util.ParseInt(data["add_gold"]);
					int add_star = Util.ParseInt(data["add_star"]);
					int add_ap = Util.ParseInt(data["add_ap"]);
					int add_honor = Util.ParseInt(data["add_honor"]);
					int add_hero_card = 0;
					int add_yongok = Util.ParseInt(data["add_yongok"]);
					int hero_card_item_no = 0;

					if (((IDictionary)data).Contains("add_hero_card"))
						add_hero_card = Util.ParseInt(data["add_hero_card"]);

					if (((IDictionary)data).Contains("hero_card_item_no"))
						hero_card_item_no = Util.ParseInt(data["hero_card_item_no"]);

					if (add_gold > 0)
						GlobalData.Instance.UserInfo.mGold = gold;

					if (add_star > 0)
						GlobalData.Instance.UserInfo.mStar = star;

					if (add_ap > 0)
						GlobalData.Instance.UserInfo.mAp = ap;

					if (add_honor > 0)
						GlobalData.Instance.UserInfo.AddItem(honor_item_no, MetaData.HONOR_ITEM_INFONO, honor);

					if (add_hero_card > 0)
						GlobalData.Instance.UserInfo.AddItem(hero_card_item_no, MetaData.HERO_CARD_ITEM_INFONO, hero_card);

					if (add_yongok > 0)
						GlobalData.Instance.UserInfo.mDragonOrb = yongok;
					#region 메시지 처리
					// A single claim outside the ALL tab is removed locally from its tab and ALL
					// without a refetch. A claim from ALL, or a claim-all, uses the server's
					// "message_list" as the rows to remove, and without it the whole list is
					// fetched again.
					if (mChooseMessageListItem != null)
					{
						if (mChooseMessageListItem.mTab != _dALL)
						{
							// 전체 탭이 아닐 경우 해당 아이디 탭과 전체 탭에서 삭제
							mLists[mChooseMessageListItem.mTab].Remove(mChooseMessageListItem.mMessageItem);
							mLists[_dALL].Remove(mChooseMessageListItem.mMessageItem);

							cNavNewContentManager.SetMessageCount(mChooseMessageListItem.mTab, mLists[mChooseMessageListItem.mTab].Count);
							cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Message);

							initScrollView(mChooseMessageListItem.mTab, false);
							initScrollView(_dALL, true);
							updateNewContent();
						}
						else if (((IDictionary)data).Contains("message_list"))
						{
							updateMessageList(data["message_list"]);

							for (int i = 1; i < _dMAX; ++i)
								cNavNewContentManager.SetMessageCount(i, mLists[i].Count);

							cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Message);
						}
						else
							getMessageList();
					}
					else // 특수 경우 이주 드묾
					{
						if (((IDictionary)data).Contains("message_list"))
						{
							updateMessageList(data["message_list"]);

							for (int i = 1; i < _dMAX; ++i)
								cNavNewContentManager.SetMessageCount(i, mLists[i].Count);

							cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Message);
						}
						else
							getMessageList();
					}
					#endregion
					#region 부스트 아이템 처리
					// If the response reports a boost that was applied, the local boost data is
					// overwritten and a notice names its type.
					if (data.ContainKey("boost_item_invoked_info"))
					{
						JsonData boost_info = data["boost_item_invoked_info"];
						if (boost_info.ContainKey("boost_type"))
						{
							GlobalData.Instance.BoostInfo.OverWriteItemBoostData(boost_info);

							int type = (int)boost_info["boost_type"];
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_APPLY_BOOST_DESC", "<>TYPE<>", GetBoostTypeString(type)));
						}
					}
					#endregion

					UpdateSetNoti();
				});
				break;
			default:
				{
					if (res.is_global_error)
					{
						next_step_callback(0);
					}
					else
					{
						// Status 401 on a single claim (type 9) shows the network error and ends
						// the queue with 0. For other receive types, a "no item" popup continues
						// it with 1.
						if (status == 401)
						{
							if (mReceiveMessageReceiveType == 9)
							{
								Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
								{
									next_step_callback(0);
								};
							}
							else
							{
								Popup.Show(DataString.Get("POPUP_ALERT_NO_MESSAGE_ITEM"), Popup.Type.OK).clickOk = () =>
								{
									next_step_callback(1);
								};
							}
						}
						else
						{
							Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
							{
								next_step_callback(0);
							};
						}
					}
				}
				break;
		}
	}
	#endregion
	/// <summary>
	/// The array holds rows to remove, not the new contents. Entries with a message_no of 0 or less
	/// are skipped. The views are then rebuilt without resetting their scroll positions.
	/// </summary>
	void updateMessageList(JsonData delete_list)
	{
		for (int i = 0, count = delete_list.Count; i < count; ++i)
		{
			int message_no = Util.ParseInt(delete_list[i]["message_no"]);
			if (message_no > 0)
				removeScrollViewItem(message_no);
		}

		initScrollViewAll(false);
		UpdateSetNoti();
	}

	/// <summary>
	/// When every tab is empty and notify 10 is still set, it asks the root popup to clear it. The
	/// callback then refreshes the counts and clears the local flag.
	/// </summary>
	void UpdateSetNoti()
	{
		if (!hasScrollViewItem())
		{
			if (GlobalData.Instance.mNotifyInfo.isNotify(10))
			{
				int noti_type = 10;
				cUIRootPopup.setNotify(noti_type, delegate ()
				{
					updateNewContent();
					GlobalData.Instance.mNotifyInfo.clearNotifyType(noti_type);

				});
			}
		}
	}

	/// <summary>
	/// Requests the full list. ResultMessageList rebuilds everything through setData(JsonData).
	/// </summary>
	void getMessageList()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if (is_success) { UpdateSetNoti(); }
		};
		Protocol.MessageList(new tNetworkReceiver(this, ResultMessageList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// A non-global error shows the error popup and ends the queue with 0 once the player taps OK.
	/// </summary>
	void ResultMessageList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
				setData(res.ResultJson);
				next_step_callback(1);
				break;
			default:
				{
					if (res.is_global_error)
					{
						next_step_callback(0);
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}
	#region cPopup
	/// <summary>
	/// Empties every list and view, then refetches. It expects every mLists slot to have been built
	/// already, since Clear is called on each one.
	/// </summary>
	public override void RefreshUI()
	{
		base.RefreshUI();
		for(int i = 0; i < mLists.Length; i++)
		{
			mLists[i].Clear();
		}

		initScrollViewAll();

		getMessageList();
	}
	#endregion
}
