/*
 * Shows the summon popup: a banner carousel with one banner per shop group of a running hot-time
 * event, a scroll list of gacha shops, and the user's mileage. MakeGachaShopList fills the event
 * gacha list, the normal gacha list and the hot-time group list. The banner view, shop view,
 * mileage label and navigation dots are then built from that state, in the same order at Start and
 * in RefreshUI, which each shop item calls back after a gacha. When a mileage request succeeds,
 * the mileage shop popup opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 소환의 방.
/// </summary>
public class cUISummonShop : PopupBase
{
	[Serializable]
	public class cUIBannerNaviDot
	{
		public GameObject On;
		public GameObject Off;

		public void BuildUI(bool is_on)
		{
			On.SetActive(is_on);
			Off.SetActive(!is_on);
		}
	}

	public GameObject TopAdd;

	public UIGrid BannerNaviGrid;
	public GameObject[] BannerNaviDotParent;
	public cUIBannerNaviDot[] BannerNaviDot;

	public UIDraggablePanel3 BannerScrollView;
	public UICenterOnChild BannerCenterOnChild;

	public UIDraggablePanel2 ShopScrollView;

	public UILabel MileagePoint;

	private List<MetaData.tShopListData> mEventGachaShopList = new List<MetaData.tShopListData>();
	private List<MetaData.tShopListData> mGachaShopList = new List<MetaData.tShopListData>();
	/// <summary>
	/// Group numbers of hot-time shop events now in progress; there is one banner and one
	/// navigation dot per entry.
	/// </summary>
	private List<int> mHotTimeGroupNoList = new List<int>();

	public override void Start()
	{
		base.Start();

		Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		MakeGachaShopList();
		MakeBannerScrollView();
		MakeScrollView();
		BuildUI();
		InitBannerNaviDot();

		// 잠금이 해제된 후 그림
		LocalDefine.WaitFrameDrop(() =>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	private void InitBannerNaviDot()
	{
		for (int i = 0; i < mHotTimeGroupNoList.Count; i++)
		{
			// Groups beyond the number of dot slots get no dot.
			if (i >= BannerNaviDotParent.Length) continue;
			BannerNaviDotParent[i].SetActive(true);
		}

		int len = mHotTimeGroupNoList.Count;
		for (int i = len; i < BannerNaviDotParent.Length; i++)
		{
			BannerNaviDotParent[i].SetActive(false);
		}

		BannerNaviGrid.Reposition();
		BannerCenterOnChild.Recenter();
		// After banner centering settles, the dot for the centered banner lights up.
		BannerCenterOnChild.onFinished = UpdateBannerNaviDot;
	}

	private void UpdateBannerNaviDot()
	{
		cUISummonShopBannerListItem item = BannerCenterOnChild.centeredObject.GetComponent<cUISummonShopBannerListItem>();
		if (item == null) return;

		string centered_name = BannerCenterOnChild.centeredObject.name;
		int index = item.Index;

		for (int i = 0; i < BannerNaviDot.Length; i++)
		{
			if (BannerNaviDot[i] == null) continue;

			// Dot i is on only when i equals the centered banner's Index, which holds its position
			// in mHotTimeGroupNoList.
			BannerNaviDot[i].BuildUI(i == index);
		}
	}

	private void BuildUI()
	{
		// Example: mileage 12345 is shown as 12,345, using the current culture's group separator.
		MileagePoint.text = GlobalData.Instance.UserInfo.Mileage.ToString("#,##0");
	}

	private void MakeGachaShopList()
	{
		mEventGachaShopList.Clear();
		mGachaShopList.Clear();

		mHotTimeGroupNoList = GetProgressHotTimeShopGroupNo();

		foreach (var iter in GameInfo.Instance.netShopManager.ShopList)
		{
			MetaData.tShopListData data = iter.Value;

			// Groups 2 through 89999 are skipped here.
			if (data.shop_group_no > 1 && data.shop_group_no < 90000)
			{
				// 보물의 방
				continue;
			}

			if(data.IsHotTimeShop()) // 이벤트
			{
				// 튜토리얼 중에는 이벤트 가챠가 나오지 않도록...
				if(cTutorialManager.Instance.IsTutorial()) 
					continue;
				
				// 현재 진행중인 hot time 목록만 담겨있는 상황~
				if (mHotTimeGroupNoList.Contains(data.shop_group_no) && LocalDefine.IsGachaShop(data))
				{
					// An event gacha needs both an in-progress hot-time group and
					// LocalDefine.IsGachaShop; during the tutorial it was already skipped above.
					mEventGachaShopList.Add(data);
				}
			}
			else // 상시
			{
				// Outside hot time, only group 1 is kept as a normal gacha; any other group is
				// dropped.
				switch (data.shop_group_no)
				{
					// 1:일반 가챠
					case 1:
						mGachaShopList.Add(data);
						break;
					default:
						continue;
				}
			}
		}

		mEventGachaShopList.Sort((x, y) => { return x.sort_no.CompareTo(y.sort_no); });
		mGachaShopList.Sort((x, y) => { return x.sort_no.CompareTo(y.sort_no); });
	}

	private List<int> GetProgressHotTimeShopGroupNo()
	{
		List<int> list = new List<int>();

		// 이벤트에서 해당 그룹번호를 찾는다.
		cEventManager manager = GlobalData.Instance.mEventManager;

		// Hot-time events of type 5 map to shop groups through event_value; only events reported
		// as in progress contribute.
		List<cEventManager.cHotTimeEventData> shopGroupHotTimeEvent = manager.GetHotTimeListByEventType(5);
		for (int i = 0; i < shopGroupHotTimeEvent.Count; i++)
		{
			if (!manager.IsProgressHotTimeEvent(shopGroupHotTimeEvent[i].event_seq)) continue;
			list.Add(shopGroupHotTimeEvent[i].event_value);
		}

		return list;
	}

	private void MakeBannerScrollView()
	{
		BannerScrollView.Init(mHotTimeGroupNoList.Count, (item, index) =>
		{
			List<DataFormShopItem> shopItemList = GameData.Instance.mShopItem.ToListByShopGroupNo(mHotTimeGroupNoList[index]);
			// A group with no shop items leaves its banner cell unset.
			if (shopItemList.Count <= 0) return;

			cUISummonShopBannerListItem itemUI = item.Target.GetComponent<cUISummonShopBannerListItem>();
			itemUI.SetData(index, shopItemList[0]);
		});

		// The scroll starts at the first banner.
		BannerScrollView.ScrollRatio = 0f;
	}

	private void MakeScrollView()
	{
		// Event gachas come first, one per row, and normal gachas share rows two at a time.
		// Example: 2 event and 5 normal shops give 2 + ceil(2.5) = 5 rows; row 4 maps to normal
		// index (4-2)*2 = 4, and since there is no index 5, its second slot gets null.
		int initCnt = mEventGachaShopList.Count + Mathf.CeilToInt(mGachaShopList.Count / 2f);
		ShopScrollView.Init(initCnt, (item, index) =>
		{
			cUISummonShopListItem shopItem = item.Target.GetComponent<cUISummonShopListItem>();
			if (index < mEventGachaShopList.Count)
			{
				shopItem.SetDataByEventGacha(mEventGachaShopList[index]);
			}
			else
			{
				int shopItemIndex = (index - mEventGachaShopList.Count) * 2;
				if (shopItemIndex < mGachaShopList.Count)
				{
					if (shopItemIndex + 1 < mGachaShopList.Count)
						shopItem.SetDataByNormalGacha(mGachaShopList[shopItemIndex], mGachaShopList[shopItemIndex + 1]);
					else
						shopItem.SetDataByNormalGacha(mGachaShopList[shopItemIndex], null);
				}
			}
			// After a gacha the whole popup is rebuilt through RefreshUI.
			shopItem.GachaBackCallback = RefreshUI;
		});
	}

	public override void RefreshUI()
	{
		base.RefreshUI();

		MakeGachaShopList();
		MakeBannerScrollView();
		MakeScrollView();
		BuildUI();
		InitBannerNaviDot();
	}

	private void OnMileageShop()
	{
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = (is_success) =>
		{
			// The lock is released before the result is checked, so a failed request simply
			// returns to the popup.
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				GameObject obj = LocalDefine.GetPopupPrefab("Popup_Shop_Mileage_New");
				GameObject mileagePopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
			}
		};

		Protocol.GetAccumMileage(new tNetworkReceiver(this, ResultGetAccumMileage, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultGetAccumMileage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		switch (status)
		{
			case 200:
				{
					GlobalData.Instance.UserInfo.AccumMileageData.Build(res.ResultJson);
					next_step_callback(1);
					break;
				}
			default:
				{
					// 서버 오류
					if (res.is_global_error)
					{
						// A global error continues with 0 at once; any other status except 401
						// shows an error popup and continues with 0 only after OK is pressed.
						next_step_callback(0);
						return;
					}

					// 그외의 에러 (마일리지 상점은 계정 문제도 아닌데 굳이 출력할게 없어보인다)
					if (status == 401)
					{
						// Status 401 continues with 1 without any message.
						next_step_callback(1);
						return;
					}

					// 재시도
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { next_step_callback(0); };
				}
				break;
		}
	}
}
