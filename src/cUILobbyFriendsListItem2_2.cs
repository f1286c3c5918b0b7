/*
 * Shows one friend row in a friends list and sends a friend invite from it. setData must run
 * first: it stores the owning cUIFriends02 and the friend that every later step reads, and fills
 * the icon, name and last-login labels from the friend's leader hero. doInviteFriend refuses
 * self-invites, lets IsFakeFriend settle fake entries on the client, then locks the screen and
 * sends the request, whose reply goes to ResultInviteFriend. On a 200 or 403 reply the row asks
 * its owner to remove it, so an invited friend leaves the list.
 */
using UnityEngine;
using System;
using LitJson;

public class cUILobbyFriendsListItem2_2 : cUILobbyFriendsListItemBase
{
	public UITexture mSprIcon;
    public UILabel mLblName;
	public UILabel mLblLastLoginTime;

    private cUIFriends02 mMain = null;
	/// <summary>
	/// mMain may be null; each removal call below checks it, so a row without an owner still shows
	/// its popups but is not removed.
	/// </summary>
	public void setData(cUIFriends02 main, cFriendInfo friend_info)
	{
		mMain = main;

		mFriend = friend_info;
		
		cHeroInfo hero = mFriend.LeaderHero;
		// With no leader hero nothing is written, so the icon and labels keep whatever they held.
		// The level comes from LordInfo, not from the hero: level 12, nick abc and last_connect 3
		// give "Lv12 abc" and "3 day".
		if (hero != null)
		{
            mSprIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
            mLblName.text = "Lv" + friend_info.LordInfo.Level.ToString() + " " + friend_info.mNick;
			mLblLastLoginTime.text = friend_info.last_connect.ToString() + " day";
		}
	}

	void Start() {}	
	void Update() {}

    /// <summary>
    /// Returns true after handling a fake entry on the client alone. It shows the same invite popup
    /// a 200 reply shows and removes the row, and no request is sent.
    /// </summary>
    private bool IsFakeFriend()
    {
        if (mFriend.mFriendType == cFriendInfo.EFriendType.FakeFriend)
        {
            Popup.Show(DataString.Get("POPUP_INVITE_FIRNED"), DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", new object[] { "<>WHO<>", mFriend.mNick }));

            if (mMain != null)
            {
                mMain.removeFriend(this, mFriend);
            }

            return true;
        }

        return false;
    }

    private void doInviteFriend()
	{
        if (GlobalData.Instance.UserInfo.mUserNo == mFriend.mUserNo)
        {
            Popup.Show(DataString.Get("UI_TEXT_NO_INVITE_ME"));
            return;
        }

        if (IsFakeFriend()) return;

        // OnFinish is assigned just before the request so the unlock runs when this invite
        // finishes, whether or not it succeeded.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
        };
		Protocol.FriendInvite( mFriend.mUserNo, new tNetworkReceiver( this, ResultInviteFriend, cNetworkManager.ERetryType.ForceRetry ) );
	}

	private void ResultInviteFriend( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status_code = res.Status;		
		switch( status_code )
		{
		case 200:
			{
				Popup.Show(DataString.Get("POPUP_INVITE_FIRNED"), DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", new object[] { "<>WHO<>", mFriend.mNick }));

                if (mMain != null)
                {
                    mMain.removeFriend(this, mFriend);
                }

				next_step_callback( 1 );
			} break;
		default:
			{
                // 일반 네트워크 에러 처리.
                if (res.is_global_error == true)
                {
                    // Global errors report 0 at once, with no popup from this method.
                    next_step_callback(0);
                    return;
                }

                // 팝업이 뜨지 않은 에러는 핸들링해준다.
                if (status_code == 403)
                {   // 이미 초대한 상태.
                    // A 403 reply means an invite already exists, so the row is removed and 1 is
                    // reported just as for success.
                    Popup.Show(DataString.Get("POPUP_ALERT_ALREADY_INVITE_FRIEND", new object[] { "<>WHO<>", mFriend.mNick }));
                    
                    if (mMain != null)
                    {
                        mMain.removeFriend(this, mFriend);
                    }
                    
                    next_step_callback(1);
                    return;
                }

                // 기타 에러.
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    // Any other status reports 0 only after the player clicks OK on the error
                    // popup, so the next queued step waits on that click.
                    next_step_callback(0);
                };
			} break;
		}
	}
}
