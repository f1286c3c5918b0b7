/*
 * Newer guild attendance popup. It shows today's and yesterday's attendance counts, a bar of
 * today's attendance over the member cap, a box icon graded by yesterday's count, a stamp on each
 * daily reward and on the perfect-attendance reward, and a claim button. Start keeps the player's
 * guild detail record and closes the popup if it is missing. Claiming sends the reward request and
 * then the guild info request, and OnFinish re-checks the claim button against the reloaded shared
 * data.
 */
using UnityEngine;
using LitJson;

public class cUIGuildAttendanceInfoNew : PopupBase 
{
	public cUIGuildDailyAttendanceRewardItem[] DailyRewardItem;
	public cUIGuildDailyAttendanceRewardItem PerpectRewardItem;
	public UILabel TodayAttendanceCount;
	public UILabel YesterDayAttendanceCount;
	public UIProgressBar AttendanceGraph;
	public UISprite YesterDayBoxIcon;
	public GameObject RewardButton;
	public GameObject RewardNoneButton;

	/// <summary>
	/// Holds a reference to the detail record from Start. ResultGuildInfo assigns a new object to
	/// the shared field, so this field keeps pointing at the old one.
	/// </summary>
	private GuildInfo mMyGuildDetailInfo;

	public override void Start()
	{
		base.Start();

		if (GlobalData.Instance.GuildDataInfo == null || GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo == null)
		{
			ClosePopup();
			return;
		}

		mMyGuildDetailInfo = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;

		BuildUI();
	}

	private void BuildUI()
	{
		// The count replaces the <>NO<> token in the person-count string.
		TodayAttendanceCount.text = DataString.Get("UI_LABEL_PERSON_NUMBER", "<>NO<>", mMyGuildDetailInfo.today_attendance_cnt);
		YesterDayAttendanceCount.text = DataString.Get("UI_LABEL_PERSON_NUMBER", "<>NO<>", mMyGuildDetailInfo.yesterday_attendance_cnt);
		BuildDailyRewardItem();
		// The count is cast to float before dividing so the bar gets a fraction: 12 of 30 members
		// gives 0.4. A member cap of 0 gives a non-finite value.
		AttendanceGraph.value = (float)mMyGuildDetailInfo.today_attendance_cnt / mMyGuildDetailInfo.max_member_cnt;
		YesterDayBoxIcon.spriteName = GetBoxIconName(mMyGuildDetailInfo.yesterday_attendance_cnt);
		SetRewardButton();
	}

	private void SetRewardButton()
	{
		// The received flag and the level are read from the shared record, so a call from OnFinish
		// sees reloaded values; the yesterday count below comes from mMyGuildDetailInfo.
		if(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 1)
		{
			RewardButton.SetActive(false);
			RewardNoneButton.SetActive(true);
			return;
		}
		else if(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 9)
		{
			RewardButton.SetActive(false);
			RewardNoneButton.SetActive(true);
			return;
		}

		// Yesterday's attendance must reach the table threshold for the guild level. With a
		// threshold of 10, 8 attendees leave the button disabled and 10 attendees enable it.
		int possibleRewardAttendanceCount = GameData.Instance.mGuildAttendanceRewardInfo.GetPossibleRewardAttendanceCount(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.level);

		if(mMyGuildDetailInfo.yesterday_attendance_cnt < possibleRewardAttendanceCount)
		{
			RewardButton.SetActive(false);
			RewardNoneButton.SetActive(true);
			return;
		}
		RewardButton.SetActive(true);
		RewardNoneButton.SetActive(false);
	}

	private string GetBoxIconName(int attendance_count)
	{
		// 25 or more gives Icon_48, 10 to 24 gives Icon_47, and anything lower gives Icon_46; for
		// example, 12 attendees gives Icon_47.
		if(attendance_count >= 25)
		{
			return "Icon_48";
		}
		else if(attendance_count >= 10)
		{
			return "Icon_47";
		}
		return "Icon_46";
	}

