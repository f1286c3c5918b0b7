/*
 * One row in the raid weapon crafting list. It shows a weapon's attack bonus, material progress
 * and crafting state, and reacts to its buttons. SetData reads the weapon's table data, the owned
 * counts and any craft already running for this weapon from global data. It then derives one of
 * four states and toggles the row's widgets to match. Update refreshes the countdown twice a
 * second and switches to the complete state when time runs out. The button handlers open
 * confirmation popups and send the craft request, whose result handler updates the user's items
 * and gold before the row is rebuilt.
 */
using UnityEngine;

public class cUIWeaponMakeListItem : cUIScrollListBase
{
	/// <summary>
	/// PROGRESS and COMPLETE come from an existing craft entry; the other two depend only on
	/// material counts.
	/// </summary>
	private enum MakeWeaponState
	{
		MAKE_IMPOSSIBLE = 0,
		MAKE_POSSIBLE   = 1,
		PROGRESS		= 2,
		COMPLETE		= 3,
	}
	/// <summary>
	/// Full craft duration, in the same units as the timestamp difference used for remaining time;
	/// the progress gage is measured against it.
	/// </summary>
	private const float MAKE_WEAPON_TIME = 43200.0f;

	public UILabel Name;
	public UISprite Icon;
	public UIGrid DescGrid;
	public GameObject[] DescParent;
	public UILabel[] DescStatTitle;
	public UILabel[] DescPercent;
	public UISprite MaterialIcon;
	public UILabel MaterialOwnCount;
	public UILabel WeaponOwnCount;
	public GameObject NoneMakeButton;
	public GameObject MakeButton;
	public GameObject MakeQuicklyButton;
	public GameObject ReceiveButton;
	public GameObject MakeProgress;
	public UILabel QuicklyCost;
	public UILabel QuicklyCount;
	public GameObject VipLockObject;
	public UILabel VipNeedLevelText;
	public UISlider NeedItemGage;
	public UISlider ProgressGage;
	public UILabel ProgressTime;

	private DataFormRaidWeapon mData;
	/// <summary>
	/// Null when no craft of this weapon is listed, which is what sends SetCurrentState to the
	/// material-count branch.
	/// </summary>
	private GuildWeaponMakeList.WeaponList mMakeWeapon;
	private int mOwn_Count;
	private int mNeed_Count;
	private int mQuickly_NeedStar;

	private MakeWeaponState CurrentState;
	private float mNextUpdateTime;
	
	public void SetData(DataFormRaidWeapon data)
	{
		mData = data;
		// mData must be set first, as the craft lookup uses its weapon number.
		mMakeWeapon = GlobalData.Instance.GuildDataInfo.WeaponMakeList.GetWeapon(mData.weapon_info_no);

		DataFormItem item = GameData.Instance.mItems.Get(data.item_info_no);
		DataFormItem material = GameData.Instance.mItems.Get(data.need_item_info_no);
		cItemInfo itemInfo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(data.need_item_info_no);
		mOwn_Count = itemInfo == null ? 0 : itemInfo.mCount;
		mNeed_Count = data.need_item_count;

		Name.text = item.name;
		Icon.spriteName = data.main_icon;
		// Both description slots are hidden before any is shown, so a rebuild with different data
		// clears old text. Only slot 0 is ever filled.
		DescParent[0].SetActive(false);
		DescParent[1].SetActive(false);
		if (data.atk_up > 0) {
			DescParent[0].SetActive(true);
			DescStatTitle[0].text = LocalDefine.GetTypeStatusTitleByRaidWeapon(true, mData.battle_type);
			// For example, atk_up 50 gives 1.0 + 50 / 100 = 1.5, shown as "x1.5" followed by the
			// localized suffix.
			DescPercent[0].text = string.Format("x{0:f1}{1}", 1.0f + data.atk_up / 100.0f,  DataString.Get("UI_TEXT_BAE"));
		}
		DescGrid.Reposition();
		MaterialIcon.spriteName = material.icon;
		MaterialOwnCount.text = LocalDefine.GetConcatString(mOwn_Count.ToString()," / ",mNeed_Count.ToString());
		UpdateNeedItemGage();

		cItemInfo ownCountItem = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(data.item_info_no);
		int ownCount = ownCountItem == null ? 0 : ownCountItem.mCount;
		WeaponOwnCount.text = DataString.Get("UI_LABEL_WEAPON_OWN_COUNT", "<>COUNT<>", ownCount);

		// The state has to be set before ShowMakeUI, which only reads it.
		SetCurrentState();

		ShowMakeUI();
	}

	void Update()
	{
		// mNextUpdateTime starts at 0, so the first frame refreshes at once, and later refreshes
		// come every 0.5 seconds.
		if(mNextUpdateTime < Time.time) {
			mNextUpdateTime = Time.time + 0.5f;
			UpdateRemainTime();
		}
	}

