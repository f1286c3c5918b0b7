/*
 * Shows one challenger in the infinite tower list, with leader face, guild marker and a nickname
 * cut to five characters, and opens that user's lord info on demand. DoSelectLord sends a visit
 * request whose handler, ResultVisitFriend, builds a cFriendInfo from the response and stores it
 * in the shared cLobbyVisitFriend.mFriendInfo. ShowLordInfo reads that shared value, so it runs
 * from OnFinish only after the handler has succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 무한의 탑 도전 목록의 도전자 목록을 표시하는 항목 입니다.
/// </summary>
public class cUIInfiniteTowerChallenger : cUIScrollListBase
{
	public UITexture mSprIcon;
	public UILabel NickName;
	public GameObject GuildMember;

	private tInfiniteInfo.tFriendInfo mInfiniteFriendInfo;
	
	/// <summary>
	/// Stores the entry and redraws the row from it at once.
	/// </summary>
	public void SetData ( tInfiniteInfo.tFriendInfo friend_info )
	{
		mInfiniteFriendInfo = friend_info;
		BuildUI();
	}

	private void BuildUI ()
	{
		// When the leader's hero form is not found, the icon keeps its previous texture.
		DataFormHero  heroForm = cDataUtil.GetDataFormHero( mInfiniteFriendInfo.leader_mercenary_info_no  );
		if( heroForm != null )
		{
			mSprIcon.mainTexture = Util.getFaceTex( heroForm, mInfiniteFriendInfo.leader_costume_info_no );
		}

		if (GuildMember != null)
		{
			GuildMember.SetActive(mInfiniteFriendInfo.friend_type == tInfiniteInfo.tFriendInfo.eFType.Guild);
		}

		string stStr = mInfiniteFriendInfo.nickname;
		// Names longer than five characters become the first five plus "..", so "Starlight" shows
		// as "Starl.."; nickname must not be null.
		if (stStr.Length > 5)
		{
			stStr = stStr.Substring(0, 5) + "..";
		}

		if (NickName != null)
		{
			NickName.text = stStr;
		}

	}

	private void DoSelectLord ()
	{
		int userNo = mInfiniteFriendInfo.user_no;
		// User numbers of 0 or below and the player's own number are skipped without a request.
		if (userNo <= 0)
			return;

		if (userNo == GlobalData.Instance.UserInfo.mUserNo)
			return;

		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success ) =>
		{
			ScreenLock.Instance.UnLock();
			if( is_success )
			{
				ShowLordInfo();
			}
		};
	
		Protocol.VisitFriend(userNo, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
	}


	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status=res.Status;
		if(status!=200)
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(  DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res))  ; 
			popup.clickOk = () => {
				next_step_callback(0);
				return;
			};
			return;
		}

		// Errors report 0 as in the other handlers; an empty body also reports 0 so no popup
		// opens.
		LitJson.JsonData friendData = res.ResultJson;

		if (friendData == null)
		{
			next_step_callback(0);
			return;
		}

		int user_no =  (int)friendData["user_no"];
		string nickname = (string)friendData["nick_name"];
		int hero_no = (int)friendData["hero_no"];
		int level = (int)friendData["level"];

		int leader_mercenary_no = (int)friendData["leader_mercenary_no"];
		int leader_mercenary_info_no = (int)friendData["leader_mercenary_info_no"];
		int leader_mercenary_exp = (int)friendData["leader_mercenary_exp"];

		string guildStr = string.Empty;
		// guild_name is optional and falls back to an empty string.
		if (((IDictionary)friendData).Contains("guild_name"))
			guildStr = (string)friendData["guild_name"];

		cFriendInfo visitFriendInfo = new cFriendInfo();
		visitFriendInfo.addFriend(user_no, nickname,
			string.Empty, hero_no, 0, level,
			0,leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp,
			cFriendInfo.EFriendType.None, 0, 0);
		visitFriendInfo.SetGuildName(guildStr);

		//모험가 리스트 
		LitJson.JsonData mercenaryList = LocalDefine.getSimpleHeroListWithJsonData(friendData);

		// Each hero entry is parsed; null results are skipped, and the hero whose hero_no equals
		// leader_mercenary_no becomes LeaderHero.
		for (var i = 0; i < mercenaryList.Count; ++i)
		{
			cHeroInfo heroInfo = LocalDefine.AddDetailHero(mercenaryList[i], true);

			if (heroInfo != null)
			{
				visitFriendInfo.AddOldHero(heroInfo);

				if (heroInfo.hero_no == leader_mercenary_no)
					visitFriendInfo.LeaderHero = heroInfo;
			}
		}

		
		cLobbyVisitFriend.mFriendInfo = visitFriendInfo;
		
		next_step_callback(1);

	}

	// 로드 팝업
	private void ShowLordInfo()
	{
		// The popup is added under the popup event handler's object and filled from the friend
		// info the visit handler stored.
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_CommonLordInfo");
		GameObject Child = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		cUICommonLordInfo LordInfoUI = Child.GetComponent<cUICommonLordInfo>();

		LordInfoUI.SetData(cLobbyVisitFriend.mFriendInfo);
	}
}
