/*
 * Popup for an exchangeable strengthen-stone material: it shows the item and its held count
 * against the amount the exchange needs, and offers exchange or a route to the NewLand screen.
 * SetData stores the item and the exchange entry before BuildUI runs. The exchange button checks
 * the material, locks the screen and sends one exchange request. The reply handler updates the
 * inventory, opens a reward popup by reward type and reports the step result; on success, the
 * labels are rebuilt and AfterExchangeItemCallback runs.
 */
using System;
using UnityEngine;

public class cUIInventoryItemTouchByMaterialStrengthenStone : PopupBase
{
	public delegate void InventoryItemDelegate();

	public cUIInventoryItemTouchByMaterialStrengthenStone.InventoryItemDelegate AfterExchangeItemCallback;

	[SerializeField]
	public UISprite Icon;

	[SerializeField]
	public UILabel Count;

	[SerializeField]
	public UILabel Count2;

	[SerializeField]
	public UILabel Name;

	[SerializeField]
	public UILabel Desc;

	private cItemInfo mItemInfo;

	private cExchangeItemInfoList.cExchangeItemInfo mExchangeItemInfo;

	public void SetData(cItemInfo item_info, cExchangeItemInfoList.cExchangeItemInfo exchange_item_info)
	{
		this.mItemInfo = item_info;
		this.mExchangeItemInfo = exchange_item_info;
		this.BuildUI();
	}

	private void BuildUI()
	{
		// The required count shown comes from a lookup by this item's own info number, not from
		// mExchangeItemInfo. With no entry, a message is shown and the popup closes before any
		// label is set.
		cExchangeItemInfoList.cExchangeItemInfo exchangeInfoItem = GlobalData.Instance.mEvoPieceExchangeInfo.GetExchangeInfoItem(this.mItemInfo.mItemInfoNo);
		if (exchangeInfoItem == null)
		{
			Popup.Show(DataString.Get("교환 목록에 없는 아이템 입니다."));
			base.ClosePopup();
			return;
		}
		// For example, 3 held and 5 required gives "<de3242>3<e1f3fd> / 5".
		this.Count2.text = LocalDefine.GetConcatString(new object[]
		{
			"<de3242>",
			this.mItemInfo.mCount,
			"<e1f3fd> / ",
			exchangeInfoItem.material_item_cnt
		});
		this.Icon.spriteName = this.mItemInfo.mForm.icon;
		this.Count.text = this.mItemInfo.mCount.ToString("#,##0");
		this.Name.text = this.mItemInfo.mForm.name;
		this.Desc.text = this.mItemInfo.mForm.GetItemDesc(1);
	}

	private void GainStrengthenStone()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.NewLand);
	}

	private void DoExchangeStrengthenStone()
	{
		cItemInfo itemByItemInfoNo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(this.mExchangeItemInfo.material_item_info_no);
		// A missing material item counts as not enough, as does a held count below the required
		// count.
		if (itemByItemInfoNo == null || itemByItemInfoNo.mCount < this.mExchangeItemInfo.material_item_cnt)
		{
			Popup.Show(DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_TITLE"), DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_PHRASE1"));
		}
		else
		{
			ScreenLock.Instance.LockNetwork();
			// Set before the request, so the lock just taken is released when the protocol
			// finishes, success or not. On success, BuildUI re-reads the counts.
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success)
				{
					this.BuildUI();
					if (this.AfterExchangeItemCallback != null)
					{
						this.AfterExchangeItemCallback();
					}
				}
			};
			DataFormItemExchangeInfo dataFormItemExchangeInfo = GameData.Instance.mItemExchangeInfo.Get(this.mExchangeItemInfo.item_exchange_info_no);
			// Asks for one exchange, using the exchange type from the game data entry, with forced
			// retry.
			Protocol.ExchangeItemTrade(dataFormItemExchangeInfo.item_exchange_type, this.mExchangeItemInfo.item_exchange_info_no, 1, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultExchangeFieldRewardItem), cNetworkManager.ERetryType.ForceRetry));
		}
	}

	private void ResultExchangeFieldRewardItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		// Non-200 replies report 0: at once for a global error, otherwise after the error popup's
		// OK is pressed.
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		LitJson.JsonData resultJson = res.ResultJson;
		int no = Util.ParseInt(resultJson["material_item_no"]);
		int cnt = Util.ParseInt(resultJson["material_item_cnt"]);
		int target_type = Util.ParseInt(resultJson["target_type"]);
		int target_no = Util.ParseInt(resultJson["target_no"]);
		int info_no = Util.ParseInt(resultJson["target_info_no"]);
		int target_cnt = Util.ParseInt(resultJson["target_cnt"]);
		// Extra additive values start from a copy of the default array; only keys present in the
		// reply replace slots 0 and 1.
		int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
		if (resultJson.ContainKey("extra_additive_info_no1"))
		{
			extra_additive_info_no[0] = Util.ParseInt(resultJson["extra_additive_info_no1"]);
		}
		if (resultJson.ContainKey("extra_additive_info_no2"))
		{
			extra_additive_info_no[1] = Util.ParseInt(resultJson["extra_additive_info_no2"]);
		}
		cItemInfo itemByItemInfoNo = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(this.mExchangeItemInfo.material_item_info_no);
		// Passes the server's material_item_cnt to AddItem for the held material item.
		GlobalData.Instance.UserInfo.AddItem(itemByItemInfoNo.mItemNo, itemByItemInfoNo.mItemInfoNo, cnt);
		// Equipment and hero rewards get their own popups, and every other reward type is handled
		// as an item. Each branch skips the popup and the inventory add when its game data is
		// missing.
		switch (target_type)
		{
		case Types.REWARD_TYPE_EQUIP:
		{
			DataFormEquip dataFormEquip = GameData.Instance.mEquip.Get(info_no);
			if (dataFormEquip != null)
			{
				GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
				GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
				cRoulleteEquip roulleteEquip = popupObject.GetComponent<cRoulleteEquip>();
				cEquipInfo equipInfo = new cEquipInfo(target_no, dataFormEquip, 0, 0, 0, target_cnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, true);
				GlobalData.Instance.UserInfo.AddEquip(equipInfo, true);
				roulleteEquip.setDataFromProductEquip(equipInfo, false, 255f);
				roulleteEquip.closedCallback = delegate
				{
				};
			}
			break;
		}
		case Types.REWARD_TYPE_HERO:
		{
			DataFormHero dataFormHero = cDataUtil.GetDataFormHero(info_no);
			if (dataFormHero != null)
			{
				GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
				GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
				cRoulleteCharacter RoulletHero = popupObject.GetComponent<cRoulleteCharacter>();
				RoulletHero.OnClickCallback = delegate
				{
					// Clicking the hero popup closes it.
					RoulletHero.ClosePopup();
				};
				GlobalData.Instance.UserInfo.AddNewHero(target_no, info_no);
				RoulletHero.setData(dataFormHero, true, 220f, 2);
				RoulletHero.closedCallback = delegate
				{
				};
			}
			break;
		}
		default:
		{
			cItemInfo itemInfo = new cItemInfo(target_no, info_no, true);
			itemInfo.mCount = target_cnt;
			if (itemInfo.mForm != null)
			{
				GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
				GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
				cUIPopupRewardItem rewardPopup = popupObject.GetComponent<cUIPopupRewardItem>();
				GlobalData.Instance.UserInfo.AddItem(itemInfo);
				rewardPopup.setData(DataString.Get("UI_TEXT_GAIN_INFO"), itemInfo);
			}
			break;
		}
		}
		// Passes 1 to report success once the inventory and popups are set up.
		next_step_callback(1);
	}
}
