/*
 * Static helpers for an NGUI-based Unity client. They format remaining-time values into localized
 * strings, read numbers and keys out of LitJson data and build top-bar popup objects. They also
 * adjust screen resolution and camera size, load face and guild textures from asset bundles, and
 * run assorted game-rule checks. Every time formatter writes into one shared cTime.cInfo and reads
 * its day, hour, minute and second fields back. UpdateResolution stores the native resolution in
 * static fields on its first run and reuses it on later calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LitJson;


public class Util
{
    	
	public static float first_time	;
	public static float play_time		;

    /// <summary>
    /// Working resolution that UpdateResolution may clamp; it persists between calls, so a clamp
    /// from one call is the starting point of the next.
    /// </summary>
    private static Point2D mPoint2D;
    /// <summary>
    /// Copy of the native resolution taken on the first UpdateResolution call; the aspect check
    /// always uses this value, never the clamped one.
    /// </summary>
    private static Point2D mOriginalNativeResolution;

    /// <summary>
    /// 하이라키에서 계층구조에 따라 특정 오브젝트 찾아서 리턴.
    /// 계층구조가 아닌 서로 이름이 다른 이름을 가진 오브젝트들의 경우 사용해선 안됨.
    /// </summary>
    public static T GetComponentInChildByName<T>( GameObject gameObject, string name, bool includeInactive ) where T : Component
    {
		// includeInactive decides whether inactive children are searched. Single throws
		// when no match or more than one match exists, so names must be unique in the subtree.
		T[] components = gameObject.GetComponentsInChildren<T>(includeInactive);
		return components
		.Where(component => component.name == name)
		.Single();
    }
	
	/// <summary>
	/// Returns null when no active object carries the tag; when several do, only the one Unity
	/// finds first is used, and GetComponent yields null if that object lacks T.
	/// </summary>
	public static T FindComponentWithTag <T> (string tag) where T : Component
	{
        GameObject lObj = GameObject.FindGameObjectWithTag(tag);
        if (lObj == null)
		{
            return null;
        }
        return lObj.GetComponent<T>();
    }
	
	/// <summary>
	/// 현재 배치된 UI오브젝트에서 가장 부모쪽에서 height값을 찾는다.
	/// </summary>
	/// <returns>
	/// 현재해상도에 대응하는 화면크기
	/// </returns>
	public static Vector2 GetScreenSize(GameObject gameObject)
	{
		// Looks for the nearest UIRoot above gameObject; if there is none it falls back to a scene
		// object named "UI Root", which must then exist.
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if(uiRoot == null)
		{
			GameObject uiRootObj = GameObject.Find("UI Root");
			uiRoot = uiRootObj.GetComponent<UIRoot>();
		}
		int iHGameRange = uiRoot.activeHeight;
		// Width keeps the device aspect at the UI root's height, in integer math: activeHeight 720
		// on a 1920x1080 screen gives 720*1920/1080 = 1280, so the result is (1280, 720).
		int iWGameRange = iHGameRange * Screen.width / Screen.height;
		return new Vector2(iWGameRange, iHGameRange);
	}
	
	
	/// <summary>
	/// Shared scratch value for every GetRemainTime* method; each call overwrites it with Set
	/// before reading, so a returned string never depends on an earlier call.
	/// </summary>
	private static cTime.cInfo mRemainTimeInfo = new cTime.cInfo(0);
	
	/// <summary>
	/// 남은 시간을 (일)(시간)(분)(초) 형식의 문자열로 리턴
	/// </summary>
	/// <param name="timestamp">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetRemainTime(int timestamp)
	{
		// Starts from the first nonzero unit among day, hour and minute and shows it with the next
		// unit down. For example, day 0, hour 2, minute 5, second 40 gives the hour and minute
		// texts joined by a space and drops the seconds. Each piece comes from DataString.Get with
		// the value paired to the "<>TIME<>" token.
		var info = mRemainTimeInfo;
		info.Set(timestamp);
		
		string time;
		if(info.day > 0)
		{
			time = string.Format( "{0} {1}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new string[2] {"<>TIME<>", info.day.ToString()})
				, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
				);
		}
		else if(info.hour > 0)
		{
			time = string.Format( "{0} {1}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
				, DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new string[2] {"<>TIME<>", info.minute.ToString()} )
				);
		}
		else if(info.minute > 0)
		{
			time = string.Format( "{0} {1}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new string[2] {"<>TIME<>", info.minute.ToString()} )
				, DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", new string[2] {"<>TIME<>", info.second.ToString()} )
				);
		}
		else
		{
			// Only seconds remain here, which includes the case where every field is zero.
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", new string[2] {"<>TIME<>", info.second.ToString()} )
				);
		}
		return time;
	}
	
	/// <summary>
	/// 시:분 형식으로 리턴 예)03:22
	/// </summary>
	/// <param name="timestamp">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetRemainTimeByHourMinutes(int timestamp)
	{
		// Days are not folded into the hours here, so day 1, hour 3, minute 22 still yields
		// "03:22".
		var info = mRemainTimeInfo;
		info.Set(timestamp);
		return string.Format("{0}:{1}", info.hour.ToString("00"), info.minute.ToString("00"));
	}
	
	/// <summary>
	/// Get the remain "Day" or "Hour" or "Minutes" or "Seconds".
	/// </summary>
	/// <param name="timestamp"></param>
	/// <returns></returns>
	public static string GetRemainTimeByOne(int timestamp) {
		// Shows only the largest nonzero unit; day 0, hour 0, minute 12 gives just the minute
		// text.
		var info = mRemainTimeInfo;
		info.Set(timestamp);
		
		string time;
		if(info.day > 0)
		{
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new string[2] {"<>TIME<>", info.day.ToString()})
				);
		}
		else if(info.hour > 0)
		{
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
				);
		}
		else if(info.minute > 0)
		{
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new string[2] {"<>TIME<>", info.minute.ToString()} )
				);
		}
		else
		{
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", new string[2] {"<>TIME<>", info.second.ToString()} )
				);
		}
		return time;
	}
	
	/// <summary>
	/// 남은 시간을 (일)(시간), (시간)(분) 또는 (분) 형식의 문자열로 리턴
	/// </summary>
	/// <param name="ts">
	/// A <see cref="System.TimeSpan"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetRemainTimeByMinutes(TimeSpan ts)
	{
		// Seconds are never shown. With days, the hour part is added only when nonzero; with
		// hours, the minute part likewise. Below one hour only minutes remain, so 45 seconds left
		// shows as the minute text with 0.
		var info = mRemainTimeInfo;
		info.Set(ts);
		
		string time;
		if(info.day > 0)
		{
			if(info.hour > 0)
			{
				time = string.Format( "{0} {1}"
					, DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new string[2] {"<>TIME<>", info.day.ToString()})
					, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
					);
			}
			else
			{
				time = string.Format( "{0}"
					, DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new string[2] {"<>TIME<>", info.day.ToString()})
					);
			}
		}
		else if(info.hour > 0)
		{
			if(info.minute > 0)
			{
				time = string.Format( "{0} {1}"
					, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
					, DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new string[2] {"<>TIME<>", info.minute.ToString()} )
					);
			}
			else
			{
				time = string.Format( "{0}"
					, DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", new string[2] {"<>TIME<>", info.hour.ToString()} )
					);
			}
		}
		else
		{
			time = string.Format( "{0}"
				, DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", new string[2] {"<>TIME<>", info.minute.ToString()} )				
				);
		}
		
		return time;
	}
	
	/// <summary>
	/// [시간]:[분]:[초] 형식의 문자열을 리턴
	/// </summary>
	/// <param name="timestamp">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetRemainTimeByColon(int timestamp)
	{
		var info = mRemainTimeInfo;
		info.Set(timestamp);
		
		string time;
		// Leading zero units are dropped: hour 0, minute 4, second 9 gives "04:09", and second 7
		// alone gives "07". Days are not included in this format.
		if(info.hour > 0)
		{
			time = string.Format( "{0}:{1}:{2}"
				, info.hour.ToString("00")
				, info.minute.ToString("00")
				, info.second.ToString("00")
				);
		}
		else if(info.minute > 0)
		{
			time = string.Format( "{0}:{1}"
				, info.minute.ToString("00")
				, info.second.ToString("00")
				);
		}
		else
		{
			time = string.Format( "{0}"
				, info.second.ToString("00")
				);
		}
		
		return time;
	}
	
	/// <summary>
	/// [일*24+시간]:[분]:[초] 형식의 문자열을 리턴
	/// </summary>
	/// <param name="timestamp">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetRemainTimeByFullColon(int timestamp)
	{
		var info = mRemainTimeInfo;
		info.Set(timestamp);
		
		// Days are folded into hours: day 1, hour 2, minute 3, second 4 gives "26:03:04". "00"
		// pads to two digits but allows more, so 100 hours prints "100".
		int calcHour = (info.day*24) + info.hour;
		string time = string.Format( "{0}:{1}:{2}"
			, calcHour.ToString("00")
			, info.minute.ToString("00")
			, info.second.ToString("00")
			);
		
		return time;
	}
	
	/// <summary>
	/// (분):(초) 형식의 문자열을 리턴
	/// </summary>
	public static string GetRemainTimeByMinuteSeconds(int seconds)
	{
		var info = mRemainTimeInfo;
		info.Set(seconds);
		
		// Hours and days are left out: hour 1, minute 5, second 3 gives "05:03".
		return string.Format( "{0}:{1}", info.minute.ToString("00"), info.second.ToString("00") );
	}
	
	/// <summary>
	/// 지정된 오브젝트를 JSON형식의 문자열로 반환
	/// </summary>
	public static string GetJsonString(object obj)
	{
		return JsonMapper.ToJson( obj );
	}
	
	public static bool IsContainJoinRequestGuildList(int guildNo)
	{
		// Linear scan of the cached join-request list for a matching guild_no; an empty list
		// returns false.
		int count = GlobalData.Instance.GuildDataInfo.JoinRequestList.list.Count;
		for (int i=0;i<count;i++)
		{
			if (GlobalData.Instance.GuildDataInfo.JoinRequestList.list[i].guild_no==guildNo)
			{
				return true;
			}
		}
		return false;
	}
	
    public static string getValueWithCommaToString(int v) {
        // Groups every three digits and always prints at least one digit: 1234567 gives
        // "1,234,567" and 0 gives "0". The separator comes from the current culture.
        return v.ToString("###,##0");
    }
	
	/// <summary>
	/// cTopAddInfo를 붙일 오브젝트 생성해서 리턴
	/// </summary>
	/// <param name="parentObject">
	/// A <see cref="GameObject"/>
	/// </param>
	/// <param name="eType">
	/// A <see cref="MoneyCostType"/>
	/// </param>
	/// <returns>
	/// A <see cref="GameObject"/>
	/// </returns>
	public static GameObject makeTopAdd( GameObject parentObject, MoneyCostType e_type=MoneyCostType.HONOR, bool bSetLayer = true, bool bFavorites=true, MoneyCostType first_money_type=default(MoneyCostType))
	{
		// Returns null when parentObject is null or the "Top_Add" popup prefab cannot be found.
		if( parentObject == null )	return null;
		
		GameObject pobjTopAdd = LocalDefine.GetPopupPrefab( "Top_Add" );
		if( pobjTopAdd == null )	return null;
		
		// The instance is created under the popup event handler's object, then moved under
		// parentObject. Setting transform.parent keeps world position, so localPosition is reset
		// to sit at the parent's origin. The layer is copied from parentObject only when bSetLayer
		// is true.
		GameObject pobjChild = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, pobjTopAdd );
		
		if(bSetLayer) {
			NGUITools.SetLayer( pobjChild, parentObject.layer );
		}
		pobjChild.transform.parent = parentObject.transform;
		pobjChild.transform.localPosition = Vector3.zero;
		
		var topAddInfo = pobjChild.GetComponent<cTopAddInfo>();
		// A missing cTopAddInfo is tolerated and leaves the object unconfigured; otherwise e_type
		// and bFavorites go to SetOtherUI, and first_money_type goes to SetFirstPointUI.
		if(topAddInfo != null) {
			topAddInfo.SetOtherUI(e_type, bFavorites);
			topAddInfo.SetFirstPointUI(first_money_type);
		}
		
		return pobjChild;
	}
	
	/// <summary>
	/// cEachTopAddInfo를 붙일 오브젝트 생성해서 리턴
	/// </summary>
	/// <param name="parentObject">
	/// A <see cref="GameObject"/>
	/// </param>
	/// <param name="eType">
	/// A <see cref="MoneyCostType"/>
	/// </param>
	/// <returns>
	/// A <see cref="GameObject"/>
	/// </returns>
	public static GameObject MakeEachTopAdd( GameObject parentObject, MoneyCostType e_type, bool bSetLayer = true)
	{
		
		// Unlike makeTopAdd, nothing here is checked for null, and localScale is also reset to
		// one. parentObject must be non-null and the prefab must carry cEachTopAddInfo, since
		// SetData is called on it directly.
		GameObject pobjTopAdd = LocalDefine.GetPopupPrefab( "Popup_Each_TopAdd" );
		GameObject pobjChild = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, pobjTopAdd );
			
		if(bSetLayer) {
			NGUITools.SetLayer( pobjChild, parentObject.layer );
		}
		pobjChild.transform.parent = parentObject.transform;
		pobjChild.transform.localScale = Vector3.one;
		pobjChild.transform.localPosition = Vector3.zero;

        var topAddInfo = pobjChild.GetComponent<cEachTopAddInfo>();
        topAddInfo.SetData(e_type);
		
		return pobjChild;
	}

    public delegate void ShowOpeningMovieDelegate();
	
	/// <summary>
	/// Null data gives 0. A double is truncated toward zero (3.9 gives 3, -3.9 gives -3), a long is
	/// cast to int, and a string goes through int.Parse, yielding 0 if that throws. Any other JSON
	/// type, such as bool, object or array, gives 0.
	/// </summary>
	public static int ParseInt(JsonData data)
	{
		if(data == null)
		{
            return 0;
		}

		if(data.IsInt == false)
		{
			if(data.GetJsonType() == JsonType.Double)
			{
				return (int)(double)data;
			}
			else if(data.GetJsonType() == JsonType.Long)
			{
				// A long outside int range keeps only its low 32 bits, because the cast runs in
				// the default unchecked context.
				return (int)(long)data;
			}
			else if(data.GetJsonType() == JsonType.String)
			{
                try
                {
                    return int.Parse( (string)data );
                }
                catch (Exception) { }
			}

            return 0;
		}

		return (int)data;
	}

    public static int TryParseInt(string num)
    {
        // Null, empty or unparsable text all give 0, because TryParse sets result to 0 on failure.
        if (string.IsNullOrEmpty(num))
        {
            return 0;
        }
        int result = 0;
        int.TryParse(num, out result);
        return result;
    }
	
	/// <summary>
	/// Same conversions as ParseInt, but to double. Strings are parsed with the invariant culture,
	/// so "1.5" reads as 1.5 whatever the device locale; unparsable text and other JSON types give
	/// 0.0.
	/// </summary>
	public static double ParseDouble(JsonData data)
	{
		if(data == null)
		{
			return 0.0;
		}
		
		if(data.IsDouble == false)
		{
			if(data.GetJsonType() == JsonType.Double)
			{
				return (double)data;
			}
			else if(data.GetJsonType() == JsonType.Int)
			{
				return (int)data;
			}
			else if(data.GetJsonType() == JsonType.Long)
			{
				return (long)data;
			}
			else if(data.GetJsonType() == JsonType.String)
			{
				try
				{
					return double.Parse( (string)data, System.Globalization.CultureInfo.InvariantCulture );
				}
				catch (Exception) { }
			}
			
			return 0.0;
		}
		
		return (double)data;
	}
	
	/// <summary>
	/// Null data or a null or empty key gives false; otherwise the check goes through JsonData's
	/// IDictionary view. A call with a single string argument binds to this overload rather than
	/// the params one.
	/// </summary>
	public static bool ContainsJsonKey(JsonData jsonData, string key)
	{
		if(jsonData == null)
		{
			return false;
		}
		
		if(string.IsNullOrEmpty(key))
		{
			return false;
		}
		
		return ((IDictionary)jsonData).Contains(key);
	}
	
	/// <summary>
	/// True only when every key is non-empty and present. An empty key array, or any null, empty or
	/// missing key, returns false at the first failure.
	/// </summary>
	public static bool ContainsJsonKey(JsonData jsonData, params string[] key)
	{
		if(jsonData == null)
		{
			return false;
		}
		
		if(key.Length == 0)
		{
			return false;
		}
		
		for(int i = 0; i < key.Length; ++i)
		{
			if(string.IsNullOrEmpty(key[i]))
			{
				return false;
			}
			
			if(!((IDictionary)jsonData).Contains(key[i]))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// 문자열에서 엔터를 제거.
	/// </summary>
	/// <param name="s"></param>
	/// <returns></returns>
	public static string parseStringRemoveEnter(string s)
	{
		// Null and empty input both give string.Empty; every CR and LF is removed, so "a\r\nb\nc"
		// becomes "abc".
		if( string.IsNullOrEmpty(s) )
			return string.Empty;

		s = s.Replace("\r\n", string.Empty);
		s = s.Replace("\r", string.Empty);
		s = s.Replace("\n", string.Empty);
		
		return s;
	}
	
	public static void initPrintTime()
	{
	}

	public static void printTimeLog(string str)
	{
	}
	
	/// <summary>
	/// 디바이스 잠금 패스워드 반환.
	/// </summary>
	/// <returns></returns>
	public static int getDevicePW()
	{
		// Zero is treated as not yet loaded, so the value is read from cCustomPrefs and cached in
		// UserInfo; a stored value of 0 is therefore looked up again on every call.
		if(GlobalData.Instance.UserInfo.mDevicePw == 0)
			GlobalData.Instance.UserInfo.mDevicePw = cCustomPrefs.GetInt(PlayerPrefsString.GetDevicePw(), 0);
		return GlobalData.Instance.UserInfo.mDevicePw;
	}

    public static Point2D OriginalNativeResolution
    {
        get { return mOriginalNativeResolution; }
    }

    public static void UpdateResolution()
    {
        // On the first call only, the native resolution is stored twice. The second copy is a
        // separate Point2D, so later clamps of mPoint2D leave it unchanged.
        if (!mbGetPoint2D)
        {
            mbGetPoint2D = true;
            mPoint2D = Native.GetResolution();
            mOriginalNativeResolution = new Point2D(mPoint2D.x, mPoint2D.y);
        }

        bool is_set_resolution = false;

        // A device model containing the listed string is forced to 1040x585; on any other device,
        // a width above 1280 is clamped to 1280x720.
        if (SystemInfo.deviceModel.Contains("SHV-E300"))
        {
            mPoint2D = new Point2D(1040, 585);
            is_set_resolution = true;
        }
        else if (mPoint2D.x > 1280)
        {
            mPoint2D = new Point2D(1280, 720);
            is_set_resolution = true;
        }

        // Without a clamp, a resolution change is still forced when the native aspect falls
        // outside 1.77 to 1.78: 1280x800 gives 1.6, so the screen is set to 1280 by
        // Mathf.RoundToInt(1280 / 1.7778) = 720.
        float rate = (float)mOriginalNativeResolution.x / mOriginalNativeResolution.y;
        if (!is_set_resolution)
        {
            if (rate >= 1.77f && rate <= 1.78f) // 16:9
            {
                is_set_resolution = false;
            }
            else
            {
                is_set_resolution = true;
            }
        }

        if (is_set_resolution)
        {
            // The height is always derived from the width at a 16:9 ratio in full screen, so a
            // width of 1040 gets a height of 585.
            Screen.SetResolution(mPoint2D.x, Mathf.RoundToInt(mPoint2D.x / 1.7778f), true);
        }

    }

    /// <summary>
    /// Returns 1 when the current screen aspect is within 1.77 to 1.78, otherwise 1.7778 divided by
    /// the aspect. 1280x800 gives 1.7778 / 1.6 ≈ 1.111 and 1024x768 gives about 1.333, so narrower
    /// screens get a larger value.
    /// </summary>
    public static float GetOrthographicSize()
    {
        var res = new Point2D(Screen.width, Screen.height);
        var point = new Point2D(res.x, res.y);
        bool is_set_resolution = false;
        float rate = (float)point.x / point.y;
  
        if (!is_set_resolution)
        {
            if (rate >= 1.77f && rate <= 1.78f) // 16:9
            {
                is_set_resolution = false;
            }
            else
            {
                is_set_resolution = true;
            }
        }

        if (is_set_resolution)
        {
            var screen_rate = 1.7778f;
            return screen_rate / rate;
        }

        return 1;
    }

    /// <summary>
    /// Set by the first UpdateResolution call, so the native resolution is captured only once per
    /// run.
    /// </summary>
    private static bool mbGetPoint2D = false;

	// 시장 구분
	private static int mMarketType = 100104;
	public static int MarketType { get { return mMarketType; } }

	public static void makeMarketType(EMarketTypeOS os, EMarketTypeVender vendor, EMarketTypeSNS sns)
	{
		// Packs three enums into decimal digits: os keeps one digit (times 100000), vendor three
		// (times 100) and sns two. For example, os 2, vendor 15, sns 3 gives 200000 + 1500 + 3 =
		// 201503. The getters below reverse this: 201503/100000 = 2, (201503/100)%1000 = 15 and
		// 201503%100 = 3.
		mMarketType = ((int)os%10)*100000 + (int)vendor%1000*100 + (int)sns%100;
	}

	public static int getOSFormMarket()
	{
		return mMarketType/100000;
	}

	public static int getVenderFromMarket()
	{
		return (mMarketType/100)%1000;
	}

	public static int getSNSFromMarket()
	{
		return mMarketType%100;
	}



	public static void offShadows( GameObject prefab )
	{

		if( prefab == null ) return;
		
		// Only active renderers are collected, because GetComponentsInChildren is called without
		// includeInactive; each one has both casting and receiving shadows switched off.
		Renderer[][] rc = new Renderer[][]
		{
			prefab.GetComponentsInChildren<Renderer>(),
		};
		
		foreach( Renderer[] r_array in rc )
		{
			int count = r_array.Length;
			for( int i = 0; i < count; ++i )
			{
				var renderer = r_array[i];
				renderer.castShadows = false;
				renderer.receiveShadows = false;
			}
		}
	}

	/// <summary>
	/// A new Hashtable is built on every call, so callers may change it freely;
	/// getNoCacheHeaderForUnity5 returns the same three headers as a Dictionary&lt;string,
	/// string&gt;.
	/// </summary>
	public static Hashtable getNoCacheHeader()
	{
		Hashtable hashTable = new Hashtable();
		hashTable["Pragma"] = "no-cache";
		hashTable["Expires"] = "-1";
		hashTable["Cache-Control"] = "no-store,no-cache,must-revalidate";
		return hashTable;
	}

	public static Dictionary<string, string> getNoCacheHeaderForUnity5()
	{
		Dictionary<string, string> dicTable = new Dictionary<string, string>();
		dicTable["Pragma"] = "no-cache";
		dicTable["Expires"] = "-1";
		dicTable["Cache-Control"] = "no-store,no-cache,must-revalidate";
		return dicTable;
	}
	
	public static Popup ShowCBTLockPopup(int type, string menu_name = null)
	{
		return ShowMenuLockDevPopup();
	}
	
	public static Popup ShowMenuLockDevPopup()
	{
		return Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_MENU_LOCK_DEV"));
	}
	
	public static string OpeningPath
	{
		get{
			// The path is rebuilt under Application.persistentDataPath on every read.
			return Application.persistentDataPath + "/download/Opening_seltanex.mp4.unity3d";
		}
	}

	public static bool mbShowOpening = false;
	/// <summary>
	/// Coroutine. The first run sets mbShowOpening before any wait, so any later run, even one
	/// started during the fade, skips the movie and only invokes callback. Nothing here clears the
	/// flag.
	/// </summary>
	public static IEnumerator ieShowOpeningMovie(Util.ShowOpeningMovieDelegate callback)
	{
		if(mbShowOpening == true)
		{
			if(callback != null)
				callback();
			yield break;
		}

		mbShowOpening = true;
		// Waits for the fade-out length returned by cFader.FadeOut, then one frame end, before
		// starting playback. It waits one more frame end before fading back in and calling
		// callback.
		yield return new WaitForSeconds( cFader.FadeOut(false) );
		yield return new WaitForEndOfFrame();
		
		Handheld.PlayFullScreenMovie(OpeningPath, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForEndOfFrame();
		cFader.FadeInImmediate();
		
		if(callback != null)
			callback();
	}
	
	public static string GetMarketType()
	{
		// Android maps to "gp" and iPhone to "ios"; any other platform, the editor included, gives
		// "unknown".
		switch(Application.platform)
		{
        case RuntimePlatform.Android:
			return "gp";
		case RuntimePlatform.IPhonePlayer:
			return "ios";
		}
		
		return "unknown";
	}
	
	/// <summary>
	/// 영웅 얼굴 UI 가져옴.
	/// </summary>
	/// <param name="info_no"></param>
	/// <returns></returns>
	public static Texture2D getFaceTex(int info_no, int costume_info_no=0 )
	{
		// A known hero goes through the DataFormHero overload, so the lock and costume rules
		// apply; an unknown number falls back to "char_" plus the number, e.g. 15 gives "char_15".
		DataFormHero heroForm = GameData.Instance.mHeros.GetHero(info_no);
		if( heroForm != null )
		{
			return getFaceTex( heroForm, costume_info_no );
		}
		else
			return getFaceTex( "char_" + info_no.ToString() );
	}
	
	/// <summary>
	/// 영웅 얼굴 UI 가져옴.
	/// </summary>
	/// <param name="form_hero">status가 "U"(미보유)이면 잠금 얼굴텍스쳐를 사용</param>
	/// <returns></returns>
	public static Texture2D getFaceTex(DataFormHero form_hero, int costume_info_no=0 )
	{
		// The name is chosen in this order: the hero's face, replaced by "char_lock" when status
		// is "U", then replaced by the costume icon when costume_info_no > 0 finds a costume. A
		// null hero gives "char_lock".
		if(form_hero != null)
		{
			string strFace = form_hero.face;
			if(form_hero.status == "U")
				strFace = "char_lock";

			DataFormCostume form_costume = null;
			if(costume_info_no > 0)
				form_costume = GameData.Instance.mCostume.Get(costume_info_no);
			
			if(form_costume != null)
			{
				strFace = form_costume.costume_icon;
			}

			return getFaceTex(strFace);
		}
		else
		{
			string strFace = "char_lock";
			return getFaceTex(strFace);
		}
	}
	
	public static Texture2D getFaceTex(string face)
	{
		Texture2D tex = null;
		
		// Loads from the "facecut_small" bundle; a null result is retried once with "char_1088",
		// and null is returned if that also fails.
		AssetBundleOperation pABOHero = AssetBundleManager.Instance.GetAssetBundleOperation("facecut_small");
		
		tex = pABOHero.LoadAssetBundle<Texture2D>(face, ".png", true );
		
		if( tex == null )
		{
			face = "char_1088";
			tex = pABOHero.LoadAssetBundle<Texture2D>(face, ".png", true );
		}
		
		return tex;
	}
	
	/// <summary>
	/// 영웅 얼굴 UI 가져옴.
	/// </summary>
	/// <param name="info_no"></param>
	/// <returns></returns>
	public static Texture2D getBigFaceTex(int info_no)
	{
		return getBigFaceTex("char_" + info_no.ToString());
	}
	
	/// <summary>
	/// 영웅 얼굴 UI 가져옴.
	/// </summary>
	/// <param name="form_hero"></param>
	/// <returns></returns>
	public static Texture2D getBigFaceTex(DataFormHero form_hero, int costume_info_no=0)
	{
		// Unlike getFaceTex, status is not checked, so a hero with status "U" still gets its own
		// face; form_hero must be non-null.
		string strFace = form_hero.face;
		
		DataFormCostume form_costume = null;
		if(costume_info_no > 0)
			form_costume = GameData.Instance.mCostume.Get(costume_info_no);
		if(form_costume != null)
		{
			strFace = form_costume.costume_icon;
		}
		return getBigFaceTex(strFace);
	}
	
	/// <summary>
	/// 영웅 얼굴 UI 가져옴.
	/// </summary>
	/// <param name="face"></param>
	/// <returns></returns>
	public static Texture2D getBigFaceTex(string face)
	{
		Texture2D tex = null;
		
		// Same lookup and single retry as getFaceTex(string), but from the "facecut" bundle.
		AssetBundleOperation pABOHero = AssetBundleManager.Instance.GetAssetBundleOperation("facecut");
		
		tex = pABOHero.LoadAssetBundle<Texture2D>(face, ".png", true );
		
		if( tex == null )
		{
			face = "char_1088";
			tex = pABOHero.LoadAssetBundle<Texture2D>(face, ".png", true);
		}
		
		return tex;
	}
	
	public static Texture2D getGuildSymbolTex(int idx)
	{
		// Indexes below 10 get a leading zero: 7 gives "cs_guild_mark_07" and 12 gives
		// "cs_guild_mark_12".
		return getGuildSymbolTex("cs_guild_mark_" + (idx < 10 ? "0" : string.Empty) + idx);
	}

	public static Texture2D getGuildSymbolTex(string symbol)
	{
		Texture2D tex = null;
		
		AssetBundleOperation pABOHero = AssetBundleManager.Instance.GetAssetBundleOperation("guild_mark");

		tex = pABOHero.LoadAssetBundle<Texture2D>(symbol, ".png", true );
		
		if( tex == null )
		{
			symbol = "char_1088";
			tex = pABOHero.LoadAssetBundle<Texture2D>(symbol, ".png", true );
		}
		
		return tex;
	}
	
	/// <summary>
	/// Reads four bytes at pos as a big-endian signed int: 00 00 01 02 gives 258 and FF FF FF FF
	/// gives -1. pos + 3 must be inside the array.
	/// </summary>
	public static int atoi(byte[] b, int pos)
	{
		return ((((b[pos] & 0xFF) << 24) | 
		         ((b[pos + 1] & 0xFF) << 16) | 
		         ((b[pos + 2] & 0xFF) << 8) | 
		         (b[pos + 3] & 0xFF)));
	}
	
	/// <summary>
	/// Reads two bytes at pos as a big-endian short: 01 02 gives 258, and FF FE gives 65534, which
	/// wraps to -2.
	/// </summary>
	public static short atos(byte[] b, int pos)
	{
		return (short)(((b[pos] & 0xFF) << 8) | 
		               (b[pos + 1] & 0xFF));
	}
	
	/// <summary>
	/// Copies len raw bytes into len / 2 chars, so each char is built from two consecutive bytes in
	/// the machine's byte order. len must be even, because an odd len asks BlockCopy for more bytes
	/// than charBuf holds, which throws.
	/// </summary>
	public static string ByteToString(byte[] bytes, int pos, int len)
	{
		char[] charBuf = new char[len / 2];

		Buffer.BlockCopy(bytes, pos, charBuf, 0, len);
		
		return new string(charBuf);
	}

	/// <summary>
	/// The cost depends on GlobalData.Instance.FieldType: normal and hard cost 50; daily, gold and
	/// exp dungeon cost 150; elite, hero, event ex and both hell types cost 200; anything else
	/// costs 0.
	/// </summary>
	public static int GetRevivalCost(int field_type)
    {
        if ((GlobalData.Instance.FieldType == Types.FIELD_TYPE_NORMAL) || (GlobalData.Instance.FieldType == Types.FIELD_TYPE_HARD))
        {
            return 50;
        }

        if (GlobalData.Instance.FieldType == Types.FIELD_TYPE_DAILY)
        {
			return 150;
        }

        if ((GlobalData.Instance.FieldType == Types.FIELD_TYPE_ELITE) || (GlobalData.Instance.FieldType == Types.FIELD_TYPE_HERO))
        {
			return 200;
        }

        if ((GlobalData.Instance.FieldType == Types.FIELD_TYPE_EVENT_EX) || (GlobalData.Instance.FieldType == Types.FIELD_TYPE_HELL_1) || (GlobalData.Instance.FieldType == Types.FIELD_TYPE_HELL_2))
        {
			return 200;
        }

        if ((GlobalData.Instance.FieldType == Types.FIELD_TYPE_GOLD_DUNGEON) || (GlobalData.Instance.FieldType == Types.FIELD_TYPE_EXP_DUNGEON))
        {
			return 150;
        }

        return 0;
    }

	public static bool isDateRemain(int start_dt, int end_dt)
	{
	    // True when start <= now < end: with start 100 and end 200, now 150 gives true, while now
	    // 200 or now 99 gives false.
	    int l_start_dt = start_dt - cTime.Now_Unix;
	    int l_end_dt = end_dt - cTime.Now_Unix;
		
	    return (    (l_start_dt <= 0)   &&   (l_end_dt > 0)    );
	}


    /// <summary>
    /// 매크로 진행 가능 상태인지 판단
    /// </summary>
    /// <param name="stage_info_no"></param>
    /// <returns>
    ///         0 : 매크로 진행 시작 가능 (Go to Intro)
    ///        -1 : 매크로 필드의 스테이지가 아니다.
    ///        -2 : 매크로 진행 조건을 만족하지 못했다.
    ///        -3 : 잘못된 스테이지다.
    /// </returns>
    public static int IsMacroStage(int stage_info_no)
    {
        return IsMacroStage( GameData.Instance.mStages.GetStage(stage_info_no) );
    }

    /// <summary>
    /// 매크로 진행 가능 상태인지 판단
    /// </summary>
    /// <param name="form_stage"></param>
    /// <returns>
    ///         0 : 매크로 진행 시작 가능 (Go to Intro)
    ///        -1 : 매크로 필드의 스테이지가 아니다.
    ///        -2 : 매크로 진행 조건을 만족하지 못했다.
    ///        -3 : 잘못된 스테이지다.
    /// </returns>
    public static int IsMacroStage(DataFormStage form_stage)
    {
        // Checks run in order: a null stage gives -3 before the field list is consulted, and -2 is
        // returned only for stages whose field_info_no is in the list.
        int resul_type = 0;

        if (form_stage == null)
        {
            return -3;
        }
        switch (form_stage.field_info_no)
        {
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
            case 110:
            case 111:
            case 112:
            case 113:
            case 201:
            case 202:
            case 290:
                break;
            default:
                return -1;
        }

        if (!IsForceClearEnable(form_stage))
        {
            return -2;
        }

        return resul_type;
    }

    public static bool IsForceClearEnable(DataFormStage data)
    {
        // All four conditions must pass: stage 10111 cleared, at least three best stars, and a
        // stage type other than 91 or 11. data must be non-null.
        if (!GlobalData.Instance.UserInfo.mField.isStageClear(10111) || data.bestStarCnt < 3 || data.type == 91 || data.type == 11)
        {
            return false;
        }
        return true;
    }
	
	
	public static bool CheckSpecial(string letter)
	{
		// Removes everything except ASCII digits, ASCII letters and Hangul syllables from 가 to 힣.
		// Any removal shortens the string, so "ab c" returns true because of the space, and "ab12"
		// returns false. letter must not be null.
		string filtered = System.Text.RegularExpressions.Regex.Replace(letter, @"[^0-9a-zA-Z가-힣]", "");
		
		return letter.Length != filtered.Length;		//특수문자가 포함되어 있지 않는 경우 false 변환함.
	}

	public static void ShowHeroBoard(DataFormHero form)
	{
		string charCode = form.char_sdk_index.ToString();
		// Drops the first five characters of face, so face must be at least five characters long
		// or Substring throws.
		string charPath = form.face.Substring(5); //"char_" < 제거
		
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		
		string charName = form.name;
		string nickName = userInfo.mNick;
		string serverName = string.Empty;
		int lordLev = userInfo.LordInfo.Level;
		// True only when Connector.mTargetType equals _TARGET_TYPE_LIVE; serverName is always
		// passed empty.
		bool EnableInfinite = (Connector.mTargetType == Connector._TARGET_TYPE_LIVE);
		
		Native.ShowHeroBoard(charCode, charPath, charName, serverName, nickName, lordLev, EnableInfinite);
	}

    #region Loading
    private static List<int> mLoadingRand = null;
    public static int GetLoaingRand()
    {
        // The pool is built once per run: always 1 and 2, plus two of 4, 5, 6, 7 kept by removing
        // two at random. For example, removing index 1 (5) and then index 2 of {4, 6, 7} (7)
        // leaves {1, 2, 4, 6}. Each call picks uniformly from those four, so 3 never comes from
        // the pool.
        if (mLoadingRand == null)
        {
            mLoadingRand = new List<int>();

			// 로딩 페이지 변경
			// 모드 항시 출현 1,2
			// 잡화상점 3
			// 파워스테프 4
			// 오月상점 5
			// 용사의증명 6
			// 특별장비 7

			List<int> fieldNums = new List<int>();
			List<int> fieldOrders = new List<int>();

			fieldNums.Add(1);
			fieldNums.Add(2);

			fieldOrders.Add(4);
			fieldOrders.Add(5);
			fieldOrders.Add(6);
			fieldOrders.Add(7);
			fieldOrders.RemoveAt(UnityEngine.Random.Range(0, fieldOrders.Count));
			fieldOrders.RemoveAt(UnityEngine.Random.Range(0, fieldOrders.Count));

			mLoadingRand.Add(fieldNums[0]);
			mLoadingRand.Add(fieldNums[1]);
			mLoadingRand.Add(fieldOrders[0]);
			mLoadingRand.Add(fieldOrders[1]);
        }

        if (mLoadingRand == null || mLoadingRand.Count == 0)
            return UnityEngine.Random.Range(1, 5);

        return mLoadingRand[UnityEngine.Random.Range(0, mLoadingRand.Count)];
    }
    #endregion

    /// <summary>
    /// 에디터 모드, 혹은 게임 플레이 상관없이 모두 파괴한다.
    /// </summary>
    /// <param name="obj"></param>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // Object.Destroy is not allowed in edit mode, so outside play mode DestroyImmediate
            // removes obj at once; a null obj is ignored.
            if (Application.isPlaying)
            {
                // GameObject에서 떼어내면, DestroyObject에서 한 프레임 후에 지우기 때문에 일단 계층에서 떼어낸다.
                if (obj is GameObject)
                {
                    GameObject go = obj as GameObject;
                    go.transform.parent = null;
                }

                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }
    }
	
	/// <summary>
	/// Depth-first over the whole hierarchy below trans; inactive children are included, since
	/// Transform enumeration lists every child.
	/// </summary>
	public static void ChangeLayersRecursively(Transform trans, int layer) 
	{
		trans.gameObject.layer = layer;
		foreach (Transform child in trans) 
		{
			ChangeLayersRecursively(child, layer);
		}
	}
	
	/// <summary>
	/// Same walk, but the layer name is resolved with LayerMask.NameToLayer again at every node.
	/// </summary>
	public static void ChangeLayersRecursively(Transform trans, string name) 
	{
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		foreach (Transform child in trans) 
		{
			ChangeLayersRecursively(child, name);
		}
    }

    #region Money/Gem
    /// <summary>
    /// 서버 응답에 포함된 화폐를 클라이언트 UI에 적용
    /// </summary>
    /// <param name="data"></param>
    public static void ApplyCurrency(JsonData data)
	{
        // 용옥 갱신
        if (data.ContainKey("current_yongok") && data["current_yongok"] != null)
        {
            // Each of the four values is copied into UserInfo only when its key is present and
            // non-null, so absent values keep their old amount. Unlike ParseInt, the direct (int)
            // cast expects an int JSON value.
            int gem = (int)data["current_yongok"];
            GlobalData.Instance.UserInfo.mDragonOrb = gem;
        }
        // 금화 갱신
        if (data.ContainKey("current_gold") && data["current_gold"] != null)
        {
            int money = (int)data["current_gold"];
            GlobalData.Instance.UserInfo.mGold = money;
        }
        // 명예 갱신
        if (data.ContainKey("current_star") && data["current_star"] != null)
        {
            int honor = (int)data["current_star"];
            GlobalData.Instance.UserInfo.mStar = honor;
        }
        // 행동력 갱신
        if (data.ContainKey("current_ap") && data["current_ap"] != null)
        {
            int ap = (int)data["current_ap"];
            GlobalData.Instance.UserInfo.mAp = ap;
        }
    }
    #endregion
}
