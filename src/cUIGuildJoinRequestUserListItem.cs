/*
 * One row in a scrolling list of players asking to join the guild, with buttons to visit, accept
 * or reject that player. SetData fills the labels and keeps the player's number; each button then
 * locks the screen and sets Protocol.OnFinish to unlock it and act on success. Accept and reject
 * queue three requests, and their handlers each call next_step_callback with 1 to continue or 0 to
 * stop. The handlers update the shared guild data in GlobalData, and RefreshCallback lets the
 * owning list redraw from it.
 */
using UnityEngine;
using System.Collections;

public class cUIGuildJoinRequestUserListItem : cUIScrollListBase
{
	public UITexture		Icon;
	public UILabel			Level;
	public UILabel			Name;
	public UILabel			LastConnect;

	/// <summary>
	/// Player number from the last SetData call; the visit, accept and reject requests all send it.
	/// </summary>
	private int mUserNo;

	/// <summary>
	/// Set by the owner; called after a successful accept or reject, or when the server answers 401
	/// or 405 to one.
	/// </summary>
	public RefreshDelegate RefreshCallback;
	public delegate void RefreshDelegate();

	#region 데이터 셋팅

	public void SetData(GuildJoinRequestUserList.List data)
	{
		mUserNo			= data.user_no;

		DataFormHero mHero	= cDataUtil.GetDataFormHero( data.leader_mercenary_info_no );
		if( mHero != null )	// 유저 얼굴
			Icon.mainTexture = Util.getFaceTex( mHero , data.leader_costume_info_no );

		Level.text			= "LV." + data.level;
		Name.text			= data.nick_name;
		// Elapsed seconds since the last login, e.g. now 1000 and last 400 passes 600 to
		// GetRemainTime.
		LastConnect.text	= Util.GetRemainTime( cTime.Now_Unix - data.last_connect_time ); // 접속 시간
	}

	#endregion

	#region 버튼

