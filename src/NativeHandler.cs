using UnityEngine;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// Native Handler
/// </summary>
public class NativeHandler : MonoBehaviour
{
	/// <summary>
	/// MessageBox Callback
	/// </summary>
	public delegate void MessageBoxCallback();
	
	/// <summary>
	/// Message Box Callback
	/// </summary>
	public class Callbacks
	{
		/// <summary>
		/// possitive callback
		/// </summary>
		public MessageBoxCallback	PossitiveCallback;
		
		/// <summary>
		/// negative callback
		/// </summary>
		public MessageBoxCallback	NegativeCallback;
		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="possitive"></param>
		/// <param name="negative"></param>
		public Callbacks( MessageBoxCallback possitive , MessageBoxCallback negative ) 
		{
			PossitiveCallback = possitive;
			NegativeCallback  = negative;
		}
	}
	

	/// <summary>
	/// Instance
	/// </summary>
	static NativeHandler gInstance = null;
	
	/// <summary>
	/// mono behaviour
	/// </summary>
	public static NativeHandler Instance 
	{
		get
		{	
			// The handler is looked up by the GameObject name "NativeHandler", because native
			// messages are sent to the object with that name.
			if ( gInstance == null )
			{
				string				name	 = "NativeHandler";
				GameObject			obj		 = GameObject.Find( name );
				
				if ( obj == null )
				{
					obj = new GameObject(name);
				}
				
				gInstance = obj.GetComponent<NativeHandler>();
				
				if ( gInstance == null )
				{
					gInstance = obj.AddComponent<NativeHandler>();
				}
			}
			return gInstance;
		}
	}
	
	/// <summary>
	/// Callback 갖고있는 dictionary
	/// </summary>
	private Dictionary<string, Callbacks> mCallbackDict;
	

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// The dictionary exists only after Awake, which Unity runs during AddComponent, before
		// Instance returns.
		mCallbackDict = new Dictionary<string, Callbacks>();
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}
	
	/// <summary>
	/// 설정:Callback 
	/// </summary>
	/// <param name="possitive"></param>
	/// <param name="negative"></param>
	public void SetCallback( string id , NativeHandler.MessageBoxCallback possitive , NativeHandler.MessageBoxCallback negative )
	{
		// Boxes with no callbacks are not stored, so nothing is left behind for them.
		// Dictionary.Add throws if the same id is added twice.
		if ( possitive != null || negative != null )
		{
			mCallbackDict.Add( id , new Callbacks( possitive , negative ) );
		}
	}
	
	/// <summary>
	/// 얻기:Callback
	/// </summary>
	/// <param name="id"></param>
	/// <param name="remove"></param>
	private Callbacks GetCallback( string id , bool remove = true )
	{
		Callbacks callback = null;

		// An unknown id, such as a reply for a box with no callbacks, returns null.
		if ( mCallbackDict.ContainsKey( id ) )
		{
			callback = mCallbackDict[ id ];
		
			if ( remove )
			{
				mCallbackDict.Remove( id );
			}
		}

		return callback;
	}
	
	/// <summary>
	/// MessageBox Possitive Callback
	/// </summary>
	private void OnMessageBoxPossitive( string id )
	{
		// The entry is removed on the first reply, so the callbacks for an id run at most once.
		Callbacks callback = GetCallback( id , true );
		
		if ( callback != null && callback.PossitiveCallback != null )
		{
			callback.PossitiveCallback();
		}
	}
	
	/// <summary>
	/// MessageBox Negative Callback
	/// </summary>
	private void OnMessageBoxNegative( string id )
	{
		Callbacks callback = GetCallback( id , true );
		
		if ( callback != null && callback.NegativeCallback != null )
		{
			callback.NegativeCallback();
		}
	}

	/// <summary>
	/// 앱이 종료되었을 때 native world에서 호출
	/// </summary>
	void OnGameQuit()
	{
		TapjoyIntegration.Quit();
	}
	
	
	/// <summary>
	/// 자바스크립트 인터페이스 뷰에서 발생한 이벤트 처리
	/// </summary>
	void OnJavaScriptInterfaceCall( string event_id )
	{
	}

	/// <summary>
	/// 푸시 딥링크
	/// </summary>
	/// <param name="deep_link_id"></param>
	public void RequestPushDeepLink( string deep_link_id )
	{
		// A new request is ignored while another is pending or in progress. mDeepLinkState is set
		// back to 0 nowhere in the code shown.
		if( mDeepLinkState != 0 )
		{
			return;
		}

		mDeepLinkState = 1;
		mDeepLinkID = deep_link_id;
	}

	/// <summary>
	/// 상태값 관리
	/// 0 = default , 1 = 요청 , 2 = 처리중
	/// </summary>
	public static int mDeepLinkState = 0;

	/// <summary>
	/// 푸시 딥링크에 사용할 링크ID
	/// </summary>
	public static string mDeepLinkID = null;
	/// <summary>
	/// 푸시 딥링크를 처리 할 수 있는 상황인지 검사해서 처리 할 수 있을 때 처리하는 함수
	/// </summary>
	public static bool doDeepLink()
	{
		// The state only moves forward here: a pending request (1) becomes in progress (2) before
		// navigation starts.
		if( mDeepLinkState != 1 )
		{
			return false;
		}

		// 처리 중으로 바꾼다.
		mDeepLinkState = 2;

		// The link ids are single bit values. An id that is not listed, or cannot be parsed,
		// returns false and the state stays at 2.
		int link_id = Util.ParseInt(mDeepLinkID);
		switch( link_id )
		{
			case 1: // 보스전
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.BossList );
			case 2: // 길드 레이드
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.Guild_GuildRaid );
			case 4: // 로비
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.Lobby );
			case 8: // 신규시설
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.NewLand );
			case 16: // 콜로세움
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.Colosseum );
			case 32: // 탐험가
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.Explorer );
			case 64: // 길드 전쟁
				return cNavigationManager.Instance.GotoNavigation( cGotoNavigationManager.ENavigationInfo.Guild_GuildWar );
			};
		
		return false;
	}
}
