// Stand-in for Unity's Application, Debug, SystemInfo and PlayerPrefs: paths under the working directory, console logging, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback sLogCallback;
        internal static readonly List<string> sOpenedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath("persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(env) ? "data" : env);
            }
        }

        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform it runs on, so branches
        /// for IPhonePlayer never run.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        // Records the address and logs it; nothing is opened.
        public static void OpenURL(string url)
        {
            sOpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only sets FrameLoop.sQuitRequested and returns, while Unity ends the running player.
        /// </summary>
        public static void Quit() { FrameLoop.sQuitRequested = true; }

        public static void RegisterLogCallbackThreaded(LogCallback handler) { sLogCallback = handler; }
    }

    public static class Debug
    {
        [ThreadStatic] static bool sInCallback;

        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Application.LogCallback callback = Application.sLogCallback;
            if (callback == null || sInCallback) return;
            sInCallback = true;
            try { callback(text, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("Exception in log callback: " + e); }
            finally { sInCallback = false; }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text here, while Unity reports the model of the device.
        /// </summary>
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> sValues;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                    sValues = File.Exists(FilePath)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return sValues;
            }
        }

        // Values are stored with a type mark: "i:", "f:" or "s:".
        static string Get(string key, string mark)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(mark) ? v.Substring(2) : null;
        }

        /// <summary>
        /// Every change writes the whole file at once, while Unity keeps PlayerPrefs changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values)); }
    }
}
