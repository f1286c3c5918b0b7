/*
 * Tutorial 10301 grants a tutorial landmark. Its step queues two restore entries, the grant and
 * then a return to the Lobby scene, and advances. The grant sends a land-explore request. On
 * success, ResultExplorer builds the land info from the reply, moves the network queue on, and
 * then sends a register request for that land.
 */
using UnityEngine;
using System;
using LitJson;

public class TutoCallback10301 : TutoCallbackBase {

	public override cUITutorial.TutorialCallbackDelegate[] GetCallback() {
		cUITutorial.TutorialCallbackDelegate[] callback_list = 
				new cUITutorial.TutorialCallbackDelegate[]{
				//0
				 new cUITutorial.TutorialCallbackDelegate(GiveTutorialLandmark)
			};

		return callback_list;
	}

	private void GiveTutorialLandmark(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback) {
		cTutorialCallbackManager.RestoreCallbackList.Add(GiveTutorialLandmark);
		cTutorialCallbackManager.RestoreCallbackList.Add(GoLobby);

		next_tuto_callback();
	}

	private void GiveTutorialLandmark() {
		int quest_city_no = -758299;
		int quest_field_no = 1242753;
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
		};
		Protocol.NewLandExplorer(
			quest_city_no, quest_field_no, false, true
			, new tNetworkReceiver(this, ResultExplorer, cNetworkManager.ERetryType.ForceRetry)
		);
	}

	void ResultExplorer(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;

		if ( status != 200 )
		{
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

		JsonData jd = res.ResultJson;

		tNewLandInfo new_land_info = new tNewLandInfo();
		new_land_info.Build(jd["land_info"]);
		// The queue is advanced with 1 before the register request is sent, so that request goes
		// out after this result has already been reported.
		next_step_callback(1);

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
		};
		Protocol.NewLandRegister(
			new_land_info.land_name, new_land_info.land_seq
			, new_land_info.land_type, 0
			, new tNetworkReceiver(this, null, cNetworkManager.ERetryType.ForceRetry)
		);
	}

	private void GoLobby() {
		SceneChanger.LoadLevel("Lobby");
	}
}