	private void SetCurrentState()
	{
		if(mMakeWeapon != null) {
			// A running craft outranks material counts. Exactly zero time left already counts as
			// COMPLETE.
			if(mMakeWeapon.create_remain_time - cTime.ToTimestamp() > 0) {
				CurrentState = MakeWeaponState.PROGRESS;
			} else {
				CurrentState = MakeWeaponState.COMPLETE;
			}

		} else if (mOwn_Count < mNeed_Count) {
			CurrentState = MakeWeaponState.MAKE_IMPOSSIBLE;
			
		} else {
			CurrentState = MakeWeaponState.MAKE_POSSIBLE;
		}
	}

	private void ShowMakeUI()
	{
		// Stays 0 when there is no craft entry, which only the material states use.
		int remainTime = 0;
		if (mMakeWeapon != null) {
			remainTime = mMakeWeapon.create_remain_time - cTime.ToTimestamp();
		}
		switch(CurrentState) {
		case MakeWeaponState.MAKE_IMPOSSIBLE:
			NoneMakeButton.SetActive(true);
			MakeButton.SetActive(false);
			MakeQuicklyButton.SetActive(false);
			ReceiveButton.SetActive(false);
			MakeProgress.SetActive(false);
			NeedItemGage.gameObject.SetActive(true);
			ProgressGage.gameObject.SetActive(false);
			break;
		case MakeWeaponState.MAKE_POSSIBLE:
			NoneMakeButton.SetActive(false);
			MakeButton.SetActive(true);
			MakeQuicklyButton.SetActive(false);
			ReceiveButton.SetActive(false);
			MakeProgress.SetActive(false);
			NeedItemGage.gameObject.SetActive(true);
			ProgressGage.gameObject.SetActive(false);
			break;
		case MakeWeaponState.PROGRESS:
			NoneMakeButton.SetActive(false);
			MakeButton.SetActive(false);
			MakeQuicklyButton.SetActive(false);
			ReceiveButton.SetActive(false);
			MakeProgress.SetActive(true);
			NeedItemGage.gameObject.SetActive(false);
			ProgressGage.gameObject.SetActive(true);
			if(mMakeWeapon != null) {
				ProgressTime.text = DataString.Get("UI_LABEL_WEAPON_MAKE_REMAIN_TIME", "<>TIME<>", Util.GetRemainTimeByColon(remainTime));
				// For example, with 10800 left the gage shows (43200 - 10800) / 43200 = 0.75.
				ProgressGage.value = (MAKE_WEAPON_TIME - remainTime) / MAKE_WEAPON_TIME;
				// Five stars per started hour of remaining time: 5000 left gives Ceil(1.39) = 2,
				// so 10 stars. OnMakeImmediately later reads this cached value.
				mQuickly_NeedStar = (int)Mathf.Ceil(remainTime / 3600.0f) * 5;
				QuicklyCost.text = LocalDefine.GetConcatString("-",mQuickly_NeedStar).ToString();
				int currentCnt = GlobalData.Instance.GuildDataInfo.WeaponMakeList.remain_immediately_complete_cnt;
				int maxCnt = GlobalData.Instance.GuildDataInfo.WeaponMakeList.max_immediately_complete_cnt;
				// The localized format takes the remaining and maximum quick-complete counts as
				// its two arguments.
				QuicklyCount.text = string.Format(DataString.Get("UI_LABEL_EXPLORE_QUICK_CLEAR"), currentCnt, maxCnt);
			}
			cVIPManager vmInstance = cVIPManager.Instance;
			int needLevel = vmInstance.GetVipNeedLevel(cVIPManager.EType.RaidWeaponCompleteImmediately);
			// The VIP lock covers the row when the player's VIP level is below the level needed
			// for instant completion.
			VipLockObject.SetActive(vmInstance.GetMyVipLevel() < needLevel);
			VipNeedLevelText.text = string.Format("VIP {0}", needLevel);
			break;
		case MakeWeaponState.COMPLETE:
			NoneMakeButton.SetActive(false);
			MakeButton.SetActive(false);
			MakeQuicklyButton.SetActive(false);
			ReceiveButton.SetActive(true);
			MakeProgress.SetActive(false);
			NeedItemGage.gameObject.SetActive(false);
			ProgressGage.gameObject.SetActive(true);
			if(mMakeWeapon != null) {
				ProgressTime.text = DataString.Get("UI_TEXT_MAKE_COMPLETE");
				ProgressGage.value = 1.0f;
			}
			break;
		}
	}

