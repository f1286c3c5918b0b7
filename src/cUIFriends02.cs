/*
 * Drives the friend-invitation tab. setData turns the received invitation JSON into cFriendInfo
 * rows for the accept list, then always calls doRefresh, which shows the friends view and requests
 * up to 10 recommended players for it. doSearch shows the search view and requests one player by
 * the typed text. Each request locks the screen and assigns Protocol.OnFinish just before it is
 * sent, and its result handler rebuilds the matching list and scroll view. List rows call back
 * into removeItem and removeFriend; when the accept list empties, notice 21 is cleared on the
 * server and ScrollCountZeroComplete fires once.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIFriends02 : MonoBehaviour {

	public delegate void DelegateUIFriend();
	/// <summary>
	/// Runs once, after the notice request that follows an empty accept list finishes. It is set to
	/// null after the call, so the owner must assign it again to hear about the next time.
	/// </summary>
	public DelegateUIFriend ScrollCountZeroComplete;
	public UIDraggablePanel2 mScrollViewAccept;
	public UIDraggablePanel2 mScrollViewFriends;
	public UIDraggablePanel2 mScrollViewSearch;
	public UILabel mLblInviteCount;
	public UIInput mInput;
	
	/// <summary>
	/// Backing lists for the three scroll views. Each row callback reads its list by index, so
	/// after any change the view is re-Init'ed with the new count.
	/// </summary>
	List<cFriendInfo> mListAccept;
	List<cFriendInfo> mListFriends;
	List<cFriendInfo> mListSearch;

	
	/// <summary>
	/// Shows the localized search hint both as the input's placeholder and as its current label
	/// text, so the empty field reads the hint before any typing.
	/// </summary>
	void Awake () {
		UILabel label = mInput.label;
		
		string defText = DataString.Get("UI_LABEL_PLEASE_SEARCH_FRIEND");
		
		mInput.defaultText = defText;
		label.text = defText;
	}
	
	/**
	 * 친구 가져오기
	 */
	public void setData(LitJson.JsonData friends){
		// A new list replaces the old one on every call, so rows from an earlier load never
		// survive.
		mListAccept = new List<cFriendInfo>();
		
		int count = friends.Count;
		cFriendInfo fi;
		
		for(int i=0;i<count;i++){
			fi = new cFriendInfo();

			// These are declared inside the loop, so an entry missing a key gets the default.
			int user_no = 0;
			string nick_name = string.Empty;
			string thumbnail = string.Empty;
			int hero_no = 0;
			int hero_info_no = 0;
			int level = 1;
			int last_connect = 0;
			int leader_mercenary_no = 0; // 용병 번호는 같은게 존재 할수 있으므로 적절하지 않다..
			int leader_mercenary_info_no = 0;
			int leader_mercenary_exp = 0;
			int costume_info_no = 0;

			if(friends[i].ContainKey("user_no")){
				user_no = (int) friends[i]["user_no"];
			}
			
			if(friends[i].ContainKey("nick_name")){
				nick_name = (string) friends[i]["nick_name"];
			}
			
			if(friends[i].ContainKey("thumbnail")){
				thumbnail = (string) friends[i]["thumbnail"];
			}
			
			if(friends[i].ContainKey("hero_no")){
				hero_no = (int) friends[i]["hero_no"];
			}
			
			if(friends[i].ContainKey("hero_info_no")){
				hero_info_no = (int) friends[i]["hero_info_no"];
			}
			
			if(friends[i].ContainKey("level")){
				level = (int) friends[i]["level"];
			}
			
			if(friends[i].ContainKey("last_connect")){
				last_connect = (int) friends[i]["last_connect"];
			}
			
			if(friends[i].ContainKey("leader_mercenary_no")){
				leader_mercenary_no = (int) friends[i]["leader_mercenary_no"];
			}
			
			if(friends[i].ContainKey("leader_mercenary_info_no")){
				leader_mercenary_info_no = (int) friends[i]["leader_mercenary_info_no"];
			}
			if(friends[i].ContainKey("leader_mercenary_exp")){
				leader_mercenary_exp = (int) friends[i]["leader_mercenary_exp"];
			}			
			if(friends[i].ContainKey("leader_costume_info_no")){
				costume_info_no = (int) friends[i]["leader_costume_info_no"];
			}
			
			// Entries without a user number or hero number are dropped.
			if(user_no == 0 || hero_no == 0){
				continue;
			}
			
			fi.addFriend(user_no, nick_name, thumbnail, hero_no, hero_info_no, level, last_connect, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp, cFriendInfo.EFriendType.None, 0, costume_info_no);
			
			mListAccept.Add(fi);
		}

		// With at least one invitation, the view is rebuilt with one row per entry and scrolled to
		// the top. The count label shows, for example, "3" for three entries, and is blanked when
		// none remain.
		if(mListAccept.Count>0){
			mScrollViewAccept.Init(mListAccept.Count, (item,index)=>{
				cUILobbyFriendsListItem2_1 script = item.Target.GetComponent<cUILobbyFriendsListItem2_1>();
				if(script != null){
					script.setData(this, mListAccept[index]);
				}
			});
			mScrollViewAccept.ScrollRatio = 0.0f;
			
			mLblInviteCount.text = mListAccept.Count.ToString();
		} 
		else
		{
			// zero
			mScrollViewAccept.RemoveAll();
			mScrollViewAccept.ScrollRatio = 0.0f;
			mLblInviteCount.text = string.Empty;

			// 21 is the notice number cUILobbyFriends maps to its find-friend tab, in
			// SetDefaultTab and UpdateNewIcon.
			int newContent = 21;
			cNavigationManager navi = cNavigationManager.Instance;
			// The server notice is cleared only while navigation still marks this content as new.
			// Otherwise no request is sent and ScrollCountZeroComplete is not called here.
			if(navi.IsNewContent(cNavNewContentManager.EContent.Friend, newContent))
			{
				ScreenLock.Instance.LockNetwork();
				// Runs when the notice request ends, whatever its outcome: it unlocks the screen
				// and notifies the owner at most once.
				Protocol.OnFinish = (bool is_success) =>
				{
					ScreenLock.Instance.UnLock();
					if(ScrollCountZeroComplete != null){
						ScrollCountZeroComplete();
						ScrollCountZeroComplete = null;
					}
				};
				
				Protocol.SetNotify(
					newContent,
					new tNetworkReceiver(this,ResultSetNotify,cNetworkManager.ERetryType.ForceRetry)
				);				
			}
		}
		
		// Runs in both branches, so loading invitations always also loads the recommendation list.
		doRefresh();
	}
	
	/// <summary>
	/// Called by an invitation row after it is accepted or rejected. Unlike setData, reaching zero
	/// sends the notice-clear request without checking IsNewContent. So the last accept or reject
	/// always ends with one SetNotify call and at most one ScrollCountZeroComplete call.
	/// </summary>
	public void removeItem(cFriendInfo fi){
		mListAccept.Remove(fi);
		if(mListAccept.Count == 0){
			mScrollViewAccept.RemoveAll();
			mScrollViewAccept.ScrollRatio = 0.0f;

			int newContent = 21;
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				if(ScrollCountZeroComplete != null){
					ScrollCountZeroComplete();
					ScrollCountZeroComplete = null;
				}
			};
			
			Protocol.SetNotify(
				newContent,
				new tNetworkReceiver(this,ResultSetNotify,cNetworkManager.ERetryType.ForceRetry)
			);
		} 
		else 
		{
			mScrollViewAccept.Init(mListAccept.Count, (item,index)=>{
				cUILobbyFriendsListItem2_1 script = item.Target.GetComponent<cUILobbyFriendsListItem2_1>();
				if(script != null){
					script.setData(this, mListAccept[index]);
				}
			});
			mScrollViewAccept.ScrollRatio = 0.0f;
		}
	}
	
	/// <summary>
	/// Reads noti_type back from the request body (res.Input), not from the response, and clears
	/// that type locally. A global error passes 0 to the network queue.
	/// </summary>
	void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		if(Status == 200)
		{
			LitJson.JsonData Json = LitJson.JsonMapper.ToObject(res.Input);
			
			int type = (int)Json["noti_type"];
			
			GlobalData.Instance.mNotifyInfo.clearNotifyType(type);
			
			next_step_callback(1);
		}
		else if (res.is_global_error)
		{
			next_step_callback(0);
		}
		else
		{
			// A non-200 status that is not a global error continues with 1, like the lobby version.
			next_step_callback(1);
		}
	}

	
	/// <summary>
	/// Shows the friends view and hides the search view before asking for 10 recommended players.
	/// OnFinish releases the lock whether or not the request succeeded.
	/// </summary>
	void doRefresh(){
		mScrollViewFriends.gameObject.SetActive(true);
		mScrollViewSearch.gameObject.SetActive(false);

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			if(is_success){
			}
			ScreenLock.Instance.UnLock();
		};
		Protocol.RecommendFriendListNoneField(10, new tNetworkReceiver(this, ResultFriendRecommendListNoneField, cNetworkManager.ERetryType.ForceRetry));
	}
	
	/**
	 * 친구 정보 
	 */
	void ResultFriendRecommendListNoneField(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		// On a non-global error, the popup's OK rebuilds the friends view from the previous list
		// and continues the queue with 1. A global error stops with 0 and leaves the view as it
		// was.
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
				initScrollViewFriends();
				next_step_callback(1);
			};
			
			return ;
		}
		
		// The list is replaced only after a 200 status, so a failed request keeps the previous
		// recommendations.
		mListFriends = new List<cFriendInfo>();
		LitJson.JsonData Json = res.ResultJson["list"];
		//        user_no	int		친구 회원번호	일반, 용병
		//        nick_name	string		닉네임	일반, 용병
		//        thumbnail	string		썸네일	일반, 용병
		//        hero_no	int		용병 번호(=공유코드)	일반, 용병
		//        hero_info_no	int	용병 정보 번호	일반, 용병
		//        level	int		레벨	일반, 용병
		//        last_connect	int		마지막 접속(X일전)	일반, 용병
		//        leader_mercenary_no	int		대표 용병 no	일반
		//        leader_mercenary_info_no	int		대표 용병 번호	일반
		//        leader_mercenary_exp	int		대표 용병 경험치	일반
		//        is_real	int		용병에게 불러온 유저인 경우 0, 용병이 사용하는 유저인 경우 1	용병
		int all_user_count = Json.Count;
		cFriendInfo fi;
		for(int i=0;i<all_user_count;i++){
			fi = new cFriendInfo();

			int is_real = (int)Json[i]["is_real"];
			// An is_real of 0 gives FakeFriend; any other value gives MyFriend.
			cFriendInfo.EFriendType friend_type = (is_real == 0) ? cFriendInfo.EFriendType.FakeFriend : cFriendInfo.EFriendType.MyFriend;
			// The leader info number may arrive as an int or a string, so it is normalized once
			// and reused for both the hero lookup and addFriend.
			int leaderMercenaryInfoNo = ParsingLeaderMercenaryInfoNo(Json[i]["leader_mercenary_info_no"]);
			DataFormHero leaderHeroData = GameData.Instance.mHeros.GetHero(leaderMercenaryInfoNo);
			// A lookup miss falls back to a fixed hero, so leaderHeroData is not null when maxLv
			// and levelUpExpRate are read below.
			if (leaderHeroData == null)
			{
				// 서버에서 휴먼 5레벨 데이터를 보내주면 나올수 없는 예외
				// 혹시 몰라서 임시로 넣어줌
				leaderHeroData = GameData.Instance.mHeros.GetHero(1015);
			}
			
			int level = 1;
			int leader_mercenary_exp = 0;
			// Fake friends ignore the server's level and exp. The level comes from the last field
			// and is capped at the hero's max level, e.g. a field level of 30 with maxLv 20 gives
			// 20. The exp is then computed for that level from the hero's exp rate.
			if (friend_type == cFriendInfo.EFriendType.FakeFriend)
			{
				level = Mathf.Min(LocalDefine.GetFakeFriendLeaderHeroLevel(cFieldData.lastFieldNo), leaderHeroData.maxLv);
				leader_mercenary_exp = LocalDefine.GetHeroExpWithRate(level, leaderHeroData.levelUpExpRate);
			}
			else
			{
				// Real friends take level and exp from the response through Util.ParseInt.
				level = Util.ParseInt(Json[i]["level"]);
				leader_mercenary_exp = Util.ParseInt(Json[i]["leader_mercenary_exp"]);
			}
			int costume_info_no = 0;
			if (Json[i].ContainKey("leader_costume_info_no"))
			{
				costume_info_no = (int)Json[i]["leader_costume_info_no"];
			}
			// last_connect is passed as 0 for every recommended player.
			fi.addFriend(
				Util.ParseInt(Json[i]["user_no"]),
				(string)Json[i]["nick_name"],
				(string)Json[i]["thumbnail"],
				Util.ParseInt(Json[i]["hero_no"]),
				Util.ParseInt(Json[i]["hero_info_no"]),
				level,
				0,
				Util.ParseInt(Json[i]["leader_mercenary_no"]),
				leaderMercenaryInfoNo,
				leader_mercenary_exp,
				friend_type,
				0,
				costume_info_no
			);
			mListFriends.Add(fi);
		}
		
		initScrollViewFriends();
		next_step_callback(1);
	}
	
	/// <summary>
	/// 서버로부터 리더 용병 정보 번호가 int 혹은 string으로 들어옴
	/// </summary>
	int ParsingLeaderMercenaryInfoNo(LitJson.JsonData data)
	{
		// Returns an int as is, parses a numeric string such as "37" to 37, and returns 0 for any
		// other JSON kind. A non-numeric string makes int.Parse throw.
		if (data.IsInt)
		{
			return (int)data;
		}
		else if (data.IsString)
		{
			return int.Parse((string)data);
		}
		return 0;
	}
	
	public void doSearch(){
		// Empty or null search text sends nothing and leaves both views as they are.
		if (string.IsNullOrEmpty(mInput.value)) {
			return ;
		}
		
		// The search view is shown before the reply arrives, so it keeps the previous results
		// until ResultFindFriend rebuilds it.
		mScrollViewFriends.gameObject.SetActive(false);
		mScrollViewSearch.gameObject.SetActive(true);

		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			if(is_success){
			}
			ScreenLock.Instance.UnLock();
		};
		Protocol.FriendSearch(mInput.value, new tNetworkReceiver(this, ResultFindFriend, cNetworkManager.ERetryType.ForceRetry));
		
	}
	
	void ResultFindFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		// On failure, the popup's OK passes 0 to the queue, and mListSearch and its view keep the
		// previous search.
		if(Status != 200) {
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				if(is_success){
				}
			};
			
			// error
			Popup p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			p.clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		// A search result is a single JSON object, so on success the list holds exactly one
		// player.
		mListSearch = new List<cFriendInfo>();
		LitJson.JsonData Json = res.ResultJson;
		cFriendInfo fi = new cFriendInfo();
		
		int leader_mercenary_no = 0,
		leader_mercenary_info_no = 0,
		leader_mercenary_exp = 0;
		int costume_info_no = 0;

		// The leader fields are read in order inside one try. If an earlier read throws, the later
		// ones, including the costume number, stay 0.
		try{
			leader_mercenary_no = (int) Json["leader_mercenary_no"];
			leader_mercenary_info_no = (int) Json["leader_mercenary_info_no"];
			leader_mercenary_exp = (int) Json["leader_mercenary_exp"];
			if (Json.ContainKey("leader_costume_info_no"))
			{
				costume_info_no = (int)Json["leader_costume_info_no"];
			}
		}
		catch(System.Exception){
		}
		
		// The remaining fields are read outside the try, so any exception they raise is not caught
		// here.
		fi.addFriend(
			(int) Json["user_no"],
			(string) Json["nick_name"],
			(string) Json["thumbnail"],
			(int) Json["hero_no"],
			(int) Json["hero_info_no"],
			(int) Json["level"],
			(int) Json["last_connect"],
			leader_mercenary_no,
			leader_mercenary_info_no,
			leader_mercenary_exp,
			cFriendInfo.EFriendType.None,
			0,
			costume_info_no
		);
		mListSearch.Add(fi);
		
		initScrollViewSearch();
		next_step_callback(1);
	}
	
	public void removeFriend(cUILobbyFriendsListItem2_2 remove_item, cFriendInfo friend_info){
		
		// Called by a friends or search row. The same cFriendInfo may sit in either list, so both
		// loaded lists are checked, and each loaded view is rebuilt even when nothing was removed.
		if(mListFriends != null){
			if(mListFriends.Contains(friend_info)){
				mListFriends.Remove(friend_info);
			}
			
			initScrollViewFriends();
		}
		
		if(mListSearch != null){
			if(mListSearch.Contains(friend_info)){
				mListSearch.Remove(friend_info);
			}
			
			initScrollViewSearch();
		}
	}
	
	void initScrollViewFriends(){
		// An empty or not yet loaded list skips Init, so the scroll view keeps its previous rows.
		if(mListFriends != null && mListFriends.Count > 0){
			mScrollViewFriends.Init(mListFriends.Count, (item,index)=>{
				cUILobbyFriendsListItem2_2 script = item.Target.GetComponent<cUILobbyFriendsListItem2_2>();
				if(script != null){
					script.setData(this, mListFriends[index]);
				}
			});
			mScrollViewFriends.ScrollRatio = 0.0f;
		}
	}

	void initScrollViewSearch(){
		// Called only once mListSearch exists: after a successful search, or behind the null check
		// in removeFriend.
		mScrollViewSearch.Init(mListSearch.Count, (item,index)=>{
			cUILobbyFriendsListItem2_2 script = item.Target.GetComponent<cUILobbyFriendsListItem2_2>();
			if(script != null){
				script.setData(this, mListSearch[index]);
			}
		});
		mScrollViewSearch.ScrollRatio = 0.0f;
	}
}
