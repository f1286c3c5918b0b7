/*
 * Guild information screen for GuildDataInfo.CurrentGuildDetailInfo, showing its header, level
 * buffs, member list and a join button. The join button appears only when the player has no guild.
 * OnJoinRequestButton picks one of three flows: cancel a pending request, join directly when
 * join_type is 1, or send a join request. Each flow assigns Protocol.OnFinish and then queues
 * requests. Their Result* handlers update GlobalData.Instance.GuildDataInfo and pass 1 or 0 to the
 * next step. After a successful join, a second batch (attendance, my info, guild info) runs, then
 * the UI is rebuilt and the attendance popup is offered.
 */
using UnityEngine;

using System;

using LitJson;

public class cUIGuildInfo : MonoBehaviour
{
	public UIDraggablePanel2 GuildMemberScrollView		= null;
	public UILabel InfoGuildName							= null;
	public UILabel InfoMasterName							= null;
	public UILabel InfoDescription						= null;
	public UITexture InfoGuildIcon						= null;
	public UILabel InfoGuildLevel							= null;
	public UILabel InfoGuildMemberCount					= null;
	public UILabel GoldBuff								= null;
	public UILabel ItemBuff								= null;
	public UILabel JoinRequestText						= null;
	public UIImageButton JoinRequestButton				= null;
	
	public UISprite BG1									= null;
	
	/// <summary>
	/// Holder for the top currency bar that Start builds.
	/// </summary>
	[SerializeField] public GameObject mTopInfoObject;

	private int buildCount = 0;
	
	void Awake()
	{

	}
	
	void Start()
	{
		// The top bar is built before the guild UI; both happen once, when the screen starts.
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP);

