/*
 * Bridges the game to a Java plugin class on Android. A single, lazily created instance holds one
 * Java object, and most overrides forward their arguments to the Java method of the same name
 * through it. Results are returned converted to the C# type each call requests. Nothing is cached
 * on the C# side, so every getter asks the plugin again.
 */
using UnityEngine;

public class NativeAndroid : NativeComponent
{
    const string CLASS_NAME = "com.valvanix.nus.ydonline.NativePlugin";
    UnityEngine.AndroidJavaObject m_AndroidObject;

    static NativeAndroid gInstance;

    /// <summary>
    /// The first read creates the instance, and with it the Java plugin object; later reads return
    /// that same instance.
    /// </summary>
    public static NativeAndroid Instance
    {
        get
        {
            if (gInstance == null)
                gInstance = new NativeAndroid();
            return gInstance;
        }
    }

    /// <summary>
    /// The constructor is private, so Instance is the only way in. Creating the AndroidJavaObject
    /// here runs the Java class's no-argument constructor.
    /// </summary>
    NativeAndroid() : base()
    {
        m_AndroidObject = new UnityEngine.AndroidJavaObject(CLASS_NAME);
    }

    protected UnityEngine.AndroidJavaObject AndroidObject
    {
        get { return m_AndroidObject; }
    }

	/// <summary>
	/// Returns a fixed package string instead of asking the plugin.
	/// </summary>
	public override string GetPackageName()
	{
		return "com.valvanix.nus.ydonline";
	}

    /// <summary>
    /// The optional button texts default to null and cross to Java as null.
    /// </summary>
    public override void ShowMessageBox(string id, string title, string message, string possitiveButtonText = null, string negativeButtonText = null)
    {
        AndroidObject.Call("ShowMessageBox", id, title, message, possitiveButtonText, negativeButtonText);
    }

    public override string GetDeviceUniqueID()
    {
        return AndroidObject.Call<string>("GetDeviceUniqueID");
    }

	public override string GetADID()
	{
		return AndroidObject.Call<string>("GetADID");
	}

	public override string GetAndroidID()
	{
		return AndroidObject.Call<string>("GetAndroidID");
	}

    public override void SendGAS(string id)
    {
        AndroidObject.Call("SendGAS", id);
    }

    public override void SendGASEvent(string category, string action, string label)
    {
        AndroidObject.Call("SendGASEvent", category, action, label);
    }

    public override string GetPhoneNumber()
    {
        return AndroidObject.Call<string>("GetPhoneNumber");
    }

    /// <summary>
    /// This is empty on this platform: the URL is ignored and nothing opens.
    /// </summary>
    public override void OpenWebView(string url)
    {
    }

    public override int GetResolution()
    {
        return AndroidObject.Call<int>("GetResolution");
    }

    /// <summary>
    /// This calls the Java method named GetPushKey, not GetPushKeyNative.
    /// </summary>
    public override string GetPushKeyNative()
    {
        return AndroidObject.Call<string>("GetPushKey");
    }

    /// <summary>
    /// Reads the current user from GlobalData and passes the user number as a string, level and VIP
    /// as ints, the nick twice and the device model. The second and last Java arguments are both
    /// null.
    /// </summary>
    public override void ShowCSCenter(string type)
    {
        cUserInfo info = GlobalData.Instance.UserInfo;
        int tmpNo = info.mUserNo;
        int tmpLevel = info.LordInfo.Level;
        int tmpVIP = info.VIP;

        string tmpNick = info.mNick;
        string nickName = info.mNick;

        string model = UnityEngine.SystemInfo.deviceModel;
        string adid = null;
        AndroidObject.Call("ShowCSCenter", type, null, tmpNo.ToString(), tmpLevel, tmpVIP, tmpNick, nickName, model, adid);
    }

    public override void ShowPromotionBanner()
    {
        AndroidObject.Call("ShowPromotionBanner");
    }

    public override void ShowCloseBanner()
    {
        AndroidObject.Call("ShowCloseBanner");
    }

    /// <summary>
    /// The ten arguments go across in this exact order, so the Java method's parameter order and
    /// types must match them for the call to resolve.
    /// </summary>
    public override void ShowEventWebview(string url, int user_no, string nick_name, int level, int guild_no, string guild_name, int guild_lv, int vip_grade, int vip_point, bool bInviteFriend)
    {
        AndroidObject.Call("ShowEventWebview", url, user_no, nick_name, level, guild_no, guild_name, guild_lv, vip_grade, vip_point, bInviteFriend);
    }

    public override void ShowHelpWebview(bool bLive, string link_id)
    {
        AndroidObject.Call("ShowHelpWebview", bLive, link_id);
    }

    public override void SetAlarm(int id, int noti_type, string title, string msg, int interval)
    {
        AndroidObject.Call("SetAlarm", id, noti_type, title, msg, interval);
    }

    public override void CancelAlarm(int id)
    {
        AndroidObject.Call("CancelAlarm", id);
    }

    public override bool CheckNetworkStatus()
    {
        return AndroidObject.Call<bool>("CheckNetworkStatus");
    }

    public override int GetNetworkSignalLevel()
    {
        return AndroidObject.Call<int>("GetNetworkSignalLevel");
    }

    public override void LocationSettings()
    {
        AndroidObject.Call("LocationSettings");
    }

    public override void InitGCM(string game_code, bool bDebug)
    {
        AndroidObject.Call("InitGCM", game_code, bDebug);
    }

    /// <summary>
    /// The Java long comes back as a C# long; its units are whatever the plugin reports.
    /// </summary>
    public override long GetTotalMemory()
    {
        return AndroidObject.Call<long>("GetTotalMemory");
    }
    public override long GetAvailMemory()
    {
        return AndroidObject.Call<long>("GetAvailMemory");
    }

    public override void ShowHeroBoard(string character_index, string sprite_index, string charactername, string grade, string nickname, int level, bool bLive)
    {
        AndroidObject.Call("ShowHeroBoard", character_index, sprite_index, charactername, grade, nickname, level, bLive);
    }

	public override bool GetCheckPermissionsComplete()
	{
		return AndroidObject.Call<bool>("GetCheckPermissionsComplete");
	}
	
	public override void ydadviewPreLoad()
	{
		AndroidObject.Call("ydadviewPreLoad");
	}
	
	public override void ShowMapView()
	{
		AndroidObject.Call("ShowMapView");
	}
}
