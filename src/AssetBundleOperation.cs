using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads assets of one type folder from a given set of bundles and counts how many callers hold
/// each one.
/// </summary>
public class AssetBundleOperation
{
    /// <summary>
    /// (이전 코드를 참고한 사항) 이 작업을 추가하면 상하관계가 형성될 수 있음을 명심하자...
    /// </summary>
    public delegate void DelegateLoadAsestAsync<T>(ref T newObject) where T : Object;//declare delegate

    private string m_strAssetTypeName = default( string );										/// 로드할 어셋의 기본 폴더 이름..
    private List<AssetBundle> m_listSourceAssetBundle = default( List<AssetBundle> );			/// 어셋 번들...
    private Dictionary<string, AssetBundleRef> m_dicUseAssetBundle =default( Dictionary<string, AssetBundleRef> );

	/// <summary>
	/// Reference entry keyed by asset name; a new entry starts at one use.
	/// </summary>
	private class AssetBundleRef
	{
		public Object assetData;
		public int resCount;
		public AssetBundleRef( AssetBundle asset, Object obj )
		{
			this.assetData = obj;
			this.resCount = 1;
		}
	}

    public AssetBundleOperation(string strAssetTypeName, List<AssetBundle> listSourceAssetBundle)
    {
        m_dicUseAssetBundle = new Dictionary<string, AssetBundleRef>();
        m_strAssetTypeName = strAssetTypeName;
        m_listSourceAssetBundle = listSourceAssetBundle;
    }

    /// <summary>
    /// Drops one use and removes the entry at zero; names never loaded are ignored.
    /// </summary>
    public void UnloadAssetBundle(string strAssetName)
    {
        /// 표시되야 할 어셋이 없으면... 
        if (!m_dicUseAssetBundle.ContainsKey(strAssetName)) return;

        /// 사용여부를 체크 => 표시될 어셋 번들
        AssetBundleRef asset = m_dicUseAssetBundle[strAssetName];
        asset.resCount--;

        /// 더 이상 사용되질 않는다면.. 번들 해제..
        if (asset.resCount <= 0)
        {
            /// 해제.. 
            AssetBundle bundle = asset.assetData as AssetBundle;
            if (bundle != null)
            {
                // Unload(false) only acts when the stored object is itself an AssetBundle, and
                // leaves loaded assets alive.
                bundle.Unload(false);
            }

            asset.assetData = null;
            m_dicUseAssetBundle.Remove(strAssetName);
        }
    }

