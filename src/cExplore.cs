/*
 * Runs a two-panel exploration popup with a main list panel and a second panel for choosing
 * schedule, time and place. setData builds the top currency bar and then asks the server for the
 * list while the screen is locked. A successful reply fills the step-one component, and the first
 * reply also selects step one. setStep swaps the panels, and going back to step one fetches the
 * list again. mStep1 and mStep2 are only looked up in the first successful reply, so step two can
 * only be opened after that reply.
 */
using UnityEngine; 

public class cExplore : PopupRootType
{
	public const int _dSTEP1 = 0;
	public const int _dSTEP2 = 1;
	public GameObject mTopInfoObject;
	
	public GameObject mStep1Object;
	public GameObject mStep2Object;

	[HideInInspector]
	public cExploreStep1 mStep1;
	[HideInInspector]
	public cExploreStep2 mStep2;

	cTopAddInfo mTopAddInfo;

	public override void Awake()
	{
		base.Awake();
	}
	
	public void setData()
	{
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
		// 컨텐츠 정보 받기.
		getExploreList();
	}
	
	void getExploreList()
	{
		// The lock is released in OnFinish whether the request succeeds or fails, and
		// CreateFinished runs only on success.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if(is_success) {
				CreateFinished();
			}
		};
		Protocol.GetExploreList( new tNetworkReceiver( this, resultGetExploreList,  cNetworkManager.ERetryType.ForceRetry ) );
	}

	void resultGetExploreList(tResult res,cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int nRes = res.Status  ;
		
		// On any status other than 200, next_step_callback gets 0. A global error stops there, and
		// any other error waits for the OK button of the error popup and then closes this popup.
		if( nRes != 200 )
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk = delegate() {
				next_step_callback(0);
				ClosePopup();
			};
			return;
		}
		
		mStep1Object.SetActive(true);
		bool bFirst = false;
		if(mStep1 == null) {
			mStep1 = mStep1Object.GetComponent<cExploreStep1>();
			mStep2 = mStep2Object.GetComponent<cExploreStep2>();
			bFirst = true;
		}
		mStep1.setData(this, res);
		
		if(bFirst) {
			// A later refresh skips this call, because setStep for step one with bFirst false
			// would request the list again.
			setStep(_dSTEP1, 0, true);
		}
		
		next_step_callback(1);
	}

	public void doClose()
	{
		mStep1Object.SetActive(false);
		mStep2Object.SetActive(false);
		base.ClosePopup();
	}

	public void setStep(int idx, int sub = 0, bool bFirst = false)
	{
		// 0 : 메인..
		// 1 : 탐색 (일정, 시간 ,장소를 선택함)

		mStep2Object.SetActive(idx != _dSTEP1);
		if(idx != _dSTEP1) {
			mStep1Object.SetActive(false);
			mStep2.setData(this, sub);
		}
		else if(bFirst == false) {
			// 메인으로 갈 경우 리스트 갱신..
			getExploreList();
		}
		else mStep1Object.SetActive(true);
	}

	public override void ClosePopup()
	{
		// An inactive step-one panel means step two is showing, so closing acts as "back" and
		// refreshes the main list. The popup really closes only from the main panel.
		if(mStep1Object.activeSelf == false)
		{
			setStep(_dSTEP1, 0);
		}
		else doClose();
	}
}
