/*
 * Persistent singleton popup root that hosts app-wide UI services: queued achievement alerts,
 * notify-read and push-switch requests, full-screen loading screens, hot-time and hero-buff
 * refreshes, toasts, the macro overlay, and growth-package purchases. Awake stores the instance in
 * a static field. Most static entry points return early without it, then forward to a private
 * instance method. Init must be called separately to hook the network start and finish events.
 * Server calls go through Protocol with result handlers that must call next_step_callback with 1
 * or 0 to advance the network queue. Update does the deferred per-frame work: slow-network alerts,
 * push-key sending, ending Normal loading screens, and showing one queued alert at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using IAP;

public class cUIRootPopup : MonoBehaviour
{
	/// <summary>
	/// One pending achievement alert. ResultGetNotify queues it and Update shows it.
	/// </summary>
	private struct sCompleteAchieveNoti
	{
		public int achieve_group_no;
		public int achieve_level;
		
		public sCompleteAchieveNoti(int group_no, int level)
		{ achieve_group_no = group_no; achieve_level = level; }
	}

	/// <summary>
	/// Loading-screen kinds passed to initLoadingProgress. Only Normal waits for a SceneLoaderFast
	/// to close. NewLand uses its own prefab and arms a 90-second lobby fallback. Every other kind
	/// counts as complete immediately.
	/// </summary>
	public const int _dSceneLoader_Normal		= 0;
	public const int _dSceneLoader_Colosseum	= 1;
	public const int _dSceneLoader_PPL			= 2;
	public const int _dSceneLoader_RaidBoss		= 3;
	public const int _dSceneLoader_Tip			= 4;
	public const int _dSceneLoader_PPL2			= 5;
	public const int _dSceneLoader_NewLand		= 6;

	public delegate void RootPopupDelegate();
	/// <summary>
	/// After ResultGetNotify refreshes the achievement list, observers attached here are notified
	/// with a cAchieveExistParam.
	/// </summary>
	private readonly cSubject mSubject = new cSubject();	
	public void AddObserver(IObserver observer)		{	mSubject.Attach(observer);	}
	public void RemoveObserver(IObserver observer)	{	mSubject.Deatch(observer);	}
	
	public Camera mCamera;
	
	/// <summary>
	/// Update takes the next alert from the queue only while this is null. This class assigns it
	/// but never clears it.
	/// </summary>
	private static cAlertAchieveNoti mAlertPopup = null;
	private static cUIRootPopup me = null;
	public static string mPushKey;
	/// <summary>
	/// Real time when the latest request started. While mbShowReqNetSlowCheck is set, Update shows
	/// the slow-network popup once if 10 seconds pass without a finish event.
	/// </summary>
	public static float mReqNetTime = 0.0f;
	public static bool mbShowReqNetSlowCheck = false;
	
	public static GameObject getGameObject { get { return ( me == null ) ? null : me.gameObject; } }
	public static cUIRootPopup Instance { get { return me; } }
	
	/// <summary>
	/// FIFO queue of alerts. ResultGetNotify creates it lazily, so Update treats null as empty.
	/// </summary>
	private List<sCompleteAchieveNoti> mCompleteAchieveNotiList = null;
	/// <summary>
	/// QuerySetNotify saves this and mCallback for ResultSetNotify. A second call before the reply
	/// arrives overwrites both.
	/// </summary>
	private int mSetNotifyType = 0;
	private RootPopupDelegate mCallback = null;

	
	public static void checkAchieveAlert()
	{
		if (me == null) return;

		me.QueryGetNotify();
	}

	public static void setNotify(int notify_type, RootPopupDelegate callback = null)
	{
		if ( me == null ) return;
		me.QuerySetNotify(notify_type, callback);
	}

	/// <summary>
	/// Each call adds another subscription, and it does not depend on an instance existing.
	/// </summary>
	public static void Init()
	{
		cNetworkManager.RequestStartEvent += ReqNetwork;
		cNetworkManager.RequestFinishEvent += ResNetwork;
	}

	void Awake() 
	{
		// The instance must be set before any static entry point can act. DontDestroyOnLoad keeps
		// it alive across scene loads.
		me = this;
		GameObject.DontDestroyOnLoad(this);

		TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		TapjoyIntegration.SetBGMObject(null);
		TapjoyIntegration.Init();
	}

	void OnDestroy()
	{
		// Removes the handlers added in Awake so the static events stop referencing this destroyed
		// object.
		TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleOnConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure -= HandleOnConnectFailure;
	}
	
	void HandleOnConnectSuccess()
	{
	}
	void HandleOnConnectFailure()
	{
	}

	void Start()
	{
		NativeHandler native = NativeHandler.Instance;


	}
		
	// 다른 유저 알림 정보		
	private void QueryGetNotify()
	{
		Protocol.GetNotify(new tNetworkReceiver(this, ResultGetNotify, cNetworkManager.ERetryType.NoRetry));
	}

	/// <summary>
	/// Queues each reported achievement that is neither complete locally nor already flagged as
	/// shown. Example: entries (5,2) already flagged and (7,1) new, so only (7,1) is queued and
	/// flagged. cnt counts all reported entries, not just the queued ones, and any non-zero count
	/// triggers a locked achievement-list refresh that notifies observers.
	/// </summary>
	private void ResultGetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (mCompleteAchieveNotiList == null)
			mCompleteAchieveNotiList = new List<sCompleteAchieveNoti>();	
		
		switch(res.Status)
		{
		case 200:
			{
				cUserInfo my = GlobalData.Instance.UserInfo;
				cAchieveManager my_achieve = my.mAchieve;
				
				int cnt = 0;
				JsonData result = res.ResultJson;				
				if ( (result as IDictionary).Contains("achieve_info_list") )
				{
					JsonData achieve_list = result["achieve_info_list"];
					cnt = achieve_list.Count;
					for (int i = 0; i < cnt; ++i)
					{
						int achieve_group_no = Util.ParseInt(achieve_list[i]["achieve_group_no"]);
						int achieve_level = Util.ParseInt(achieve_list[i]["achieve_level"]);
						
						// Check Is Already Show
						bool IsAlreadyShowNoti = (cCustomPrefs.GetInt(PlayerPrefsString.GetIsShowAchieveNoti(achieve_group_no, achieve_level),0) == 1);
						
						if (my_achieve.IsCompleteAchieve(achieve_group_no, achieve_level) == false &&
						    IsAlreadyShowNoti == false)
						{
							mCompleteAchieveNotiList.Add(new sCompleteAchieveNoti(achieve_group_no, achieve_level));
							// The flag is saved immediately, so the alert stays suppressed even if
							// the app closes before Update shows it.
							cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowAchieveNoti(achieve_group_no, achieve_level),1, true);
							cCustomPrefs.Save_UserData();
						}
					}
				}		
				
				// The queue advances first, and then the follow-up AchieveList request starts.
				next_step_callback(1);		
				
				if (cnt > 0)
				{
					ScreenLock.Instance.LockWithoutImg();
					GlobalData.Instance.UserInfo.mAchieve.AchieveList(delegate() 
						{
							mSubject.Notify(new cAchieveExistParam());
							ScreenLock.Instance.UnLock();
						});
				}
			}
			break;
		// Global errors pass 0. A 401 is treated as nothing to report and continues with 1. Any
		// other status shows an error popup, and 0 is passed only when OK is pressed.
		default:
			if (res.is_global_error) 
			{
				next_step_callback(0);
				break;
			}
			if (res.Status == 401)
			{
				next_step_callback(1);
				break;						
			}
			
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate() { next_step_callback(0); };
			
			break;
		}
	}
	
	/// <summary>
	/// Seconds since the last hot-time request. It starts at 0, so non-forced HotTimeCheck calls
	/// are skipped until 60 seconds of frame time have passed.
	/// </summary>
	static float mHotTimeCheckTime = 0f;
	private static readonly float _dHOTTIME_CHECK_INTERVAL = 60f;
	static RootPopupDelegate mHotTimeCallback = null;
	// 핫타임 체크
	void Update()
	{
		// Accumulation stops just past 60. Example: the value stays near 61 until HotTimeCheck
		// resets it to 0. Scaled deltaTime is used, so a zero time scale pauses this timer.
		if ( mHotTimeCheckTime <= _dHOTTIME_CHECK_INTERVAL )
		{
			mHotTimeCheckTime += Time.deltaTime;
		}

		if (mbShowReqNetSlowCheck)
		{
			// Real time is used, so time scale has no effect. The flag is cleared here, so at most
			// one popup appears per request start.
			if (mReqNetTime+10.0f < Time.realtimeSinceStartup)
			{
				mbShowReqNetSlowCheck = false;
				cAlertNetworkSlow.makePopup();
			}
		}

		// While the state is 2, the native push key is read every frame and sent whenever it is
		// non-empty. The state is not changed here.
		if (cGameOption.mPushKeyState == 2)
		{
		    mPushKey = Native.GetPushKeyNative();
			if (string.IsNullOrEmpty(mPushKey) == false)
				GameInfo.Instance.SendGCM2Server();
		}

		if (me == null) return;
		
		// A Normal screen is removed only when endLoadingProgress has requested it and the loader
		// has closed, or no loader exists. The two events can arrive in either order.
		if (mbTryEndLoadingProgress && (mbSceneLoaderComplete || mSceneLoader == null))
		{
			_endLoadingProgress();

			mbSceneLoaderComplete	= false;
			mbTryEndLoadingProgress	= false;
		}
		// Only one alert shows at a time. The next one comes from the head of the queue once no
		// alert is up.
		if (mAlertPopup != null || mCompleteAchieveNotiList == null || mCompleteAchieveNotiList.Count == 0)
			return;
		
		sCompleteAchieveNoti info = mCompleteAchieveNotiList[0];
		// Noti Queue Management
		mAlertPopup = cAlertAchieveNoti.makePopup(info.achieve_group_no, info.achieve_level);
		mCompleteAchieveNotiList.RemoveAt(0);
	}

	#region notify_read
	public void QuerySetNotify(int notify_type, RootPopupDelegate callback = null)
	{
		mSetNotifyType = notify_type;
		mCallback = callback;
		// Forced retry is used, so the request is repeated rather than dropped on failure.
		Protocol.SetNotify(notify_type, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry)); 
	}
	
	/// <summary>
	/// On 200, the local flag for the saved type is cleared before the callback runs. Other
	/// non-global failures still run the callback but leave local state unchanged. Global errors
	/// skip the callback. Every path passes 1.
	/// </summary>
	public void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
			case 200:
			{
				GlobalData.Instance.mNotifyInfo.clearNotifyType(mSetNotifyType);
				next_step_callback(1);
				if (mCallback != null)
					mCallback();
			}
			break;
		
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(1);
					break;
				}
				
				next_step_callback(1);	
				if (mCallback != null)
					mCallback();	
			}	
			break;
		}				
	}
	#endregion	
	
	// 씬 로딩 프로그레스바
	public static int			mSceneLoaderType;
	
	/// <summary>
	/// Non-null means a loading screen is up. _initLoadingProgress refuses to build a second one
	/// while it is set.
	/// </summary>
	private GameObject		mLoadingObject					= null;
	/// <summary>
	/// Set only for Normal loads. Its close callback sets mbSceneLoaderComplete.
	/// </summary>
	private SceneLoaderBase mSceneLoader					= null;
	private	bool			mbSceneLoaderComplete			= false;
	/// <summary>
	/// endLoadingProgress sets this for Normal loads. Update tears the screen down once loading is
	/// also complete.
	/// </summary>
	private bool			mbTryEndLoadingProgress			= false;
	
	private cLoadingPPL		mLoadingPPL						= null;

	/// <summary>
	/// Set when the NewLand load reports completion, so the DelayMoveLobby fallback does nothing.
	/// </summary>
	private bool			m_NewLandLoaderFinished			= false;
	
	public static void initLoadingProgress(int type = _dSceneLoader_Normal, GameObject parentObject = null, bool bSetLayer = true)
	{
		if ( me == null ) return;
		me._initLoadingProgress(type, parentObject, bSetLayer);
	}
	
	public static void updateLoadingProgress(float per)
	{
		if ( me == null ) return;
		me._updateLoadingProgress(per);
	}
	
	public static void setEndNewLandLoadProcess()
	{
		if ( me == null ) return;
		me._setEndNewLandLoadProcess();
	}

	/// <summary>
	/// Normal loads defer teardown to Update so the loader can close first. Other kinds are
	/// destroyed at once. The decision uses the type from the last init that got past its early
	/// returns.
	/// </summary>
	public static void endLoadingProgress()
	{
		if ( me == null ) return;				
		
		if (mSceneLoaderType == _dSceneLoader_Normal)
		{
			me.mbTryEndLoadingProgress	= true;
		}
		else
		{
			me._endLoadingProgress();
		}		
	}

	public static void ParticleTryLoopFalse()
	{
		if ( me == null ) return;
		me._ParticleTryLoopFalse();
	}

	public void _ParticleTryLoopFalse()
	{
		if( mLoadingPPL != null )
			mLoadingPPL.ParticleTryLoopFalse();		
	}

	public static bool isLoadingProgress()
	{
		if ( me == null ) return false;
		return me._isLoadingProgress();
	}
	
	/// <summary>
	/// Returns at once if LocalDefine.isLoadingFullScreenPrefab() is true or a screen already
	/// exists, so the first caller's type is kept. Otherwise it stores the type and resets both
	/// flags before any prefab is found.
	/// </summary>
	private void _initLoadingProgress(int type, GameObject parentObject, bool bSetLayer)
	{
		if (LocalDefine.isLoadingFullScreenPrefab() == true) return;
		if (mLoadingObject != null) return;

		mSceneLoaderType			= type;
		
		mbSceneLoaderComplete		= false;
		mbTryEndLoadingProgress		= false;
		
		GameObject prefab = null;
		if (mSceneLoaderType == _dSceneLoader_NewLand)
		{
			prefab = LocalDefine.GetLoadingFullScreensPrefab("loading_struggle");
			SoundDebuffPlay();
		}
		else
		{
			prefab = LocalDefine.GetLoadingFullScreensPrefab("loading_fullscreen_00"+Util.GetLoaingRand());
		}

		// With no prefab, nothing is created, but the type and flags have already been changed.
		if (prefab == null) return;
		
		if (parentObject == null)
			parentObject = UICamera.popupEventHandler.gameObject;
		
		mLoadingObject = NGUITools.AddChild(parentObject, prefab);

		if (bSetLayer == true)
			NGUITools.SetLayer(mLoadingObject, parentObject.layer);
		
		mLoadingPPL			= mLoadingObject.GetComponent<cLoadingPPL>();
		if (mLoadingPPL != null) 
		{
			if (mSceneLoaderType == _dSceneLoader_NewLand)
				mLoadingPPL.ShowSlider = false;
			mLoadingPPL.init();
		}

		// Resets the transform so the screen sits at the parent's origin at unit scale, whatever
		// transform the prefab was saved with.
		mLoadingObject.transform.localPosition 	= Vector3.zero;
		mLoadingObject.transform.localScale 	= Vector3.one;
		mLoadingObject.transform.localRotation	= Quaternion.identity;
		mLoadingObject.SetActive(true);
		
		mSceneLoader = null;
		prefab = null;
		
		switch (mSceneLoaderType)
		{
			// NewLand restarts a 90-second timer that sends the game to the Lobby unless
			// setEndNewLandLoadProcess cancels it first. PPL, PPL2 and Colosseum need no loader
			// and are complete at once.
			case _dSceneLoader_NewLand: { m_NewLandLoaderFinished = false; CancelInvoke("DelayMoveLobby"); Invoke("DelayMoveLobby", 90.0f); } break; case _dSceneLoader_PPL:	{		mbSceneLoaderComplete = true; } break; case _dSceneLoader_PPL2:	{		mbSceneLoaderComplete = true; } break; 
			case _dSceneLoader_Colosseum:
			{				
				mbSceneLoaderComplete = true;
			}
			break;
			
			case _dSceneLoader_Normal:
			{				
				if (mLoadingObject != null)
				{
					mSceneLoader = mLoadingObject.AddComponent<SceneLoaderFast>();
                    // For Normal loads, this callback is the only thing that marks loading
                    // complete.
                    mSceneLoader.closeCallback = () => { mbSceneLoaderComplete = true; };
				}
				else
				{
					mbSceneLoaderComplete = true;
				}
				
			}
			break;
			
			default:
			{
				mbSceneLoaderComplete = true;
			}
			break;
		}
		
	}
		
	/// <summary>
	/// Fallback for a NewLand load that never finished. If the screen is still up, it closes every
	/// popup and loads the Lobby scene.
	/// </summary>
	void DelayMoveLobby()
	{
		if(mLoadingObject == null || m_NewLandLoaderFinished == true)
			return;

		PopupBase.DestroyAllPopup();
		SceneLoaderBase.SetIsSendProtocol(false);
		SceneChanger.LoadLevel("Lobby");
	}


	private void SoundDebuffPlay()
	{
		ESoundManager.Instance.Play(147, false);
	}

	private void _updateLoadingProgress(float per)
	{
		// Progress shows only on screens carrying cLoadingPPL. Other screens ignore it.
		if ( mLoadingPPL != null )	mLoadingPPL.UpdateSlider(per);	
	}

	private void _setEndNewLandLoadProcess()
	{
		CancelInvoke("DelayMoveLobby");
		m_NewLandLoaderFinished = true;
	}	
	
	private void _endLoadingProgress()
	{
		if ( mLoadingObject != null )
		{
			// DestroyImmediate removes the screen within the same frame, so isLoadingProgress is
			// false right after. The prefab restore runs even when no screen existed.
			GameObject.DestroyImmediate(mLoadingObject);
			mLoadingObject = null;
		}
		
		mSceneLoader	= null;
		mLoadingPPL		= null;	

		LocalDefine.RestoreLoadingFullScreenPrefab();
	}
	
	private	bool _isLoadingProgress()
	{
		return mLoadingObject != null;
	}
		
	#region gcm_sendswitch
	public delegate void SendGCMSwitchDelegate();
	SendGCMSwitchDelegate mSendGCMSwitchCallback = null;
	/// <summary>
	/// Without an instance, the callback still runs, so callers waiting on it continue.
	/// </summary>
	public static void QueryAlarmSwitch(SendGCMSwitchDelegate callback) 
	{ 
		if ( me == null ) 
		{ 
			if ( callback != null ) callback();
			return; 
		}
		me.SendAlarmSwitch(callback);
	}	
	private void SendAlarmSwitch(SendGCMSwitchDelegate callback)
	{
		mSendGCMSwitchCallback		= callback;
		
		ScreenLock.Instance.LockNetwork();
		Protocol.PushRecvSwitch(cGameOption.mbPushOn, new tNetworkReceiver(this, ResultGCMSwitch, cNetworkManager.ERetryType.ForceRetry));
	}
	
	/// <summary>
	/// Runs for any status. It unlocks the screen, runs the caller's callback and passes 1,
	/// whatever the server answered.
	/// </summary>
	private void ResultGCMSwitch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();
		if (mSendGCMSwitchCallback != null)		mSendGCMSwitchCallback();
		next_step_callback(1);
	}
	#endregion
	
	#region 네트워크 느림 체크	
	public static void ReqNetwork()
	{
		mReqNetTime = Time.realtimeSinceStartup;
		mbShowReqNetSlowCheck = true;
	}
	
	public static void ResNetwork()
	{
		mbShowReqNetSlowCheck = false;
	}
	#endregion
	
	#region HybridEvent
	public static void CheckHybridEvent()
	{
		if ( me == null ) return;
		me.StartCoroutine(cHybridEventChecker.ieCheck());
	}
	#endregion
	
	#region 핫타임
	/// <summary>
	/// Requests hot-time data at most once per 60-second window unless forced, and runs the
	/// callback at once when skipped. The timer resets before the request, so a failed request also
	/// waits another window. On success, OnFinish runs the callback. A forced request that fails
	/// does not run it.
	/// </summary>
	public static void HotTimeCheck(RootPopupDelegate callback = null, bool bForce = false)
	{
		if ( me == null ) return;		
		
		// Static and shared, so a second call before the first finishes replaces the pending
		// callback.
		mHotTimeCallback = callback;
		
		if ( !bForce && mHotTimeCheckTime < _dHOTTIME_CHECK_INTERVAL )
		{
			if (mHotTimeCallback != null)
				mHotTimeCallback();
			
			mHotTimeCallback = null;
			return;
		}
		
		mHotTimeCheckTime = 0f;
		
		Protocol.OnFinish = delegate(bool is_success) 
		{ 
			ScreenLock.Instance.UnLock();
						
			if (is_success)
			{
				if (mHotTimeCallback != null)
					mHotTimeCallback();

				mHotTimeCallback = null;
			}
			else
			{
				if (!bForce && mHotTimeCallback != null)
				{
					// 강제가 아닌 갱신, 실패시
					mHotTimeCallback();
					mHotTimeCallback = null;
				}
			}
		};
		Protocol.HotTimeEvent(new tNetworkReceiver(me, me.ResultHotTimeEvent, cNetworkManager.ERetryType.NoRetry));
		
	}
	/// <summary>
	/// On 200, hot-time events and step-shop group numbers are built from the same JSON. Other
	/// non-global failures show a popup whose OK does nothing and pass 0 immediately.
	/// </summary>
	private void ResultHotTimeEvent(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
		case 200:
			{
				JsonData result = res.ResultJson;
				
				GlobalData.Instance.mEventManager.HotTimeEventBuild(result);	
				GameInfo.Instance.netShopManager.BuildStepShopGroupNoList(result);
				
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() { return; };
				
				next_step_callback(0);
			}	
			break;
		}				
	}
	
	#endregion
	
	#region 영웅 버프효과 체크
	
	public static void HeroBuffCheck()
	{
		if ( me == null ) return;
		// The request is sent, and the user's hero buff is updated from current data without
		// waiting for the reply.
		Protocol.HeroBuffEvent(new tNetworkReceiver(me, me.ResultHeroBuffEvent, cNetworkManager.ERetryType.NoRetry));
		GlobalData.Instance.UserInfo.UpdateHeroBuff();
	}
	
	/// <summary>
	/// Builds hero-buff events on 200. Failures follow the same path as ResultHotTimeEvent.
	/// </summary>
	private void ResultHeroBuffEvent(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
		case 200:
			{
				JsonData result = res.ResultJson;
				
				GlobalData.Instance.mEventManager.HeroBuffEventBuild(result);					
				
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() { return; };
				
				next_step_callback(0);
			}	
			break;
		}				
	}
	#endregion
	
	#region 게임 내 토스트 메시지	
	public static void ShowGameToastAlarm(string txt, float posY = 0, float height = 150.0f)
	{
		if ( me == null ) return;
		me._ShowGameToastAlarm(txt, posY, height);
	}
	
	/// <summary>
	/// Each call instantiates a new prefab, so several toasts can exist at once.
	/// </summary>
	private void _ShowGameToastAlarm(string txt, float posY, float height)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("GameToastAlarm");
		GameObject _child = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cGameToastAlarm toast = _child.GetComponent<cGameToastAlarm>();
		
		toast.SetData(txt,posY,height);
	}
	#endregion
		
	#region 마크로로딩
	static GameObject MacroLoadingPrefab;
	static cMacroLoading mML = null;
	/// <summary>
	/// Non-null means the overlay is up, and _loadMacroLoading then refuses to add another.
	/// </summary>
	static GameObject MacroLoadingObj = null;
	
	public static void LoadMacroLoading()
	{
		if ( me == null ) return;
		me._loadMacroLoading();
	}	
	
	public static void EndMacroLoading()
	{
		if ( me == null ) return;
		me._endMacroLoading();
	}
	
	/// <summary>
	/// Works without an instance. It asks the component to close itself, drops the references
	/// without destroying the object, and clears the frame-drop-only wait.
	/// </summary>
	public static void CloseMacroLoading()
	{
		if ( mML == null ) return;
		
		mML.doClose();
		mML 			 = null;
		MacroLoadingObj	 = null;
		
		if (ScreenLock.Instance.WaitFrameDropOnly == true)
			ScreenLock.Instance.WaitFrameDropOnly = false;
	}
	
	private void _loadMacroLoading()
	{
		if (MacroLoadingObj != null) return;
		
		//나중에 짤수도있으니 로드를 지연시킴
		if (MacroLoadingPrefab == null)
			MacroLoadingPrefab = LocalDefine.GetPopupPrefab("Auto_Misson");
		
		MacroLoadingObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, MacroLoadingPrefab);
		
		mML = MacroLoadingObj.GetComponent<cMacroLoading>();

	}
	
	private void _endMacroLoading()
	{
		// Besides destroying the overlay, this turns macro auto-play off.
		GameObject.Destroy (MacroLoadingObj);
		//이때 강제로 꺼줌 잠금해제 - 게임이안꺼질 상황이면
		cMacroAutoPlay.Instance.mbEnabled = false;
		MacroLoadingObj = null;
		mML = null;
	}
	#endregion // 마크로로딩
	
	#region	IAP
	
	public static void BuyGrowthUserPackage(string product_code)
	{
		if (me == null) return;
		me._BuyGrowthUserPackage(product_code);
	}
	
	/// <summary>
	/// Product id from the last successful store purchase. The buy and check handlers use it to
	/// find the package data.
	/// </summary>
	string product_id;
	/// <summary>
	/// Result codes 1 and 2 count as success. Any other code maps to a text key, e.g. -3 becomes
	/// UI_TEXT_BILLING_ERR_M3 and 5 becomes UI_TEXT_BILLING_ERR_P5. Unknown keys fall back to the
	/// generic text, with the code appended in parentheses.
	/// </summary>
	private void _BuyGrowthUserPackage(string product_code)
	{
		InAppPurchase.Instance.Buy(product_code, delegate(string buy_result_json)
		{
			ScreenLock.Instance.UnLock();
			JsonData result = JsonMapper.ToObject(buy_result_json);
			
			int result_code = (int)result["result_code"];
			
			if (result_code == 1 || result_code == 2)
			{
				// success
				string order_id = (string)result["order_id"];
				string package_name = Native.GetPackageName();
				product_id = (string)result["product_id"];
				string purchase_state = (string)result["purchase_state"];
				string auth_key = (string)result["auth_key"];
				
				MetaData.tLordGrowthPackageData itemm = GameInfo.Instance.netShopManager.getLordGrowthPackageData(product_id);
				
				// A product missing from the shop's growth package data sends no request.
				// Otherwise the purchase request is queued before the check request.
				if (itemm != null)
				{
					Protocol.BuyGrowthLordPackage(itemm.shop_group_no, 
					                              order_id,
					                              auth_key,
					                              new tNetworkReceiver(this, ResultBuyGrowthUserPackage, cNetworkManager.ERetryType.ForceRetry));
					// Check Data
					Protocol.CheckGrowthLordPackage(itemm.shop_group_no, 
					                                new tNetworkReceiver(this, ResultCheckGrowthUserPackage, cNetworkManager.ERetryType.ForceRetry));
				}
			}
			else
			{
				string code = "UI_TEXT_BILLING_ERR_";
				
				if (result_code < 0) code += "M";
				else code += "P";
				code += Mathf.Abs(result_code);
				
				string errMSG;
				if (DataString.Contain(code))
				{
					errMSG = DataString.Get(code);
				}
				else
				{
					errMSG = DataString.Get("UI_TEXT_BILLING_ERR_UNKNOWN");
				}
				
				errMSG = LocalDefine.GetConcatString(errMSG, "\n(", result_code, ")");
				
				Popup popup = Popup.ShowUpFader(DataString.Get("UI_TEXT_BILLING_ERR_TITLE"), errMSG, Popup.Type.OK);
			}
		});
	}
	
	/// <summary>
	/// On 200, rewards, VIP data and the star count are parsed, and then the purchase is tracked
	/// for the package. A 401 marks the package as already bought before the error popup, and 0 is
	/// passed only when OK is pressed.
	/// </summary>
	private void ResultBuyGrowthUserPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
		case 200:
			{
				JsonData result = res.ResultJson;
				
				// 유저정보갱신
				tEventRewardDatailInfo reward = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
				reward.Parse(result);
				cVIPManager.Instance.Build(result);
				GlobalData.Instance.UserInfo.mStar	= (int)result["current_star"];	
				
				MetaData.tLordGrowthPackageData itemm = null;
				if (product_id != null)
				{
					itemm = GameInfo.Instance.netShopManager.getLordGrowthPackageData(product_id);
				}
				
				if (itemm != null)
				{						
					TapjoyIntegration.TrackPurchaseKRW(itemm.product_code, itemm.sale_cost);
					TapjoyIntegration.TrackEvent("Economy", "SHOP", itemm.name, itemm.product_code, "GrowthUserPackage", itemm.sale_cost);
					
					cAdjustManager.Instance.TrackEventForPrice(itemm.adjust_code, itemm.sale_cost);
				}

				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				
				if (res.Status == 401)
				{
					// 이미 구매 했음. 갱신해줘야됨.					
					if (product_id != null)
					{
						MetaData.tLordGrowthPackageData itemm = GameInfo.Instance.netShopManager.getLordGrowthPackageData(product_id);
						if (itemm != null)
						{
							itemm.UpdateAlreadyBuy(true);
						}
					}
				}
				
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() { next_step_callback(0); };
			}	
			break;
		}				
	}	
	
	/// <summary>
	/// On 200, achievement alerts are queried again and the package's bought flag is synced from
	/// is_already_buy, where 1 means bought.
	/// </summary>
	private void ResultCheckGrowthUserPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
		case 200:
			{
				checkAchieveAlert();
				JsonData result = res.ResultJson;	
				
				bool state = ((int)result["is_already_buy"] == 1);
				
				if (product_id != null)
				{
					MetaData.tLordGrowthPackageData itemm = GameInfo.Instance.netShopManager.getLordGrowthPackageData(product_id);
					if (itemm != null)
					{
						itemm.UpdateAlreadyBuy(state);
					}
				}
				
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate() { next_step_callback(0); };
			}	
			break;
		}				
	}	
	
	#endregion
	
	#region tapjoy gift
		
	public static void GetTapjoyGift(string coupon_code)
	{
		if ( me == null ) return;
		me._GetTapjoyGift(coupon_code);
	}
	
	private void _GetTapjoyGift(string coupon_code)
	{
		Protocol.GetTapjoyGift(coupon_code,new tNetworkReceiver(this, ResultGetTapjoyGift, cNetworkManager.ERetryType.NoRetry));
	}
	
	private void ResultGetTapjoyGift(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// Only the queue advances here: 1 on 200 and 0 otherwise.
		switch(res.Status)
		{
		case 200:
			{
				JsonData result = res.ResultJson;
				
				next_step_callback(1);
			}
			break;
		default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				
				next_step_callback(0);
			}	
			break;
		}				
	}	
	#endregion
}
