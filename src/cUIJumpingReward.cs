/*
 * Lists the jumping reward groups in a scroll view and asks the server to grant the one the player
 * picks. A touched row must pass three gates before the request is sent: not already received,
 * eligible, and confirmed in a yes/no popup. ResultReceiveJumpingReward stores the returned state
 * and reward list in cTutorialManager. The OnFinish handler reads that list back to add the
 * rewards to the user, then shows one gain popup per reward in turn and closes this popup after
 * the last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cUIJumpingReward : PopupBase
{
	public UIDraggablePanel2 RewardSetScrollView;
	
	List<DataFormJumpingReward> m_listJumpingReward;

	public override void Start()
	{
		base.Start ();
		
		MakeScrollListJumpingReward();
		MakeRewardSetScrollView();
	}

	void MakeScrollListJumpingReward()
	{
		m_listJumpingReward = GameData.Instance.mJumpingReward.ToListByGroupOnlyOne();
	}
	
	void MakeRewardSetScrollView()
	{
		if (m_listJumpingReward == null)
			return;

		// Each row is bound by index into m_listJumpingReward. A null list leaves the view
		// uninitialised.
		RewardSetScrollView.Init(m_listJumpingReward.Count,
		(item, index)=>{
			cUIJumpingRewardListItem ui = item.Target.GetComponent<cUIJumpingRewardListItem>();
			ui.SetData(m_listJumpingReward[index]);
			ui.TouchCallback = CallbackItemTouch;
		});
	}
	
	void CallbackItemTouch(DataFormJumpingReward data)
	{
		if (data == null)
			return;
		
		if (cTutorialManager.Instance.JumpingRewardFlag == cTutorialManager.EReceiveReward.Received)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ALREADY_RECEIVE_REWARD"));
			return;
		}
		
		bool is_check = cTutorialManager.Instance.IsPossibleReceiveJumpingReward;
		if (is_check == false)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_TUTORIAL_NEED_GUILD_TUTO_COMPLETE"));
			return;
		}
		
		// The confirmation text puts the group's title in place of <>SET<>.
		Popup m_popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_TUTORIAL_ASK_GET_JUMPING_HERO","<>SET<>", data.title), Popup.Type.YESNO);
		m_popup.clickOk = delegate (){
			ScreenLock.Instance.LockNetwork();
			// OnFinish is assigned before the request is sent. The screen is unlocked on every
			// outcome, but rewards are added and shown only when is_success is true.
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock(); 
				if(is_success)
				{
					AddRewardData();

					StartCoroutine(RoutineShowGainPlay());
				}
			};
			Protocol.ReceiveJumpingReward(data.group_info_no, new tNetworkReceiver(this, ResultReceiveJumpingReward, cNetworkManager.ERetryType.ForceRetry));
		};
	}
	
	void ResultReceiveJumpingReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// Status 200 rebuilds JumpingRewardData from this response before calling
		// next_step_callback(1); AddRewardData and RoutineShowGainPlay read that data. Any other
		// status passes 0: at once for a global error, otherwise after the player dismisses the
		// error popup.
		var status = res.Status;
		if (status == 200)
		{
			var json = res.ResultJson;
			int receive_state = (int) json["jumping_reward"];
			cTutorialManager.Instance.SetJumpingRewardFlag((cTutorialManager.EReceiveReward) receive_state);
			cTutorialManager.Instance.JumpingRewardData.Build(json);
			
			next_step_callback(1);
		}
		else
		{
			if (res.is_global_error)
				next_step_callback(0);
			else
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() 
				{
					next_step_callback(0);
				};
		}
	}

	/// <summary>
	/// Equipment and heroes are added only when their data form exists and are otherwise skipped.
	/// Every other type is added as an item count.
	/// </summary>
	void AddRewardData()
	{
		tTutoJumpingReward jumping_reward = cTutorialManager.Instance.JumpingRewardData;
		for (int i = 0; i < jumping_reward.reward_list.Count; ++i)
		{
			int target_type = jumping_reward.reward_list[i].target_type;
			int target_no = jumping_reward.reward_list[i].target_no;
			int target_info_no = jumping_reward.reward_list[i].target_info_no;
			int target_cnt = jumping_reward.reward_list[i].target_cnt;
			int[] extra_additive_info_nos = new int[]{jumping_reward.reward_list[i].extra_additive_info_no1,
				jumping_reward.reward_list[i].extra_additive_info_no2};

			if (target_type == Types.REWARD_TYPE_EQUIP) // Equip
			{
				DataFormEquip equip = GameData.Instance.mEquip.Get(target_info_no);
				if (equip != null)
				{
					var param = new cEquipInfo(target_no, equip, 0, 0, 0, target_cnt, 
						cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_nos, true);
					GlobalData.Instance.UserInfo.AddEquip (param, true);
				}
			}
			else if (target_type == Types.REWARD_TYPE_HERO) // Hero
			{
				DataFormHero hero = cDataUtil.GetDataFormHero(target_info_no);
				if (hero != null)
				{
					GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);
				}
			}
			else
			{
				GlobalData.Instance.UserInfo.AddItemAddCount(target_no, target_info_no, target_cnt);
			}
		}
	}

	/// <summary>
	/// Shows the rewards one at a time and waits for each popup to close before the next. This
	/// popup closes after the last one.
	/// </summary>
	private IEnumerator RoutineShowGainPlay()
	{
		tTutoJumpingReward jumping_reward = cTutorialManager.Instance.JumpingRewardData;
		for (int i = 0; i < jumping_reward.reward_list.Count; ++i)
		{
			int target_type = jumping_reward.reward_list[i].target_type;
			int target_no = jumping_reward.reward_list[i].target_no;
			int target_info_no = jumping_reward.reward_list[i].target_info_no;
			int target_cnt = jumping_reward.reward_list[i].target_cnt;
			int[] extra_additive_info_nos = new int[]{jumping_reward.reward_list[i].extra_additive_info_no1,
				jumping_reward.reward_list[i].extra_additive_info_no2};

			yield return StartCoroutine(RoutineShowGainPopup(target_type, target_no, target_info_no, target_cnt, extra_additive_info_nos));
		}
		
		ClosePopup();
	}

	private IEnumerator RoutineShowGainPopup(int target_type, int target_no, int target_info_no, int target_cnt, int[] extra_additive_info_nos)
	{
		bool is_close = false;
		if (target_type == Types.REWARD_TYPE_EQUIP) // Equip
		{
			DataFormEquip form_equip = GameData.Instance.mEquip.Get(target_info_no);
			if (form_equip != null)
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
				var popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				var equip_ui = popup_obj.GetComponent<cRoulleteEquip>();
				var equip_info = new cEquipInfo(target_no, form_equip, 0, 0, 0, target_cnt, 
					cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_nos, true);
				equip_ui.setData(equip_info, false, 255);
				equip_ui.closedCallback = delegate()
				{
					is_close = true;
				};
			}
			else
				is_close = true;
		}
		else if (target_type == Types.REWARD_TYPE_HERO) // Hero
		{
			DataFormHero hero = cDataUtil.GetDataFormHero(target_info_no);
			if (hero != null)
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
				GameObject mShowCharacterObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				var RoulletHero = mShowCharacterObj.GetComponent<cRoulleteCharacter>();
				// Clicking the hero popup closes it, which fires closedCallback and ends the wait.
				RoulletHero.OnClickCallback = delegate(){ RoulletHero.ClosePopup(); };
				
				RoulletHero.closedCallback = delegate() { is_close = true; };
				RoulletHero.setData(hero, true, 220f, 2);
			}
			else
				is_close = true;
		}
		else
		{
			var item_info = new cItemInfo (target_no, target_info_no, true);
			item_info.mCount = target_cnt;
			if (item_info.mForm != null)
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
				var popup_obj = NGUITools.AddChild (UICamera.popupEventHandler.gameObject, prefab);
				var ui = popup_obj.GetComponent<cUIPopupRewardItem> ();
				
				ui.setData (DataString.Get ("UI_LABEL_GET_REWARD_TITLE"), item_info);
				ui.closedCallback = delegate (){ is_close = true; };
				
				LocalDefine.WaitFrameDropWithTweenAutoTouchLock (popup_obj, ui);
			}
			else
				is_close = true;
		}

		// Waits until the popup's close callback fires. If no popup was made, the flag is
		// already set.
		while (is_close == false)
			yield return 0;
	}
}