    public void UnloadAllAssetBundle()
    {
        Dictionary<string, AssetBundleRef>.Enumerator item = m_dicUseAssetBundle.GetEnumerator();
        while (item.MoveNext())
        {
            AssetBundle bundle = item.Current.Value.assetData as AssetBundle;
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
        m_dicUseAssetBundle.Clear();
    }

    /// <summary>
    /// 로드를 할 에셋 번들을 찾아 준다..
    /// </summary>
    /// <param name="strLoadAssetName"></param>
    /// <returns></returns>
    private AssetBundle GetLoadAssetBundle( string strLoadAssetName )
    {
        for(int i = 0; i < m_listSourceAssetBundle.Count; i++)
        {
            if(m_listSourceAssetBundle[i].Contains(strLoadAssetName))
            {
                return m_listSourceAssetBundle[i];
            }
        }
        return null;
    }

    /// <summary>
    /// instanceObjectParent.은 어디 수준까지 차별해야 하는가..어셋번들을 표준으로 generate 하여, 어셋번들이 들어간 오브젝트에
    /// parent를 기준으로 new object를 생성하여, 최하위 차일드까지 들어갈 수 있는 면을 구현.. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="strAssetName"></param>
    /// <param name="strExt"></param>
    /// <returns></returns>
    public T LoadAssetBundleToInstance<T>( string strAssetName, string strExt = "" ) where T : Object
    {
        // The instance is a copy, so it stays valid after the cached reference is released.
        T newObject = LoadAssetBundle<T>(strAssetName, strExt, true);
        if (newObject == null)
        {
            return null;
        }
        return Object.Instantiate<T>(newObject);
    }

    /// <summary>
    /// 로드할 어셋의 해쉬테이블을 닫아서 가져오기만..
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="strAssetName"></param>
    /// <returns></returns>
	public T GetAssetBundle<T>( string strAssetName ) where T : Object
	{
		// Adds one use on every hit; each call needs a matching UnloadAssetBundle.
		if (!m_dicUseAssetBundle.ContainsKey(strAssetName))
		{
			return null;
		}
		
		AssetBundleRef asset = m_dicUseAssetBundle[ strAssetName ];
		m_dicUseAssetBundle[ strAssetName ].resCount ++;

		return asset.assetData as T;
	}

    /// <summary>
    /// 어셋 번들을 로드하여 리턴하는 ... (유니티 내장 API 동기 로드 사용..)
    /// 기존 비동기 로드 시스템은 현재 거의 문제가 없으므로.. 그대로 사용가능..
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="strAssetName"></param>
    /// <param name="strExt"></param>
    /// <param name="unloadWhenLoaded"></param>
    /// <returns></returns>
	public T LoadAssetBundle<T>( string strAssetName, string strExt = "", bool unloadWhenLoaded = true ) where T : Object
	{
		
		/// 이미 로드되어있는 에셋을 요청한 경우...찾아버림..
		if( m_dicUseAssetBundle.ContainsKey( strAssetName ) )
		{
			T cachedAsset = GetAssetBundle<T>( strAssetName );
			if( unloadWhenLoaded )
			{
				UnloadAssetBundle( strAssetName );
			}
			return cachedAsset;
		}

		/// 정상적인 루트를 통해 로드..
		string strFileName = string.Format("{0}{1}/{2}{3}", AssetBundleDefine.ASSET_FILE_DIR, m_strAssetTypeName, strAssetName, strExt);
		AssetBundle assetBundle = null;
		assetBundle = GetLoadAssetBundle( strFileName );

		/// 없다면 폴더 루트를 완전히 배제하고 찾음..
		if( assetBundle == null )
		{
			// Falls back to any asset path containing the lower-cased name; the first match in
			// bundle order wins.
			string strFinder = string.Format("{0}{1}", strAssetName, strExt);
			string strFindSource = null;
			for( int i = 0; i < m_listSourceAssetBundle.Count; i++ )
			{
				string[] listFindFileNames = m_listSourceAssetBundle[i].GetAllAssetNames();
				for(int j = 0; j < listFindFileNames.Length; j++ )
				{
					if( listFindFileNames[j].Contains( strFinder.ToLower() ) )
					{
						strFindSource = listFindFileNames[j];
						break;
					}
				}

				if( strFindSource != null ) 
				{
					break ;
				}
			}

			strFileName = strFindSource;
			// With no match strFileName is null and GetLoadAssetBundle finds nothing, giving the
			// null return below.
			assetBundle = GetLoadAssetBundle( strFileName );

			/// [정보] 번들 규약을 확인하면... ASSET_FILE_DIR 에서 파일 루트를 고정하기 때문에 정보 탐색에 대한 노력이 
            /// 줄고, 다른 곳의 번들 리소스를 본다들지 그럴 일은 없을 것.. 
            /// 역으로, ASSET_FILE_DIR 에서 파일 루트를 고정하지 않으면, 
            /// strFinder 값을 만들기 위해 유니티 Assets/ 르트를 탐색해야 함..

            /// 이외의 cscs 명령을 사용한 번들 작성시, 캐싱을 하면, 파일루트/wwpppe ... 이런 식으로 작성 되기 때문에, 
            /// strFinder 값을 만들기 위해 파일 경로를 탐색해야 하고, 약간의 작업을 더 해야함.

            /// 의도적으로 이런식으로 파일 루트를 만들어줘야 하지만, 안해도 되는 약간의 연산을 한 후, strAssetName과 strExt로 
            /// FinderName과 전체 경로 비교를 해서 번들을 가져온다.. => 머리 아픔..

            /// 보통은 해당 로직들이 잘 작동하였고, 발생할 문제가 거의 없었으나, 설계상 문제가 좀 있으며 라인별로 라인별로 디버그를 하며
            /// 라인별로 큰 메모리 및 연산을 보충하기 때문에 StrAssetName을 key로 한 리소스 캐싱을 적극 권장함..

            /// 예> 캐릭터 공용 Thumb 리소스는..
            /// Key : StrAssetName+StrExt
            /// Value : 파일 경로..


		}

        /// 여기까지 수행을 해도, 에셋번들이 없으면 말소.
        if (assetBundle == null)
        {
            return null;
        }
        

		T resAsset = assetBundle.LoadAsset<T>( strFileName );
        if (resAsset == null)
		{
			return null;
		}

        if (resAsset as GameObject)
        {
            // Shader references in prefabs loaded from bundles are refreshed before use.
            AssetBundleManager.RefreshShader(resAsset as GameObject, true);
        }

		var newAsset = new AssetBundleRef( assetBundle, resAsset );

        // Replaces any entry, which also resets its use count to one.
        if (!m_dicUseAssetBundle.ContainsKey(strAssetName))
        {
            m_dicUseAssetBundle.Add(strAssetName, newAsset);
        }
        else
        {
            m_dicUseAssetBundle[strAssetName] = newAsset;
        }

        /// 최종 반환시 로드 할 에셋 번들 프로퍼티를 언로드(여분의 번들이 말릴 가능성을 배제)...
		if( unloadWhenLoaded )
		{
			// With the default true the new entry drops straight back to zero and is removed, so
			// the next call loads again instead of hitting the cache.
			UnloadAssetBundle( strAssetName );
		}

		return resAsset;
	}
}