		this.BuildUI();
	}
	
	void Update()
	{

	}
	
	private void BuildUI()
	{
		this.BuildInfoUI();
		this.BuildGuildMemberList();
	}
	
	private void BuildInfoUI()
	{
		GuildInfo info = GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo;

		// mGuildNo 0 means the player belongs to no guild. Only then is the join button shown, and
		// the background height differs between the two layouts (508 vs 589).
		if (GlobalData.Instance.UserInfo.mGuildNo == 0)
		{
			BG1.height = 508;

			this.JoinRequestButton.gameObject.SetActive(true);

			// 가입 요청 중이냐?
			if (Util.IsContainJoinRequestGuildList(info.guild_no) == true)
			{
				this.JoinRequestText.text = string.Format("{0} {1}", DataString.Get("UI_TEXT_GUILD_JOIN_REQUEST"), DataString.Get("UI_TEXT_CANCEL"));
			}
			else
			{
				// 가입 타입에 따라..
				if (info.join_type == 1)
				{
					this.JoinRequestText.text = DataString.Get("UI_TEXT_GUILD_JOIN");
				}
				else
				{
					this.JoinRequestText.text = DataString.Get("UI_TEXT_GUILD_JOIN_REQUEST");
				}
			}
		}
		else
		{
			BG1.height = 589;

			this.JoinRequestButton.gameObject.SetActive(false);
		}



		int level = info.level;
		// Buff values come from the table row for the guild's level; for example, a gold_buff of 5
		// shows as "+5%".
		DataFormGuildInfo df = GameData.Instance.mGuildInfo.Get(level);
		
		this.InfoGuildName.text = info.guild_name;
		this.InfoMasterName.text = info.master_nick_name;
		this.InfoDescription.text = info.description;
		this.InfoGuildIcon.mainTexture = Util.getGuildSymbolTex(info.icon);
		this.InfoGuildLevel.text = string.Format("LV.{0}", level);
		// For example, 12 members out of 30 shows as "12/30".
		this.InfoGuildMemberCount.text = string.Format("{0}/{1}", info.member_cnt, info.max_member_cnt);
		this.GoldBuff.text = string.Format("+{0}%", df.gold_buff);
		this.ItemBuff.text = string.Format("+{0}%", df.item_buff);
	}
	
	private void BuildGuildMemberList()
	{
		GuildInfo guild_info = GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo;
		
		int item_count = guild_info.MemberList.list.Count;
		// Each visible row is filled from the member list by index. A row's RefreshCallback
		// rebuilds the whole list from the current CurrentGuildDetailInfo.
		this.GuildMemberScrollView.Init(item_count, (UIListItem item, int index) =>
		                   {
									cUIGuildMemberListItem reward_item = item.Target.GetComponent<cUIGuildMemberListItem>();
									reward_item.SetData(guild_info.MemberList.list[index], true);
									reward_item.RefreshCallback = this.BuildGuildMemberList;
							   }
		);
	}
	
	private void OnJoinRequestButton()
	{
		// The action time is saved before any check, so a refused attempt also updates it.
		cCustomPrefs.SetInt(PlayerPrefsString.GetGuildJoinActionTime(), cTime.Now_Unix);
		GuildInfo guild_info = GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo;
		// A full guild, e.g. 30/30 members, is refused locally without contacting the server;
		// a request already sent to it can still be cancelled below.
		if (guild_info.member_cnt >= guild_info.max_member_cnt && Util.IsContainJoinRequestGuildList(guild_info.guild_no) == false)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_JOIN_IMPOSSIBLE_MAX_MEMBER"));
			return;
		}
		
		// 가입 요청 중이냐?
		if (Util.IsContainJoinRequestGuildList(guild_info.guild_no) == true)
		{
			// After Yes, two requests are queued in order: the cancel, then a fresh join request
			// list. OnFinish handles the outcome of the whole batch.
			Popup.Show(DataString.Get("UI_TEXT_GUILD_JOIN_REQUEST"), DataString.Get("UI_POPUP_GUILD_JOIN_CANCEL_ASK"), Popup.Type.YESNO).clickOk =
				delegate
				{
					int guild_no = guild_info.guild_no;
					
					ScreenLock.Instance.LockNetwork();
					
					Protocol.OnFinish = delegate(bool is_success)
					{
						ScreenLock.Instance.UnLock();
						
						if (is_success == true)
						{
							// Rebuilding only the info part is enough here to switch the button
							// label back from cancel.
							this.BuildInfoUI();
						}
						else
						{
							// 에러가 터지면.. 내 길드 정보르 ㄹ체크해서 정상적으로 붙어있으면 가입 처리...
							if (Protocol.GetResult(9205).Status == 402)
							{
								ScreenLock.Instance.LockNetwork();
								Protocol.OnFinish = delegate(bool is_success2)
								{
									ScreenLock.Instance.UnLock();
									
									if (is_success2 == true)
									{
										// The stored previous guild level is reset to 0 on
										// joining.
										cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);
										this.BuildUI();

										// 가입 완료
										Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_JOIN_SUCCESS")).clickOk =
										delegate
										{
											this.ShowGuildAttendance();
										};
									}
								};
								
								// 내 길드 번호 넣어서....
								GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no = guild_no;
								// The three requests run in order. ResultGuildInfo then refreshes
								// MyGuildInfo and MyGuildDetailInfo only when the guild matches
								// UserInfo.mGuildNo.
								Protocol.GuildSetAttendance(new tNetworkReceiver(this, this.ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));
								Protocol.GuildMyInfo(new tNetworkReceiver(this, this.ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
								Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
							}
						}
					};

					// guild_no is taken when Yes is pressed, from the guild info captured by the
					// click.
					Protocol.GuildJoinRequestCancel(guild_no, new tNetworkReceiver(this, this.ResultGuildJoinRequestCancel, cNetworkManager.ERetryType.ForceRetry));
					Protocol.GuildJoinRequestList(new tNetworkReceiver(this, this.ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
				};

			return;
		}
		
		// 가입 타입에 따라..
		if (guild_info.join_type == 1)
		{
			string body = DataString.Get("UI_POPUP_GUILD_JOIN_ASK");

			Popup.Show(body, Popup.Type.YESNO).clickOk =
				delegate
					{
						int guild_no = guild_info.guild_no;
						
						ScreenLock.Instance.LockNetwork();
						
						Protocol.OnFinish = delegate(bool is_success)
						{
							ScreenLock.Instance.UnLock();
							
							if (is_success == true)
							{
								ScreenLock.Instance.LockNetwork();
								
								Protocol.OnFinish = delegate(bool is_success2)
								{
									ScreenLock.Instance.UnLock();
									
									if (is_success2 == true)
									{
										cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);
										this.BuildUI();
										cUIRootPopup.checkAchieveAlert();


										// 가입 완료
										Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_JOIN_SUCCESS")).clickOk =
										delegate
										{
											// 출석 정보 받으러 가기
											this.ShowGuildAttendance();
										};

									}
								};
								
								Protocol.GuildSetAttendance(new tNetworkReceiver(this, this.ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));
								Protocol.GuildMyInfo(new tNetworkReceiver(this, this.ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
								Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
							}
						};

						Protocol.GuildJoinRequest(guild_no, new tNetworkReceiver(this, this.ResultGuildJoinRequest, cNetworkManager.ERetryType.ForceRetry));
					};
		}
		else
		{
			// Request flow: after GuildJoinRequest succeeds, only the join request list is
			// refetched. On success, the guild is marked as new content and BuildUI shows the
			// cancel label.
			string body = DataString.Get("UI_POPUP_GUILD_JOIN_REQUEST_ASK");

			Popup.Show(body, Popup.Type.YESNO).clickOk =
				delegate
					{
						int guild_no = guild_info.guild_no;
						
						ScreenLock.Instance.LockNetwork();
						
						Protocol.OnFinish = delegate(bool is_success)
						{
							ScreenLock.Instance.UnLock();
							
							if (is_success == true)
							{
								ScreenLock.Instance.LockNetwork();
								
								Protocol.OnFinish = delegate(bool is_success2)
								{
									ScreenLock.Instance.UnLock();
									
									if (is_success2 == true)
									{
										// 가입 신청 완료
										Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_JOIN_REQUEST"));
										cNavNewContentManager.SetGuildJoinRequest(guild_no);
										cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Guild);
										this.BuildUI();
									}
								};
								
								Protocol.GuildJoinRequestList(new tNetworkReceiver(this, this.ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
							}
						};

						Protocol.GuildJoinRequest(guild_no, new tNetworkReceiver(this, this.ResultGuildJoinRequest, cNetworkManager.ERetryType.ForceRetry));
					};
		}
	}
	
	private void ShowGuildAttendance()
	{
		// MyGuildDetailInfo is only set by ResultGuildInfo for the player's own guild, so the
		// popup is skipped until that has happened.
		if (GlobalData.Instance.GuildDataInfo == null || GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo == null)
		{
			return;
		}

		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_guild_Attendance_Info_New");
		// The attendance popup is added as a child of the popup event handler's object.
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
	}

	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	/// <summary>
	/// Every Result* handler here follows one pattern. A global error passes 0 at once, any other
	/// error shows a popup and passes 0 after OK, and a 200 stores the data and passes 1.
	/// </summary>
	private void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		
		// The action time and the local day of the month (1 to 31) are saved.
		cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceActionTime(), cTime.Now_Unix);
		cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceDate(), DateTime.Now.Day);
		
		// Attendance data is replaced by a new object rather than merged.
		GlobalData.Instance.GuildDataInfo.GuildAttendanceData = new tGuildAttendanceData();
		GlobalData.Instance.GuildDataInfo.GuildAttendanceData.Build(json);
		
		next_step_callback(1);
	}

	private void ResultGuildJoinRequest(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}

		// A successful join request also sends a custom tracking event.
		cAdjustManager.Instance.TrackEventForCustomEvent ("ADJUST_EVENT_TOKEN");
		
		next_step_callback(1);
	}
	
	private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		
		GuildInfo info = new GuildInfo();
		info.Build(json);
		
		// 정보 갱신
		if (info.guild_no == GlobalData.Instance.UserInfo.mGuildNo)
		{
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = info;
		}
		
		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = info;

		next_step_callback(1);
	}
	
	private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;
		
		// Replaced by a new object built from the reply.
		GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
		GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json);
		
		next_step_callback(1);
	}
	
	private void ResultGuildJoinRequestList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		// The whole list is rebuilt from the reply, so a cancelled request drops out of it.
		GlobalData.Instance.GuildDataInfo.JoinRequestList = new GuildJoinRequestList();
		GlobalData.Instance.GuildDataInfo.JoinRequestList.Build(res.ResultJson);
		
		next_step_callback(1);
	}
	
	private void ResultGuildJoinRequestCancel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;
		
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}

		// The cancel reply carries nothing that is read; only the status matters.
		next_step_callback(1);
	}
}
