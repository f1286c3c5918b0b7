/*
 * Observes SocketIOController and handles server notifications, whose cmd is Noti; each one
 * carries a noti_type and a channel name in message. Leave and join requests are forwarded to
 * cChatManager. Leaving a channel that starts with 'g', or a forced guild withdrawal, also resets
 * local guild data and the user's hired-hero status.
 */
using System;
using UnityEngine;


public class SocketIONotifier : MonoBehaviour, IObserver
{
	public enum ENotiType
	{
		LeaveChannel = 1,
		JoinChannel = 2,
		GuildForceWithdrawal = 3,
	};

	void Awake()
	{
	}

	void Start()
	{
		// Registered in Start, so notifications routed before Start are not seen.
		SocketIOController.Instance.AddObserver(this);
	}

	void Update()
	{
	}


	public void UpdateSubject(cSubjectParam param)
	{
		if( param is cSocketReceiveParam )
		{
			cSocketReceiveParam receive_param = param as cSocketReceiveParam;
			if( receive_param.Cmd != SocketIOController.ESocketCmd.Noti )
			{
				return;
			}
			LitJson.JsonData json_data = receive_param.JsonData;
			doRoute (json_data); 
		}
	}
	
	
	private void doRoute(LitJson.JsonData json_data)
	{
		LitJson.JsonData noti_data = json_data["data"];

		// noti_type values outside 1 to 3 match no case and are ignored.
		ENotiType e_noti = (ENotiType)(int)noti_data["noti_type"];

		switch(e_noti)
		{
		case ENotiType.LeaveChannel:
			doRouteLeaveChannel(noti_data);
			break;

		case ENotiType.JoinChannel:
			doRouteJoinChannel(noti_data);
			break;

		case ENotiType.GuildForceWithdrawal:
			doRouteGuildForceWithdrawal(noti_data);
			break;
		}
	}

	private void doRouteLeaveChannel(LitJson.JsonData noti_data)
	{
		string channel = (string)noti_data["message"];
		cChatManager.Instance.SendLeaveChannel(channel);

		//참여 채팅방을 전체 채팅채널로 re-default
		cChatManager.cChatInfo info = cChatManager.Instance.GetChatInfo(channel);
		if (info != null) {
			// Resets the stored channel to its first character plus "0", so 'g15' becomes "g0";
			// channel must be non-empty because its first character is read.
			info.Channel = channel[0] + "0";
		}

		//길드탈퇴의 경우 UserInfo및 길드정보 refresh 해줌
		if(channel[0] == 'g')
		{
			GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = null;
			GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = new GuildInfo();

			// 영웅 대기중 => 대기중
			GlobalData.Instance.UserInfo.ChangeStatusHireHeroToActive();
		}
	}

	private void doRouteJoinChannel(LitJson.JsonData noti_data)
	{
		string channel = (string)noti_data["message"];
		cChatManager.Instance.SendJoinChannel(channel);
	}

	private void doRouteGuildForceWithdrawal(LitJson.JsonData noti_data)
	{
		string channel = (string)noti_data["message"];
		cChatManager.Instance.SendLeaveChannel(channel);



		//참여 채팅방을 전체 채팅채널로 re-default
		cChatManager.cChatInfo info = cChatManager.Instance.GetChatInfo(cChatManager.EChatType.GUILD);
		if (info != null) {
			info.Channel = "g0";
		}

		GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();

		GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = null;
		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = new GuildInfo();

		// 영웅 대기중 => 대기중
		GlobalData.Instance.UserInfo.ChangeStatusHireHeroToActive();
	}

}
