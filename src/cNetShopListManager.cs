/*
 * Caches shop data that arrives from the server as JSON. Regular and event shop items and their
 * free-try records are keyed by shop item number, while growth packages and next-step purchase
 * records are keyed by shop group number; monthly data is kept in plain lists. Load goes through
 * LoadNext, which either raises loadComplete at once or first requests shop list 1, whose result
 * handler fills ShopList, FreeTryShopList and ShopBuyNextStepList before running the stored
 * callback. Add methods upsert, rebuilding an existing entry in place so references held elsewhere
 * see the new values. GetStepBuyType combines ShopList with ShopBuyNextStepList to classify a
 * stepped item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

// 상점 목록 관련 정보 매니저
public class cNetShopListManager : MonoBehaviour {
	public const int START_PACKAGE_SHOP_ITEM_INFO_NO = 10309;

	/// <summary>
	/// Invoked by LoadNext without a null check, so it must be assigned before Load is called.
	/// </summary>
	public ShoptListLoadComplete loadComplete;

	/// <summary>
	/// Holds the callback passed to GetFreeLeftTimeList until a successful result, which invokes it
	/// once and then sets it back to null.
	/// </summary>
	public ShoptListLoadComplete GetFreeTimeComplete;



	public  delegate void ShoptListLoadComplete();

	/// <summary>
	/// Result of GetStepBuyType for one shop item in a stepped purchase sequence.
	/// </summary>
	public enum EStepBuyType {
		Complete,
		Possible,
		Impossible,
		TimeLimit,
	}

	// 상점 정보 리스트
	public Dictionary<int, MetaData.tShopListData>						ShopList						= new Dictionary<int, MetaData.tShopListData>();
	// 상점 무료 시도 정보 리스트
	public Dictionary<int, MetaData.tFreeTryShopData>					FreeTryShopList					= new Dictionary<int, MetaData.tFreeTryShopData>();

	// 단계별 구매 없이 구매할 수 있는 상점그룹 번호 리스트
	public List<int>													StepShopGroupNoList				= new List<int>();
	// 단계별 구매 다음 상품 리스트
	public Dictionary<int, MetaData.tShopBuyNextStep>					ShopBuyNextStepList				= new Dictionary<int, MetaData.tShopBuyNextStep>();

	// 이벤트 상점 정보 리스트
	public Dictionary<int, MetaData.tShopListData>						EventShopList					= new Dictionary<int, MetaData.tShopListData>();
	// 이벤트 상점 무료 시도 정보 리스트
	public Dictionary<int, MetaData.tFreeTryShopData>					FreeTryEventShopList			= new Dictionary<int, MetaData.tFreeTryShopData>();

	// 성장 지원 패키지 상점 정보 리스트
	public Dictionary<int, MetaData.tLordGrowthPackageData>				LordGrowthPackageList			= new Dictionary<int, MetaData.tLordGrowthPackageData>();

	// 월정액 상점 정보 리스트
	private List<MetaData.tMonthlyShopData>								mMonthlyShopDataList				= new List<MetaData.tMonthlyShopData>();
	//월정액 상점 각 아이템 일일 수령량 리스트
	private List<MetaData.tMonthlyShopItemDailyRewardData>				mMonthlyItemDailyRewardDataList		= new List<MetaData.tMonthlyShopItemDailyRewardData>();

	/// <summary>
	/// Returns the current list object; the Build methods replace it, so a reference taken before a
	/// rebuild keeps the old contents.
	/// </summary>
	public List<MetaData.tMonthlyShopData> MonthlyShopDataList {
		get {
			return mMonthlyShopDataList;
		}
	}

	public List<MetaData.tMonthlyShopItemDailyRewardData> MonthlyItemDailyRewardDataList {
		get {
			return mMonthlyItemDailyRewardDataList;
		}
	}

	/// <summary>
	/// Linear scan over the values; returns the first entry whose product_code matches in
	/// dictionary enumeration order, or null when none does.
	/// </summary>
	public MetaData.tShopListData getEventShopData(string product_code ) {
		foreach( KeyValuePair<int,MetaData.tShopListData> data in EventShopList ) {
			if( data.Value.product_code == product_code ) {
				return data.Value;
			}
		}

		return null;
	}
	public MetaData.tShopListData getShopData( string product_code ) {
		foreach( KeyValuePair<int,MetaData.tShopListData> data in ShopList ) {
			if( data.Value.product_code == product_code ) {
				return data.Value;
			}
		}

		return null;
	}
	
	public MetaData.tLordGrowthPackageData getLordGrowthPackageData( string product_code ) {
		foreach( KeyValuePair<int,MetaData.tLordGrowthPackageData> data in LordGrowthPackageList ) {
			if( data.Value.product_code == product_code ) {
				return data.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true only when no package is unbought, which includes an empty list.
	/// </summary>
	public bool getLordGrowth_All_AlreadyBuy() {
		foreach( KeyValuePair<int,MetaData.tLordGrowthPackageData> data in LordGrowthPackageList ) {
			if( data.Value.is_already_buy == false ) {
				return false;
			}
		}

		return true;
	}


	// 제품 코드로 월정액 상점 정보 검색
	public MetaData.tMonthlyShopData getMonthlyShopData(string product_code) {
		// Calls Equals on the argument, so a null product_code throws NullReferenceException
		// instead of returning null.
		for( int i = 0 ; i < MonthlyShopDataList.Count ; i++ ) {
			if( product_code.Equals(MonthlyShopDataList[i].product_code) ) {
				return MonthlyShopDataList[i];
			}
		}

		return null;
	}

	// 월정액 상점 리스트 정보 생성
	public void BuildMonthlyShopDataList( JsonData data )
	{
		// A fresh list is created on each build, so previous entries are discarded rather than
		// merged with the new response.
		mMonthlyShopDataList = new List<MetaData.tMonthlyShopData>();



		// Expects a "list" array; each element is parsed by tMonthlyShopData.Build in array order.
		JsonData _json = data["list"];

		for( int i = 0 ; i < _json.Count ; ++i ) {
			MetaData.tMonthlyShopData _date = new MetaData.tMonthlyShopData();

			_date.Build( _json[i] );

			mMonthlyShopDataList.Add( _date );
		}
	}

	// 월정액 상점 각 아이템 일일 수령량 정보 리스트 생성
	public void BuildMonthlyItemDailyRewardDataList( JsonData data )
	{
		mMonthlyItemDailyRewardDataList = new List<MetaData.tMonthlyShopItemDailyRewardData>();

		JsonData _json = data["list"];
		
		for( int i = 0 ; i < _json.Count ; ++i ) {
			MetaData.tMonthlyShopItemDailyRewardData _data = new MetaData.tMonthlyShopItemDailyRewardData();

			_data.Build( _json[i] );

			mMonthlyItemDailyRewardDataList.Add( _data );
		}
	}

	// 이벤트 상점 정보 리스트 초기화
	public void InitEventShopList()
	{
		// Replacing the dictionary instead of clearing it leaves any reference to the old
		// dictionary holding its old entries.
		EventShopList = new Dictionary<int, MetaData.tShopListData>();
	}

	//상점 정보 리스트 초기화
	public void InitShopList()
	{
		ShopList = new Dictionary<int, MetaData.tShopListData>();
	}

	/// <summary>
	/// Clears the existing dictionary instance, unlike the other Init methods, which allocate a new
	/// one.
	/// </summary>
	public void InitLordGrowthPacackageData()
	{
		LordGrowthPackageList.Clear();
	}

	/// <summary>
	/// Upserts by shop_group_no, then asks the server whether that group was already bought; the
	/// ForceRetry receiver passes the answer to ResultCheckGrowthUserPackage.
	/// </summary>
	public void AddLordGrowthPackageList( JsonData data )
	{
		int _shop_group_no = (int)data["shop_group_no"];

		if( LordGrowthPackageList.ContainsKey(_shop_group_no) == true ) {
			LordGrowthPackageList[_shop_group_no].Build( data );
		}
		else {
			MetaData.tLordGrowthPackageData _data = new MetaData.tLordGrowthPackageData();

			_data.Build( data );

			LordGrowthPackageList.Add(_shop_group_no,_data);
		}

		Protocol.CheckGrowthLordPackage( _shop_group_no, new tNetworkReceiver(this, this.ResultCheckGrowthUserPackage, cNetworkManager.ERetryType.ForceRetry));
	}

	// 통신 결과
	void ResultCheckGrowthUserPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// On status 200, is_already_buy equal to 1 means bought; the package is looked up by the
		// returned group number and updated only if found. Global errors pass 0 to the queue at
		// once; other errors pass 0 only after the popup's OK is clicked.
		int ret_code = res.Status;
		
		if(ret_code == 200) {
			JsonData ret_data = res.ResultJson;

			bool _already= ((int)ret_data["is_already_buy"] == 1);
			int _shop_group_no = (int)ret_data["shop_group_no"];

			MetaData.tLordGrowthPackageData _data = GameInfo.Instance.netShopManager.GetGrowthPackage( _shop_group_no );

			if( _data != null ) {
				_data.UpdateAlreadyBuy( _already );
			}

			next_step_callback(1);
		}
		else {
			if(res.is_global_error)
				next_step_callback(0);
			else {
				Popup popup_fader_data  = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup_fader_data.clickOk = delegate {
					next_step_callback(0);
				};
			}
		}
	}

	// 이벤트 상점 리스트 정보 추가
	public void AddEventShopList( JsonData data )
	{
		// Same upsert as AddShopList, but into EventShopList, keyed by shop_item_info_no.
		int _shop_item_info_no = (int)data["shop_item_info_no"];
		if(EventShopList.ContainsKey(_shop_item_info_no) == true) {
			EventShopList[_shop_item_info_no].Build(data);
		} else {
			MetaData.tShopListData _data = new MetaData.tShopListData();
			_data.Build(data);
			EventShopList.Add(_shop_item_info_no, _data);
		}
	}

	public void AddShopList( JsonData data )
	{
		int _shop_item_info_no = (int)data["shop_item_info_no"];
		if(ShopList.ContainsKey(_shop_item_info_no) == true) {
			ShopList[_shop_item_info_no].Build(data);
		} else {
			MetaData.tShopListData _data = new MetaData.tShopListData();
			_data.Build(data);
			ShopList.Add(_shop_item_info_no, _data);
		}
	}
	
	public void BuildStepShopGroupNoList(JsonData data) {

		// Without the key, the previous list is kept untouched; with it, the list is cleared and
		// rebuilt, skipping duplicate group numbers.
		if(!data.ContainKey("step_shop_group_no_list")) return;
		//초기화
		StepShopGroupNoList.Clear();
		JsonData json = data["step_shop_group_no_list"];
		for(int i = 0; i < json.Count; i++) {
			int _shop_group_no = (int)json[i]["shop_group_no"];
			if(StepShopGroupNoList.Contains(_shop_group_no) == false) StepShopGroupNoList.Add(_shop_group_no);
		}
	}

	/// <summary>
	/// One record per shop group; a later response for the same group rebuilds the existing record.
	/// </summary>
	public void AddShopBuyNextStepList(JsonData data) {
		//단계별 상점구매 데이터 추가
		int shop_group_no = (int)data["shop_group_no"];
		if(ShopBuyNextStepList.ContainsKey(shop_group_no) == true) {
				ShopBuyNextStepList[shop_group_no].Build(data);
		} else {
			MetaData.tShopBuyNextStep _data = new MetaData.tShopBuyNextStep();
			_data.Build(data);
			ShopBuyNextStepList.Add(shop_group_no, _data);
		}
	}
	//상점그룹 코드에 대한 다음 단계별 상점 데이터
	public MetaData.tShopBuyNextStep GetShopBuyNextStep(int shop_group_no) {
		if( ShopBuyNextStepList.ContainsKey(shop_group_no) == true ) {
			return ShopBuyNextStepList[shop_group_no];
		}

		return null;
	}

	//단계별 구매가 되는 상점 그룹인지 체크
	public bool IsStepShop(int shop_group_no) {
		for(int i = 0; i < StepShopGroupNoList.Count; i++) {
			if(StepShopGroupNoList[i] == shop_group_no) return true;
		}
		return false;
	}
	
	
	//단계별 구매 종류 체크
	public EStepBuyType GetStepBuyType(int shop_item_info_no) {
		// Requires the item to be in ShopList: GetShop returns null otherwise and reading step_no
		// throws. Items with step_no 0 or below are always Possible.
		MetaData.tShopListData current_data = GetShop(shop_item_info_no);
		if(current_data.step_no <= 0) return EStepBuyType.Possible;

		if(ShopBuyNextStepList.ContainsKey(current_data.shop_group_no) == true) {
			MetaData.tShopBuyNextStep nextstep_data = ShopBuyNextStepList[current_data.shop_group_no];
			MetaData.tShopListData last_data = GetShop(nextstep_data.last_shop_item_info_no);

			//상단계 상점 그룹별 단계가 완료된 상점이 있을 경우
			if(nextstep_data.is_possible_buy_next_item == false) {
				if(current_data.step_no == 1 && current_data.buy_count < current_data.buy_count_limit) return EStepBuyType.Possible;
				else if(current_data.buy_count >= current_data.buy_count_limit) return EStepBuyType.Complete;
				else {
					// A missing last_shop_item_info_no entry in ShopList counts as
					// Impossible here.
					if(last_data != null && current_data.step_no == last_data.step_no + 1) return EStepBuyType.TimeLimit;
					else return EStepBuyType.Impossible;
				}
			} else {
				// Example with last step 2: steps 1 and 2 are Complete, step 3 is Possible, step 4
				// or later is Impossible; buy counts are not checked on this branch.
				if(last_data != null) {
					if(current_data.step_no <= last_data.step_no) return EStepBuyType.Complete;
					else if(current_data.step_no == last_data.step_no + 1) return EStepBuyType.Possible;
					else return EStepBuyType.Impossible;
				} else {//처음 구매시
					// Without a last item in ShopList, the first-purchase rules apply: step 1
					// under its limit is Possible, any step at its limit is Complete, other steps
					// are Impossible.
					if(current_data.step_no == 1 && current_data.buy_count < current_data.buy_count_limit) return EStepBuyType.Possible;
					else if(current_data.buy_count >= current_data.buy_count_limit) return EStepBuyType.Complete;
					else return EStepBuyType.Impossible;
				}
			}
		} else {
			//처음 구매시
			if(current_data.step_no == 1 && current_data.buy_count < current_data.buy_count_limit) return EStepBuyType.Possible;
			else if(current_data.buy_count >= current_data.buy_count_limit) return EStepBuyType.Complete;
			else return EStepBuyType.Impossible;
		}
	}

	//상점 이벤트 정보
	public MetaData.tShopListData GetEventShop(int shop_item_info_no) {
		if( EventShopList.ContainsKey(shop_item_info_no) == true ) {
			return EventShopList[shop_item_info_no];
		}

		return null;
	}
	
	//상점 정보
	public MetaData.tShopListData GetShop(int shop_item_info_no) {
		if( ShopList.ContainsKey(shop_item_info_no) == true ) {
			return ShopList[shop_item_info_no];
		}

		return null;
	}

	/// <summary>
	/// LordGrowthPackageList is keyed by shop_group_no in AddLordGrowthPackageList, so callers pass
	/// a group number despite the parameter name.
	/// </summary>
	public MetaData.tLordGrowthPackageData GetGrowthPackage(int shop_item_info_no) {
		if( LordGrowthPackageList.ContainsKey(shop_item_info_no) == true ) {
			return LordGrowthPackageList[shop_item_info_no];
		}

		return null;
	}
	
	//상점 그룹 리스트
	public List<MetaData.tShopListData> GetShopGroupList(int shop_group_no) {
		// Builds a new list on each call, sorted ascending by sort_no; List.Sort is unstable, so
		// items with equal sort_no have no fixed order.
		List<MetaData.tShopListData> shoplist = new List<MetaData.tShopListData>();
		foreach( KeyValuePair<int,MetaData.tShopListData> data in ShopList ) {
			if( data.Value.shop_group_no == shop_group_no) shoplist.Add(data.Value);
		}
		shoplist.Sort((MetaData.tShopListData x, MetaData.tShopListData y) => { return x.sort_no.CompareTo(y.sort_no); });
		return shoplist;
	}

	//월정액 상점 정보
	public MetaData.tMonthlyShopData GetMonthlyShop(int monthly_cash_item_info_no) {
		for( int i = 0 ; i < MonthlyShopDataList.Count ; i++ ) {
			if( MonthlyShopDataList[i].monthly_cash_item_info_no == monthly_cash_item_info_no ) {
				return MonthlyShopDataList[i];
			}
		}
	
		return null;
	}


	
	//이벤트 상점 무료 시도 정보 목록 초기화
	public void InitFreeTryEventShopList()
	{
		FreeTryEventShopList = new Dictionary<int, MetaData.tFreeTryShopData>();
	}
	//이벤트 상점 시도 정보 리스트 정보 추가
	public void AddFreeTryEventShopList( JsonData data )
	{
		int _shop_item_info_no = (int)data["shop_item_info_no"];

		if(FreeTryEventShopList.ContainsKey(_shop_item_info_no) == true) {
			FreeTryEventShopList[_shop_item_info_no].Build(data);
		} else {
			MetaData.tFreeTryShopData _data = new MetaData.tFreeTryShopData();
			_data.Build(data);
			FreeTryEventShopList.Add(_shop_item_info_no, _data);
		}
	}

	
	//상점 무료 시도 정보 목록 초기화
	public void InitFreeTryShopList()
	{
		FreeTryShopList = new Dictionary<int, MetaData.tFreeTryShopData>();
	}
	//상점 시도 정보 리스트 정보 추가
	public void AddFreeTryShopList( JsonData data )
	{
		int _shop_item_info_no = (int)data["shop_item_info_no"];
		if(FreeTryShopList.ContainsKey(_shop_item_info_no) == true) {
			FreeTryShopList[_shop_item_info_no].Build(data);
		} else {
			MetaData.tFreeTryShopData _data = new MetaData.tFreeTryShopData();
			_data.Build(data);
			FreeTryShopList.Add(_shop_item_info_no, _data);
		}
	}

	//시도 가능 정보
	public MetaData.tFreeTryShopData GetFreeTryShop(int shop_item_info_no) {
		if( FreeTryShopList.ContainsKey(shop_item_info_no) == true ) {
			return FreeTryShopList[shop_item_info_no];
		}
	
		return null;
	}

	/// <summary>
	/// When cLockMenuManager reports lock 4, no request is sent and loadComplete fires directly;
	/// otherwise it fires only after the free-time list succeeds.
	/// </summary>
	void LoadNext() {
		if (cLockMenuManager.Instance.IsLock (4)) {
			loadComplete ();
		} else {
			GetFreeLeftTimeList(delegate() {
				loadComplete ();
			});
		}
	}

	public void Load()
	{
		LoadNext();
	}


	#region Protocol
	void GetFreeLeftTimeList(ShoptListLoadComplete callback)
	{
		// A null argument keeps any callback already pending.
		if(callback != null) GetFreeTimeComplete = callback;

		ScreenLock.Instance.LockNetwork();
		// Assigning OnFinish replaces any earlier handler, so the screen lock taken above is
		// released when this request finishes.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
		};
		
		Protocol.GetShopList( 1, new tNetworkReceiver(this, this.ResultGetFreeLeftTimeList, cNetworkManager.ERetryType.ForceRetry));
	}

	// 상점 무료 시간 정보 통신 결과
	void ResultGetFreeLeftTimeList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int ret_code = res.Status;
		
		if(ret_code == 200) {
			// Entries go through the global manager's Add methods rather than through this
			// instance directly.
			JsonData _json_list = res.ResultJson["list"];
			for(int i = 0; i < _json_list.Count; i++) {
				GameInfo.Instance.netShopManager.AddShopList(_json_list[i]);
			}
			JsonData _json_free_list = res.ResultJson["free_try_list"];
			for(int i = 0; i < _json_free_list.Count; i++) {
				GameInfo.Instance.netShopManager.AddFreeTryShopList(_json_free_list[i]);
				int shop_item_info_no = (int)_json_free_list[i]["shop_item_info_no"];
				int remain_try_second = (int)_json_free_list[i]["remain_try_second"];
				// Only entries 10003 and 10004 get this extra handling; others are just stored.
				// Remaining seconds become an absolute time for slot 0 or 1: for example, Unix
				// time 1,000,000 plus 3,600 remaining gives 1,003,600, and the Shop content state
				// is saved after each.
				switch(shop_item_info_no) {
					case 10003:
						GlobalData.Instance.UserInfo.mRareHeroFreeTime = remain_try_second;
						cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + remain_try_second);
						cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
					break;
					case 10004:
						GlobalData.Instance.UserInfo.mNormalHeroFreeTime = remain_try_second;
						cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + remain_try_second);
						cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
					break;
				}
			}
			// shop_buy_next_step is optional; when absent, ShopBuyNextStepList keeps its previous
			// contents.
			if(res.ResultJson.ContainKey("shop_buy_next_step") == true) GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);
			
			// The queue is advanced before the completion callback runs. Clearing the callback
			// afterwards stops a later response from raising it again.
			next_step_callback(1);
			
			if(GetFreeTimeComplete != null) {
				GetFreeTimeComplete();
				GetFreeTimeComplete = null;
			}
		} else {
			// On failure GetFreeTimeComplete is not invoked, so loadComplete is not raised for
			// this load.
			if(res.is_global_error)
				next_step_callback(0);
			else {
				Popup popup_fader_data  = Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup_fader_data.clickOk = delegate {
					next_step_callback(0);
				};
			}
		}
	}
	#endregion
}
