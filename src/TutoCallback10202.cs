/*
 * Tutorial 10202 grants the tutorial gacha hero. Its only step queues the purchase on the shared
 * restore list and advances. The purchase itself, in the parameterless overload, locks the screen
 * and sends a shop buy request. ResultOriginalGotchaHeroRare handles the reply: it copies the new
 * currency totals and the first granted mercenary into the user info.
 */
using UnityEngine;
using System;
using LitJson;

public class TutoCallback10202 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(GiveGotchaTutorialHero)
			};

		return callback_list;
	}

	private void GiveGotchaTutorialHero(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cTutorialCallbackManager.RestoreCallbackList.Add(GiveGotchaTutorialHero);

		next_tuto_callback();
	}

	private void GiveGotchaTutorialHero() {
		ScreenLock.Instance.LockNetwork();
		// The lock taken just before is released when the protocol reports it has finished,
		// whether or not the request succeeded.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
		};
			
		Protocol.BuyShopItem(
			10518, 1, 1, string.Empty,string.Empty,
			new tNetworkReceiver(
				this, 
				ResultOriginalGotchaHeroRare, 
				cNetworkManager.ERetryType.ForceRetry
			)
		);
	}

	void ResultOriginalGotchaHeroRare(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			// Global errors skip the popup; other failures wait for the OK button before moving
			// the network queue on with 0.
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(
				DataString.Get("NETWORK_ERROR_NOTICE")
				, DataString.GetNetErrMsg(res)
				, Popup.Type.OK)
				.clickOk
				= () => {
					next_step_callback(0);
				};

			return;
		}

		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PremiumSummon1);
		JsonData jd = res.ResultJson;
		JsonData result = jd["result"];

		int add_gold = (int)result["add_gold"];
		int add_star = (int)result["add_star"];
		int add_ap = (int)result["add_ap"];
		int add_honor = (int)result["add_honor"];
		int add_hero_card = (int)result["add_hero_card"];

		int current_gold = (int)jd["current_gold"];
		int current_star = (int)jd["current_star"];
		int current_ap = (int)jd["current_ap"];

		JsonData item_array = result["items"];
		JsonData gained_mer_array = result["mercenaries"];
		JsonData gained_equip_array = result["equips"];

		JsonData mail_array = result["mail_box"];

		GlobalData.Instance.UserInfo.mGold = current_gold;
		GlobalData.Instance.UserInfo.mStar = current_star;
		GlobalData.Instance.UserInfo.mAp = current_ap;

		int new_mer_no = -1;
		int mercenary_info_no = -1;
		// Only the first entry is read; with an empty array both numbers stay -1 and are passed to
		// AddNewHero as they are.
		for ( int it = 0; it < gained_mer_array.Count; ++it )
		{
			new_mer_no = (int)gained_mer_array[it]["mercenary_no"];
			mercenary_info_no = (int)gained_mer_array[it]["mercenary_info_no"];
			break;
		}

		cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(new_mer_no, mercenary_info_no);

		next_step_callback(1);
	}
}
