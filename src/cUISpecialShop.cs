/*
 * Builds a tabbed shop popup with four tabs (Always, Event, Step, DragonOrb), each backed by one
 * list in mScrollList and one scroll view in ScrollView, both indexed by the tab value. SetData
 * and RefreshShopUI sort shop data from netShopManager into those lists and rebuild every scroll
 * view. CheckTab then selects one tab: it restyles the tab buttons, shows only that tab's scroll
 * view and swaps the top currency bar. While the DragonOrb tab is current, Update checks an entry
 * that has a reset time every half second; once its remaining seconds reach zero, it requests
 * group 10 again and rebuilds the lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cUISpecialShop : PopupBase
{
	/// <summary>
	/// Values double as indexes into Tabs, ScrollView and mScrollList; Count sizes mScrollList and
	/// bounds the loop in UpdateTab, so both inspector arrays need at least four entries.
	/// </summary>
	public enum ETabType
	{
		Always = 0,
		Event,
		Step,
		DragonOrb,

		Count,
	}

	[Serializable]
	public class Tab
	{
		public GameObject root;

		[Space(5f), Header("[BG]")] public UISprite bg;
		[Space(5f), Header("[Icon]")] public UISprite icon;
		[Space(5f), Header("[Label]")] public UILabel name;

		/// <summary>
		/// Selected look: active sprites plus a white label with a one-pixel brown outline.
		/// </summary>
		public void OnSelectTab()
		{
			// 활성화 스프라이트
			bg.spriteName = "tap_normal_yellowl";
			icon.spriteName = "cs_shop_tab_icon_package_active";

			name.color = Color.white;
			name.effectStyle = UILabel.Effect.Outline;
			name.effectColor = new Color(156f / 255f, 97f / 255f, 13f / 255f);
			name.effectDistance = new Vector2(1f, 1f);
		}

		/// <summary>
		/// Deselected look: inactive sprites and a grey label with the outline effect switched off;
		/// the outline color and distance set on select are left as they were.
		/// </summary>
		public void OnDeselectTab()
		{
			// 비활성화 스프라이트
			bg.spriteName = "tap_none";
			icon.spriteName = "cs_shop_tab_icon_package_inactive";

			name.color = new Color(181f / 255f, 185f / 255f, 187f / 255f);
			name.effectStyle = UILabel.Effect.None;
		}
	}

	/// <summary>
	/// Called without arguments from CreateFinished, one frame drop after Start; may be left null.
	/// </summary>
	public ResultHandler CreateFinishedCallback;

	public GameObject TopAdd;

	[Space(5f)] public UIDraggablePanel2[] ScrollView;
	[Space(5f)] public UIGrid TapGrid;
	[Space(5f)] public Tab[] Tabs;
	[Space(5f)] public UILabel StepShopAlertDesc;
	[Space(5f)] public GameObject obj_RefreshTimer;

	/// <summary>
	/// One list per tab, created on the first SetScrollList call and cleared on later calls, so the
	/// same list objects are reused across refreshes.
	/// </summary>
	private List<MetaData.tShopListData>[] mScrollList = new List<MetaData.tShopListData>[(int)ETabType.Count];
	private GameObject mTopAddObject;
	private cTopAddInfo mTopAddInfo;

	/// <summary>
	/// Next Time.time at which Update may check the refresh countdown, which keeps the check to at
	/// most once every 0.5 seconds.
	/// </summary>
	private float mNextUpdateTime;
	/// <summary>
	/// First DragonOrb entry with is_have_reset_time; null means Update has nothing to check.
	/// </summary>
	private MetaData.tShopListData data_HasRefreshTime;
	private ETabType _lastTab;
	/// <summary>
	/// Set while a shop-list request is in flight, so repeated zero-countdown checks do not start a
	/// second request.
	/// </summary>
	private bool mIsRequestingShopList;

	private void Start()
	{
		base.Start();

		// 잠금이 해제된 후 그림
		LocalDefine.WaitFrameDrop(() =>
		{
			// Runs after the frame drop: the screen lock is released first, then CreateFinished
			// fires CreateFinishedCallback.
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	private void Update()
	{
		base.Update();

		// 주기적으로 갱신
		if (_lastTab == ETabType.DragonOrb)
		{
			// Example: with mNextUpdateTime 10.0 and Time.time 10.2, the check runs and the next
			// one waits until 10.7.
			if (data_HasRefreshTime != null && mNextUpdateTime < Time.time)
			{
				mNextUpdateTime = Time.time + 0.5f;
				UpdateShopRefreshTime();
			}
		}
	}

	/// <summary>
	/// 해당 탭 스크롤뷰만 초기화.
	/// </summary>
	public void SetData(ETabType tap_type)
	{
		// Tab visibility and list contents must be ready before the views are built, since
		// MakeScrollView reads mScrollList; the chosen tab is applied last so only its view stays
		// active.
		SetActiveTab();
		SetScrollList();

		MakeScrollView(ETabType.Always);
		MakeScrollView(ETabType.Event);
		MakeScrollView(ETabType.Step);
		MakeScrollView(ETabType.DragonOrb);

		CheckTab(tap_type);
	}

	private void CheckTab(ETabType tap_type)
	{
		switch (tap_type)
		{
			case ETabType.Always:
				OnTabSpecialAlways();
				break;
			case ETabType.Event:
				OnTabSpecialEvent();
				break;
			case ETabType.Step:
				OnTabStepShop();
				break;
			case ETabType.DragonOrb:
				OnTabDragonShop();
				break;
		}
	}

	private void SetActiveTab()
	{
		int eventShopCount = GameInfo.Instance.netShopManager.EventShopList.Count;
		int stepShopCount = GameInfo.Instance.netShopManager.StepShopGroupNoList.Count;
		// The Event and Step buttons are hidden when their source is empty, and the grid is
		// repositioned so the visible buttons close the gap; Always and DragonOrb stay as set in
		// the scene.
		Tabs[1].root.SetActive((eventShopCount > 0));
		Tabs[2].root.SetActive((stepShopCount > 0));
		TapGrid.Reposition();
	}

	private void SetScrollList()
	{
		// 스크롤 리스트 초기화
		for (int i = 0; i < mScrollList.Length; i++)
		{
			if (mScrollList[i] == null)
			{
				mScrollList[i] = new List<MetaData.tShopListData>();
				continue;
			}

			mScrollList[i].Clear();
		}

		foreach (var iter in GameInfo.Instance.netShopManager.ShopList)
		{
			MetaData.tShopListData data = iter.Value;

			// Only groups 5 and 10 from ShopList are used here; any other group number is skipped.
			switch (data.shop_group_no)
			{
				case 5:
					mScrollList[(int)ETabType.Always].Add(data);
					break;
				case 10:
					mScrollList[(int)ETabType.DragonOrb].Add(data);
					break;
			}
		}
		foreach (var iter in GameInfo.Instance.netShopManager.LordGrowthPackageList)
		{
			MetaData.tLordGrowthPackageData data = iter.Value;
			// 패키지 판매가 다될때까지 수량을 알 수가 없어서 UI에서는 일단 보이도록 처리한다.
			if (iter.Value.shop_item_info_no > 0)
			{
				// Growth packages with a positive shop_item_info_no join the Always list; the sort
				// below, not this front insert, decides where they end up.
				mScrollList[(int)ETabType.Always].Insert(0, data);
			}
		}

		foreach (var iter in GameInfo.Instance.netShopManager.EventShopList)
		{
			MetaData.tShopListData data = iter.Value;
			mScrollList[(int)ETabType.Event].Add(data);
		}

		// The Step tab gathers every shop of each group number in StepShopGroupNoList.
		List<int> stepShopGroupNoList = GameInfo.Instance.netShopManager.StepShopGroupNoList;
		for (int i = 0; i < stepShopGroupNoList.Count; i++)
		{
			List<MetaData.tShopListData> shopList = GameInfo.Instance.netShopManager.GetShopGroupList(stepShopGroupNoList[i]);
			mScrollList[(int)ETabType.Step].AddRange(shopList);
		}

		// 정렬
		for (int i = 0; i < mScrollList.Length; i++)
		{
			// Sorts each tab by ascending sort_no; List.Sort is not stable, so entries with equal
			// sort_no may come out in any order.
			mScrollList[i].Sort((a, b) =>
			{
				return a.sort_no.CompareTo(b.sort_no);
			});
		}
	}

	private void MakeScrollView(ETabType tab_type)
	{
		switch (tab_type)
		{
			case ETabType.Always:
				{
					// Always rows show the monthly items first, then the tab list; for example, 2
					// monthly items and 3 list entries give 5 rows.
					int totalListCount = 0;
					totalListCount += GameInfo.Instance.netShopManager.MonthlyShopDataList.Count;
					totalListCount += mScrollList[(int)tab_type].Count;

					if (totalListCount <= 0)
					{
						// With no rows at all, Init is skipped and this view is not rebuilt.
						return;
					}

					ScrollView[(int)tab_type].Init(totalListCount, (item, index) =>
					{
						SetUIShopListItemBySpecial(item, tab_type, index);
					});
					break;
				}
			default:
				{
					if (mScrollList[(int)tab_type] == null)
					{
						return;
					}

					// Other tabs size the view from their own list, so an empty list gives a view
					// with zero rows.
					ScrollView[(int)tab_type].Init(mScrollList[(int)tab_type].Count, (item, index) =>
					{
						SetUIShopListItem(item, tab_type, index);
					});
					break;
				}
		}
	}

	private void SetUIShopListItem(UIListItem item, ETabType tab_type, int index)
	{
		cShopListItem shopItem = item.Target.GetComponent<cShopListItem>();
		shopItem.SetData(cShopListItem.DataType.Basic, mScrollList[(int)tab_type][index]);
		// A completed purchase rebuilds all lists and views.
		shopItem.BuyCompleteCallback = RefreshShopUI;
	}

	private void SetUIShopListItemBySpecial(UIListItem item, ETabType tab_type, int index)
	{
		int monthlyListCount = GameInfo.Instance.netShopManager.MonthlyShopDataList.Count;
		// Example: with 2 monthly items, index 1 shows MonthlyShopDataList[1] and index 3 shows
		// mScrollList[Always][1].
		if (index < monthlyListCount)
		{
			cShopListItem shopItem = item.Target.GetComponent<cShopListItem>();
			shopItem.SetDataByMonthlyShop(cShopListItem.DataType.Monthly, GameInfo.Instance.netShopManager.MonthlyShopDataList[index]);
			shopItem.BuyCompleteCallback = RefreshShopUI;
		}
		else
		{
			cShopListItem shopItem = item.Target.GetComponent<cShopListItem>();
			shopItem.SetData(cShopListItem.DataType.Basic, mScrollList[(int)tab_type][index - monthlyListCount]);
			shopItem.BuyCompleteCallback = RefreshShopUI;
		}
	}

	/// <summary>
	/// 스페셜 - 상시.
	/// </summary>
	public void OnTabSpecialAlways()
	{
		UpdateTab(ETabType.Always);
		StepShopAlertDesc.gameObject.SetActive(false);
	}

	/// <summary>
	/// 스페셜 - 이벤트.
	/// </summary>
	public void OnTabSpecialEvent()
	{
		UpdateTab(ETabType.Event);
		StepShopAlertDesc.gameObject.SetActive(false);
	}

	/// <summary>
	/// 기본 상점 - 성장.
	/// </summary>
	public void OnTabStepShop()
	{
		UpdateTab(ETabType.Step);
		// Only the Step tab shows the alert label; every other tab handler hides it.
		StepShopAlertDesc.gameObject.SetActive(true);
	}

	/// <summary>
	/// 기본 상점 - 영웅.
	/// </summary>
	public void OnTabDragonShop()
	{
		UpdateTab(ETabType.DragonOrb);
		StepShopAlertDesc.gameObject.SetActive(false);
	}

	private void UpdateTab(ETabType tab_type)
	{
		for (int i = 0; i < (int)ETabType.Count; i++)
		{
			if (i == (int)tab_type)
			{
				Tabs[i].OnSelectTab();
				ScrollView[i].gameObject.SetActive(true);
			}
			else
			{
				Tabs[i].OnDeselectTab();
				ScrollView[i].gameObject.SetActive(false);
			}
		}

		// The refresh timer object is visible only on DragonOrb, where BuildRemainTime also picks
		// the entry to check.
		obj_RefreshTimer.SetActive(tab_type == ETabType.DragonOrb);
		if (tab_type == ETabType.DragonOrb)
		{
			BuildRemainTime();
		}
		UpdateTopAdd(tab_type);
	}

	private void UpdateTopAdd(ETabType tab_type)
	{
		if (mTopAddObject != null)
		{
			// If a bar already exists for the same tab, it is kept; otherwise the old bar is
			// destroyed before a new one is made.
			if (_lastTab == tab_type) return;

			_lastTab = tab_type;
			Destroy(mTopAddObject);
			mTopAddObject = null;
		}

		switch (tab_type)
		{
			case ETabType.DragonOrb:
				// DragonOrb shows the dragon orb currency and every other tab shows honor, both
				// alongside AP.
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.DRAGON_ORB, true, true, MoneyCostType.AP);
				break;
			default:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
				break;
		}
		_lastTab = tab_type;

		if (mTopAddObject != null)
		{
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
			mTopAddInfo.updateTopAddTimeAP(string.Empty);
		}
	}

	private void BuildRemainTime()
	{
		// 3Depth : 서버 갱신 시간 남은것 검사
		data_HasRefreshTime = mScrollList[(int)ETabType.DragonOrb].Find(a =>
		{
			return a.is_have_reset_time;
		});
		// With no reset-time entry, data_HasRefreshTime stays null and Update stops checking.
		if (data_HasRefreshTime == null) return;

		UpdateShopRefreshTime();
	}

	/// <summary>
	/// 상점 정보 요청.
	/// </summary>
	private void GetShopListInfo()
	{
		// Guards against overlapping requests; the flag is cleared in OnFinish whether or not the
		// call succeeded.
		if (mIsRequestingShopList) return;
		mIsRequestingShopList = true;

		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = (is_success) =>
		{
			mIsRequestingShopList = false;
			ScreenLock.Instance.UnLock();

			if (is_success)
			{
				// Rebuilds all lists from the updated manager data, then picks the reset-time
				// entry again so checks follow the new data.
				RefreshShopUI();

				// 남은 시간 반영
				data_HasRefreshTime = mScrollList[(int)ETabType.DragonOrb].Find(a =>
				{
					return a.is_have_reset_time;
				});

				MakeScrollView(ETabType.DragonOrb);
			}
		};

		// Requests group 10, the same group number SetScrollList routes to the DragonOrb tab.
		Protocol.GetShopList(10, new tNetworkReceiver(this, ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultGetShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		switch (status)
		{
			case 200:
				{
					LitJson.JsonData resultJson = res.ResultJson;
					LitJson.JsonData dataListJson = resultJson["list"];

					// Each element of the list array goes to AddShopList before the queue
					// continues with 1.
					for (int k = 0; k < dataListJson.Count; k++)
					{
						GameInfo.Instance.netShopManager.AddShopList(dataListJson[k]);
					}

					next_step_callback(1);
				}
				break;
			default:
				{
					// A global error continues with 0; any other non-200 status continues with 1
					// without touching shop data.
					if (res.is_global_error)
					{
						next_step_callback(0);
						return;
					}
					next_step_callback(1);
					break;
				}
		}
	}

	/// <summary>
	/// 상점 갱신 시간 업데이트.
	/// </summary>
	private void UpdateShopRefreshTime()
	{
		int secRemainTime = data_HasRefreshTime.remain_reset_seconds;
		// Zero or negative remaining seconds trigger a reload; while one is pending,
		// GetShopListInfo returns early.
		if (secRemainTime <= 0)
		{
			GetShopListInfo();
		}
	}

	private void RefreshShopUI()
	{
		SetScrollList();

		MakeScrollView(ETabType.Always);
		MakeScrollView(ETabType.Event);
		MakeScrollView(ETabType.Step);
		MakeScrollView(ETabType.DragonOrb);
	}

	#region PopupBase

	public override void CreateFinished()
	{
		base.CreateFinished();

		if (CreateFinishedCallback != null)
		{
			CreateFinishedCallback();
		}
	}

	#endregion
}
