using UnityEngine;
using System;

/// <summary>
/// DB Reader
/// </summary>
public abstract class DBReader<T> : IDBReader
{
    /// <summary>
    /// The shared table each subclass adds its parsed rows to.
    /// </summary>
    protected T mData;

    public abstract string file_name { get; }

    /// <summary>
    /// The reader does not create the table. The caller owns it and passes it in.
    /// </summary>
    public DBReader(T data)
    {
        mData = data;
    }

    public event completeHandler onComplete;
    
    /// <summary>
    /// 데이타 세팅
    /// </summary>
    /// <param name="arr"></param>
	protected abstract bool MakeData(string[] arr);

    /// <summary>
    /// 바이너리로 읽어 들일지
    /// </summary>
    public virtual bool is_bin
    {
        get { return false; }
    }

    /// <summary>
    /// 읽어온 데이타 세팅
    /// </summary>
    /// <param name="loader"></param>
    /// <returns></returns>
    public bool Read(AssetBundleOperation loader)
    {
        UnityEngine.TextAsset txt;

        // Readers that override is_bin load a .bytes asset instead of a .txt one.
        if (is_bin)
        {
            // If this asset is missing, nothing is loaded. Load(byte[]) is empty in this base
            // class, so a binary reader must override it to keep any rows.
            txt = loader.LoadAssetBundle<TextAsset>(file_name, ".bytes", true);

            if (null != txt)
            {
                Load(txt.bytes);
            }
        }
        else
        {
            // If this asset is missing, nothing is loaded, as on the binary path.
            txt = loader.LoadAssetBundle<TextAsset>(file_name, ".txt", true);

            if (null != txt)
            {
                Load(txt);
            }
        }

        // Returns true on both paths, whether or not anything was loaded.
        return true;
    }

    /// <summary>
    /// 데이타 세팅
    /// </summary>
    /// <param name="txt"></param>
    public virtual void Load(TextAsset txt)
    {
        // get string
        var str = GetLineStrings(txt);

        // Every line is parsed first; completion is raised only once, after the last line.
        for (int i = 0, max = str.Length; i < max; i++)
        {
            // Blank lines are skipped. This covers the empty last entry left by a trailing
            // newline.
            if (string.IsNullOrEmpty(str[i]) == true)
            {
                continue;
            }

            // split | string
            var tableArr = GetString(str[i]);
            // The result is ignored. A rejected row does not stop the load, but a parse exception
            // thrown inside MakeData does.
            MakeData(tableArr);
        }
        CompleteLoad();
    }

    /// <summary>
    /// 데이타 세팅
    /// </summary>
    /// <param name="b"></param>
    public virtual void Load(byte[] b)
    {
    }

    /// <summary>
    /// 틀린 길이 표시
    /// </summary>
    /// <param name="arr"></param>
    protected void ShowLengthError(string[] arr)
    {
        string txt = string.Empty;

        for (int i = 0; i < arr.Length; i++)
        {
            if (null == arr[i])
                continue;

            var s = arr[i];
            txt += s + ", ";
        }
    }
    /// <summary>
    /// 문자열을 라인별로 분리한다.
    /// </summary>
    /// <param name="txt"></param>
    protected string[] GetLineStrings(TextAsset txt)
    {
        // Turns CRLF into LF first, so the last field of each line does not end in a stray '\r'.
        var s = txt.text.Replace("\r\n", "\n");
        // None keeps empty entries, so blank lines reach the caller as empty strings.
        return s.Split(new string[] { "\n" }, StringSplitOptions.None);
    }

    /// <summary>
    /// 문자열
    /// </summary>
    /// <param name="txt"></param>
    protected string[] GetString(string txt)
    {
        // Only matches NULL after a pipe, so a NULL in the first field stays as it is. Example:
        // "5|NULL|a" becomes ["5","0","a"].
        txt = txt.Replace("|NULL", "|0");
        txt = txt.Replace("|null", "|0");
        txt = txt.Replace("|Null", "|0");

        var seperator = new string[] { "|" };
        // Empty fields are kept, so a row's length always equals its pipe count plus one.
        return txt.Split(seperator, StringSplitOptions.None);
    }

    /// <summary>
    /// 로딩 완료 처리
    /// </summary>
    protected void CompleteLoad()
    {
        // Nothing is raised when no handler is subscribed.
        if (null == onComplete)
            return;

        onComplete();
    }

    public delegate void completeHandler();
}
