using System;

/// <summary>
/// 네이티브 (플랫폼 종속) 구현 인터페이스
/// </summary>
public class Native
{
	/// <summary>
	/// Instance
	/// </summary>
	private static NativeComponent gNativeComponent;
	

	/// <summary>
	/// Instance
	/// </summary>
	/// <returns></returns>
	private static NativeComponent Instance()
	{
		// The component is created on first use and kept for the rest of the run; only the Android
		// implementation is ever chosen here.
		if ( gNativeComponent == null )
		{
			gNativeComponent = NativeAndroid.Instance;
		}
		return gNativeComponent;
	}

	/// <summary>
	/// 얻기:패키지 이름
	/// </summary>
	/// <returns></returns>
	public static string GetPackageName()
	{
		return Instance().GetPackageName();
	}

	
	/// <summary>
	/// 얻기:ID
	/// </summary>
	/// <returns></returns>
	private static string getID()
	{
		// A fresh GUID per call keeps each message box's callbacks under their own key in
		// NativeHandler.
		return System.Guid.NewGuid().ToString();
	}

	/// <summary>
	/// 메시지 박스 보여주기
	/// </summary>
	/// <param name="title"></param>
	/// <param name="message"></param>
	/// <param name="possitiveButtonText"></param>
	/// <param name="possitiveCallback"></param>
	/// <param name="negativeButtonText"></param>
	/// <param name="negativeCallback"></param>
	public static void ShowMessageBox( string title , string message , string possitiveButtonText = null , NativeHandler.MessageBoxCallback possitiveCallback = null , string negativeButtonText = null , NativeHandler.MessageBoxCallback negativeCallback = null )
	{
		string id = getID();
		// Callbacks are stored before the box is shown so that a native reply arriving right away
		// still finds them by id.
		NativeHandler.Instance.SetCallback( id , possitiveCallback , negativeCallback );
		Instance().ShowMessageBox( id , title , message , possitiveButtonText , negativeButtonText );
	}

	/// <summary>
	/// 얻기: Device Unique ID
	/// </summary>
	/// <returns></returns>
	public static string GetDeviceUniqueID()
	{
		return Instance().GetDeviceUniqueID();
	}

	/// <summary>
	/// 얻기: AD ID
	/// </summary>
	/// <returns></returns>
	public static string GetADID()
	{
		return Instance().GetADID();
	}
	
	/// <summary>
	/// 얻기: Android ID
	/// </summary>
	/// <returns></returns>
	public static string GetAndroidID()
	{
		return Instance().GetAndroidID();
	}
	
	/// <summary>
	/// 보내기:GAS
	/// </summary>
	/// <param name="id"></param>
	public static void SendGAS( string id )
	{
	}
	
	/// <summary>
	/// 보내기:GoogleAnalytics Event 
	/// </summary>
	/// <param name="str"></param>
	public static void SendGASEvent( string str )
	{
	}

	public static void SendGASEventReplay( string str , string version )
	{
		string category = string.Empty;
		string label = string.Empty;

		// The category carries the replay version, for example "replay 3" for version "3".
		category = "replay " + version;
		
		cUserInfo localUser = GlobalData.Instance.UserInfo;

		if ( localUser != null )
		{
			// Example label for user 1234 on version 1.2 build 56: "1234(v1.2 build56)".
			label = localUser.mUserNo.ToString() + string.Format( "(v{0} build{1})" , GlobalData.Version , GlobalData.Build );
		}
		else
		{
			// With no user loaded the label starts with "0" so reports keep the same shape.
			label = "0" + string.Format( "(v{0} build{1})" , GlobalData.Version , GlobalData.Build );
		}

		LitJson.JsonWriter writer = new LitJson.JsonWriter();
		writer.WriteObjectStart();

		// The time is taken from cTime.Now_Unix and converted, not read from the device clock
		// directly.
		System.DateTime current = cTime.ToDateTime( cTime.Now_Unix );

		writer.WritePropertyName("server_type"); writer.Write( Connector._TARGET_TYPE[ Connector.mTargetType ] );
		// The placeholders are passed as name and value pairs, each "<>NAME<>" followed by the
		// number that replaces it.
		string localTime = DataString.Get( "UI_LABEL_DEBUG_LOCAL_TIME" , new object[]{ "<>YEAR<>" , current.Year , 
																					    "<>MONTH<>" , current.Month , 
																					    "<>DAY<>" , current.Day ,
																					    "<>HOUR<>" , current.Hour ,
																					    "<>MINUTE<>" , current.Minute ,
																					    "<>SECOND<>" , current.Second } );
		writer.WritePropertyName("err_time"); writer.Write( localTime );

		cUserInfo info = GlobalData.Instance.UserInfo;
		if ( info != null )
		{
			writer.WritePropertyName("user_no"); writer.Write( info.mUserNo );
			writer.WritePropertyName("nickname"); writer.Write( info.mNick );
		}
		else
		{
			// Without a user only user_no is written as 0 and nickname is left out of the report.
			writer.WritePropertyName("user_no"); writer.Write( 0 );
		}

		writer.WritePropertyName("deviceModel"); writer.Write( UnityEngine.SystemInfo.deviceModel );
		writer.WritePropertyName("deviceName"); writer.Write( UnityEngine.SystemInfo.deviceName );
		writer.WritePropertyName("current_scene"); writer.Write( SceneChanger.CurrentScene );
		writer.WritePropertyName("replay"); writer.Write( str );
		
		writer.WriteObjectEnd();

		// The JSON report goes in the third argument, which the abstract method names label, while
		// the label built above goes in the second.
		Instance().SendGASEvent( category , label , writer.ToString() );
	}
	
