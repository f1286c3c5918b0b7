/*
 * Fills one row of the invitation list from a cFriendInfo and sends the accept or reject request
 * for that sender by user number. On success, either result removes the friend from the parent
 * cUIFriends02 list. An accept also marks the friend MyFriend and adds it to the global friends
 * map.
 */
using UnityEngine;

public class cUILobbyFriendsListItem2_1 : cUILobbyFriendsListItemBase {

	public UITexture mSprIcon;
	public UILabel mLblName;
	public UILabel mLblLastLoginTime;
	
	cUIFriends02 mMain;
	
	public void setData(cUIFriends02 main, cFriendInfo friend_info){
		mMain = main;
		mFriend = friend_info;

		// 친구 리더 용병 Info
		cHeroInfo main_hero = mFriend.LeaderHero;
		
		// Without a leader hero, the icon and labels keep their previous content.
		if(main_hero != null){
			mSprIcon.mainTexture = Util.getFaceTex(main_hero.hero_data,main_hero.CostumeInfo.costume_info_no);
			mLblName.text = "Lv" + friend_info.LordInfo.Level.ToString() + " " + friend_info.mNick;
			// last_connect is shown as a plain day count, e.g. 3 becomes "3 day".
			mLblLastLoginTime.text = friend_info.last_connect.ToString() + " day";
		}
	}

	void doAccept(){
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if(is_success){
			}
		};
		Protocol.FriendInviteAccept(mFriend.mUserNo, new tNetworkReceiver(this, ResultAccept, cNetworkManager.ERetryType.ForceRetry));
	}
	
	void ResultAccept(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		// error
		if(Status != 200) {
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			// error
			Popup p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			p.clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		// The parent list is updated first; if this was the last invitation, removeItem also
		// starts the request that clears notice 21.
		if(mMain != null){
			mMain.removeItem(mFriend);
		}
		
		if(mFriend != null){
			mFriend.mFriendType = cFriendInfo.EFriendType.MyFriend;
			// Keyed by the leader hero number; an existing entry under that key is kept as is.
			if(!GlobalData.Instance.UserInfo.friends.ContainsKey(mFriend.LeaderHero.hero_no)){
				GlobalData.Instance.UserInfo.friends.Add(mFriend.LeaderHero.hero_no, mFriend);
			}
		}

		next_step_callback(1);
	}
	
	void doRefuse(){
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if(is_success){
			}
		};
		Protocol.FriendInviteReject(mFriend.mUserNo, new tNetworkReceiver(this, ResultReject, cNetworkManager.ERetryType.ForceRetry));
	}
	
	void ResultReject(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		// error
		if(Status != 200) {
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			// error
			Popup p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			p.clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		if(mMain != null){
			mMain.removeItem(mFriend);
		}

		next_step_callback(1);
	}
}