	private void UpdateNeedItemGage()
	{
		// Float division, so owning 2 of 4 gives 0.5.
		NeedItemGage.value = (float)mOwn_Count / mNeed_Count;
	}

	private void UpdateRemainTime()
	{
		// Only a running craft is refreshed; other states show no countdown.
		if(CurrentState == MakeWeaponState.PROGRESS && mMakeWeapon != null) {
			int remainTime = mMakeWeapon.create_remain_time - cTime.ToTimestamp();
			if(remainTime <= 0) {
				ProgressTime.text = DataString.Get("UI_TEXT_MAKE_COMPLETE");
				ProgressGage.value = 1.0f;
				// With the time at or below zero, SetCurrentState now picks COMPLETE, so later
				// calls skip this block and the completion popup opens once.
				SetCurrentState();
				ShowMakeUI();
				ShowPopupMakeWeaponComplete();
			} else {
				ProgressTime.text = DataString.Get("UI_LABEL_WEAPON_MAKE_REMAIN_TIME", "<>TIME<>", Util.GetRemainTimeByColon(remainTime));
				ProgressGage.value = (MAKE_WEAPON_TIME - remainTime) / MAKE_WEAPON_TIME;
				// Repeats ShowMakeUI's gage and star cost so they keep ticking down between
				// rebuilds.
				mQuickly_NeedStar = (int)Mathf.Ceil(remainTime / 3600.0f) * 5;
				QuicklyCost.text = LocalDefine.GetConcatString("-",mQuickly_NeedStar).ToString();
			}
		}
	}