	private void BuildDailyRewardItem()
	{
		tGuildAttendanceData guild_data = GlobalData.Instance.GuildDataInfo.GuildAttendanceData;

		if(guild_data != null)
		{
			for(int i = 0; i < guild_data.reward_list.Count; ++i)
			{
				// An attendance_day of -1 marks the perfect-attendance reward, which is shown in
				// its own item rather than in the daily array.
				if(guild_data.reward_list[i].attendance_day == -1)
				{
					PerpectRewardItem.SetData(guild_data.reward_list[i]);

					// Achieved perfect attendance animates when is_current_attendance is set and
					// otherwise shows the fixed stamp. If perfect attendance is still reachable
					// the item gets no stamp; otherwise it gets an absence stamp.
					if(guild_data.is_perpect_attendance)
					{
						if(guild_data.is_current_attendance)
						{
							PerpectRewardItem.SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.ShowAttendance);
						}
						else
						{
							PerpectRewardItem.SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.Attendance);
						}
					}
					else if(guild_data.is_possible_perpect_attendance)
					{
						PerpectRewardItem.SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.None);
					}
					else
					{
						PerpectRewardItem.SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.Absence);
					}
				}
				else
				{
					// Days are 1-based, so day 1 goes to slot 0.
					int index = guild_data.reward_list[i].attendance_day - 1;

					if(DailyRewardItem == null || DailyRewardItem[index] == null)
					{
						continue;
					}

					DailyRewardItem[index].SetData(guild_data.reward_list[i]);

					// With attendance_cnt 3 and max_possible_attendance_count 5: days 1 and 2 get
					// the fixed stamp, day 3 gets the fixed or animated one, days 4 and 5 get
					// none, and day 6 onward gets the absence stamp.
					if(guild_data.reward_list[i].attendance_day < guild_data.attendance_cnt)
					{
						DailyRewardItem[index].SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.Attendance);
					}
					else if(guild_data.reward_list[i].attendance_day == guild_data.attendance_cnt)
					{
						if(guild_data.is_current_attendance)
						{
							DailyRewardItem[index].SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.ShowAttendance);
							guild_data.UpdateAttendanceResult(0);
						}
						else
						{
							DailyRewardItem[index].SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.Attendance);
						}
					}
					else if(guild_data.reward_list[i].attendance_day > guild_data.max_possible_attendance_count)
					{
						DailyRewardItem[index].SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.Absence);
					}
					else
					{
						DailyRewardItem[index].SetStampType(cUIGuildDailyAttendanceRewardItem.EStampType.None);
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the Popup_Guild_Member_Board popup without passing it any data.
	/// </summary>
	private void OnAttendanceMember()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_Guild_Member_Board");
		GameObject instance_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
	}

	private void OnAttendanceRewardInfo()
	{
		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_Guild_Reward_Info");
		GameObject instance_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cGuildAttendanceRewardInfo guild_attendance_reward = instance_popup.GetComponent<cGuildAttendanceRewardInfo>();
		guild_attendance_reward.SetData(mMyGuildDetailInfo.level);
	}

	private void OnReceiveReward()
	{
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

		// The guild number for the reload request comes from the record kept in Start.
		int my_guild_no = mMyGuildDetailInfo.guild_no;

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {	
			ScreenLock.Instance.UnLock();
			// Re-runs the button check after the replies, so the buttons reflect the reloaded
			// shared record.
			SetRewardButton();
		};
		Protocol.ReceiveGuildAttendanceReward(new tNetworkReceiver(this, ResultReceiveGuildAttendanceReward, cNetworkManager.ERetryType.ForceRetry));
		Protocol.GuildInfo(my_guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result_code = res.Status;

		// Global errors retry at once; other errors retry after the player dismisses the error
		// popup, so neither path gives up on the request.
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

		// Only the player's own guild updates MyGuildInfo and MyGuildDetailInfo. MyGuildDetailInfo
		// becomes a new object, and SetRewardButton reads that object next.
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

		JsonData reward_data = res.ResultJson;

		string reward_tip = DataString.Get("UI_LABEL_MULTI_SIMPLE_REWARD_DESC");

		GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_REWARD"), reward_tip, reward_data, null);

		next_step_callback(1);
	}
}
