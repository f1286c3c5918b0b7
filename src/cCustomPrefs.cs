using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using UnityEngine;

/// <summary>
/// Local Data 입출력을 관리합니다.
/// </summary>
public class cCustomPrefs
{
    /// <summary>
    /// User Local Data의 변경점이 생겼는지를 나타냅니다.
    /// </summary>
    private static bool gIsChangedUserData = false;
    /// <summary>
    /// Global Local Data의 변경점이 생겼는지를 나타냅니다.
    /// </summary>
    private static bool gIsChangedGlobalData = false;
    
    private static int mCurrentUserNo = 0;
    /// <summary>
    /// 현재 로드되있는 User Local Data의 userNo
    /// </summary>
    public static int CurrentUserNo { get { return mCurrentUserNo; } }

    /// <summary>
    /// string key에 대한 float local data를 반환합니다.
    /// 없으면 default_value 를 반환합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="default_value"></param>
    /// <returns></returns>
    public static float GetFloat(string key, float default_value = 0f)
    {
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        if (user_data.ContainsFloat(key))
        {
            return user_data.GetFloat(key, 0f);
        }

        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;
        if (global_data.ContainsFloat(key))
        {
            return global_data.GetFloat(key, 0f);
        }

        return default_value;
    }

    /// <summary>
    /// string key에 대한 integer local data를 반환합니다.
    /// 없으면 default_value 를 반환합니다.
    /// </summary>
    /// <returns></returns>
    public static int GetInt(string key,  int default_value = 0)
    {

        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        if (user_data.ContainsInt(key))
        {
            return user_data.GetInt(key, 0);
        }

        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;
        if (global_data.ContainsInt(key))
        {
            return global_data.GetInt(key, 0);
        }
        return default_value;
    }

    /// <summary>
    /// string key에 대한 string local data를 반환합니다.
    /// 없으면 default_value 를 반환합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="default_value"></param>
    /// <returns></returns>
    public static string GetString(string key, string default_value = "")
    {
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        if (user_data.ContainsString(key))
        {
            return user_data.GetString(key, string.Empty);
        }

        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;
        if (global_data.ContainsString(key))
        {
            return global_data.GetString(key, string.Empty);
        }
        return default_value;
    }
    /// <summary>
    /// key 데이터가 User Local Data 또는 Global Local Data 에 있는지를 검사합니다.
    /// 위에서 부터 차례대로 검사해 체크되면 바로 반환합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool HasKey(string key)
    {
        cCustomPrefsStorage.PrefData user_pref_data = cCustomPrefsStorage.Instance.UserPrefData;
        cCustomPrefsStorage.PrefData global_pref_data = cCustomPrefsStorage.Instance.GlobalPrefData;

        bool has_key = false;

        has_key = user_pref_data.HasKey(key);
        if (has_key) return true;

        has_key = global_pref_data.HasKey(key);
        if (has_key) return true;
        
        return false;
    }
    /// <summary>
    /// User Local Data 와 Global LocalData를 모두 파일로 출력합니다
    /// </summary>
    public static void SaveAll()
    {
        cCustomPrefExporter.ExportUser(mCurrentUserNo);
        cCustomPrefExporter.ExportGlobal();
    }
    /// <summary>
    /// User Local Data를 파일로 출력합니다.
    /// </summary>
    public static void Save_UserData()
    {
        if (gIsChangedUserData)
        {
            cCustomPrefExporter.ExportUser(mCurrentUserNo);
        }
    }
    /// <summary>
    /// Global Local Data를 파일로 출력합니다.
    /// </summary>
	public static void Save_GlobalData()
    {
        if (gIsChangedGlobalData)
        {
            cCustomPrefExporter.ExportGlobal();
        }
    }
    /// <summary>
    /// Global Local 데이터를 파일로부터 가져옵니다.
    /// </summary>
	public static void Load_GlobalData()
    {
        cCustomPrefExporter.ImportGlobal();
    }
    /// <summary>
    /// userNo에 해당하는 User Local 데이터를 파일로부터 가져옵니다.
    /// </summary>
    /// <param name="user_no"></param>
    public static void Load_UserData( int user_no)
    {
        mCurrentUserNo = user_no;
        cCustomPrefExporter.ImportUser(user_no);
        
        
    }
    /// <summary>
    /// key에 해당하는 float 데이터를 local에 저장합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="is_userdata"></param>
    public static void SetFloat(string key, float value, bool is_userdata)
    {
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;

        if (is_userdata)
        {
            user_data.SetFloat(key, value);
            gIsChangedUserData = true;
        }
        else
        {
            global_data.SetFloat(key, value);
            gIsChangedGlobalData = true;
        }


    }

    /// <summary>
    /// key에 해당하는 integer local 데이터를 저장합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="is_userdata"></param>
    public static void SetInt(string key, int value, bool is_userdata = true)
    {
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;
        if (is_userdata)
        {
            user_data.SetInt(key, value);
            gIsChangedUserData = true;
        }
        else
        {
            global_data.SetInt(key, value);
            gIsChangedGlobalData = true;
        }
    }

    /// <summary>
    /// key에 해당하는 string local 데이터를 저장합니다
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="is_userdata"></param>
    public static void SetString(string key, string value, bool is_userdata = true)
    {
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;

        if (is_userdata)
        {
            user_data.SetString(key, value);
            gIsChangedUserData = true;
        }
        else
        {
            global_data.SetString(key, value);
            gIsChangedGlobalData = true;
        }
    }

    /// <summary>
    /// User Local 데이터와 Global Local 데이터를 모두 삭제합니다.
    /// </summary>
	public static void DeleteAll()
    {
        gIsChangedUserData = true;
        gIsChangedGlobalData = true;
        cCustomPrefsStorage.Instance.UserPrefData.Clear();
        cCustomPrefsStorage.Instance.GlobalPrefData.Clear();
    }
    /// <summary>
    /// User 데이터를 지운다.
    /// </summary>
	public static void Delete_UserData()
    {
        gIsChangedUserData = true;
        cCustomPrefsStorage.Instance.UserPrefData.Clear();
    }
    /// <summary>
    /// GLOBAL LOCAL DATA에 해당하는 데이터를 지운다.
    /// </summary>
	public static void Delete_GlobalData()
    {
        gIsChangedGlobalData = true;
        cCustomPrefsStorage.Instance.GlobalPrefData.Clear();
    }

    /// <summary>
    /// 해당 키에 대한 LOCAL DATA를 삭제한다.
    /// </summary>
    /// <param name="key"></param>
	public static void DeleteKey( string key)
    {
        gIsChangedUserData = true;
        gIsChangedGlobalData = true;
        cCustomPrefsStorage.PrefData user_data = cCustomPrefsStorage.Instance.UserPrefData;
        cCustomPrefsStorage.PrefData global_data = cCustomPrefsStorage.Instance.GlobalPrefData;
        user_data.Delete(key);
        global_data.Delete(key);
    }

}
