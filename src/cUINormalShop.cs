/*
 * A popup of seven shop tabs. Star, Ap and Gold list items from the net shop manager, grouped by
 * shop_group_no, and Pvp, Guild, ChallengeTower and Oksae list trade-shop rows looked up from the
 * slot lists in GlobalData's shop data. SetData refreshes the four restock countdowns, rebuilds
 * all seven lists and their scroll views, then selects a tab. Update re-runs the countdowns every
 * half second, and a countdown at zero asks the server for that shop's data. A successful reply, a
 * purchase or a confirmed manual refresh all rebuild every list through RefreshShopUI, while tab
 * selection swaps sprites, scroll views, the shop UI parent and a top currency bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class cUINormalShop : PopupBase
{
	/// <summary>
	/// The values double as indexes into ScrollView, TabBackGround, TabIcon, TabName and both
	/// icon-name arrays, and Count is the loop bound in UpdateTab. Each of those arrays therefore
	/// needs at least seven entries, in this order.
	/// </summary>
	public enum ETabType
	{
		Star = 0,
		Ap,
		Gold,
		Pvp,
		Guild,
		ChallengeTower,
		Oksae,

		Count
	}

	/// <summary>
	/// Invoked by CreateFinished after the base class has run, which Start defers until
	/// WaitFrameDrop calls back.
	/// </summary>
	public PopupBase.ResultHandler CreateFinishedCallback;
	public GameObject TopAdd = null;

	public UIDraggablePanel2[] ScrollView;

	public UISprite[] TabBackGround;
	public UISprite[] TabIcon;
	public UILabel[] TabName;

	public GameObject PVPShopUIParent = null;
	public GameObject GuildShopUIParent = null;
	public GameObject ChallengeShopUIParent = null;
	public GameObject OksaeShopUIParent = null;

	public UILabel PVPShopRefreshTime = null;
	public UILabel GuildShopRefreshTime = null;
	public UILabel ChallengeShopRefreshTime = null;
	public UILabel OksaeShopRefreshTime = null;

	/// <summary>
	/// The currency bar now shown; UpdateTopAdd destroys it before making the next one, so tab
	/// switches do not stack bars.
	/// </summary>
	GameObject mTopAddObject;
	cTopAddInfo mTopAddInfo;

	private List<MetaData.tShopListData> mStarShopList = new List<MetaData.tShopListData>();
	private List<MetaData.tShopListData> mApShopList = new List<MetaData.tShopListData>();
	private List<MetaData.tShopListData> mGoldShopList = new List<MetaData.tShopListData>();
	private List<DataFormTradeShop> mPvpShopList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mGuildShopList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mChallengeShopList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mOksaeShopList = new List<DataFormTradeShop>();

	/// <summary>
	/// Indexed by tab value, parallel to mTabIconInActive; the four trade-shop tabs share one icon
	/// name.
	/// </summary>
	private string[] mTabIconActive =
	{
		"cs_shop_tab_icon_cash_active",
		"cs_shop_tab_icon_ap_active",
		"cs_shop_tab_icon_gold_active",
		"cs_shop_tab_icon_package_active",
		"cs_shop_tab_icon_package_active",
		"cs_shop_tab_icon_package_active",
		"cs_shop_tab_icon_package_active",
	};

	private string[] mTabIconInActive =
	{
		"cs_shop_tab_icon_cash_inactive",
		"cs_shop_tab_icon_ap_inactive",
		"cs_shop_tab_icon_gold_inactive",
		"cs_shop_tab_icon_package_inactive",
		"cs_shop_tab_icon_package_inactive",
		"cs_shop_tab_icon_package_inactive",
		"cs_shop_tab_icon_package_inactive",
	};

    public override void Start()
    {
        base.Start();

        // The screen lock is released and CreateFinished run inside WaitFrameDrop's callback
        // rather than directly after base.Start.
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

	/// <summary>
	/// SetScrollList must run before MakeScrollView, because the scroll views take their item
	/// counts and rows from the lists it fills. The countdown updates run first and may already
	/// start a server request for a shop whose restock time has passed.
	/// </summary>
	public void SetData(ETabType tap_type)
	{
		UpdatePVPShopRefreshTime();
		UpdateGuildShopRefreshTime();
		UpdateChallengeShopRefreshTime();
		UpdateOksaeShopRefreshTime();

		SetScrollList();
		MakeScrollView();

		CheckTap(tap_type);
	}

	/// <summary>
	/// Guild and Oksae go through their handlers, so a user with guild number 0 gets a notice and
	/// this call selects no tab. Any value outside the seven, such as Count, falls back to Star.
	/// </summary>
	void CheckTap(ETabType tap_type)
	{
		switch (tap_type)
		{
			case ETabType.Star:
				OnTabStar();
				break;
			case ETabType.Ap:
				OnTabAp();
				break;
			case ETabType.Gold:
				OnTabGold();
				break;
			case ETabType.Pvp:
				OnTabPvp();
				break;
			case ETabType.Guild:
				OnTabGuild();
				break;
			case ETabType.ChallengeTower:
				OnTabChallengeTower();
				break;
			case ETabType.Oksae:
				OnTabOksae();
				break;
			default:
				OnTabStar();
				break;
		}
	}
	
	/// <summary>
	/// Starts at 0, so the first Update runs the countdowns at once; after that they run at most
	/// every 0.5 seconds of Time.time.
	/// </summary>
	private float mNextUpdateTime;
	void Update()
	{
		if (mNextUpdateTime < Time.time) 
		{
			mNextUpdateTime = Time.time + 0.5f;

			UpdatePVPShopRefreshTime();
			UpdateGuildShopRefreshTime();
			UpdateChallengeShopRefreshTime();
			UpdateOksaeShopRefreshTime();
		}
	}

	private void SetScrollList()
	{
		// All seven lists are cleared first, so repeated calls from RefreshShopUI rebuild rather
		// than append.
		mStarShopList.Clear();
		mApShopList.Clear();
		mGoldShopList.Clear();
		mPvpShopList.Clear();
		mGuildShopList.Clear();
		mChallengeShopList.Clear();
		mOksaeShopList.Clear();

		// 일반 상점
		var it = GameInfo.Instance.netShopManager.ShopList.GetEnumerator();
		while(it.MoveNext())
		{
			var item = it.Current;
			MetaData.tShopListData shop_data = item.Value;

			// Group numbers 2, 3 and 4 fill Star, Ap and Gold; items in any other group are not
			// shown. Order follows the enumeration of ShopList.
			switch(shop_data.shop_group_no)
			{
				case 2:
					mStarShopList.Add(shop_data);
					break;

				case 3:
					mApShopList.Add(shop_data);
					break;

				case 4:
					mGoldShopList.Add(shop_data);
					break;
			}
		}

		// PVP 상점
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> pvp_shop_list = GlobalData.Instance.ShopData.PVPShopInfo.slot_list;
		// Each slot's slot_no and slot_seq are looked up in the trade-shop table, and slots with
		// no matching row are skipped.
		for (int i = 0; i < pvp_shop_list.Count; i++)
		{
			DataFormTradeShop data = GameData.Instance.mTradeShop.GetbyPVP(pvp_shop_list[i].slot_no, pvp_shop_list[i].slot_seq);
			if(data != null)
			{
				mPvpShopList.Add(data);
			}
		}

		// 길드 상점
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> guild_shop_list = GlobalData.Instance.ShopData.GuildShopInfo.slot_list;
		for (int i = 0; i < guild_shop_list.Count; i++)
		{
			DataFormTradeShop data = GameData.Instance.mTradeShop.GetbyGuild(guild_shop_list[i].slot_no, guild_shop_list[i].slot_seq);
			if(data != null)
			{
				mGuildShopList.Add(data);
			}
		}
		// 챌린지 상점
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> challenge_shop_list = GlobalData.Instance.ShopData.ChallengeShopInfo.slot_list;
		for (int i = 0; i < challenge_shop_list.Count; i++)
		{
			DataFormTradeShop data = GameData.Instance.mTradeShop.GetbyChallenge(challenge_shop_list[i].slot_no, challenge_shop_list[i].slot_seq);
			if(data != null)
			{
				mChallengeShopList.Add(data);
			}
		}
		// 옥새 상점
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> oksae_shop_list = GlobalData.Instance.ShopData.OksaeShopInfo.slot_list;
		for (int i = 0; i < oksae_shop_list.Count; i++)
		{
			DataFormTradeShop data = GameData.Instance.mTradeShop.GetbyOksae(oksae_shop_list[i].slot_no, oksae_shop_list[i].slot_seq);
			if(data != null)
			{
				mOksaeShopList.Add(data);
			}
		}
	}

	private void MakeScrollView()
	{
		// One Init call per tab, for all seven, whichever tab is selected.
		MakeScrollViewByShop(ETabType.Star);
		MakeScrollViewByShop(ETabType.Ap);
		MakeScrollViewByShop(ETabType.Gold);
		MakeScrollViewByTradeShop(ETabType.Pvp);
		MakeScrollViewByTradeShop(ETabType.Guild);
		MakeScrollViewByTradeShop(ETabType.ChallengeTower);
		MakeScrollViewByTradeShop(ETabType.Oksae);
	}

	private void MakeScrollViewByShop(ETabType tab_type)
	{
		List<MetaData.tShopListData> shop_list = null;
		switch (tab_type)
		{
			case ETabType.Star:
				shop_list = mStarShopList;
				break;

			case ETabType.Ap:
				shop_list = mApShopList;
				break;

			case ETabType.Gold:
				shop_list = mGoldShopList;
				break;
		}

		// Only Star, Ap and Gold map to a list; any other tab returns without touching a scroll
		// view.
		if (shop_list == null)
		{
			return;
		}

		// Init gets the row count and a callback that fills the item at an index; the lambda reads
		// shop_list, the field's list object, when it runs.
		ScrollView[(int)tab_type].Init(shop_list.Count, (item, index) => {
			SetUIShopListItemByShop(item, shop_list[index]);
		});
	}

	private void MakeScrollViewByTradeShop(ETabType tab_type)
	{
		List<DataFormTradeShop> trade_shop_list = null;
		switch (tab_type)
		{
			case ETabType.Pvp:
				trade_shop_list = mPvpShopList;
				break;
			case ETabType.Guild:
				trade_shop_list = mGuildShopList;
				break;
			case ETabType.ChallengeTower:
				trade_shop_list = mChallengeShopList;
				break;
			case ETabType.Oksae:
				trade_shop_list = mOksaeShopList;
				break;
		}

		// Only the four trade-shop tabs map to a list; any other tab returns here.
		if (trade_shop_list == null)
		{
			return;
		}

		ScrollView[(int)tab_type].Init(trade_shop_list.Count, (item, index) => {
			SetUIShopListItemByTradeShop(item, index, trade_shop_list[index], tab_type);
		});
	}

	/// <summary>
	/// A completed purchase calls RefreshShopUI, rebuilding all seven lists, and a request to
	/// charge currency calls ShowChargeShop.
	/// </summary>
	private void SetUIShopListItemByShop(UIListItem item, MetaData.tShopListData shop_data)
	{
		cShopListItem shop_list_item = item.Target.GetComponent<cShopListItem>();
		shop_list_item.SetData(cShopListItem.DataType.Basic ,shop_data);
		shop_list_item.BuyCompleteCallback = RefreshShopUI;
		shop_list_item.ShowChargeShopCallback = ShowChargeShop;
	}

	/// <summary>
	/// Switches to the tab for the missing currency: AP to Ap, GOLD to Gold, STAR to Star; any
	/// other charge type does nothing.
	/// </summary>
	private void ShowChargeShop(cPopupCharge.CHARGE_TYPE charge_type)
	{
		switch(charge_type)
		{
			case cPopupCharge.CHARGE_TYPE.AP:
				OnTabAp();
				break;
			case cPopupCharge.CHARGE_TYPE.GOLD:
				OnTabGold();
				break;
			case cPopupCharge.CHARGE_TYPE.STAR:
				OnTabStar();
				break;
		}
	}

	/// <summary>
	/// Takes the same slot_list that SetScrollList read for this tab, and passes the slot at this
	/// index together with the row.
	/// </summary>
	private void SetUIShopListItemByTradeShop(UIListItem item, int index, DataFormTradeShop trade_shop_data, ETabType tab_type)
	{
		List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> info = null;
		switch(tab_type)
		{
			case ETabType.Pvp:
				info = GlobalData.Instance.ShopData.PVPShopInfo.slot_list;
				break;
			case ETabType.Guild:
				info = GlobalData.Instance.ShopData.GuildShopInfo.slot_list;
				break;
			case ETabType.ChallengeTower:
				info = GlobalData.Instance.ShopData.ChallengeShopInfo.slot_list;
				break;
			case ETabType.Oksae:
				info = GlobalData.Instance.ShopData.OksaeShopInfo.slot_list;
				break;
		}

		if (info == null)
		{
			return;
		}

		cTradeShopListBase slot_list = item.Target.GetComponent<cTradeShopListBase>();
		slot_list.setData(index, trade_shop_data, info[index]);
		// A completed trade purchase rebuilds all seven lists.
		slot_list.OnBuyComplete = RefreshShopUI;
	}

	private void UpdatePVPShopRefreshTime()
	{
		// Remaining seconds are next_change_left_sec minus the current timestamp; for example,
		// 1000 against a timestamp of 940 gives 60, shown in colon form.
		int refresh_time = GlobalData.Instance.ShopData.PVPShopInfo.next_change_left_sec - cTime.ToTimestamp();
		// At or below zero the shop is reloaded, once per restock time (see GetShopInfo).
		if (refresh_time <= 0)
		{
			GetShopInfo(cShopData.ShopType.PVP_SHOP, GlobalData.Instance.ShopData.PVPShopInfo.next_change_left_sec);
			// Until a reply brings a new restock time, the label shows this zero or negative
			// value.
			PVPShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
		else
		{
			PVPShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
	}

	/// <summary>
	/// The same countdown and reload as the PVP version, for the guild shop's data and label.
	/// </summary>
	private void UpdateGuildShopRefreshTime()
	{
		int refresh_time = GlobalData.Instance.ShopData.GuildShopInfo.next_change_left_sec - cTime.ToTimestamp();
		if (refresh_time <= 0)
		{
			GetShopInfo(cShopData.ShopType.GUILD_SHOP, GlobalData.Instance.ShopData.GuildShopInfo.next_change_left_sec);
			GuildShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
		else
		{
			GuildShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
	}

	/// <summary>
	/// The same countdown and reload as the PVP version, for the challenge shop's data and label.
	/// </summary>
	private void UpdateChallengeShopRefreshTime()
	{
		int refresh_time = GlobalData.Instance.ShopData.ChallengeShopInfo.next_change_left_sec - cTime.ToTimestamp();
		if (refresh_time <= 0)
		{
			GetShopInfo(cShopData.ShopType.CHALLENGE_SHOP, GlobalData.Instance.ShopData.ChallengeShopInfo.next_change_left_sec);
			ChallengeShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
		else
		{
			ChallengeShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
	}

	/// <summary>
	/// The same countdown and reload as the PVP version, for the Oksae shop's data and label.
	/// </summary>
	private void UpdateOksaeShopRefreshTime()
	{
		int refresh_time = GlobalData.Instance.ShopData.OksaeShopInfo.next_change_left_sec - cTime.ToTimestamp();
		if (refresh_time <= 0)
		{
			GetShopInfo(cShopData.ShopType.OKSAE_SHOP, GlobalData.Instance.ShopData.OksaeShopInfo.next_change_left_sec);
			OksaeShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
		else
		{
			OksaeShopRefreshTime.text = Util.GetRemainTimeByColon(refresh_time);
		}
	}

	/// <summary>
	/// Maps each shop type to the restock time last requested; a new request goes out only once the
	/// shop data carries a different time.
	/// </summary>
	private Dictionary<cShopData.ShopType, int> mRequestedChangeTime = new Dictionary<cShopData.ShopType, int>();
	private void GetShopInfo(cShopData.ShopType shop_type, int change_time)
	{
		// Asked once per restock time, so the ticks and rebuilds before the reply do not ask again.
		int requested_time;
		if (mRequestedChangeTime.TryGetValue(shop_type, out requested_time) && requested_time == change_time)
			return;
		mRequestedChangeTime[shop_type] = change_time;

		// The network lock is held until OnFinish runs, and OnFinish is set before the request is
		// sent; on success it rebuilds all seven lists.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				RefreshShopUI();
			}
		};

		Protocol.GetTradeShopInfo((int)shop_type, new tNetworkReceiver(this, ResultGetTradeShopInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Status 200 is success. A global error passes 0 on with no popup, and any other error shows a
	/// notice and passes 0 only when OK is clicked. On success the shop type is read back from the
	/// request's input JSON under trade_shop_type, the reply is built into that shop's data and 1
	/// is passed on.
	/// </summary>
	private void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int err_no = res.Status;
		if (err_no != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate ()
			{
				next_step_callback(0);
			};
		}
		else
		{
			LitJson.JsonData jsonInput = LitJson.JsonMapper.ToObject(res.Input);
			int trade_shop_type = (int)jsonInput["trade_shop_type"];

			GlobalData.Instance.ShopData.Build(trade_shop_type, res.ResultJson);

			next_step_callback(1);
		}
	}

	public void OnTabStar()
	{
		UpdateTab(ETabType.Star);
	}

	public void OnTabAp()
	{
		UpdateTab(ETabType.Ap);
	}

	public void OnTabGold()
	{
		UpdateTab(ETabType.Gold);
	}

	public void OnTabPvp()
	{
		UpdateTab(ETabType.Pvp);
	}

	/// <summary>
	/// A guild number of 0 blocks this tab with a notice, leaving the current tab as it was.
	/// </summary>
	public void OnTabGuild()
	{
		if (GlobalData.Instance.UserInfo.mGuildNo == 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_POPUP_SHOP_NOT_JOIN_GUILD"), Popup.Type.OK);
		}
		else
		{
			UpdateTab(ETabType.Guild);
		}
	}

	public void OnTabChallengeTower()
	{
		UpdateTab(ETabType.ChallengeTower);
	}

	/// <summary>
	/// The same guild-number check as the guild tab, with a different notice text.
	/// </summary>
	public void OnTabOksae()
	{
		if (GlobalData.Instance.UserInfo.mGuildNo == 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_POPUP_SHOP_NOT_JOIN_GUILDWAR"), Popup.Type.OK);
		}
		else
		{
			UpdateTab(ETabType.Oksae);
		}
	}

	/// <summary>
	/// The selected tab gets a yellow background, its active icon, white text with a brown outline
	/// (156, 97, 13 out of 255) and a visible scroll view. All others get a plain background, grey
	/// text (181, 185, 187) with no effect and a hidden scroll view.
	/// </summary>
	void UpdateTab(ETabType tab_type)
	{
		for (int i = 0; i < (int)ETabType.Count; i++)
		{
			if (i == (int)tab_type)
			{
				TabBackGround[i].spriteName = "tap_normal_yellowl";
				TabIcon[i].spriteName = mTabIconActive[i];
				TabName[i].color = Color.white;
				TabName[i].effectStyle = UILabel.Effect.Outline;
				TabName[i].effectColor = new Color(156.0f / 255.0f, 97.0f / 255.0f, 13.0f / 255.0f);
				TabName[i].effectDistance = new Vector2(1.0f, 1.0f);

				ScrollView[i].gameObject.SetActive(true);
			}
			else
			{
				TabBackGround[i].spriteName = "tap_none";
				TabIcon[i].spriteName = mTabIconInActive[i];
				TabName[i].color = new Color(181.0f / 255.0f, 185.0f / 255.0f, 187.0f / 255.0f);
				TabName[i].effectStyle = UILabel.Effect.None;

				ScrollView[i].gameObject.SetActive(false);
			}
		}

		// Only the selected trade shop's UI parent (its refresh time label and similar) is shown;
		// Star, Ap and Gold hide all four.
		switch (tab_type)
		{
			case ETabType.Pvp:
				PVPShopUIParent.SetActive(true);
				GuildShopUIParent.SetActive(false);
				ChallengeShopUIParent.SetActive(false);
				OksaeShopUIParent.SetActive(false);
				break;
			case ETabType.Guild:
				PVPShopUIParent.SetActive(false);
				GuildShopUIParent.SetActive(true);
				ChallengeShopUIParent.SetActive(false);
				OksaeShopUIParent.SetActive(false);
				break;
			case ETabType.ChallengeTower:
				PVPShopUIParent.SetActive(false);
				GuildShopUIParent.SetActive(false);
				ChallengeShopUIParent.SetActive(true);
				OksaeShopUIParent.SetActive(false);
				break;
			case ETabType.Oksae:
				PVPShopUIParent.SetActive(false);
				GuildShopUIParent.SetActive(false);
				ChallengeShopUIParent.SetActive(false);
				OksaeShopUIParent.SetActive(true);
				break;
			default:
				PVPShopUIParent.SetActive(false);
				GuildShopUIParent.SetActive(false);
				ChallengeShopUIParent.SetActive(false);
				OksaeShopUIParent.SetActive(false);
				break;
		}

		UpdateTopAdd(tab_type);
	}

	/// <summary>
	/// The bar shows the selected trade shop's point currency, and Star, Ap and Gold fall to the
	/// default HONOR; AP is passed in every case. Its cTopAddInfo gets this popup as FeedBackClass.
	/// </summary>
	void UpdateTopAdd(ETabType tab_type)
	{
		if (mTopAddObject != null)
		{
			Destroy(mTopAddObject);
			mTopAddObject = null;
		}

		switch (tab_type)
		{
			case ETabType.Pvp:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.PVP_SHOP_POINT, false, true, MoneyCostType.AP);
				break;
			case ETabType.Guild:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.GUILD_SHOP_POINT, false, true, MoneyCostType.AP);
				break;
			case ETabType.ChallengeTower:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.CHALLENGE_SHOP_POINT, false, true, MoneyCostType.AP);
				break;
			case ETabType.Oksae:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.OKSAE_POINT, false, true, MoneyCostType.AP);
				break;
			default:
				mTopAddObject = Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
				break;
		}

		if (mTopAddObject != null)
		{
			mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
		}
		
		if (mTopAddInfo != null)
		{
			mTopAddInfo.FeedBackClass = this;
		}
	}

	/// <summary>
	/// Re-reads the data and rebuilds all seven scroll views; the selected tab, countdown labels
	/// and top bar are left unchanged.
	/// </summary>
	private void RefreshShopUI()
	{
		SetScrollList();
		MakeScrollView();
	}

	/// <summary>
	/// Each of these four handlers opens the refresh confirmation for its own shop type.
	/// </summary>
	private void OnRefreshPVPShop()
	{
		ShowRefreshShopAsk(cShopData.ShopType.PVP_SHOP);
	}

	private void OnRefreshGuildShop()
	{
		ShowRefreshShopAsk(cShopData.ShopType.GUILD_SHOP);
	}
	private void OnRefreshChallengeShop()
	{
		ShowRefreshShopAsk(cShopData.ShopType.CHALLENGE_SHOP);
	}
	private void OnRefreshOksaeShop()
	{
		ShowRefreshShopAsk(cShopData.ShopType.OKSAE_SHOP);
	}

	private void ShowRefreshShopAsk(cShopData.ShopType shop_type)
	{
		UnityEngine.GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_TradeShopRefreshAsk");
		// The popup is created as a child of UICamera.popupEventHandler's object, and confirming
		// it rebuilds the lists.
		UnityEngine.GameObject go = NGUITools.AddChild((UICamera.popupEventHandler).gameObject, popup_prefab);
		cUITradeShopRefreshAsk trade_shop_refresh_ask = go.GetComponent<cUITradeShopRefreshAsk>();
		trade_shop_refresh_ask.SetData(shop_type);
		trade_shop_refresh_ask.clickOk = RefreshShopUI;
	}

	/// <summary>
	/// Runs the base behaviour first, then the optional callback, which may be null.
	/// </summary>
	public override void CreateFinished()
	{
		base.CreateFinished();

		if (CreateFinishedCallback != null)
		{
			CreateFinishedCallback();
		}
	}
}
