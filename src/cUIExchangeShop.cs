/*
 * Exchange shop popup that trades material items for rewards. Start loads the exchange entries of
 * exchange type 3, sets up the top currency bar and binds one list row per entry. A row click goes
 * to DoExchangeItem, which checks the material count locally, locks the screen and sends a
 * one-unit trade request. The server reply arrives in ResultExchangeFieldRewardItem, which updates
 * the local inventory and opens a reward popup matching the target type.
 */
using UnityEngine;
using System.Collections.Generic;
using static Protocol;
using LitJson;

public class cUIExchangeShop : PopupBase
{
	public GameObject TopAddInfo;
	public UIDraggablePanel2 ScrollView;

	List<DataFormItemExchangeInfo> mExchangeItemList;

	void Start()
	{
		mExchangeItemList = GameData.Instance.mItemExchangeInfo.ToListByItemExchangeType(3);

		Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		MakeScrollView();
	}
	
	void MakeScrollView()
	{
		// The fill delegate binds the row at the given index to that entry and wires its click to
		// the exchange handler.
		ScrollView.Init( mExchangeItemList.Count , delegate( UIListItem item , int index ) {
			cUIExchangeShopListItem ui_slot = item.Target.GetComponent<cUIExchangeShopListItem>();
			ui_slot.SetData(mExchangeItemList[index]);
			ui_slot.ClickItemCallback = DoExchangeItem;
		});
	}	

	void DoExchangeItem(DataFormItemExchangeInfo exchange_info)
	{
		cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(exchange_info.material_item_info_no);

		// A missing material item counts as having none, and the request is sent only when the
		// held count reaches the required count; for example, 5 held against 5 needed passes.
		if(item_info == null || item_info.mCount < exchange_info.material_item_cnt)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXCHANGE_MATERIAL_ITEM_LACK"));
			return;
		}
		
		ScreenLock.Instance.LockNetwork();
		// OnFinish releases the network lock whatever the outcome, because it receives the success
		// flag but does not check it.
		Protocol.OnFinish = delegate( bool is_success )
		{		
			ScreenLock.Instance.UnLock();
		};		
		
		// Trades exactly one unit and asks the network layer to force retries.
		Protocol.ExchangeItemTrade(exchange_info.item_exchange_type,exchange_info.item_exchange_info,1,new tNetworkReceiver(this,ResultExchangeFieldRewardItem, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultExchangeFieldRewardItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		// Any status other than 200 stops before local data is touched. A global error continues
		// the network queue at once with 0, and any other error waits until the player confirms
		// the error popup.
		if(status != 200)
		{
			if(res.is_global_error == true)
				next_step_callback.Invoke(0);
			else
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res ), Popup.Type.OK).clickOk = delegate() { next_step_callback.Invoke(0); };

			return;
		}
				
		LitJson.JsonData data = res.ResultJson;

		//0. 정보 획득
		int material_item_no = Util.ParseInt(data["material_item_no"]);
		int material_item_cnt = Util.ParseInt(data["material_item_cnt"]);
		int target_type = Util.ParseInt(data["target_type"]);
		int target_no = Util.ParseInt(data["target_no"]);
		int target_info_no = Util.ParseInt(data["target_info_no"]);
		int target_cnt = Util.ParseInt(data["target_cnt"]);
		// Both extra additive numbers stay 0 when the response leaves out their key.
		int[] extra_add_info_no = new int[2];

		if(data.ContainKey("extra_additive_info_no1"))
			extra_add_info_no[0] = Util.ParseInt(data["extra_additive_info_no1"]);
		if(data.ContainKey("extra_additive_info_no2"))
			extra_add_info_no[1] = Util.ParseInt(data["extra_additive_info_no2"]);

		//1. 재료 아이템이 사라짐
		cItemInfo material_item_info = GlobalData.Instance.UserInfo.GetItem(material_item_no);
		// The material change uses material_item_cnt from the response. The item is looked up here
		// by its unique item number, while the earlier check used the info number.
		GlobalData.Instance.UserInfo.AddItem(material_item_no,material_item_info.mItemInfoNo,material_item_cnt);

		//2. 룰렛 뿌려줌
		if(target_type == 2)//장비
		{
			
			DataFormEquip equip_info = GameData.Instance.mEquip.Get(target_info_no);
			
			if(equip_info != null)
			{
				GameObject popup_roullete = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
				GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_roullete);
				cRoulleteEquip RoulleteEquip = popup_object.GetComponent<cRoulleteEquip>();
				
				cEquipInfo newEquip = new cEquipInfo(target_no,equip_info
					, 0, 0, 0, target_cnt, cEquipInfo.INIT_SOCKET_ITEMS,
					0,
					0,
					cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
					extra_add_info_no, true);
				
				// The new equipment goes into the user's inventory before the roulette shows it.
				GlobalData.Instance.UserInfo.AddEquip(newEquip);
				RoulleteEquip.setDataFromProductEquip(newEquip);
				RoulleteEquip.closedCallback = delegate() {
				};
			}
		}
		else if(target_type == 3)//영웅
		{
			DataFormHero hero_info = cDataUtil.GetDataFormHero(target_info_no);
			
			if(hero_info != null)
			{
				GameObject popup_roullete = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
				GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_roullete);
				cRoulleteCharacter RoulletHero = popup_object.GetComponent<cRoulleteCharacter>();
				RoulletHero.OnClickCallback = delegate() {
					RoulletHero.ClosePopup();
				};
				
				GlobalData.Instance.UserInfo.AddNewHero(target_no,target_info_no);
				RoulletHero.setData(hero_info);
				RoulletHero.closedCallback = delegate() 
				{
				};
			}
		}
		else
		{
			// Any other target type is handled as a plain item, with its count set from
			// target_cnt.
			cItemInfo item_info = new cItemInfo(target_no,target_info_no, true);
			item_info.mCount = target_cnt;
			
			if(item_info != null)
			{
				GameObject item_prefab = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
				GameObject item_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, item_prefab);
				cUIPopupRewardItem item_reward = item_object.GetComponent<cUIPopupRewardItem>();
				GlobalData.Instance.UserInfo.AddItem(item_info);
				item_reward.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"),item_info);
				LocalDefine.WaitFrameDropWithTweenAutoTouchLock(item_object,item_reward);
				item_reward.closedCallback = delegate() 
				{
				};
			}
		}
		
		// Every successful reply reaches this line and advances the queue with 1, even when a data
		// lookup failed and no popup was shown.
		next_step_callback(1);
	}
}