	void OnVisitButton()
	{
		int user_no = mUserNo;

		// Stays locked until the OnFinish delegate below runs.
		ScreenLock.Instance.LockNetwork();

		// Assigned before the request is queued, so the visit screen opens only if the whole
		// sequence reports success.
		Protocol.OnFinish = 
		delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();

			if(is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_NORMAL, null);
			}
		};

		Protocol.VisitFriend( user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry) );
	}

	/// <summary>
	/// A non-200 global error moves on at once with 0; any other error waits for the popup's OK. A
	/// 200 with no JSON still passes 1, leaving mFriendInfo as it was.
	/// </summary>
	protected void ResultVisitFriend(tResult res,  cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		if( Status != 200 )
		{
			if( res.is_global_error )
				next_step_callback(0);
			else
				Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ) , DataString.GetNetErrMsg( res )
			                  , Popup.Type.OK ).clickOk = delegate { next_step_callback(0); };
			
			return;
		}
	
		LitJson.JsonData json = res.ResultJson;
		if( json == null )
		{
			next_step_callback(1);
			return;
		}

		int user_no	= (int)json["user_no"];
		string nick_name = (string)json["nick_name"];
		int access_hero = (int)json["hero_no"];
		int level = (int)json["level"];
		int leader_hero_no = (int)json["leader_mercenary_no"];
		int leader_hero_info = (int)json["leader_mercenary_info_no"];
		int leader_hero_exp = (int)json["leader_mercenary_exp"];

		// guild_name may be absent, so it is read only after the key check, unlike the fields
		// above.
		string guild_name = string.Empty;
		if( ((IDictionary)json).Contains("guild_name")) guild_name = (string)json["guild_name"];

		cFriendInfo new_info = new cFriendInfo();
		new_info.addFriend(user_no, nick_name, string.Empty, access_hero 
		                   ,0, level, 0, leader_hero_no, leader_hero_info ,leader_hero_exp, cFriendInfo.EFriendType.None, 0 ,0 );
		new_info.SetGuildName(guild_name);
		
		// Heroes that fail to parse are skipped; the one whose hero_no equals leader_mercenary_no
		// becomes the leader.
		LitJson.JsonData HeroList = LocalDefine.getSimpleHeroListWithJsonData(json);
		
		int iLength = HeroList.Count;
		for( int i = 0 ; i < iLength ; ++i )
		{
			cHeroInfo hero = LocalDefine.AddDetailHero(HeroList[i], true);
			if(hero == null) continue;
						
			new_info.AddOldHero( hero );

			if( hero.hero_no == leader_hero_no )
				new_info.LeaderHero = hero;
		}

		// ShowVisitFriend, run from OnFinish, finds the visited player's data here.
		cLobbyVisitFriend.mFriendInfo = new_info;
		next_step_callback(1);
	}

	void OnRejectButton()
	{
		JoinAccept( false );
	}

	void OnAcceptButton()
	{
		JoinAccept( true );
	}

	void JoinAccept( bool tf )
	{
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		int user_no = mUserNo;
		// 1 accepts and 2 rejects.
		int request_type = tf? 1 :2;

		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = 
		delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if(is_success) QueryComplete();
		};
		
		// Queued in this order so guild info and the request list are fetched again after the
		// decision is sent.
		Protocol.GuildJoinAccept( guild_no, user_no, request_type, new tNetworkReceiver(this, ResultGuildJoinAccept, cNetworkManager.ERetryType.ForceRetry ));
		Protocol.GuildInfo( guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry ));
		Protocol.GuildJoinRequestUserList(guild_no, new tNetworkReceiver(this, ResultGuildJoinRequestUserList, cNetworkManager.ERetryType.ForceRetry ));
	}

	private void ResultGuildJoinAccept(tResult res,  cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		if( Status != 200 )
		{
			if( res.is_global_error )
				next_step_callback(0);
			else
				Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ) , DataString.GetNetErrMsg( res ), Popup.Type.OK )
					.clickOk = delegate
					{ 
						// For these two codes the player is removed from the cached list and the
						// list redrawn even though the call failed.
						if( Status == 401 || Status == 405)
						{
							GlobalData.Instance.GuildDataInfo.JoinRequestUserList.Remove(mUserNo);

							if(RefreshCallback != null) RefreshCallback();
						}
						next_step_callback(0); 
					};
			return;
		}
		
		next_step_callback(1);
	}
	

	private void ResultGuildJoinRequestUserList(tResult res,  cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		if( Status != 200 )
		{
			if( res.is_global_error )
				next_step_callback(0);
			else
				Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ) , DataString.GetNetErrMsg( res )
			                  , Popup.Type.OK ).clickOk = delegate { next_step_callback(0); };
			
			return;
		}

		// Replaces the cached list with a fresh object instead of merging into the old one.
		GlobalData.Instance.GuildDataInfo.JoinRequestUserList = new GuildJoinRequestUserList();
		GlobalData.Instance.GuildDataInfo.JoinRequestUserList.Build(res.ResultJson);

		next_step_callback(1);
	}

	void QueryComplete()
	{
		if(RefreshCallback != null)
		{
			RefreshCallback();
		}
	}

	private void ResultGuildInfo(tResult res,  cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		if( Status != 200 )
		{
			if( res.is_global_error )
				next_step_callback(0);
			else
				Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ) , DataString.GetNetErrMsg( res )
			                  , Popup.Type.OK ).clickOk = delegate { next_step_callback(0); };
			
			return;
		}
		
		GuildInfo user_guild_info = new GuildInfo();
		user_guild_info.Build(res.ResultJson);

		// MyGuildInfo and MyGuildDetailInfo change only when the fetched guild is the player's
		// own; CurrentGuildDetailInfo is set either way.
		if(user_guild_info.guild_no == GlobalData.Instance.UserInfo.mGuildNo)
		{
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = user_guild_info;
		}
		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = user_guild_info;

		next_step_callback(1);
	}	

	#endregion
}
