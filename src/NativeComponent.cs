/// <summary>
/// Native Component
/// (플랫폼 종속) 네이티브 구현 인터페이스
/// </summary>
public abstract class NativeComponent
{
	/// <summary>
	/// 얻기:패키지 이름
	/// </summary>
	/// <returns></returns>
	public abstract string GetPackageName();
	
	/// <summary>
	/// 메시지 박스 보이기
	/// </summary>
	/// <param name="id"></param>
	/// <param name="title"></param>
	/// <param name="message"></param>
	/// <param name="possitiveButtonText"></param>
	/// <param name="negativeButtonText"></param>
	public abstract void ShowMessageBox( string id , string title , string message , string possitiveButtonText = null , string negativeButtonText = null );
	
	/// <summary>
	/// 얻기:핸드폰 Unique ID
	/// </summary>
	/// <returns></returns>
	public abstract string GetDeviceUniqueID();

	
	/// <summary>
	/// 얻기:AD ID
	/// </summary>
	/// <returns></returns>
	public abstract string GetADID();
	
	/// <summary>
	/// 얻기:Android ID
	/// </summary>
	/// <returns></returns>
	public abstract string GetAndroidID();
	
	/// <summary>
	/// 보내기:GAS
	/// </summary>
	/// <param name="id"></param>
	public abstract void SendGAS( string id );

	/// <summary>
	/// 보내기:GoogleAnalytics Event
	/// </summary>
	/// <param name="category"></param>
	/// <param name="action"></param>
	/// <param name="label"></param>
	public abstract void SendGASEvent( string category , string action, string label );
	
	/// <summary>
	/// 얻기:전화번호
	/// </summary>
	/// <returns></returns>
	public abstract string GetPhoneNumber();
	
	/// <summary>
	/// 웹뷰 보여주기
	/// </summary>
	/// <param name="url"></param>
	public abstract void OpenWebView( string url );
	
	/// <summary>
	/// 얻기:해상도
	/// </summary>
	public abstract int GetResolution();
	
	/// <summary>
	/// 푸시 Key
	/// </summary>
	/// <returns></returns>
	public abstract string GetPushKeyNative();

	/// <summary>
	/// 고객센터 보여주기
	/// </summary>
	public abstract void ShowCSCenter( string type );
	
	/// <summary>
	/// 프로모션 배너 보여주기
	/// </summary>
	public abstract void ShowPromotionBanner();
	
	/// <summary>
	/// 닫기 배너 보여주기
	/// </summary>
	public abstract void ShowCloseBanner();

	/// <summary>
	/// 이벤트 웹뷰 보여주기
	/// </summary>
	public abstract void ShowEventWebview( string url , int user_no , string nick_name , int level , int  guild_no , string guild_name , int guild_lv , int vip_grade , int vip_point , bool bInviteFriend );

	/// <summary>
	/// 헬프 웹뷰 보여주기
	/// </summary>
	public abstract void ShowHelpWebview( bool bLive , string link_id );

	/// <summary>
	/// 알람 설정하기(Alarm)
	/// </summary>
	public abstract void SetAlarm( int id , int noti_type , string title , string msg , int interval );

	/// <summary>
	/// 알람 제거하기(Alarm)
	/// </summary>
	public abstract void CancelAlarm( int id ) ;
	
	/// <summary>
	/// 네트워크 연결상태 확인 
	/// </summary>
	public abstract bool CheckNetworkStatus();
	
	/// <summary>
	/// 얻기 : 네트워크 신호의 세기 
	/// </summary>
	public abstract int GetNetworkSignalLevel();
	
	/// <summary>
	/// 모바일 위치 권한 설정 화면 띄우기
	/// </summary>
	public abstract void LocationSettings();
	
	/// <summary>
	/// PUSH 초기화
	/// </summary>
	/// <param name="game_code"></param>
	/// <param name="bDebug"></param>
	public abstract void InitGCM( string game_code , bool bDebug );
	
	/// <summary>
	/// 핸드폰의 총 메모리량 
	/// </summary>
	public abstract long GetTotalMemory();
	
	/// <summary>
	/// 사용 가능한 메모리량 
	/// </summary>
	public abstract long GetAvailMemory();
	
	/// <summary>
	/// 영웅전광판 노출
	/// </summary>
	public abstract void ShowHeroBoard( string character_index , string sprite_index , string charactername , string grade , string nickname , int level , bool bLive );

	/// <summary>
	/// (Native에서 처리되는) 권한 체크 완료 여부 얻기
	/// </summary>
	/// <returns></returns>
	public abstract bool GetCheckPermissionsComplete();
	
	/// <summary>
	/// ydadview 프리로드
	/// </summary>
	public abstract void ydadviewPreLoad();

	/// <summary>
	/// map view 보여주기
	/// </summary>
	public abstract void ShowMapView();
}
