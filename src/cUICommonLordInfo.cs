/*
 * Friend profile popup. SetData shows the friend's leader hero portrait with its costume, the
 * level and the nickname. DoVisit opens the friend-visit popup when not in a battle scene, and
 * DoInvite sends a friend invite and reports the result through ResultInviteFriend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUICommonLordInfo : PopupBase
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
		Face.mainTexture = Util.getFaceTex( mFriendInfo.LeaderHero.hero_data, mFriendInfo.LeaderHero.CostumeInfo.costume_info_no );
		Level.text = LocalDefine.GetConcatString("Lv", mFriendInfo.LordInfo.Level);
		NickName.text = mFriendInfo.mNick;
	}

	private void DoVisit()
	{
		if (GameInfo.isBattleScene)
		{
			return;
		}

		GameObject go_prefab = LocalDefine.GetPopupPrefab("Popup_VisitFriend");

		// 카메라 끄기
		if (cLobby.mRootHeroCamera != null)
		{
			// The lobby hero camera is switched off before the visit popup is created and set up.
			cLobby.mRootHeroCamera.gameObject.SetActive(false);
		}
		var obj = ((GameObject)(GameObject.Instantiate(go_prefab)));
		var lobbyPopup = obj.GetComponent<cLobbyVisitFriend>();
        lobbyPopup.setData(cLobbyVisitFriend.VisitType.NORMAL);

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, lobbyPopup);
	}

	private void DoInvite()
	{
        // If this user is already in the local friend list, the already-invited notice is shown
        // and no request is sent.
        foreach (KeyValuePair<int, cFriendInfo> pair in GlobalData.Instance.UserInfo.friends)
        {
            cFriendInfo friend = pair.Value;
            if (friend.mUserNo == mFriendInfo.mUserNo)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_ALREADY_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick));
                return;
            }
        }


		// 친구에 네트워크 연결하여 초대하기
        ScreenLock.Instance.LockNetwork();

        // The unlock handler is installed before the request is sent, so the network lock taken
        // above can be released when Protocol reports the finish.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
        };

        Protocol.FriendInvite(mFriendInfo.mUserNo, new tNetworkReceiver(this, ResultInviteFriend, cNetworkManager.ERetryType.ForceRetry));
	}

    private void ResultInviteFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
    	// Status 200 shows the success popup and passes 1 to the next step. Otherwise, a global
    	// error passes 0 with no popup here, 403 reuses the already-invited notice, and any other
    	// status shows a network error popup before passing 0.
    	int ntype = res.Status;
		if (ntype != 200)
		{
			if (res.is_global_error)
            {
                next_step_callback(0);
				return;
			}

            
			if (ntype == 403)
			{
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_ALREADY_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick));
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
				{
				};
			}

            next_step_callback(0);
			return;
		}

        Popup.Show(DataString.Get("POPUP_INVITE_FIRNED"), DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", "<>WHO<>", mFriendInfo.mNick));

        next_step_callback(1);
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
    }

}
