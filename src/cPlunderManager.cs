/*
 * A Unity singleton component that sends plunder-mode requests through Protocol and stores the
 * parsed results in one shared cPlunderData. Each public Query method locks the screen and sets
 * Protocol.OnFinish to unlock it and call the caller's callback. It then sends the request with a
 * receiver whose Result handler checks the status, fills the matching part of mData and tells the
 * network queue 1 for success or 0 for failure. Init must run before any response arrives, because
 * the handlers write into mData's sub-objects. SelectedTargetNo, RevengeSeq and DeathNoteSeq are
 * plain values stored here for other code to share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cPlunderManager : MonoBehaviour
{
	const string NAME = "PlunderManager";
	private static cPlunderManager gInstance;
	
	private cPlunderManager.QueryCompleteDelegate mRankListCallback;
	private cPlunderManager.QueryCompleteDelegate mMyInfoCallback;
	private cPlunderManager.QueryCompleteDelegate mTargetListCallback;
	private cPlunderManager.QueryCompleteDelegate mRevengeListCallback;
	private cPlunderManager.QueryCompleteDelegate mDeathNoteListCallback;
	private cPlunderManager.QueryCompleteDelegate mProvocationSetCallback;
	private cPlunderManager.QueryCompleteDelegate mProvocationGetCallback;
	private cPlunderManager.QueryCompleteDelegate mAddDeathNoteCallback;
	private cPlunderManager.QueryCompleteDelegate mDefenceRewardCallback;

	private cPlunderData mData;
	/// <summary>
	/// The target the player picked; GetUnusedUserNo leaves it out.
	/// </summary>
	private int mSelectedTargetNo;
	private int mRevengeSeq;
	private int mDeathNoteSeq;

	public delegate void QueryCompleteDelegate(bool bResult);
	/// <summary>
	/// Lazily finds a GameObject named PlunderManager, or creates one, then reuses its
	/// cPlunderManager component or adds one, so later calls return the same instance.
	/// </summary>
	public static cPlunderManager Instance {
		get {
			if (gInstance == null) {
				GameObject go = GameObject.Find(NAME);
				if (go == null) {
					go = new GameObject(NAME);
				}
				gInstance = go.GetComponent<cPlunderManager>();
				if (gInstance == null) {
					gInstance = go.AddComponent<cPlunderManager>();
				}
			}
			return gInstance;
		}
	}
	
	/// <summary>
	/// Destroys the cached instance and clears the static reference. The second lookup by name also
	/// removes any component on the named object.
	/// </summary>
	void OnApplicationQuit() {
		
		if (gInstance != null) {
			UnityEngine.Object.Destroy(gInstance);
		}
		gInstance	= null;
		
		GameObject go = GameObject.Find(NAME);
		if ( go != null ){
			cPlunderManager sm = go.GetComponent<cPlunderManager>();
			if ( sm != null ) {
				UnityEngine.Object.Destroy( sm );
			}
		}
	}
	
	public cPlunderData Data {
		get {
			return mData;
		}
	}

	public int SelectedTargetNo {
		get {
			return mSelectedTargetNo;
		}
		set {
			mSelectedTargetNo = value;
		}
	}
	public int RevengeSeq {
		get {
			return mRevengeSeq;
		}
		set {
			mRevengeSeq = value;
			}
	}
	public int DeathNoteSeq{
		get {
			return mDeathNoteSeq;
		}
		set {
			mDeathNoteSeq = value;
		}
	}
	void Awake()
	{
		// Keeps the component, and with it mData, across scene loads.
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		// Replaces all stored plunder data. The Result handlers dereference mData's sub-objects,
		// so this must run first.
		mData = new cPlunderData();
		mData.Init();
	}

	#region RankList
	private void ResultRankingList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		// A global error reports failure at once with no popup. Any other non-200 status shows a
		// popup and reports failure only after OK is pressed.
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		JsonData json_data	= res.ResultJson;
		
		mData.RankingList.Build(json_data);
		
		next_step_callback(1);
	}
	#endregion

	#region MyInfo
	private void ResultMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		// Status 405 is treated as success: the queue gets 1, but MyInfo keeps its previous
		// values.
		if (error_cd != 200 && error_cd != 405) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		if(error_cd != 405 ){
			JsonData json_data	= res.ResultJson;
			
			mData.MyInfo.Build(json_data);
		}
		next_step_callback(1);
	}
	#endregion

	#region TargetList
	public void QueryTargetList(bool is_retry, cPlunderManager.QueryCompleteDelegate callback)
	{
		// The lock stays until Protocol.OnFinish runs, which unlocks before calling the caller's
		// callback.
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			if ( callback != null ) callback(is_success);
		};
		
		// is_retry is sent as 1 or 0.
		Protocol.PlunderTargetList(is_retry ? 1 : 0, new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultTargetList ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultTargetList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		JsonData json_data	= res.ResultJson;
		
		// Gold and star change only when their keys are present. A star value of -1 leaves the
		// current star count untouched.
		if (json_data.ContainKey("gold")) GlobalData.Instance.UserInfo.mGold = (int)json_data["gold"];
		if (json_data.ContainKey("star")) 
		{
			int info_star = Util.ParseInt(json_data["star"]);
			if(info_star != -1) GlobalData.Instance.UserInfo.mStar = (int)json_data["star"];
		}
		
		// Build replaces the target list and turns the remaining seconds into absolute timestamps.
		mData.TargetList.Build(json_data);
		
		next_step_callback(1);
	}
	/// <summary>
	/// Returns the user numbers of all current targets except SelectedTargetNo, in list order. If
	/// no target matches, all are returned; an empty target list gives an empty array.
	/// </summary>
	public int[] GetUnusedUserNo()
	{
		List<int> list = new List<int>();
		for(int i = 0; i < Data.TargetList.plunder_user_list.Count; i++)
		{
			int user_no = Data.TargetList.plunder_user_list[i].user_no;
			if(user_no == SelectedTargetNo) continue;

			list.Add(user_no);
		}
		return list.ToArray();
	}
	#endregion
	#region RevengeList
	public void QueryRevengeList(cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			if ( callback != null ) callback(is_success);
		};
		
		Protocol.PlunderRevengeList(new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultRevengeList ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultRevengeList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		JsonData json_data	= res.ResultJson;
		// Build keeps only the revenge entries whose status passes its filter.
		mData.RevengeList.Build(json_data);
		
		next_step_callback(1);
	}
	#endregion
	
	#region DeathNoteList
	public void QueryDeathNoteList(cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			if ( callback != null ) callback(is_success);
		};
		
		Protocol.PlunderDeathNoteList(new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultDeathNoteList ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultDeathNoteList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		JsonData json_data	= res.ResultJson;
		// Build keeps only waiting or in-progress death-note entries.
		mData.DeathNoteList.Build(json_data);
		
		next_step_callback(1);
	}
	#endregion
	
	#region ProvocationMessage
	public void QuerySetProvoMessage(string msg,
	                              	  cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			if ( callback != null ) callback(is_success);
		};
		
		Protocol.SetProvoMessage(msg,new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultSetProvoMessage ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultSetProvoMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		// A successful response body is not read; only the status matters.
		next_step_callback(1);
	}
	#endregion
	
	#region GetProvoMessage
	public void QueryGetProvoMessage(cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			// The caller's callback always receives true here, whatever is_success is. On failure,
			// ProvoMessage keeps its previous text.
			if ( callback != null ) callback(true);
		};
		
		Protocol.GetProvoMessage(new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultGetProvoMessage ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultGetProvoMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		
		JsonData json_data	= res.ResultJson;
		mData.ProvoMessage.Build(json_data);
		
		next_step_callback(1);
	}
	#endregion
	
	#region AddDeathNote
	public void QueryAddDeathNote(int revenge_seq,
	                              	  cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			// Always passes true to the callback, so success must be judged by other means.
			if ( callback != null ) callback(true);
		};
		
		Protocol.AddDeathNote(revenge_seq,new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultAddDeathNote ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultAddDeathNote(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}

		// On success nothing is stored locally; the death-note list changes only when it is
		// queried again.
		next_step_callback(1);
	}
	#endregion
	
	#region DefenceReward
	public void QueryDefenceReward(int revenge_seq,
	                               cPlunderManager.QueryCompleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success) {	// 通信終了時に呼び出す処理を登録
			
			ScreenLock.Instance.UnLock();
			
			if ( callback != null ) callback(is_success);
		};
		
		Protocol.PlunderDefenceReward(revenge_seq, new tNetworkReceiver( 
			this, new cNetworkManager.ResultDelegate( ResultDefenceReward ),
			cNetworkManager.ERetryType.ForceRetry));
		
	}
	private void ResultDefenceReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int error_cd = res.Status;
		if (error_cd != 200) {
			if (res.is_global_error == true) {
				next_step_callback(0);
				return;
			}
			
			Popup pop = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			pop.clickOk = delegate() {
				next_step_callback(0);
			};
			return;
		}
		JsonData json_data = res.ResultJson;
		
		// Updates the honor item and shows the reward popup before the queue is told of success.
		AddHonor(json_data);
		
		next_step_callback(1);
	}

	void AddHonor(JsonData data){
		// add_honor is the gained amount shown in the popup. current_honor is passed to
		// UserInfo.AddItem together with honor_no and MetaData.HONOR_ITEM_INFONO.
		int honor = Util.ParseInt(data["add_honor"]);
		int updateHonor = Util.ParseInt(data["current_honor"]);
		int honorNo = Util.ParseInt(data["honor_no"]);
		GlobalData.Instance.UserInfo.AddItem(honorNo, MetaData.HONOR_ITEM_INFONO, updateHonor);
		// The reward text gets the placeholder <>HONOR<> paired with the gained amount.
		Popup.Show(DataString.Get("UI_LABEL_ITEM_HAVENEW"),DataString.Get("UI_TEXT_REWARD_CMPT_HONOR",new object[]{"<>HONOR<>",honor}));
	}
	#endregion
}
