/*
 * Shows another player's lord card (leader hero face, lord level, nickname) from chat and offers
 * two actions. Visiting closes this popup, hides the lobby hero camera, opens the visit-friend
 * popup and turns chat off until that popup closes. Inviting first checks the local friend list
 * and otherwise sends a friend request. The screen stays locked until the request finishes, and
 * ResultInviteFriend reports each result with a popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUISimpleLordInfo : cChatPopupBase 
{
	
	
	public UITexture Face;
	public UILabel Level;
	public UILabel NickName;
	
	private cFriendInfo mFriendInfo;
	
	public void SetData(cFriendInfo friend_info)
	{
		mFriendInfo = friend_info;
		
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		// The face uses the leader hero's costume, so it matches the hero the player has equipped.
		Face.mainTexture = Util.getFaceTex( mFriendInfo.LeaderHero.hero_data, mFriendInfo.LeaderHero.CostumeInfo.costume_info_no );
		Level.text = LocalDefine.GetConcatString("Lv", mFriendInfo.LordInfo.Level);
		NickName.text = mFriendInfo.mNick;
	}
	
	private void DoVisit()
    {
		// Visiting is not possible in a battle scene.
		if(GameInfo.isBattleScene) return;

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_VisitFriend");
		
		if(cLobby.mRootHeroCamera != null)
		  cLobby.mRootHeroCamera.gameObject.SetActive(false);
		// Alpha is turned off before closing so the close does not use the alpha effect while the
		// visit popup takes over.
		mbUseAlpha = false;
		CloseChatPopup();
		
		GameObject popupObj = Instantiate (prefab) as GameObject;
		cLobbyVisitFriend popup = popupObj.GetComponent<cLobbyVisitFriend>();
		popup.setData(cLobbyVisitFriend.VisitType.NORMAL);
		// Chat is turned back on only through this close callback, so the visit popup is what
		// restores it after chat is disabled just below.
		popup.closedCallback = delegate() {
			cChatManager.Instance.ActiveChat(true);
		};
		cChatManager.Instance.ActiveChat(false);
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupObj, popup, false, null);
    }
	
	//친구초대.
	private void DoInvite()
	{
		// A player already on the local friend list gets the already-invited alert without any
		// network call.
		foreach (KeyValuePair<int, cFriendInfo> kvPair in GlobalData.Instance.UserInfo.friends)
		{
			if(kvPair.Value.mUserNo == mFriendInfo.mUserNo)
			{
				Popup.Show(
					DataString.Get("UI_TITLE_NOTICE"),
					DataString.Get("POPUP_ALERT_ALREADY_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick)
				);
				return;
			}
		}
			
		ScreenLock.Instance.LockNetwork();
		
		// The finish hook unlocks the screen whether the request succeeds or not, balancing
		// LockNetwork above.
		Protocol.OnFinish = delegate(bool is_success) {
			
			ScreenLock.Instance.UnLock();
		};
		
		// The receiver is created with ForceRetry and routes the reply to ResultInviteFriend.
		Protocol.FriendInvite(mFriendInfo.mUserNo,
			new tNetworkReceiver(this, ResultInviteFriend, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultInviteFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		// 성공
		if (status == 200) {
			Popup.Show(
				DataString.Get("POPUP_INVITE_FIRNED"),
				DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick)
			);
			
			next_step_callback(1);
		}
		else {
			// 전역 에러가 있는 경우
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			
			// Client & Server 불일치
			// 이미 친구
			// 이미 요청 함
			if (status == 403)
			{
				Popup.Show(
					DataString.Get("UI_TITLE_NOTICE"),
					DataString.Get("POPUP_ALERT_ALREADY_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick)
				);
			}
			// 기타 에러
			else
			{
				// Any other status shows the network error text for the result, with an OK button
				// that does nothing more.
				Popup.ShowUpFader(
					DataString.Get("NETWORK_ERROR_NOTICE"),
					DataString.GetNetErrMsg(res),
					Popup.Type.OK
				).clickOk = delegate {};
			}
			
			next_step_callback(0);
		}
	}
	
	public override void CloseChatPopup() {
		base.CloseChatPopup();
	}
}
