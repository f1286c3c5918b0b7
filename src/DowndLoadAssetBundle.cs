/*
 * Drives the asset patch from a single persistent component. It fetches the bundle list, the
 * manifest and the plain-file list from the CDN, sorts bundle names into cached and to-download
 * lists, then downloads or loads them while notifying observers of progress, errors and
 * completion. ReadyDownloadAssetBundle must run first, since it sets the base URL and builds the
 * lists the Start methods walk. Asset bundles go through Unity's cache and are handed to
 * AssetBundleManager, while plain files are written under persistentDataPath/download/. Failed
 * names gather in a retry list that each pass retries once, in reverse order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class DowndLoadAssetBundle : MonoBehaviour {

	/// <summary>
	/// Set only by the Instance getter; a component added by other means is not registered here.
	/// </summary>
	static DowndLoadAssetBundle _instance = null;

    #region Observer 패턴 구현을 위한 소스
    /// <summary>
    /// Observers receive typed param objects: check start, patch start, progress, cache-load
    /// progress, per-file errors and completion.
    /// </summary>
    cSubject mSubject = new cSubject();
	public void				AddObserver(IObserver observer) { mSubject.Attach(observer); }
	public void				RemoveObserver(IObserver observer) { mSubject.Deatch(observer); }

    #endregion

    // 매니페스트 파일
    AssetBundleManifest 				m_assetBundleManifest = null;
	public AssetBundleManifest 			AssetBundleManifestData { get{ return m_assetBundleManifest; } }

	// 요청된 에셋번들 중 캐쉬되지 않은 에셋번들 목록
	List<string>					m_listDownAssetName	= new List<string>();
	// 캐쉬된 에셋번들 목록
	List<string>					m_listCacheAssetName = new List<string>();

	// 로드 실패 또는 재시도 리스트
	List<string>					m_listRetryAssetName = new List<string>();

    // 패치 파일에 대한 데이터
    CPatchInfo m_PatchInfo = new CPatchInfo();
    // 유니번들에 대한 데이터
    CUnBundledPatchInfo m_UnBundledPatchInfo = new CUnBundledPatchInfo();

    // 캐쉬된 에셋번들 개수
    public int 			TotalCachedAssetCount { get{ return m_listCacheAssetName.Count; } }
	
	// 현재 다운받는 에셋 인덱스
	int 				m_nCurDownAssetIndex 			= 0;
	
	public int 			CurDownAssetIndex 				{ get{ return m_nCurDownAssetIndex; } }
	//내려주기 위한 캐슁변수
	cPatchProgressParam _patchPrograssParam				= new cPatchProgressParam();
	/// <summary>
	/// These two param objects are created once and sent again, changed, on every notification, so
	/// an observer that keeps a reference sees later values.
	/// </summary>
	cPatchCacheLoadParam _patchCacheLoadParam			= new cPatchCacheLoadParam();
	//다운받을 에셋번들 개수
	public int 			TotalDownAssetCount 			{ get{ return m_listDownAssetName.Count; } }
	

    //현재 다운받는 에셋 번들 이름
    string m_strCurDownAssetName = string.Empty;
    public string CurDownAssetName { get { return m_strCurDownAssetName; } }

    //다운받는 에셋번들 진행상황
    float 				m_fProgressValue = 0.0f;
	public float 		ProcessValue 	{ get{ return m_fProgressValue; } }



    //패치 파일이 있는 서버 주소
    string				m_strAssetBundleDownloadPath				= string.Empty;
    
	void Awake()
	{
		// Keeps the component and its running coroutines alive across scene loads.
		DontDestroyOnLoad(this);
    }

    public static DowndLoadAssetBundle Instance
	{
		get
		{
			// Lazily creates a host GameObject on first access; its Awake then marks it
			// persistent.
			if( _instance == null )
			{
				GameObject			instanceObj = new GameObject( "DowndLoadAssetBundle" );
				_instance = instanceObj.AddComponent<DowndLoadAssetBundle>();
			}
			
			return _instance;
		}
	}

	// 받아야 하는 에셋번들 총 사이즈 구하기
	public long GetAllDownloadSize()
	{
		if(m_PatchInfo == null || m_listDownAssetName == null)
			return 0;

		long size = 0;
		// Each name is looked up in both tables and the sizes are added. A name known to only one
		// table gets 0 from the other, so a 500-byte bundle adds 500 + 0.
		for( int i = 0; i < m_listDownAssetName.Count; ++i )
		{
            size += m_PatchInfo.GetDowndLoadSize(m_listDownAssetName[i]);
            size += m_UnBundledPatchInfo.GetDowndLoadSize(m_listDownAssetName[i]);
        }

		return size;
	}

	// 에셋번들 목록과 매니페스트 파일 다운로드하기
    public void ReadyDownloadAssetBundle(System.Action callback)
	{
		// The base URL ends with '/', and every list, manifest and bundle URL below is this prefix
		// plus a file name.
		m_strAssetBundleDownloadPath = string.Format("{0}{1}/", Patcher.CDN_PATCH_URL, AssetBundleDefine.STR_PATCH_FILE_PATH );

		StartCoroutine(LoadManifestAndPathfileList(callback));
	}
	
	// 모든 에셋번들 받기
    public void StartDownloadAllAsset(System.Action callback = null)
	{
		StartCoroutine(DownloadOrCacheAssetBundle(true, callback));


    }
	
	// 모든 에셋번들 캐쉬하기
    public void StartCacheAllAsset(System.Action callback = null)
	{
	//이미 캐쉬된 상태면 넘어간다.
		if(AssetBundleManager.Instance.IsCachedAllBundle)
		{
			if (callback != null)
				callback();
			return;
		}

		StartCoroutine(DownloadOrCacheAssetBundle(false, callback));
	}

	// 에셋번들 하나 캐쉬하기
	public IEnumerator StartCacheAsset(string strAssetTypeName)
	{
		// Only names already sorted as cached are loaded; any other name ends the coroutine at
		// once.
		if( m_listCacheAssetName.Contains(strAssetTypeName) == false )
			yield break;
		
		yield return StartCoroutine(LoadFromCacheOrDownload(false, strAssetTypeName ));
	}

    #region 코루틴 함수

    // 에셋번들 다운로드 및 매니페스트 로드
    IEnumerator LoadManifestAndPathfileList(System.Action callback)
	{
		//패치체크 시작했어서 패치윈도우를 띄우라고 알림
		mSubject.Notify(new cPatchCheckParam());

		// 패치파일에 대한 데이터 로딩
        yield return StartCoroutine(DownloadPatchFileList());

        // Runs after the bundle list and before the plain-file list, because it clears
        // m_listDownAssetName, which CalcUnBundleDownload then appends to. If AssetBundleManager
        // already holds a manifest, it returns at once without rebuilding the lists or setting
        // m_assetBundleManifest.
        yield return StartCoroutine(LoadAssetBundleManifest());

        // Stops when no manifest arrived by either route, so the callback is not called and
        // TotalSize is not set.
        if (m_assetBundleManifest == null && !AssetBundleManager.Instance.IsManifestLoaded)
            yield break;

        yield return StartCoroutine(DownloadUnBundledAssetList());
        
        // 콜백
        if (callback != null)
			callback();

		// The total is stored only after the callback returns, so code inside the callback still
		// sees the previous TotalSize.
		_patchPrograssParam.TotalSize = GetAllDownloadSize();
    }

    // 패치 파일 리스트
    IEnumerator DownloadPatchFileList()
	{
		// 파일 경로
		string strPatchPath = string.Format("{0}{1}", m_strAssetBundleDownloadPath, AssetBundleDefine.STR_PATCH_LIST_NAME );
		
		WWW patchFileAsset = new WWW( strPatchPath );

        while (!patchFileAsset.isDone)
		    yield return patchFileAsset;

        // On an error nothing is loaded into m_PatchInfo, so all its sizes read as 0 and the
        // sequence carries on.
        if (patchFileAsset.error != null)
        {
            yield return null;
        }
        else if (patchFileAsset.bytes != null && patchFileAsset.isDone && patchFileAsset.bytes.Length != 0)
		{
			// 리스트 정보 받아오기
            m_PatchInfo.LoadPatchFile( patchFileAsset.bytes );
			patchFileAsset.Dispose();
		}

    }

    // 유니번들 파일 리스트
    IEnumerator DownloadUnBundledAssetList()
    {
        // 파일 경로
        string strPatchPath = string.Format("{0}{1}", m_strAssetBundleDownloadPath, AssetBundleDefine.STR_PATCH_UNBUNDLE_LIST_NAME);

        WWW patchFileAsset = new WWW(strPatchPath);

        while (!patchFileAsset.isDone)
            yield return patchFileAsset;

        if (patchFileAsset.error != null)
        {
            yield return null;
        }
        else if (patchFileAsset.bytes != null && patchFileAsset.isDone && patchFileAsset.bytes.Length != 0)
        {
            // 리스트 정보 받아오기
            m_UnBundledPatchInfo.LoadPatchFile(patchFileAsset.bytes);

            // Reached only when the plain-file list downloaded and was non-empty; otherwise no
            // plain files are queued.
            CalcUnBundleDownload();

            patchFileAsset.Dispose();
        }
    }

    // 에셋번들 매니페스트 로드
    IEnumerator LoadAssetBundleManifest()
	{
        // 매니페스트가 넘어와있다면 패스
        if (AssetBundleManager.Instance.IsManifestLoaded)
            yield break;
		                
		// 파일 경로

		string strManifestFile				= string.Format("{0}{1}", m_strAssetBundleDownloadPath, AssetBundleDefine.STR_PATCH_FILE_PATH );
        
        WWW www = new WWW(strManifestFile);
        
		while (!www.isDone)
			yield return www;
        
		// On failure, observers get an error tagged with the manifest path and
		// m_assetBundleManifest stays null, which makes LoadManifestAndPathfileList stop.
		if(!string.IsNullOrEmpty(www.error))
		{
            PatchInfoBase _errored = new PatchInfoBase();
            _errored.id = AssetBundleDefine.STR_PATCH_FILE_PATH;
            mSubject.Notify(new cPatchDownloadErrorParam(_errored, www.error));
            www.Dispose();
			yield break;
		}

        // 매니페스트 파일 불러오기
        m_assetBundleManifest						= www.assetBundle.LoadAsset( "AssetBundleManifest" ) as AssetBundleManifest;
        
        www.Dispose();
        
		//매니페스트 파일 로드
		AssetBundleManager.Instance.SetAssetBundleManifest(m_assetBundleManifest);
		
		bool bCaching								= false;
		//에셋번들 이름 리스트
		string[] assetBundleNames					= m_assetBundleManifest.GetAllAssetBundles();
		
		//다운 받아야할 에셋번들 정리
		m_listDownAssetName.Clear();
		m_listCacheAssetName.Clear();
		for( int i = 0; i < assetBundleNames.Length; ++i )
		{
			string assetBundleName					= assetBundleNames[i];
			string strLoadAssetName					= string.Format("{0}{1}", m_strAssetBundleDownloadPath, assetBundleName);
			
			// A bundle counts as cached only if Unity's cache holds it for this exact URL and
			// manifest hash; a changed hash sends it to the download list.
			bCaching								= Caching.IsVersionCached(strLoadAssetName, m_assetBundleManifest.GetAssetBundleHash(assetBundleName));
			
			if(bCaching)
				m_listCacheAssetName.Add(assetBundleName);
			else
				m_listDownAssetName.Add(assetBundleName);
		}



    }

    /// <summary>
    /// Queues each listed plain file unless a same-named file in persistentDataPath/download/
    /// already matches its hash, and deletes a mismatching local file first. When the folder does
    /// not exist, every listed file is queued.
    /// </summary>
    void CalcUnBundleDownload()
    {
        DirectoryInfo perUnBundleDownload = new DirectoryInfo(Application.persistentDataPath + "/download/");

        List<CUnAssetBundlePatchData> _AllUnBundleList = m_UnBundledPatchInfo.GetAllInfo();

        if (perUnBundleDownload.Exists)
        {
            List<FileInfo> _ExistFiles = new List<FileInfo>(perUnBundleDownload.GetFiles());

            // 다운로드 받아야할 파일댜와 받은 파일(download 폴더)을 비교해서 다운로드가 필요한 파일을 구한다.
            for (int i = 0; i < _AllUnBundleList.Count; ++i)
            {
                // Matching is by exact file name, and GetFiles only sees files directly inside the
                // folder.
                FileInfo _temp = _ExistFiles.Find(f => f.Name == _AllUnBundleList[i].str_fileName);

                if (null != _temp)
                {
                    CUnAssetBundlePatchData _p = m_UnBundledPatchInfo.GetPatchInfo(_temp.Name);

                    if (_p != null)
                    {
                        string _result = string.Empty;

                        using (FileStream fs = _temp.Open(FileMode.Open))
                        {
                            byte[] _buf = new byte[fs.Length];
                            fs.Read(_buf, 0, (int)fs.Length);

                            // The value compared is the raw MD5 digest bytes decoded as UTF-8
                            // text, so the list's hash field matches only text produced the same
                            // way.
                            _result = Encoding.UTF8.GetString(MD5.Create().ComputeHash(_buf));
                        }

                        if (_p.str_Hash == _result)
                            continue;
                        else
                            _temp.Delete();
                    }
                }

                // Reached when no local file exists, when the name has no table entry, or after a
                // mismatching file was deleted.
                m_listDownAssetName.Add(_AllUnBundleList[i].str_fileName);
            }
        }
        else
        {
            for (int i = 0; i < _AllUnBundleList.Count; ++i)
            {
                m_listDownAssetName.Add(_AllUnBundleList[i].str_fileName);
            }
        }
    }

    // 에셋번들 캐쉬 및 다운로드
    IEnumerator DownloadOrCacheAssetBundle( bool bDownload, System.Action callback)
	{
        //패치 다운로드 시작했어서 .
        mSubject.Notify(new cPatchStartParam());

        // True walks the download list and false the cached list. In either list, names found in
        // the plain-file table are written to disk, and all others go through Unity's bundle
        // cache.
        List<string> listAssetInfo = null;
		if(bDownload)
			listAssetInfo = m_listDownAssetName; 			//다운로드 목록
		else
			listAssetInfo = m_listCacheAssetName; 			//로드된 목록에 있는건 캐쉬
		
		//에셋번들 받기
		for( int i = 0; i < listAssetInfo.Count; ++i )
		{
            // Plain files get the default index 0 of 1 in progress reports, not their position in
            // the list.
            if (m_UnBundledPatchInfo.GetPatchInfo(listAssetInfo[i]) != null)
                yield return StartCoroutine(DownloadUnCacheAssetBundle(listAssetInfo[i]));
            else
                yield return StartCoroutine(LoadFromCacheOrDownload(bDownload, listAssetInfo[i], i, listAssetInfo.Count));
		}
		
		//실패목록이나 재시도할것 있는지 확인.. 역순
		for( int i = ( m_listRetryAssetName.Count - 1 ); i >= 0; --i )
		{
            // Retries run backwards so RemoveAt(i) leaves lower indices in place. Each name gets
            // one retry and is then removed whatever the outcome, since a failed retry finds it
            // already listed and does not add it again.
            if (m_UnBundledPatchInfo.GetPatchInfo(m_listRetryAssetName[i]) != null)
                yield return StartCoroutine(DownloadUnCacheAssetBundle(m_listRetryAssetName[i]));
            else
                yield return StartCoroutine(LoadFromCacheOrDownload(bDownload, m_listRetryAssetName[i], i, listAssetInfo.Count));
			m_listRetryAssetName.RemoveAt(i);
		}

		m_listRetryAssetName.Clear();
		
        // Completion is sent even when some files failed; failures show only through the earlier
        // error notifications.
        mSubject.Notify(new cPatchDownloadCompleteParam());
        
        if (callback != null)
			callback();
	}

    // 유니번들 다운로드
    IEnumerator DownloadUnCacheAssetBundle(string assetName, int nCurDownIndex = 0, int totalIndex = 1)
    {
        string strLoadAssetName = string.Format("{0}{1}", m_strAssetBundleDownloadPath, assetName);

        _patchPrograssParam.nTotalIdx = totalIndex;
        _patchPrograssParam.nCurrentIdx = nCurDownIndex;

        DirectoryInfo perUnBundleDownload = new DirectoryInfo(Application.persistentDataPath + "/download/");

        string savePath = Application.persistentDataPath + "/download/" + assetName;
        // Rejects names that resolve outside the download folder, such as ones containing "../",
        // before the folder is created or anything is fetched.
        if (!IsPathInsideFolder(perUnBundleDownload.FullName, savePath))
            yield break;

        if (!perUnBundleDownload.Exists)
            perUnBundleDownload.Create();

        using (WWW www = new WWW(strLoadAssetName))
        {
            m_nCurDownAssetIndex = nCurDownIndex;

            while (!www.isDone)
            {
                m_fProgressValue = www.progress;
                _patchPrograssParam.fPrograss = m_fProgressValue;
                _patchPrograssParam.CurrentFileSize = m_UnBundledPatchInfo.GetDowndLoadSize(assetName);
                // Downloaded bytes are estimated from the listed size; for example, size 1000 at
                // progress 0.37 reports 370.
                _patchPrograssParam.CurrentFileDownSize = Mathf.FloorToInt(_patchPrograssParam.CurrentFileSize * m_fProgressValue);
                mSubject.Notify(_patchPrograssParam);

                yield return www;
            }

            if (string.IsNullOrEmpty(www.error))
            {
                // FileMode.Create overwrites any existing file. TotalDownSize then grows by the
                // listed size, not the bytes actually received.
                using (FileStream fsOutput = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                    fsOutput.Write(www.bytes, 0, www.bytes.Length);

                _patchPrograssParam.TotalDownSize += _patchPrograssParam.CurrentFileSize;

                mSubject.Notify(_patchPrograssParam);
	        }
            else
            {
                // A failed name is queued once for retry and observers get an error tagged with
                // it; no file is written.
                if (false == m_listRetryAssetName.Contains(assetName))
                    m_listRetryAssetName.Add(assetName);

                PatchInfoBase _errored = new PatchInfoBase();
                _errored.id = assetName;
                mSubject.Notify(new cPatchDownloadErrorParam(_errored, www.error));
            }
		}
    }

	// 에셋번들 로드 또는 다운로드
	IEnumerator LoadFromCacheOrDownload(bool bDownload, string strBundleName, int nCurDownIndex = 0, int totalIndex = 1)
	{
		string strLoadAssetName							= string.Format("{0}{1}", m_strAssetBundleDownloadPath, strBundleName);

		// The manifest hash picks the version, so Unity reads its cache when that version is
		// stored and otherwise downloads and caches it.
		WWW www											= WWW.LoadFromCacheOrDownload(strLoadAssetName, m_assetBundleManifest.GetAssetBundleHash(strBundleName));

		_patchPrograssParam.nTotalIdx					= totalIndex;
		_patchPrograssParam.nCurrentIdx					= nCurDownIndex;
	
		_patchCacheLoadParam.nTotalIdx					= totalIndex;
		_patchCacheLoadParam.nCurrentIdx				= nCurDownIndex;

        while ( !www.isDone )
		{
			m_nCurDownAssetIndex 						= nCurDownIndex;
                	
			m_fProgressValue 							= www.progress;
			 
			_patchPrograssParam.fPrograss				= m_fProgressValue;

			// Download mode reports 1-based indices with byte estimates. Cache mode reports only
			// the index against the cached-list count, ignoring totalIndex.
			if(bDownload)
			{ 
				_patchPrograssParam.nTotalIdx			= totalIndex;
				_patchPrograssParam.nCurrentIdx			= nCurDownIndex + 1;

				_patchPrograssParam.CurrentFileSize		= m_PatchInfo.GetDowndLoadSize(strBundleName);
				_patchPrograssParam.CurrentFileDownSize = Mathf.FloorToInt(_patchPrograssParam.CurrentFileSize * m_fProgressValue);
				mSubject.Notify(_patchPrograssParam);
			}
			else
			{
				_patchCacheLoadParam.nCurrentIdx		= nCurDownIndex + 1;
				_patchCacheLoadParam.nTotalIdx			= m_listCacheAssetName.Count;
                mSubject.Notify(_patchCacheLoadParam);  
			}

			// Set only while the request is pending, so a request already done at the first check
			// leaves the previous name.
			m_strCurDownAssetName = strBundleName;
			
			yield return null;
		}
		
		if( www.error != null )
		{					
			//다운로드 실패
            if (false == m_listRetryAssetName.Contains(strBundleName))
			{
				m_listRetryAssetName.Add(strBundleName);
			}

            PatchInfoBase	_errored = new PatchInfoBase();
            _errored.id = strBundleName;
            mSubject.Notify(new cPatchDownloadErrorParam(_errored, www.error));
			yield return null;
		}
		else
		{
			// 에셋번들 목록에 추가
			if (bDownload) 
			{
                _patchPrograssParam.TotalDownSize += _patchPrograssParam.CurrentFileSize;
                mSubject.Notify(_patchPrograssParam);
			}
			// Both modes register the bundle with AssetBundleManager; only download mode adds its
			// listed size to TotalDownSize first.
			AddAssetBundlePackage(strBundleName, www.assetBundle);	
		}
	}

    // 경로가 폴더 안에 있는지 확인
    private static bool IsPathInsideFolder(string folder, string path)
    {
        // Both paths are made absolute and the base gets a trailing separator, so "/data/download"
        // does not accept "/data/downloadX/f". The strict length check also rejects the folder
        // itself. For example, "/data/download/../a" resolves to "/data/a" and returns false.
        string basePath = Path.GetFullPath(folder);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            basePath += Path.DirectorySeparatorChar;

        string fullPath = Path.GetFullPath(path);
        return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    // 에셋번들 추가
    void AddAssetBundlePackage( string strBundleName, AssetBundle assetBundle )
	{
		// The manager key is AssetBundleDefine.GetTypeName of the bundle name, not the raw name.
		AssetBundleManager.Instance.AddAssetBundlePackage(AssetBundleDefine.GetTypeName(strBundleName), assetBundle );
	}
    #endregion
}