	/// <summary>
	/// 얻기:전화번호
	/// </summary>
	/// <returns></returns>
	public static string GetPhoneNumber()
	{
		return Instance().GetPhoneNumber();
	}

	/// <summary>
	/// 웹뷰 보여주기
	/// </summary>
	/// <param name="url"></param>
	public static void OpenWebView( string url )
	{
		UnityEngine.Application.OpenURL( url );
	}
	
	/// <summary>
	/// 얻기:해상도
	/// </summary>
	/// <returns></returns>
	public static Point2D GetResolution()
	{
		int res = Instance().GetResolution();
		// The native side packs both sizes into one int, the first in the high 16 bits and the
		// second in the low 16 bits. For example 0x04380780 gives 1080 and 1920.
		return new Point2D( ( res >> 16 ) & 0xffff , res & 0xffff );
	}
	
	/// <summary>
	/// 푸시 Key
	/// </summary>
	/// <returns></returns>
	public static string GetPushKeyNative()
	{
		return Instance().GetPushKeyNative();
	}

	/// <summary>
	/// 고객센터 보여주기
	/// </summary>
	public static void ShowCSCenter( string type )
	{
		Instance().ShowCSCenter( type );
	}

	/// <summary>
	/// 프로모션 배너 보여주기
	/// </summary>
	public static void ShowPromotionBanner()
	{
		Instance().ShowPromotionBanner();
	}

	/// <summary>
	/// 닫기 배너 보여주기
	/// </summary>
	public static void ShowCloseBanner()
	{
		Instance().ShowCloseBanner();
	}

	/// <summary>
	/// 이벤트 웹뷰 보여주기
	/// </summary>
	public static void ShowEventWebview( bool bInviteFriend )
	{
		// This needs a loaded user: info is used without a null check.
		cUserInfo info = GlobalData.Instance.UserInfo;
		
		string url = bInviteFriend ? cHybridEventChecker.invite_event_url : cHybridEventChecker.event_url;
		Instance().ShowEventWebview( url , info.mUserNo , info.mNick , info.LordInfo.Level , info.mGuildNo , info.mGuildName , info.mGuildLevel , info.VIP , info.VIP_POINT , bInviteFriend );	
	}

	/// <summary>
	/// 도움말 웹뷰 보여주기
	/// </summary>
	public static void ShowHelpWebview( string link_id )
	{
		bool bLive = true;
		// Target types 0 to 3 open the non-live help pages; every other value counts as live.
		switch( Connector.mTargetType )
		{		
		case 0:
		case 1:
		case 2:
		case 3:
			bLive = false;
			break;
		}
	
		Instance().ShowHelpWebview( bLive , link_id );
	}
	
	/// <summary>
	/// 알람 설정하기(Alarm)
	/// </summary>
	public static void SetAlarm( int id , int noti_type , string title , string msg , int interval )
	{
		// Any alarm with the same id is cancelled first, so setting an id again replaces the old
		// alarm instead of adding another.
		CancelAlarm( id );
		Instance().SetAlarm( id , noti_type , title , msg , interval );
	}
	
	/// <summary>
	/// 알람 제거하기(Alarm)
	/// </summary>
	public static void CancelAlarm( int id ) 
	{
		Instance().CancelAlarm( id );
	}

	/// <summary>
	/// 네트워크 연결상태 확인 
	/// </summary>
	public static bool CheckNetworkStatus()
	{
		return Instance().CheckNetworkStatus();
	}
	
	/// <summary>
	/// 얻기 : 네트워크 신호의 세기 
	/// </summary>
	public static int GetNetworkSignalLevel()
	{
		return Instance().GetNetworkSignalLevel();
	}
	
	/// <summary>
	/// 모바일 위치 권한 설정 화면 띄우기
	/// </summary>
	public static void LocationSettings()
	{
		Instance().LocationSettings();
	}
	
	/// <summary>
	/// PUSH 초기화
	/// </summary>
	public static void InitGCM( string game_code , bool bDebug )
	{
		Instance().InitGCM( game_code , bDebug );
	}
	
	/// <summary>
	/// 핸드폰의 총 메모리량 
	/// </summary>
	public static long GetTotalMemory()
	{
		return Instance().GetTotalMemory();
	}
	
	/// <summary>
	/// 사용 가능한 메모리량 
	/// </summary>
	public static long GetAvailMemory()
	{
		return Instance().GetAvailMemory();
	}

	/// <summary>
	/// 얻기: 이용중인 메모리량
	/// </summary>
	/// <returns></returns>
	public static long GetUsedMemory()
	{
		// This calls the native side twice, so the two readings are taken at slightly different
		// moments.
		return Instance().GetTotalMemory() - Instance().GetAvailMemory();
	}
	
	/// <summary>
	/// 영웅전광판 노출
	/// </summary>
	public static void ShowHeroBoard( string character_index , string sprite_index , string charactername , string grade , string nickname , int level , bool bLive )
	{
		Instance().ShowHeroBoard( character_index , sprite_index , charactername , grade , nickname , level , bLive );
	}

	/// <summary>
	/// (Native에서 처리되는) 권한 체크 완료 여부 얻기
	/// </summary>
	/// <returns></returns>
	public static bool GetCheckPermissionsComplete()
	{
		return Instance().GetCheckPermissionsComplete();
	}
	
	/// <summary>
	/// ydadview 프리로드
	/// </summary>
	public static void ydadviewPreLoad() 
	{
		Instance().ydadviewPreLoad();
	}
	
	/// <summary>
	/// map view 보여주기
	/// </summary>
	public static void ShowMapView() 
	{
		Instance().ShowMapView();
	}
}
