/*
 * Guild attendance popup that shows the guild's total attendance days and lets the player claim
 * today's attendance reward. The claim is refused locally when the received flag is 1 or 9.
 * Otherwise it locks the screen, sends the reward request and then a guild info request, and
 * unlocks in OnFinish. Each result handler retries on failure; the reward handler shows the reward
 * popup, and the guild info handler reloads the shared guild records.
 */
using UnityEngine;
using LitJson;
using static cGuildDataInfo;

public class cUIGuildAttendanceInfo : PopupBase 
{
	public UILabel TotalAttendanceCount;

	private void Start() 
	{
		TotalAttendanceCount.text = LocalDefine.GetConcatString(GlobalData.Instance.GuildDataInfo.MyGuildInfo.total_attendance_count,	DataString.Get("UI_DAY"));
	}

	private void OnAttendanceRewardInfo()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_Guild_Reward_Info");
		GameObject instance_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cGuildAttendanceRewardInfo guild_attendance_reward = instance_popup.GetComponent<cGuildAttendanceRewardInfo>();
		guild_attendance_reward.SetData(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.level);
	}

	private void OnReceiveReward()
	{
		// Flags 1 and 9 each show their own notice and send no request.
		if(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 1)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_ALREADY_RECEIVE_ATTENDANCE_REWARD"));
			return;
		}
		else if(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 9)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_NOT_RECEIVE_ATTENDANCE_REWARD"));
			return;
		}

		int my_guild_no = GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no;

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {	
			ScreenLock.Instance.UnLock();
		};
		Protocol.ReceiveGuildAttendanceReward(new tNetworkReceiver(this, ResultReceiveGuildAttendanceReward, cNetworkManager.ERetryType.ForceRetry));
		// Guild info is requested after the claim so that the shared detail record, including the
		// received flag checked above, gets reloaded.
		Protocol.GuildInfo(my_guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result_code = res.Status;

		// Global errors retry at once through next_step_callback(0); other errors retry only after
		// the player closes the error popup.
		if(result_code != 200)
		{
			if(res.is_global_error)
			{
				//강제 재시도.
				next_step_callback(0);
				return;
			}
			Popup pp = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pp.clickOk = () => {
				//강제 재시도.
				next_step_callback(0);
			};
			return;
		}

		GuildInfo guild_info = new GuildInfo();
		guild_info.Build(res.ResultJson);

		// MyGuildInfo and MyGuildDetailInfo are replaced only when the reply is for the player's
		// own guild, while CurrentGuildDetailInfo is replaced for any guild.
		if(guild_info.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
		{
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guild_info;
		}

		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guild_info;

		next_step_callback(1);
	}

	void ResultReceiveGuildAttendanceReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result_code = res.Status;

		if(result_code != 200)
		{
			if(res.is_global_error)
			{
				//강제 재시도.
				next_step_callback(0);
				return;
			}
			Popup pp = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pp.clickOk = () => {
				//강제 재시도.
				next_step_callback(0);
			};
			return;
		}

		// The whole reply body goes to rewardSimple, which shows it under the generic reward title
		// and tip.
		JsonData reward_data = res.ResultJson;

		string reward_tip = DataString.Get("UI_LABEL_MULTI_SIMPLE_REWARD_DESC");

		GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_REWARD"), reward_tip, reward_data, null);

		next_step_callback(1);
	}
}
