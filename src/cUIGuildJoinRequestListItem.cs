/*
 * One row in the list of guilds the player has asked to join. SetData stores the guild number and
 * fills in the labels. Visit fetches that guild's details into CurrentGuildDetailInfo and then
 * loads the "GuildInfo" scene. Cancel queues the cancel and a fresh request list, and after
 * success calls RefreshCallback so the owner can redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildJoinRequestListItem : cUIScrollListBase
{
	public delegate void RefreshDelegate();

	public UILabel					GuildLevel		= null;
	public UILabel					GuildName		= null;
	public UILabel					MasterName		= null;
	public UILabel					MemberCount		= null;
	public UITexture				GuildIcon		= null;

	/// <summary>
	/// Stays 0 until SetData runs; both buttons send this number.
	/// </summary>
	private int						mGuildNo		= 0;

	/// <summary>
	/// Optional; it is called only after a cancel succeeds.
	/// </summary>
	public RefreshDelegate 			RefreshCallback = null;

	public void SetData(GuildJoinRequestList.List data)
	{
		this.mGuildNo = data.guild_no;
		int level = data.level;
		string guild_name = data.guild_name;
		string master_name = data.master_nick_name;

		// For example, level 7 with 12 of 30 members shows "Lv.7" and "12/30".
		this.GuildLevel.text = "Lv." + level;
		this.GuildName.text = guild_name;
		this.MasterName.text = master_name;
		this.MemberCount.text = data.member_cnt + "/" + data.max_member_cnt;
		this.GuildIcon.mainTexture = Util.getGuildSymbolTex(data.guild_icon);
	}
	
	private void OnVisitButton()
	{
		ScreenLock.Instance.LockNetwork();
		
		// The scene changes only when the guild info request succeeds; the lock is released either
		// way.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success == true)
			{
				SceneChanger.LoadLevel("GuildInfo");
			}
		};
		
		Protocol.GuildInfo(this.mGuildNo, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Same handling as the guild screen: only the player's own guild also updates MyGuildInfo and
	/// MyGuildDetailInfo.
	/// </summary>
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
	
	private void OnCancelButton()
	{
		int guild_no = this.mGuildNo;
		
		ScreenLock.Instance.LockNetwork();
		
		// OnFinish is assigned before the two requests are queued and handles the whole batch.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success == true)
			{
				this.QueryComplete();
			}
		};

		Protocol.GuildJoinRequestCancel(guild_no, new tNetworkReceiver(this, this.ResultGuildJoinRequestCancel, cNetworkManager.ERetryType.ForceRetry));
		// The list is refetched after the cancel, so JoinRequestList is already current when
		// RefreshCallback runs.
		Protocol.GuildJoinRequestList(new tNetworkReceiver(this, this.ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void QueryComplete()
	{
		if (this.RefreshCallback != null)
		{
			this.RefreshCallback();
		}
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
		
		// Replaces the stored list with the server's copy.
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

		// Only the status is checked; the reply body is not read.
		next_step_callback(1);
	}
}