	private void ShowPopupMakeWeaponComplete()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Weapon_Complete");
		// The popup is parented under the popup event handler's object, like the other popups in
		// this row.
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIWeaponComplete popup = popupObj.GetComponent<cUIWeaponComplete>();
		popup.SetData(mData);
	}

	private void ShowPopupMakeWeaponReceive()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Weapon_Receipt");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIWeaponReceipt popup = popupObj.GetComponent<cUIWeaponReceipt>();
		popup.SetData(mData);
	}

	private void OnImpossibleMakeButton()
	{
		Popup.Show(DataString.Get("UI_LABEL_MAKE_WEAPON_NOT_ENOUGH_TITLE"),
			DataString.Get("UI_LABEL_MAKE_WEAPON_NOT_ENOUGH"),
			Popup.Type.YESNO).clickOk
			= () => {
				// A guild number of 0 means the player has no guild. In that case a second
				// confirmation leads to the guild lobby instead of the team lobby.
				if(GlobalData.Instance.UserInfo.mGuildNo == 0) {
					Popup popup = Popup.Show(DataString.Get("UI_TEXT_NEED_GUILD"), Popup.Type.YESNO);
					popup.clickOk = () => {
						SceneChanger.LoadLevel("GuildLobby");
					};
				} else {
					SceneChanger.LoadLevel("GuildBattleTeamLobby");
				}
			};
	}

	private void OnMakeButton()
	{
		var makeList = GlobalData.Instance.GuildDataInfo.WeaponMakeList.list;
		// Any entry in the craft list blocks a new craft, so only one weapon can be crafted at a
		// time.
		if(makeList != null && makeList.Count > 0) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_WEAPON_MAKE_IMPOSSIBLE_DESC"));
			return;
		}
		
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_AskWeaponMake");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIAskWeaponMake popup = popupObj.GetComponent<cUIAskWeaponMake>();
		popup.SetData(mData);
		
		popup.clickOk = () => {
			// The gold check happens only when the player confirms, against the current global
			// gold.
			if(GlobalData.Instance.UserInfo.mGold < mData.make_weapon_cost) {
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			} else {
				int weaponNo = mData.weapon_info_no;
				// The screen is locked before sending and unlocked in OnFinish. On success the row
				// is rebuilt from the updated data and the receipt popup is shown.
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = (bool is_success)=>{
					ScreenLock.Instance.UnLock();
					if (is_success) {
						ReBuild();
						ShowPopupMakeWeaponReceive();
					}
				};
				Protocol.GuildRaidWeaponMake(weaponNo, new tNetworkReceiver(this, ResultRaidWeaponMake, cNetworkManager.ERetryType.ForceRetry));
			}

		};		
	}

	private void ResultRaidWeaponMake(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		switch (Status) {
		default:
			// Global errors pass 0 straight on; other errors pass 0 only after the player closes
			// the error popup.
			if (res.is_global_error) {
				next_step_callback(0);
			} else {
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = () => {
					next_step_callback(0);
				};
			}
			break;
		case 200: //OK
			LitJson.JsonData json = res.ResultJson;
			int mitemInfoNo = Util.ParseInt(json["material_item_info_no"]);
			int mItemNo = Util.ParseInt(json["material_item_no"]);
			int mItemCnt = Util.ParseInt(json["material_item_cnt"]);
			cItemInfo tempItem = GlobalData.Instance.UserInfo.AddItem(mItemNo, mitemInfoNo, mItemCnt);
			if(tempItem != null) {
				// The response count is written as the material's new total, replacing whatever
				// AddItem produced.
				tempItem.mCount = mItemCnt;
			}

			// Gold is replaced only when the response carries it.
			if (json.ContainKey("gold")) {
				int userGold = (int)json["gold"];
				GlobalData.Instance.UserInfo.mGold = userGold;
			}

			int itemInfoNo = Util.ParseInt(json["item_info_no"]);
			int item_no = Util.ParseInt(json["item_no"]);
			int item_cnt = Util.ParseInt(json["item_cnt"]);
			// The crafted weapon is added with the count returned by the server.
			GlobalData.Instance.UserInfo.AddItem(item_no, itemInfoNo, item_cnt);

			next_step_callback(1);
			break;
		}
	}

	private void ResultGetMakeWeaponList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		switch (Status) {
		default:
			if (res.is_global_error) {
				next_step_callback(0);
			} else {
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = () => {
					next_step_callback(0);
				};
			}
			break;
		case 200: //OK
			// The global craft list is rebuilt from the response and is read again by the next
			// SetData.
			GlobalData.Instance.GuildDataInfo.WeaponMakeList.Build(res.ResultJson);
			next_step_callback(1);
			break;
		}
	}

	private void OnMakeImmediately()
	{
		GuildWeaponMakeList makeList = GlobalData.Instance.GuildDataInfo.WeaponMakeList;
		// A flag of 0 blocks instant completion before any cost is shown.
		if(makeList.is_immediately_complete == 0) {
			Popup.Show(DataString.Get("UI_TEXT_WEAPON_IMMEDALTELY_IMPOSSIBLE"));
			return;
		}

		// Blocks the request once today's uses reach the maximum.
		if(makeList.max_immediately_complete_cnt <= makeList.today_immediately_complete_cnt) {
			Popup.Show(DataString.Get("UI_TEXT_WEAPON_IMMEDALTELY_USE_ALL"));
			return;
		}

		// The cost shown is the star value last computed by ShowMakeUI or UpdateRemainTime.
		string descText = string.Format(DataString.Get("UI_TEXT_WEAPON_IMMEDIATELY_COST"),mQuickly_NeedStar);
		Popup popup = Popup.Show(descText, Popup.Type.YESNO);
		popup.clickOk = () => {
			if(mQuickly_NeedStar > GlobalData.Instance.UserInfo.mStar) {
				Popup.Show(DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE1"));
			}
		};
	}

	private void ResultMakeWeaponImmediately(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		switch (Status) {
		default:
			if (res.is_global_error) {
				next_step_callback(0);
			} else {
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = () => {
					next_step_callback(0);
				};
			}
			break;
		case 200: //OK
			LitJson.JsonData json = res.ResultJson;
			int itemInfoNo = Util.ParseInt(json["item_info_no"]);
			int item_no = Util.ParseInt(json["item_no"]);
			int item_cnt = Util.ParseInt(json["item_cnt"]);
			int current_star = Util.ParseInt(json["current_star"]);
			GlobalData.Instance.UserInfo.AddItem(item_no, itemInfoNo, item_cnt);
			// Stars are set to the server's current total, not decremented here.
			GlobalData.Instance.UserInfo.mStar = current_star;
			next_step_callback(1);
			break;
		}
	}

	private void OnReceiveWeapon()
	{
	}

	private void ResultReceiveWeaponItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		switch (Status) {
		default:
			if (res.is_global_error) {
				next_step_callback(0);
			} else {
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = () => {
					next_step_callback(0);
				};
			}
			break;
		case 200: //OK
			LitJson.JsonData json = res.ResultJson;
			int itemInfoNo = Util.ParseInt(json["item_info_no"]);
			int item_no = Util.ParseInt(json["item_no"]);
			int item_cnt = Util.ParseInt(json["item_cnt"]);
			GlobalData.Instance.UserInfo.AddItem(item_no, itemInfoNo, item_cnt);
			next_step_callback(1);
			break;
		}
	}

	private void ReBuild()
	{
		// Re-runs SetData with the same table data, so counts, state and widgets are read again
		// from global data.
		SetData(mData);
	}

	private void WeaponMakePlay()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Equiment_catapult");
		// Unlike the other popups here, this one is instantiated without a parent.
		GameObject pupupObj = (GameObject) Instantiate(prefab);
		cPopupEquipCatapultMakingPlay PopupEquip = pupupObj.GetComponent<cPopupEquipCatapultMakingPlay>();
		PopupEquip.setData(mData, null);
	}
}
