/*
 * Loads and tracks Unity asset bundles through a single persistent component, keeping two kinds of
 * bundle source apart. Cached bundles are fetched through Unity's WWW cache by LoadCacheAsset and
 * LoadFromCacheOrDownload and kept by id. File bundles are read on demand from the download
 * folder. GetLoader hands out AssetLoader objects keyed by path, and Extract and Unload drive
 * their reference counts. Loaders rebind material shaders and fill textures from a shared,
 * reference-counted table of dependency bundles. That table is described by the JSON that
 * LoadDependencyInfo parses. UnloadAll releases every file loader and releases cached loaders only
 * when the current scene and the memory readings call for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using System.Threading;
using Object = UnityEngine.Object;

/// <summary>
/// Singleton component reached through Instance; the dictionaries below are the shared state that
/// the nested loader classes read and change through ABManager.Instance.
/// </summary>
public class ABManager : MonoBehaviour
{
    public const string FOLDER_UI_LV1 = "UI_LV1";
    public const string FOLDER_ATLAS = "Atlas";
    public const string FOLDER_AVATAR3D = "avatar3d";
    /// <summary>
    /// FOLDER_MAP is also tested inside AssetLoader.Unload, where a loader whose name contains it
    /// is not skipped by the early-return check.
    /// </summary>
    public const string FOLDER_MAP = "background";                  //배경

    public const string FOLDER_AVATAR = "Avatar";

    public const string PLACEMENT_SLOT_MER = "PlacementSlotMer";
    public const string ITEM_SLOT4SHOP = "ItemSlot4Shop";
    public const string PLACEMENT_SLOT_FRIEND = "PlacementSlotFriend";
    public const string ITEM_SLOT = "ItemSlot";
    public const string FIELD_WORLD = "field_world";
    public const string AVATAR_BONE = "AvatarBone";   // bundle name : "AvatarBone";
    public const string AVATAR_BONE_WIDTH_UI = "AvatarBoneWidthUI"; // bundle name : "AvatarBoneWidthUI"; 
    public const string AVATAR_BONE3D = "AvatarBone3D";   // bundle name : "AvatarBone3D";
    public const string AVATAR_SLOT = "AvatarSlot";   // bundle name : "AvatarSlot";

    public const string BATTLESHOP_ITEM_SLOT = "ItemSlot4BattleShop";

    public const string SCREEN_LOCK = "ScreenLock";   // bundle name : "ScreenLock";

    public const string DB = "db/";
    public const string AB_CONTROLLER = "controller";
    public const string AB_AVATAR     = "avatar3d";

    /// <summary>
    /// Prefix for the asset keys of cached bundles in Extract and ExtractSound; bundle "Atlas", id
    /// "icon" and type ".png" give the key "assets/exportfiles/kr/Atlas/icon.png".
    /// </summary>
    public const string BASE_ASSETBUNDLE_PATH = "assets/exportfiles/kr/";

    private const int MaxThread = 5;

    /// <summary>
    /// Key scheme: file loaders and subfolder cache loaders are stored under the destName from
    /// getDestName, and whole-bundle cache loaders are stored under the bare folder name.
    /// </summary>
    private Dictionary<string, AssetLoader> m_LoaderTable = new Dictionary<string, AssetLoader>();
    /// <summary>
    /// Texture dependency loaders keyed by texture name, one per texture, shared by every
    /// AssetLoader that needs it and counted through RefCount.
    /// </summary>
    private Dictionary<string, AssetDependencyLoader> m_TexDependencyTable = new Dictionary<string, AssetDependencyLoader>();

    /// <summary>
    /// Bundles obtained through the WWW cache, keyed by the item id's file name without extension;
    /// a value can later compare equal to null once the bundle has been unloaded, which is the
    /// state GetNullAssetCacheList and ReloadFromCache detect.
    /// </summary>
    private Dictionary<string, AssetBundle> m_cacheAssetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Bundle name to the list of materials whose shader and textures come from separate dependency
    /// bundles, filled only by LoadDependencyInfo.
    /// </summary>
    private Dictionary<string, List<DependencyInfo>> m_DependencyInfoDict = new Dictionary<string, List<DependencyInfo>>();

    public Dictionary<string,AssetDependencyLoader> TexDependencyTable { get { return m_TexDependencyTable; } }

    // cache info
    private Dictionary<string, stCacheAssetInfo> cacheAssetInfo = new Dictionary<string, stCacheAssetInfo>();

    // thread 저장 dic
    private Dictionary<string, Thread> m_dicRunCacheThread = new Dictionary<string,Thread>();

    /// <summary>
    /// Describes one material: the shader to look up by name and the texture properties to fill; a
    /// null property_info_list is the marker for "no dependency" used by IsDependency.
    /// </summary>
    public struct DependencyInfo 
    {
        public string material_name;
        public string shader_name;

        public List<PropertyInfo> property_info_list;

        /// <summary>
        /// DependencyInfo is a struct, so this must be called on the variable that is stored
        /// afterwards; parseDepMetaData does that before list.Add, and a call on a copy taken from
        /// a list would be lost.
        /// </summary>
        public void AddProperty(string property_name, string tex_name)
        {
            if (property_info_list == null)
            {
                property_info_list = new List<PropertyInfo>();
            }

            PropertyInfo info = new PropertyInfo();
            info.property_name = property_name;
            info.texture_name = tex_name;

            property_info_list.Add(info);
        }
    }

    public struct PropertyInfo
    {
        public string property_name;
        public string texture_name;
    }

    /// <summary>
    /// Total memory sampled once in Start; UnloadAll compares against 30% and 70% of it.
    /// </summary>
    private long m_totalMemory = 0;

    /// <summary>
    /// Collects the recorded cache info of every cached bundle that now compares equal to null, so
    /// callers can pass each url and version to ReloadFromCache; the lookup throws if a null
    /// bundle's name has no cacheAssetInfo entry.
    /// </summary>
    public List<stCacheAssetInfo> GetNullAssetCacheList()
    {
        List<stCacheAssetInfo> listAsset = new List<stCacheAssetInfo>();

        foreach(KeyValuePair<string, AssetBundle> tempAssetBundle in m_cacheAssetBundles)
        {
            string strName = tempAssetBundle.Key;
            AssetBundle file = tempAssetBundle.Value;

            if(file == null)
            {
                listAsset.Add(cacheAssetInfo[strName]);
            }
        }

        return listAsset;
    }

    #region ABManager Instance
    private static ABManager _this;
    /// <summary>
    /// Lazily creates a GameObject that survives scene loads and adds the component. Awake runs
    /// inside AddComponent while _this is still null, so only an ABManager created some other way
    /// while one exists trips the exception in Awake.
    /// </summary>
    public static ABManager Instance
    {
        get
        {
            if (_this == null)
            {
                GameObject abs = new GameObject("ABManager");
                DontDestroyOnLoad(abs);
                _this = abs.AddComponent<ABManager>();
            }

            return _this;
        }
    }

    // application destroy
    void OnApplicationQuit()
    {
        // Clears the static reference as well as destroying the component, so Instance cannot hand
        // out a destroyed object; any other component on a GameObject named "ABManager" is
        // destroyed too.
        if (_this != null)
        {
            GameObject.Destroy(_this);
        }

        _this = null;

        GameObject abs = GameObject.Find("ABManager");

        if(abs != null)
        {
            ABManager am = abs.GetComponent<ABManager>();
            if(am != null)
            {
                Destroy(am);
            }
        }
    }

    void Awake()
    {
        if (_this != null)
            throw new System.Exception("error[ABManager]");
        
        // Starts each new instance with empty bundle and cache-info tables, keeping the two in
        // step.
        m_cacheAssetBundles.Clear();
        cacheAssetInfo.Clear();
    }
    #endregion

    #region Monobehaviour
    void Start()
    {
        m_totalMemory = Native.GetTotalMemory();
    }
    #endregion


    /// <summary>
    /// memory check pass scene
    /// </summary>
    private static string[] MEMORY_CHECK_EXCEPTION_SCENE = new string[] { "FriendBossFound" };
    
    /// <summary>
    /// cache asset bundle name check
    /// </summary>
    /// <param name="strNmae">name</param>
    /// <returns></returns>
    public bool IsCacheAssetBundle(string strNmae)
    {
        return m_cacheAssetBundles.ContainsKey(strNmae);
    }

    /// <summary>
    /// get asset bundle
    /// </summary>
    /// <param name="strName"></param>
    public AssetBundle GetCacheAssetBundle(string strName)
    {
        if (!m_cacheAssetBundles.ContainsKey(strName))
        {
            return null;
        }

        return m_cacheAssetBundles[strName];
    }

    /// <summary>
    /// Expects a JSON object whose every value is itself a JSON string holding a material array,
    /// and parses each value with parseDepMetaData. Clearing first lets the method be called again
    /// without Dictionary.Add throwing on keys that are already present.
    /// </summary>
    public void LoadDependencyInfo()
    {
        m_DependencyInfoDict.Clear();

        string path = Application.persistentDataPath + "/download/dep_info.unity3d";

        // OpenOrCreate creates an empty file at this path when none exists, rather than failing to
        // open.
        FileStream file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read);
        StreamReader sr = new StreamReader(file);
        string text = sr.ReadToEnd();

        JsonData jd = JsonMapper.ToObject(text);
        // JsonData is enumerated through IDictionary to obtain the object's keys; the string cast
        // on the value throws if a value is not a JSON string.
        IDictionary data = jd;

        IDictionaryEnumerator it = data.GetEnumerator();
		while (it.MoveNext())
        {
				string key = (string)it.Entry.Key;

                string meta_data = (string)jd[key];
                
                var dep_info_list = parseDepMetaData(meta_data);

                m_DependencyInfoDict.Add(key, dep_info_list);
        }
    }

    /// <summary>
    /// Parses an array such as
    /// [{"material_name":"m","shader_name":"s","property_info_list":[{"property_name":"_MainTex","texture_name":"t"}]}]
    /// into one DependencyInfo per element. A material with two properties yields one entry whose
    /// list holds two items.
    /// </summary>
    List<DependencyInfo> parseDepMetaData(string data)
    {
        List<DependencyInfo> list = new List<DependencyInfo>();

        JsonData jd = JsonMapper.ToObject(data);

        for (int i = 0; i < jd.Count; i++)
        {
            DependencyInfo info = new DependencyInfo();
            // The list is created even when an entry has no properties, so every parsed entry
            // counts as a dependency in IsDependency, which only tests the list for null.
            info.property_info_list = new List<PropertyInfo>();

            info.material_name = (string)jd[i]["material_name"];
            info.shader_name = (string)jd[i]["shader_name"];

            JsonData pd = jd[i]["property_info_list"];

            for (int j = 0; j < pd.Count; j++)
            {
                info.AddProperty((string)pd[j]["property_name"], (string)pd[j]["texture_name"]);
            }

            list.Add(info);
        }

        return list;
    }


    /// <summary>
    /// Returns null for a bundle with no dependency entry; DependencyAssetLoad treats that as
    /// nothing to load.
    /// </summary>
    public List<DependencyInfo> GetDependencyList(string key)
    {
        if (!m_DependencyInfoDict.ContainsKey(key))
        {
            return null;
        }

        return m_DependencyInfoDict[key];
    }

    /// <summary>
    /// 파일로부터 AB를 생성합니다.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static AssetBundle GetAssetBundle(string path)
    {
        AssetBundle bundle = null;
        FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read);
        MemoryStream memoryStream = new MemoryStream();

        int size;
        byte[] buffer = new byte[4096];
        while ((size = fileStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            memoryStream.Write(buffer, 0, size);
        }

        byte[] compress_buffer = memoryStream.ToArray();

        // stream close
        memoryStream.Close();
        fileStream.Close();

        // load from toArray
        bundle = AssetBundle.LoadFromMemory(compress_buffer);

        return bundle;
    }

    /// <summary>
    /// Joins folder, name and type, then collapses a double slash. Folder "Atlas/", name "icon" and
    /// type ".png" give "Atlas//icon.png", which becomes "Atlas/icon.png". A null or empty folder
    /// gives "icon.png".
    /// </summary>
    private string getDestName(string folder, string name, string type)
    {
        string destName;

        if (string.IsNullOrEmpty(folder))
        {
            destName = name + type;
        }
        else
        {
            destName = folder + "/" + name + type;
        }

        destName = destName.Replace("//", "/");

        return destName;
    }

    #region 에셋 로더 가져옴
    /// <summary>
    /// 여기서 에셋의 로드 상태를 관리함.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static T Extract<T>(string folder, string name, string type) where T : Object
    {
        AssetLoader loader = Instance.GetLoader(folder, name, type);
        if (!loader.IsLoaded)
        {
            loader.LoadAssetImmediately();
        }
        T result = loader.Extract<T>(name);

        loader.UnloadWithoutExtract();
        return result;

    }

    /// <summary>
    /// cache load 
    /// </summary>
    /// <param name="cacheList"></param>
    /// <returns></returns>
    public IEnumerator LoadCacheAsset(List<PatchInfoBase> cacheList, UILabel messageLabel)
    {
        if (cacheList == null)
        {
            yield break;
        }

        if (cacheList.Count == 0)
        {
            yield break;
        }

        cPatchCachePercentInfo patchPercentInfo = new cPatchCachePercentInfo();
        patchPercentInfo.percentLabel = messageLabel;
        patchPercentInfo.percentGap = 100 / cacheList.Count;

        for( int i = 0; i < cacheList.Count; ++i)
        {
            float fPercent = (((float)i + 1) / cacheList.Count) * 100f;
            if(fPercent > 100f)
            {
                fPercent = 100f;
            }

            messageLabel.text = DataString.Get("UI_TEXT_LOAD_CACHE_ASSET_DATA", new object[] { "<>PERCENT<>", fPercent.ToString("F2") });

            PatchInfoBase currentPatchInfo = cacheList[i];
            patchPercentInfo.currentPercent = fPercent;

            // Items whose path contains "comp_split" are not loaded from the cache here.
            if (currentPatchInfo.GetPath().Contains("comp_split"))
            {
                continue;
            }

            // bDownload is false, so the item is only loaded into memory and the patch file is not
            // rewritten.
            yield return LoadFromCacheOrDownload(false, currentPatchInfo, null, null, null, patchPercentInfo);
        }
    }

    /// <summary>
    /// caching asset load 
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public IEnumerator LoadFromCacheOrDownload(bool bDownload, PatchInfoBase item, cPatchController.DownloadResultDelegate callback = null, cPatchProgressParam patchProgress = null, cSubject subject = null, cPatchCachePercentInfo patchPercentInfo = null)
    {
        // caching system ready wait
        if (Caching.enabled)
        {
            while (!Caching.ready)
            {
                yield return null;
            }
        }

        // An item that is null or not flagged as a cache asset is reported as a failure with an
        // empty message.
        if (item == null || item.bCacheAsset == false)
        {
            if (callback != null)
            {
                callback.Invoke(false, string.Empty);
            }
            yield break;
        }

        // asset path
        string url = Patcher.CDN_PATCH_URL + "split" + item.GetPath();
        int nVersionNumber = 0;

        // The crc's text is used as the version when it fits in an int; otherwise its first 8
        // characters are used, so a crc of 4123456789, which exceeds 2147483647, gives version
        // 41234567. int.Parse throws if those characters are not digits.
        if (!int.TryParse(item.crc.ToString(), out nVersionNumber))
        {
            string strCrc = item.crc.ToString();
            nVersionNumber = int.Parse(strCrc.Substring(0, 8));
        }

        if (!bDownload)
        {
            if (!Caching.MarkAsUsed(url, nVersionNumber))
            {

            }
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(url, nVersionNumber))
        {
            if (patchProgress != null)
            {
                // total
                patchProgress.CurrentFileDownSize = 0;
                patchProgress.CurrentFileSize = item.GetCompressSize();
            }

            float prev_progress = 0;
            long down_size = 0;

            // wait for load
            while (!www.isDone)
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    break;
                }

                if (patchProgress != null && subject != null)
                {
                    float progress = www.progress;
                    // Each frame adds only the change in progress times the file size: with a size
                    // of 1000 and progress moving from 0.2 to 0.5, 300 is added to both the file
                    // and the total counters.
                    down_size = (long)(patchProgress.CurrentFileSize * (progress - prev_progress));
                    prev_progress = progress;

                    patchProgress.CurrentFileDownSize += down_size;
                    patchProgress.TotalDownSize += down_size;

                    subject.Notify(patchProgress);
                }

                // Cache-only loads move the label forward within this item's share of the bar,
                // clamped to 100.
                if (!bDownload && patchPercentInfo != null)
                {
                    float fPercent = patchPercentInfo.currentPercent + (www.progress * patchPercentInfo.percentGap);
                    if (fPercent > 100f)
                    {
                        fPercent = 100f;
                    }

                    patchPercentInfo.percentLabel.text = DataString.Get("UI_TEXT_LOAD_CACHE_ASSET_DATA", new object[] { "<>PERCENT<>", fPercent.ToString("F2") });
                }

                yield return null;
            }

            // if not load complete()
            if (!string.IsNullOrEmpty(www.error))
            {
                string www_err = www.error;
                www.Dispose();

                string err = www_err.ToLower();
                // A response containing "not found" is reported to the callback as success, and
                // the bytes counted so far stay in TotalDownSize.
                if (err.Contains("not found") || err.Contains("notfound"))
                {
                    if (callback != null)
                        callback.Invoke(true, string.Empty);     // 성공시 TotalDownSize 증가 않함.
                }
                else
                {
                    if (patchProgress != null)
                    {
                        // 실패시 TotalDownSize 초기화
                        patchProgress.TotalDownSize -= patchProgress.CurrentFileDownSize;
                    }

                    if (callback != null)
                    {
                        callback.Invoke(false, www_err);
                    }
                }
            }
            else
            {
                // contain cache asset info
                string strID = Path.GetFileNameWithoutExtension(item.id);

                if (!m_cacheAssetBundles.ContainsKey(strID))
                {
                    AssetBundle assetBundle = www.assetBundle;

                    if (assetBundle != null)
                    {
                        m_cacheAssetBundles.Add(strID, assetBundle);
                    }
                }

                if (!cacheAssetInfo.ContainsKey(strID))
                {
                    var info = new stCacheAssetInfo();

                    info.name = strID;
                    info.url = url;
                    info.version = nVersionNumber;

                    cacheAssetInfo.Add(strID, info);
                }

                if (bDownload)
                {
                    item.SetPatch(false);
                    cPatchController.instance.SavePatchFile();

                    if (callback != null)
                    {
                        callback.Invoke(true, string.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skips the work when id already maps to a live bundle. Otherwise it waits for the cache and
    /// fetches url at version, then replaces the dictionary entry with the new bundle. On a request
    /// error the existing entry is left unchanged.
    /// </summary>
    public IEnumerator ReloadFromCache(string id, string url, int version)
    {
        if (m_cacheAssetBundles.ContainsKey(id))
        {
            AssetBundle assetBundle = m_cacheAssetBundles[id];

            if (assetBundle == null)
            {

            }
            else
            {
                yield break;
            }
        }

        // caching system ready wait
        if (Caching.enabled)
        {
            while (!Caching.ready)
            {
                yield return null;
            }
        }

        int nVersionNumber = version;
        if(!Caching.MarkAsUsed(url, nVersionNumber))
        {

        }


        using (WWW www = WWW.LoadFromCacheOrDownload(url, nVersionNumber))
        {
            float prev_progress = 0;
            long down_size = 0;

            // wait for load
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            // if not load complete()
            if (!string.IsNullOrEmpty(www.error))
            {
                string www_err = www.error;
                www.Dispose();
            }
            else
            {
                if(m_cacheAssetBundles.ContainsKey(id))
                {
                    m_cacheAssetBundles.Remove(id);
                }

                AssetBundle assetBundle = www.assetBundle;

                if (assetBundle != null)
                {
                    m_cacheAssetBundles.Add(id, assetBundle);
                }
            }
        }
    }

    /// <summary>
    /// 로더를 가져옵니다.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AssetLoader GetLoader(string folder, string name, string type)
    {
        string destName = getDestName(folder, name, type);

        if (folder.Contains("/") == true)
        {
            if (m_LoaderTable.ContainsKey(destName))
            {
                return m_LoaderTable[destName];
            }

            // folder name spliter
            string[] splitFolderName = folder.Split('/');

            if(splitFolderName.Length > 0)
            {
                if(m_cacheAssetBundles.ContainsKey(splitFolderName[0]) == true)
                {
                    folder = splitFolderName[0];

                    bool _bCacheAsset = true;

                    AssetLoader loader = new AssetLoader(folder, _bCacheAsset, type, splitFolderName[1]);

                    m_LoaderTable.Add(destName, loader);

                    return loader;
                }
            }
        }

        AssetLoader result = null;

        if (m_cacheAssetBundles.ContainsKey(folder))
        {
            if (m_LoaderTable.ContainsKey(folder))
            {
                return m_LoaderTable[folder];
            }

            bool bCacheAsset = true;

            result = new AssetLoader(folder, bCacheAsset, type, null);

            m_LoaderTable.Add(folder, result);
        }
        else
        {
            if (m_LoaderTable.ContainsKey(destName))
            {
                return m_LoaderTable[destName];
            }

            result = new AssetLoader(destName);
            m_LoaderTable.Add(destName, result);
        }

        return result;
    }
    #endregion

    #region 로더 해제
    /// <summary>
    /// Looks the loader up by destName only, so a whole-bundle cache loader, which is stored under
    /// its folder name, is found here only when destName equals that folder.
    /// </summary>
    public void Unload(string folder, string name, string type, bool unloadAllLoadedObjects = true, bool forceUnload = false)
    {
        string destName = getDestName(folder, name, type);

        AssetLoader loader;
        if (m_LoaderTable.TryGetValue(destName, out loader))
        {
            Unload(loader, unloadAllLoadedObjects, forceUnload);
        }
    }
    /// <summary>
    ///
    /// 로더를 가져와서 언로드 합니다.
    /// </summary>
    /// <param name="id"></param>
    public void Unload(AssetLoader loader, bool unloadAllLoadedObjects = true, bool forceUnload = false)
    {
        if (loader == null)
            return;

        if (loader.m_nRefCount <= 1 || forceUnload == true)
        {
            loader.Unload(unloadAllLoadedObjects);
            m_LoaderTable.Remove(loader.m_assetName);
        }
        else
        {
            loader.m_nRefCount--;
        }
    }

    /// <summary>
    /// Exact, case-sensitive linear match; an empty array always gives false.
    /// </summary>
    private bool IsContain(string[] arr, string str)
    {
        for(int i=0; i<arr.Length; i++)
        {
            if(arr[i] == str)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Decides whether cached bundles must also go. That happens always in GuildBattleTeamLobby. It
    /// also happens in Lobby or after BattleNormal or MissionLobby when available memory is below
    /// 30% of the total or below 100000000, or used memory is above 70% of the total or above
    /// 800000000. With a total of 4000000000, an available reading of 900000000 is below 1200000000
    /// and forces the release.
    /// </summary>
    public void UnloadAll()
    {
        bool bCacheUnload = false;

        // frined boss check pass
        if(!IsContain(MEMORY_CHECK_EXCEPTION_SCENE, SceneChanger.CurrentScene))
        {
            if(SceneChanger.CurrentScene == "GuildBattleTeamLobby")
            {
                // forced mem clear
                bCacheUnload = true;
            }
            else if ((SceneChanger.PrevScene == "BattleNormal"
                || SceneChanger.CurrentScene == "Lobby"
                || SceneChanger.PrevScene == "MissionLobby")
                )
            {
                long available = Native.GetAvailMemory();
                long limit30 = (long)(m_totalMemory * 0.3f);
                if (limit30 > available || 100000000 > available)
                {
                    // forced mem clear
                    bCacheUnload = true;
                }
                else
                {
                    long limit70 = (long)(m_totalMemory * 0.7f);
                    long currentUsed = Native.GetUsedMemory();

                    if (limit70 < currentUsed || 800000000 < currentUsed)
                    {
                        // forced mem clear
                        bCacheUnload = true;
                    }
                }
            }
        }

        // Names are collected and removed after the loop, since a Dictionary cannot be changed
        // while it is being enumerated.
        List<string> loaderList = new List<string>();
        foreach (KeyValuePair<string, ABManager.AssetLoader> pair in m_LoaderTable)
        {
            ABManager.AssetLoader loader = pair.Value; ;

            // File loaders are always released regardless of their reference count, and cache
            // loaders only when bCacheUnload is set.
            if (loader.m_bCacheAsset)
            {
                if (bCacheUnload)
                {
                    loader.UnloadForCache();
                    loaderList.Add(loader.m_assetName);
                }
            }
            else
            {
                loader.Unload(true);
                loaderList.Add(loader.m_assetName);
            }
        }

        for (int i = 0; i < loaderList.Count; i++)
        {
            m_LoaderTable.Remove(loaderList[i]);
        }

        List<string> dependencyAssetList = new List<string>();

        // Every texture dependency bundle is released on each call, whatever its RefCount.
        foreach (KeyValuePair<string, AssetDependencyLoader> pair in m_TexDependencyTable)
        {
            ABManager.AssetDependencyLoader loader = pair.Value; ;
            loader.Unload(true);
            dependencyAssetList.Add(loader.name);
        }

        for (int i = 0; i < dependencyAssetList.Count; i++)
        {
            m_TexDependencyTable.Remove(dependencyAssetList[i]);
        }

        // The sound loaders, the LocalDefine assets and unused Unity resources are cleared only in
        // the memory-pressure case.
        if (bCacheUnload)
        {
            ESoundManager.Instance.UnloadAllLoader();
            LocalDefine.ClearAllAsset();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Destroys the extracted instances of the first cache loader whose name matches, passing false
    /// so that bundle assets are not destroyed. The loader keeps its bundle and its table entry.
    /// </summary>
    public void IngameRemoveAsset(string strName)
    {
        foreach (KeyValuePair<string, ABManager.AssetLoader> pair in m_LoaderTable)
        {
            ABManager.AssetLoader loader = pair.Value; ;

            if (loader.m_assetName == strName)
            {

                if (loader.m_bCacheAsset)
                {
                    loader.RemoveForCache();
                }

                break;
            }
        }
    }

    /// <summary>
    /// ab 로부터 생성된 오브젝트를 삭제합니다.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="allowDestroyingAssets"></param>
    public static void DestroyAssetbundleObject(Object obj, bool allowDestroyingAssets = true)
    {
        if (obj != null)
        {
            if (((obj as GameObject) != null) == true)
            {
                GameObject go = obj as GameObject;

                Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].sharedMaterials != null)
                    {
                        for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                        {
                            if (renderers[i].sharedMaterials[j] != null)
                            {
                                if (UISprite.isNoAssetBundleAtlas(renderers[i].sharedMaterials[j].name))
                                {
                                    continue;
                                }

                                DestroyImmediate(renderers[i].sharedMaterials[j], allowDestroyingAssets);
                            }
                        }
                    }
                }

                if (go != null)
                {
                    DestroyImmediate(go, allowDestroyingAssets);
                }
            }

            // After a GameObject has been destroyed above, Unity's overloaded equality makes obj
            // compare equal to null, so this second destroy only runs for objects that are not
            // GameObjects.
            if (obj != null)
            {
                DestroyImmediate(obj, allowDestroyingAssets);
            }
        }
    }

    #endregion

    /// <summary>
    /// Holds one texture bundle and its main asset; RefCount counts the material properties across
    /// loaders that use the texture.
    /// </summary>
    public class AssetDependencyLoader
    {
        public string name;
        public int RefCount = 0;
        public AssetBundle AssetBundle;
        public UnityEngine.Object MainAsset;

        public void Unload(bool unloadAllLoadedObjects)
        {
            // Only acts while a bundle is held, so a second call does nothing.
            if (AssetBundle != null)
            {
                AssetBundle.Unload(unloadAllLoadedObjects);
                AssetBundle = null;
                MainAsset = null;
            }
        }
    }

    /// <summary>
    /// Loads one bundle, either taken from the manager's cache or read from
    /// download/&lt;name&gt;.unity3d, and keeps every asset extracted from it. m_nRefCount counts
    /// loads; only the first load of a loader without a bundle does real work.
    /// </summary>
    public class AssetLoader
    {
        private AssetBundle m_assetBundle;
        public string m_assetName;
        /// <summary>
        /// Subfolder inside a cached bundle, inserted into the extract key when it is not empty.
        /// </summary>
        public string m_assetTempDir;   // cache dir
        public bool m_bDone = false;
        public string m_error;
        private string m_assetType;     // extention
        public int m_nRefCount = 0;
        public bool m_bCacheAsset = false;      // cache asset

        /// <summary>
        /// Extracted assets by extract key, reused on later Extract calls and destroyed when the
        /// loader is unloaded.
        /// </summary>
        private Dictionary<string, Object> mExtractDict = new Dictionary<string, Object>();

        /// <summary>
        /// Copies of the dependency entries for this bundle, filled by DependencyAssetLoad and read
        /// by IsDependency and Unload.
        /// </summary>
        private List<DependencyInfo> dep_info_list = new List<DependencyInfo>();
        /// <summary>
        /// Default struct with a null property list, returned as the "no match" result of
        /// IsDependency.
        /// </summary>
        private DependencyInfo mEmptyDependencyInfo = new DependencyInfo();

        public AssetBundle Asset
        {
            get { return m_assetBundle; }
        }

        public AssetLoader(string _name)
        {
            m_assetName = _name;
            m_nRefCount = 0;
            m_bCacheAsset = false;
        }

        // 캐싱할 에셋번들이면 _bCacheAsset 를 true 로 넘겨주세요
        public AssetLoader(string _name, bool _bCacheAsset, string assetType, string strTemp)
        {
            m_assetName = _name;

            #region cache load
            m_bCacheAsset = _bCacheAsset;
            #endregion

            m_nRefCount = 0;
            m_assetType = assetType;
            m_assetTempDir = strTemp;
        }

        public bool IsCacheAsset
        {
            get { return m_bCacheAsset; }
        }

        public bool IsLoaded
        {
            get { return m_assetBundle != null; }
        }

        /// <summary>
        /// 동기호출로 즉시 에셋번들을 로드함 (강제)
        /// </summary>
        public void LoadAssetImmediately()
        {
            if (m_bCacheAsset)
            {
                LoadAssetImmediatelyForCache();
            }
            else
            {
                LoadAssetImmediatelyForFiles();
            }
        }

        /// <summary>
        /// The count resets to 0 whenever no bundle is held, then only the call that brings it to 1
        /// fetches. The first call fetches the bundle; the second only raises the count to 2.
        /// </summary>
        private void LoadAssetImmediatelyForCache()
        {
            if (m_assetBundle == null)
                m_nRefCount = 0;

            m_nRefCount++;

            if (m_nRefCount > 1)
                return;

            // Reached when a bundle is still held but the count had fallen to 0, as RemoveForCache
            // leaves it; Unload(false) keeps the objects already loaded from it.
            if (m_assetBundle != null)
            {
                m_assetBundle.Unload(false);
                m_assetBundle = null;
            }

            // load cache asset
            m_assetBundle = ABManager.Instance.GetCacheAssetBundle(m_assetName);
        }

        /// <summary>
        /// Same counting as the cache variant. A missing file leaves the bundle null with a count
        /// of 1, and the next call resets the count and tries the file again.
        /// </summary>
        private void LoadAssetImmediatelyForFiles()
        {
            if (m_assetBundle == null)
                m_nRefCount = 0;

            m_nRefCount++;

            if (m_nRefCount > 1)
                return;

            if (m_assetBundle != null)
            {
                // Unlike the cache variant, this passes true, so objects loaded from the previous
                // bundle are destroyed as well.
                m_assetBundle.Unload(true);
                m_assetBundle = null;
            }

            string destPath = Application.persistentDataPath + "/download/" + m_assetName + ".unity3d";
            if (!File.Exists(destPath))
                return;

            m_assetBundle = AssetBundle.LoadFromFile(destPath);
        }

        /// <summary>
        /// For each material listed for this bundle, stores a copy in dep_info_list. Each named
        /// texture then either reuses the shared loader and raises its RefCount, or loads
        /// download/dep_tex/&lt;name&gt;.unity3d and registers a new loader with RefCount 1.
        /// Textures whose file is missing are skipped and get no loader.
        /// </summary>
        private void DependencyAssetLoad()
        {
            List<DependencyInfo> list = ABManager.Instance.GetDependencyList(m_assetName);
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                AssetDependencyLoader loader = null;
                DependencyInfo info = list[i];

                dep_info_list.Add(info);

                // j holds the property count and k is the index; the count is raised once per
                // property, so a texture named by two properties gains two references.
                for (int j = info.property_info_list.Count, k = 0; k < j; k++)
                {
                    string prop_name = info.property_info_list[k].property_name;
                    string tex_name = info.property_info_list[k].texture_name;

                    if (string.IsNullOrEmpty(tex_name))
                        continue;

                    if (ABManager.Instance.TexDependencyTable.ContainsKey(tex_name))
                    {
                        loader = ABManager.Instance.TexDependencyTable[tex_name];
                        loader.RefCount++;
                    }
                    else
                    {
                        string dependency_tex_path = Application.persistentDataPath + "/download/dep_tex/" + tex_name + ".unity3d";

                        if (!File.Exists(dependency_tex_path))
                            continue;

                        AssetBundle ab = AssetBundle.LoadFromFile(dependency_tex_path);

                        loader = new AssetDependencyLoader();

                        loader.name = tex_name;
                        loader.AssetBundle = ab;
                        loader.MainAsset = loader.AssetBundle.mainAsset;
                        loader.RefCount = 1;

                        ABManager.Instance.TexDependencyTable.Add(tex_name, loader);

                        ab.Unload(true);
                        ab = null;
                    }
                }
            }
        }

        /// <summary>
        /// Static, shared by every loader: marks the file URLs that currently have a WWW request
        /// running, so that a second loader for the same file waits instead of starting its own
        /// request.
        /// </summary>
        private static Dictionary<string, bool> loadingTable = new Dictionary<string, bool>();
        /// <summary>
        /// Coroutine form of the immediate loaders. The count goes up on each call and only the
        /// first call loads. m_bDone tells pollers when the file read has finished.
        /// </summary>
        public IEnumerator LoadAsset()
        {
            m_bDone = false;

            m_nRefCount++;

            if (m_nRefCount > 1)
            {
                m_bDone = true;
                yield break;
            }

            #region cache load
            if (m_bCacheAsset)
            {
                // load cache asset
                m_assetBundle = ABManager.Instance.GetCacheAssetBundle(m_assetName);

                yield break;
            }
            #endregion

            yield return LoadAssetFromWWW();
        }

        private IEnumerator LoadAssetFromWWW()
        {
            string prefix = "file://";
            string destPath = prefix + Application.persistentDataPath + "/download/" + m_assetName + ".unity3d";

            // Coroutines for the same path wait here for the first one to finish, then load the
            // bundle themselves if they still have none.
            if (loadingTable.ContainsKey(destPath))
            {
                while (loadingTable.ContainsKey(destPath))
                {
                    yield return 0;
                }

                // The finished request belonged to another coroutine, so a loader that still has
                // no bundle repeats the whole load itself.
                if (m_assetBundle == null)
                    yield return LoadAssetFromWWW();
                else
                    m_bDone = true;
            }
            else
            {
                // The path is removed again on both the error and the success branch, which
                // releases any loader waiting on it.
                loadingTable.Add(destPath, true);

                using (WWW www = new WWW(destPath))
                {
                    yield return www;

                    // On a request error the message is kept in m_error and the loader is marked
                    // done with no bundle.
                    if (www.error != null)
                    {
                        m_bDone = true;
                        m_error = www.error;
                        loadingTable.Remove(destPath);
                        yield break;
                    }

                    while (!www.isDone)
                    {
                        yield return 0;
                    }

                    // A bundle that was assigned while the request ran is kept rather than
                    // replaced.
                    if (m_assetBundle == null)
                        m_assetBundle = www.assetBundle;
                }

                m_bDone = true;
                loadingTable.Remove(destPath);
            }
        }

        /// <summary>
        /// Releases a cache loader only if something was extracted: its extracted objects and their
        /// assets are destroyed and the count reset. Its bundle is unloaded with true, or with
        /// false for names containing "sound", which keeps objects already loaded from it. The
        /// manager's entry for that bundle then compares equal to null.
        /// </summary>
        public void UnloadForCache()
        {
            if (mExtractDict.Count == 0)
                return;

            if (m_bCacheAsset == false)
            {
                return;
            }

            foreach (KeyValuePair<string, Object> pair in mExtractDict)
            {
                ABManager.DestroyAssetbundleObject(pair.Value, true);
            }

            mExtractDict.Clear();

            dep_info_list.Clear();
            m_nRefCount = 0;

            if (m_assetBundle != null)
            {
                if(m_assetName.Contains("sound"))
                {
                    m_assetBundle.Unload(false);
                }
                else
                {
                    m_assetBundle.Unload(true);
                }
                m_assetBundle = null;
            }
        }

        /// <summary>
        /// Destroys only the extracted instances, without their assets, and resets the count; the
        /// bundle stays loaded, and the next load reaches the branch in
        /// LoadAssetImmediatelyForCache that unloads the old bundle.
        /// </summary>
        public void RemoveForCache()
        {
            if (mExtractDict.Count == 0)
                return;

            if (m_bCacheAsset == false)
            {
                return;
            }

            foreach (KeyValuePair<string, Object> pair in mExtractDict)
            {
                ABManager.DestroyAssetbundleObject(pair.Value, false);
            }

            mExtractDict.Clear();

            dep_info_list.Clear();
            m_nRefCount = 0;
        }

        /// <summary>
        /// Releases a file loader: destroys the extracted objects and assets, unloads the bundle
        /// with true, then returns one reference per texture property to the shared table. A
        /// texture used by two loaders falls from RefCount 2 to 1 on the first Unload and is
        /// destroyed and removed on the second.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            // Returns early when nothing was extracted and no bundle is held, except for background
            // and sound bundles, which are always unloaded. Cached-bundle loaders are never released here.
            if (!m_assetName.Contains(ABManager.FOLDER_MAP) && !m_assetName.Contains("sound") && mExtractDict.Count == 0 && m_assetBundle == null)
                return;

            if (m_bCacheAsset == true)
            {
                return;
            }

            foreach (KeyValuePair<string, Object> pair in mExtractDict)
            {
                ABManager.DestroyAssetbundleObject(pair.Value, true);
            }

            mExtractDict.Clear();

            if (m_assetBundle != null)
            {
                m_assetBundle.Unload(true);
                m_assetBundle = null;

            }

            for (int i = 0; i < dep_info_list.Count; i++)
            {
                for (int j = 0; j < dep_info_list[i].property_info_list.Count; j++)
                {
                    string texture_name = dep_info_list[i].property_info_list[j].texture_name;

                    if (string.IsNullOrEmpty(texture_name))
                        continue;

                    if (!ABManager.Instance.TexDependencyTable.ContainsKey(texture_name))
                        continue;

                    AssetDependencyLoader loader = ABManager.Instance.TexDependencyTable[texture_name];

                    if (loader.RefCount > 1)
                    {
                        loader.RefCount--;
                    }
                    else
                    {
                        if (ABManager.Instance.TexDependencyTable[texture_name].MainAsset != null)
                        {
                            ABManager.DestroyAssetbundleObject(ABManager.Instance.TexDependencyTable[texture_name].MainAsset, true);
                            ABManager.Instance.TexDependencyTable[texture_name].MainAsset = null;
                        }

                        loader.Unload(unloadAllLoadedObjects);
                        ABManager.Instance.TexDependencyTable.Remove(texture_name);
                    }
                }
            }

            dep_info_list.Clear();
            m_nRefCount = 0;
        }

        public void UnloadWithoutExtract()
        {

        }

        /// <summary>
        /// id 를 이용해 에셋을 가져옵니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <returns></returns>
        public T Extract<T>(string id) where T : Object
        {
            if (string.IsNullOrEmpty(id))
                return null;

            string extractKey = id;

            if (m_bCacheAsset)
            {
                //token img path
                if(m_assetTempDir != null && m_assetTempDir.Length > 0)
                {
                    extractKey = LocalDefine.GetConcatString(BASE_ASSETBUNDLE_PATH, m_assetName, "/", m_assetTempDir, "/", id, m_assetType);
                }
                else
                {
                    extractKey = LocalDefine.GetConcatString(BASE_ASSETBUNDLE_PATH, m_assetName, "/", id, m_assetType);
                }
            }

            T result = null;

            if (mExtractDict.ContainsKey(extractKey))
            {
                result = mExtractDict[extractKey] as T;
                if (result == null)
                    mExtractDict.Remove(extractKey);
            }

            if (result == null)
            {
                if (m_assetBundle == null)
                    return null;

                // Contains is checked first, so a missing key skips LoadAsset and goes straight to
                // the name search below.
                if (m_assetBundle.Contains(extractKey))
                    result = m_assetBundle.LoadAsset(extractKey, typeof(T)) as T;

                if (result != null)
                {

                }
                else
                {
                    // 에셋 번들에 해당 애셋을 찾지 못함. 경로이름에 대소문자 구분 문제로 추정.
                    string extractKeyFixed = null;
                    // Takes the first bundle asset whose name contains the lowercased id. "Icon"
                    // matches ".../icon.png", but ".../icon_big.png" would win if it came first in
                    // GetAllAssetNames.
                    string[] names = m_assetBundle.GetAllAssetNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (names[i].Contains(id.ToLower()))
                        {
                            extractKeyFixed = names[i];
                            break;
                        }
                    }

                    if (extractKeyFixed == null)
                    {
                        return null;
                    }

                    result = m_assetBundle.LoadAsset(extractKeyFixed, typeof(T)) as T;

                    if (result == null)
                    {
                        return null;
                    }
                }

                // Shaders and dependency textures are applied once, when the asset is first
                // loaded; cached results are returned without this step.
                if (result is GameObject)
                {
                    GameObject go = result as GameObject;

                    setShaderAndDependencyTextureWithGameObject(go);
                }
                else if (result is Material)
                {
                    setShader(result as Material);
                }

                // Stored under the original key even when found through the name search, so the
                // next call is served from the dictionary.
                mExtractDict.Add(extractKey, result);
            }

            return result;
        }

        // extract for sound
        public T ExtractSound<T>(string id, string extention_name) where T : Object
        {
            if (string.IsNullOrEmpty(id))
                return null;

            string extractKey = LocalDefine.GetConcatString(BASE_ASSETBUNDLE_PATH, m_assetName, "/", id, extention_name);

            T result = null;

            if (mExtractDict.ContainsKey(extractKey))
            {
                result = mExtractDict[extractKey] as T;
                if (result == null)
                    mExtractDict.Remove(extractKey);
            }

            if (result == null)
            {
                if (m_assetBundle == null)
                {
                    return null;
                }

                if (m_assetBundle.Contains(extractKey))
                    result = m_assetBundle.LoadAsset(extractKey, typeof(T)) as T;

                if (result != null)
                {

                }
                else
                {
                    // 에셋 번들에 해당 애셋을 찾지 못함. 경로이름에 대소문자 구분 문제로 추정.
                    string extractKeyFixed = null;
                    string[] names = m_assetBundle.GetAllAssetNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (names[i].Contains(id.ToLower()))
                        {
                            extractKeyFixed = names[i];
                            break;
                        }
                    }

                    if (extractKeyFixed == null)
                    {
                        return null;
                    }

                    result = m_assetBundle.LoadAsset(extractKeyFixed, typeof(T)) as T;

                    if (result == null)
                    {
                        return null;
                    }
                }

                if (result is GameObject)
                {
                    GameObject go = result as GameObject;

                    setShaderAndDependencyTextureWithGameObject(go);
                }
                else if (result is Material)
                {
                    setShader(result as Material);
                }

                mExtractDict.Add(extractKey, result);
            }

            return result;
        }

        /// <summary>
        /// 정보가 로드 되어 있는지 여부를 확인합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExtractExist<T>(string id) where T : Object
        {
            if (mExtractDict.ContainsKey(id))
            {
                T asset = mExtractDict[id] as T;
                if (asset == null)
                    mExtractDict.Remove(id);
            }

            return mExtractDict.ContainsKey(id);
        }

        /// <summary>
        /// Applies the same shader and texture rebinding to the first active objects tagged
        /// BattleMap and BattleParticles in the open scene.
        /// </summary>
        public void SetBackgroundAsset()
        {
            GameObject go = GameObject.FindWithTag("BattleMap");
            if (go != null)
            {
                setShaderAndDependencyTextureWithGameObject(go);
            }

            // particle background
            go = GameObject.FindWithTag("BattleParticles");
            if (go != null)
            {
                setShaderAndDependencyTextureWithGameObject(go);
            }
        }

        /// <summary>
        /// Visits every renderer, including inactive ones, and then the renderer of every
        /// ParticleSystem. Materials named in dep_info_list get the dependency shader and textures,
        /// and all others have their shader looked up again by name.
        /// </summary>
        private void setShaderAndDependencyTextureWithGameObject(GameObject obj)
        {
            if (obj == null)
                return;

            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                    {
                        Material mat = renderers[i].sharedMaterials[j];

                        if (mat == null)
                            continue;

                        DependencyInfo info = IsDependency(mat);

                        if (info.property_info_list != null)
                        {
                            setDependency(mat, info);
                        }
                        else
                        {
                            setShader(mat);
                        }
                    }
                }
            }

            ParticleSystem[] particle_systems = obj.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particle_systems.Length; i++)
            {
                // GetComponent<Renderer>() is called on each ParticleSystem's GameObject; one
                // without a renderer would throw here.
                for (int j = 0; j < particle_systems[i].GetComponent<Renderer>().sharedMaterials.Length; j++)
                {
                    Material mat = particle_systems[i].GetComponent<Renderer>().sharedMaterials[j];

                    if (mat == null)
                        continue;

                    DependencyInfo info = IsDependency(mat);

                    if (info.property_info_list != null)
                    {
                        setDependency(mat, info);
                    }
                    else
                    {
                        setShader(mat);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose material_name equals the material's name exactly, or the
        /// empty entry whose null list the callers test.
        /// </summary>
        private DependencyInfo IsDependency(Material mat)
        {
            for (int i = 0; i < dep_info_list.Count; i++)
            {
                if (mat.name == dep_info_list[i].material_name)
                {
                    return dep_info_list[i];
                }
            }

            return mEmptyDependencyInfo;
        }

        /// <summary>
        /// Assigns the shader found by name, then for each property sets the texture held by the
        /// shared loader; properties with no texture name or no loader in the table are left as
        /// they were.
        /// </summary>
        private void setDependency(Material mat, DependencyInfo info)
        {
                mat.shader = Shader.Find(info.shader_name);

                for (int i = 0; i < info.property_info_list.Count; i++)
                {
                    PropertyInfo property = info.property_info_list[i];

                    if (string.IsNullOrEmpty(property.texture_name))
                        continue;

                    if (!ABManager.Instance.TexDependencyTable.ContainsKey(property.texture_name))
                        continue;

                    AssetDependencyLoader loader = ABManager.Instance.TexDependencyTable[property.texture_name];
                    Texture mainAsset = loader.MainAsset as Texture;

                    mat.SetTexture(property.property_name, mainAsset);
                }
        }

        /// <summary>
        /// Replaces the material's shader with the one Shader.Find returns for the same name, and
        /// keeps the material's own shader when no such shader is found.
        /// </summary>
        private void setShader(Material mat)
        {
            if (mat == null)
                return;

            Shader shader = mat.shader;
            string shaderName = shader.name;
            Shader sharedShader = Shader.Find(shaderName);

            if (sharedShader != null)
            {
                mat.shader = sharedShader;
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Everything ReloadFromCache needs to fetch one cached bundle again: its id, url and version.
    /// </summary>
    public struct stCacheAssetInfo
    {
        public string name;
        public string url;
        public int version;
    }
}
