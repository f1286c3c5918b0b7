/*
 * Saves and loads the user and global preference maps of cCustomPrefsStorage as AES-encrypted JSON
 * files under Application.persistentDataPath. Export calls queue ExportThread on the thread pool.
 * Under one static lock it serializes the maps through ParsePrefData, skips the write when the
 * text matches the last one written for that kind, then indents, encrypts and replaces the file.
 * Import decrypts a file, or takes it as plain JSON if decryption throws, and hands the parsed
 * object to PrefData.SetWithJsonData, which reads the INT, FLOAT and STRING sections that
 * ParsePrefData writes.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using UnityEngine;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;

public class cCustomPrefExporter
{
    const string GLOBAL_DATA_FILE_NAME = "global_pref_data.dat";
    const string USER_DATA_FILE_NAME = "user_pref_data";
    private static cCustomPrefExporter me = null;

    /// <summary>
    /// AES로 암호화되어있는 PrefData 파일을 읽어서 LitJson.JsonData로 파싱한다.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static JsonData Import(string path)
    {

        // A missing file yields an empty JsonData, so importing clears the maps instead of
        // failing.
        if ( !File.Exists(path) )
        {
            return new JsonData();
        }
        #region File Read.
        FileStream file_stream = new FileStream(path, FileMode.Open);
        StreamReader reader = new StreamReader(file_stream);
        string encryped_json_data = reader.ReadToEnd();
        reader.Close();
        file_stream.Close();
        #endregion

        string json_data = null;
        // If decryption throws, the text is parsed as it stands, so an unencrypted JSON file still
        // loads.
        try {
            json_data = Crypto.AES_decrypt(encryped_json_data, "<AES_KEY_PLACEHOLDER>00000000000");
        }
        catch (Exception)
        {
            json_data = encryped_json_data;
        }
        JsonData data = JsonMapper.ToObject(json_data);
        return data;
    }
    /// <summary>
    /// 유저 No에 저장되있는 데이터의 경로를 반환한다.
    /// </summary>
    /// <param name="user_no"></param>
    /// <returns></returns>
	private static string GetUserPath( int user_no)
    {
        StringBuilder str_build = new StringBuilder();
        str_build.Append(Application.persistentDataPath);
        str_build.Append("/");
        str_build.Append(USER_DATA_FILE_NAME);
        // The name joins the fixed prefix, the lowercased Connector._TARGET_TYPE entry and the
        // user number; with entry "ABC" and user 7 it ends in user_pref_dataabc7.dat, so each
        // target type and user gets its own file.
        str_build.Append(Connector._TARGET_TYPE[Connector.mTargetType].ToLower());
        str_build.Append(user_no);
        str_build.Append(".dat");
        return str_build.ToString();
    }

    /// <summary>
    /// Static, so exports from every pool thread wait on one lock and write files and the cached
    /// text fields one at a time.
    /// </summary>
    private static object _lock_object = new object();
    public static cCustomPrefExporter Instance
    {
        get
        {
            if (me == null)
            {
                me = new cCustomPrefExporter();
            }
            return me;
        }
    }
    /// <summary>
    /// GLOBAL_DATA_FILE_NAME 파일의 컴퓨터 상 경로를 반환한다.
    /// </summary>
    /// <returns></returns>
    private static string GetGlobalPath()
    {
        StringBuilder str_build = new StringBuilder();
        str_build.Append(Application.persistentDataPath);
        str_build.Append("/");
        str_build.Append(GLOBAL_DATA_FILE_NAME);
        return str_build.ToString();
    }
    /// <summary>
    /// Global LocalData를 파일로 내보낸다.
    /// </summary>
	public static void ExportGlobal()
    {
        string path = GetGlobalPath();
        _Export(path, false);
    }
    /// <summary>
    /// user no 에 해당하는 User Local Data를 파일로 내보낸다.
    /// </summary>
    /// <param name="user_no"></param>
	public static void ExportUser(int user_no)
    {
        string path = GetUserPath(user_no);
        _Export(path, true);
    }

    private static void _Export(string path, bool is_user_data)
    {
        if (Instance != null)
        {
            Instance.Export(path, is_user_data);
        }
    }
    /// <summary>
    /// path 경로에 is userdata 정보를 내보낸다.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="is_user_data"></param>
    /// <returns></returns>
	private void Export(string path, bool is_user_data)
    {
        // Returns at once. The maps are serialized later on a pool thread, so the file reflects
        // their contents when the work item runs, not when Export was called.
        ThreadPool.QueueUserWorkItem(new WaitCallback(ExportThread), new cExportData(path, is_user_data));
    }

    /// <summary>
    /// Carries both arguments through the single object parameter that WaitCallback allows.
    /// </summary>
    private class cExportData
    {
        public string path;
        public bool is_user_data;
        public cExportData(string a, bool b)
        {
            this.path = a;
            this.is_user_data = b;
        }
    }
    /// <summary>
    /// Last text written for user data and for global data; an export whose serialized text equals
    /// it writes nothing. The user field is shared by every user number.
    /// </summary>
    private string m_strUserExportData = string.Empty;
    private string m_strGlobalExportData = string.Empty;
    /// <summary>
    /// Export와 동일하도 path에 is_user_data정보를 추후에 내보낸다.
    /// </summary>
    /// <param name="a"></param>
    private void ExportThread(object a)
    {
        #region subtract param.
        cExportData data = a as cExportData;
        string path = data.path;
        bool is_user_data = data.is_user_data;
        #endregion
        lock (_lock_object)
        {
            string prefdata = ParsePrefData(is_user_data);

            // ParsePrefData returns null for a missing map or a serialization error, and then no
            // file is touched.
            if (prefdata == null) return;
            if (is_user_data)
            {
                if (m_strUserExportData == prefdata)
                {
                    return;
                }
                m_strUserExportData = prefdata;
            }
            else
            {
                if (m_strGlobalExportData == prefdata)
                {
                    return;
                }
                m_strGlobalExportData = prefdata;
            }
            // The comparison above uses the compact text, before indentation and encryption.
            string json_data = cJsonStringIndentation.GetIndentationString(prefdata);


            string encrypted_json_data = Crypto.AES_encrypt(json_data, "<AES_KEY_PLACEHOLDER>00000000000");

            #region Save File.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            
            FileStream file_stream = new FileStream(path, FileMode.Create);
            StreamWriter writer= new StreamWriter(file_stream);
            writer.Write(encrypted_json_data);
            
            writer.Close();
            file_stream.Close();


            #endregion
        }
    }
    /// <summary>
    /// Exporter에서 저장하는 포맷형태로 데이터를 출력한다.
    /// </summary>
    /// <param name="is_userdata"></param>
    /// <returns></returns>
	private string ParsePrefData(bool is_userdata)
    {
        // Builds {"INT":{...},"FLOAT":{...},"STRING":{...}}. The section names must match the
        // PREF_TYPE member names, because SetWithJsonData looks them up with
        // PREF_TYPE.X.ToString().
        cCustomPrefsStorage.PrefData data = null;
        if (is_userdata)
        {
            data = cCustomPrefsStorage.Instance.UserPrefData;
        }
        else
        {
            data = cCustomPrefsStorage.Instance.GlobalPrefData;
        }
        if (data == null) return null;
        JsonWriter json_writer = new JsonWriter();
        try {
            json_writer.WriteObjectStart();

            json_writer.WritePropertyName("INT");
            json_writer.WriteObjectStart();
            foreach (var item in data.IntData)
            {

                // Entries with a null or empty key are left out of the file.
                if (item.Key == null || string.IsNullOrEmpty(item.Key))
                {
                    continue;
                }
                json_writer.WritePropertyName(item.Key);
                json_writer.Write(item.Value);
            }
            json_writer.WriteObjectEnd();

            json_writer.WritePropertyName("FLOAT");
            json_writer.WriteObjectStart();
            foreach (var item in data.FloatData)
            {
                if (item.Key == null || string.IsNullOrEmpty(item.Key))
                {
                    continue;
                }
                json_writer.WritePropertyName(item.Key);
                // Floats are stored as strings from ToString and read back with float.Parse in
                // SetWithJsonData, so 1.5f is written as "1.5".
                json_writer.Write(item.Value.ToString());
            }
            json_writer.WriteObjectEnd();

            json_writer.WritePropertyName("STRING");
            json_writer.WriteObjectStart();
            foreach (var item in data.StringData)
            {
                if (item.Key == null || string.IsNullOrEmpty(item.Key))
                {
                    continue;
                }
                json_writer.WritePropertyName(item.Key);
                json_writer.Write(item.Value);
            }
            json_writer.WriteObjectEnd();

            json_writer.WriteObjectEnd();
        }
        catch (Exception)
        {
            // Any writer exception abandons the whole export instead of writing a partial object.
            return null;
        }
        return json_writer.ToString();
    }

    public static void ImportGlobal()
    {
        string path = GetGlobalPath();
        // SetWithJsonData clears the global map before filling it, so keys absent from the file
        // are dropped.
        cCustomPrefsStorage.Instance.GlobalPrefData.SetWithJsonData(Import(path));
    }

    public static void ImportUser(int user_no)
    {
        string path = GetUserPath(user_no);
        // Loads into the single user map, replacing whichever user's values were held before.
        cCustomPrefsStorage.Instance.UserPrefData.SetWithJsonData(Import(path));
    }

    /// <summary>
    /// The names double as the JSON section keys, so renaming a member stops files already saved
    /// from loading that section.
    /// </summary>
    public enum PREF_TYPE
    {
        INT = 0,
        FLOAT = 1,
        STRING = 2,
    }
}
