/*
 * Loads NGUI atlases from the "atlas" asset bundle through a lazily created singleton that exists
 * only in play mode. The bundle operation is fetched once and cached. Each load refreshes the
 * prefab's shaders and returns its UIAtlas, or null when the bundle or prefab is missing.
 */
using UnityEngine;

public class cAtlasManager {

	// Singleton
	static cAtlasManager gInstance;
	public static cAtlasManager Instance
	{
		get
		{
            // Outside play mode Instance returns null, so edit-mode callers must handle that.
            if (!Application.isPlaying)
            {
                return null;
            }

			if(gInstance == null)
			{
	        	gInstance = new cAtlasManager();
			}

			return gInstance;
		}
	}

    // AssetBundle Operation
    AssetBundleOperation atlasABO = null;

	/// <summary>
	/// 아틀라스 에셋번들에서 지정한 이름의 아틀라스를 로드한다.
	/// </summary>
	/// <param name="atlas_name"></param>
	public UIAtlas LoadAtlasImmediately(string atlas_name)
	{
		UIAtlas aUIAtlasTime = null;
        GameObject prefab = null;

        if (atlasABO == null)
        {
            atlasABO = AssetBundleManager.Instance.GetAssetBundleOperation("atlas");
        }

        if (atlasABO != null)
        {
            prefab = atlasABO.LoadAssetBundle<GameObject>(atlas_name, ".prefab", false);
            if (prefab != null)
            {
                AssetBundleManager.RefreshShader(prefab, true);
            }
        }

        if (prefab == null)
        {
            return null;
        }

		aUIAtlasTime = prefab.GetComponent<UIAtlas>();
		
		return aUIAtlasTime;
	}

    /// <summary>
    /// Joins folder, "/", name and type: ("ui", "main", ".prefab") gives "ui/main.prefab", and an
    /// empty folder gives "main.prefab".
    /// </summary>
    string getDestName( string folder, string name, string type)
	{
		System.Text.StringBuilder dest = new System.Text.StringBuilder();
        if (string.IsNullOrEmpty(folder))
        {
            dest.Append(name);      // 폴더명을 지정하지 않으면 지정된 폴더에 바로 참조한다.
            dest.Append(type);
            return dest.ToString();
        }
		
		dest.Append(folder);
		dest.Append("/");
		dest.Append(name);
		dest.Append(type);

		return dest.ToString();
	}

    public void UnloadAllLoader(bool unloadAllLoadedObjects = true)
	{
        if (atlasABO != null)
        {
            atlasABO.UnloadAllAssetBundle();
        }
	}
}
