/*
 * Keeps one lazily created instance that groups loaded AssetBundles under a type-name key and, on
 * the first request for a key, wraps that group in an AssetBundleOperation, which is cached and
 * used for later loads. Bundles must be registered through AddAssetBundlePackage before
 * GetAssetBundleOperation or the static LoadAsset helpers can find them; otherwise those return
 * null. Separately, static helpers walk a GameObject hierarchy and reassign each material's shader
 * to the one Shader.Find returns for the same name, caching lookups in a static dictionary shared
 * by all calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleManager
{
    static AssetBundleManager _instance;

    /// <summary>
    /// Raw bundles per type name; one key can hold several bundles, appended in registration order.
    /// </summary>
    private Dictionary<string, List<AssetBundle>> m_dicSourceBundle = new Dictionary<string, List<AssetBundle>>();
    /// <summary>
    /// At most one operation per type name, built from the matching source list on first request.
    /// </summary>
    private Dictionary<string, AssetBundleOperation> m_dicAssetBundleOperation = new Dictionary<string, AssetBundleOperation>();

    private AssetBundleManifest m_assetBundleManifest;

    /// <summary>
    /// Keyed by shader name and never cleared here, so a name is looked up with Shader.Find only
    /// once; a failed lookup is cached as null too.
    /// </summary>
    private static Dictionary<string, Shader> dict_Shaders = new Dictionary<string, Shader>();

    private bool b_CachedAllAssetBundle;

    public static AssetBundleManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AssetBundleManager();

            return _instance;
        }
    }

    public bool IsReady
    {
        // True once any operation has been created, not merely when bundles have been registered.
        get { return m_dicAssetBundleOperation.Count > 0; }
    }

    public bool IsManifestLoaded
    {
        get { return m_assetBundleManifest != null; }
    }

    public bool IsCachedAllBundle { get{return b_CachedAllAssetBundle;} set{b_CachedAllAssetBundle = value;} }

    public List<AssetBundle> GetSourceBundleList(string strTypeName)
    {
        if (!m_dicSourceBundle.ContainsKey(strTypeName))
            return null;

        return m_dicSourceBundle[strTypeName];
    }

    public void UnloadAsset(string strTypeName)
    {
        if (m_dicSourceBundle.ContainsKey(strTypeName))
        {
            List<AssetBundle> list = m_dicSourceBundle[strTypeName];
            for (int i = 0; i < list.Count; i++)
            {
                // Unload(false) frees the bundle data but leaves assets already loaded from it
                // alive.
                list[i].Unload(false);
            }

            m_dicSourceBundle.Remove(strTypeName);
        }

        // Also dropping the cached operation keeps a later request from reusing one built over the
        // released bundles.
        if (m_dicAssetBundleOperation.ContainsKey(strTypeName))
        {
            m_dicAssetBundleOperation[strTypeName].UnloadAllAssetBundle();
            m_dicAssetBundleOperation.Remove(strTypeName);
        }
    }


	void Awake ()
    {
	}

    public void SetAssetBundleManifest(AssetBundleManifest assetBundleManifest)
    {
        m_assetBundleManifest = assetBundleManifest;
    }

    public void AddAssetBundlePackage(string strTypeName, AssetBundle assetBundle)
    {
        List<AssetBundle> list;
        // Repeated calls with one key append to the same list; nothing checks for a bundle added
        // twice.
        if (m_dicSourceBundle.ContainsKey(strTypeName))
        {
            list = m_dicSourceBundle[strTypeName];
        }
        else
        {
            list = new List<AssetBundle>();
            m_dicSourceBundle.Add(strTypeName, list);
        }
        list.Add(assetBundle);
    }

    public AssetBundleOperation GetAssetBundleOperation(string strTypeName)
    {
        if (m_dicAssetBundleOperation.ContainsKey(strTypeName))
        {
            return m_dicAssetBundleOperation[strTypeName];
        }

        // Without registered bundles there is nothing to wrap, so null is returned and nothing is
        // cached.
        if (!m_dicSourceBundle.ContainsKey(strTypeName))
            return null;

        AssetBundleOperation abo = new AssetBundleOperation(strTypeName, m_dicSourceBundle[strTypeName]);
        m_dicAssetBundleOperation.Add(strTypeName, abo);

        return abo;
    }

    public static T LoadAsset<T>(string strTypeName, string strAssetName, string strExt, bool unloadWhenLoaded = true) where T : UnityEngine.Object
    {
        // For example, LoadAsset<Texture2D>("ui", ...) returns null when no bundle was registered
        // under "ui"; otherwise the operation does the load, with unloadWhenLoaded passed through.
        AssetBundleOperation abo = AssetBundleManager.Instance.GetAssetBundleOperation(strTypeName);
        if (abo == null)
            return null;

        return abo.LoadAssetBundle<T>(strAssetName, strExt, unloadWhenLoaded);
    }

    public static T LoadAssetToInstance<T>(string strTypeName, string strAssetName, string strExt) where T : UnityEngine.Object
    {
        AssetBundleOperation abo = AssetBundleManager.Instance.GetAssetBundleOperation(strTypeName);
        if (abo == null)
            return null;

        return abo.LoadAssetBundleToInstance<T>(strAssetName, strExt);
    }

    public void UnloadAllAssetBundle()
    {
        Dictionary<string, AssetBundleOperation>.Enumerator itr = m_dicAssetBundleOperation.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.UnloadAllAssetBundle();
        }
        // Only operations are cleared; the source lists stay, so a later request for the same key
        // builds a fresh operation from them.
        m_dicAssetBundleOperation.Clear();
    }


    public static void RefreshShader(GameObject obj, bool isSharedMtrl = true)
    {
        // Passing true includes inactive children, so disabled parts of the hierarchy are
        // refreshed as well.
        Transform[] populateObjs = obj.GetComponentsInChildren<Transform>(true);

        foreach ( Transform taxi in populateObjs )
        {
            Renderer[] renderers = taxi.GetComponents<Renderer>();
            if (renderers != null)
            {
                InjectShaderMult(ref renderers, isSharedMtrl);
            }

            UIAtlas[] sprite = taxi.GetComponents<UIAtlas>();
            if ( sprite != null )
            {
                InjectShader(ref sprite);
            }
        }
    }

    public static void InjectShaderMult(ref Renderer[] renderers, bool isSharedMtrl = true)
    {
        for (int i = 0; i < renderers.Length; i++)
            InjectShader(ref renderers[i], isSharedMtrl);
    }

    public static void InjectShader( ref Renderer renderer, bool isSharedMtrl = true )
    {
        // Editing sharedMaterials changes the material assets for every renderer using them, while
        // materials gives this renderer its own instances.
        Material[] mats = isSharedMtrl ? renderer.sharedMaterials : renderer.materials;

        if (mats == null) return;

        for (int j = 0; j < mats.Length; j++)
        {
            if (mats[j] != null)
            {
                // For example, the first material using shader "X" triggers Shader.Find("X") and
                // stores the result; every later material named "X" reuses it.
                if (dict_Shaders.ContainsKey(mats[j].shader.name))
                {
                    mats[j].shader = dict_Shaders[mats[j].shader.name];
                }
                else
                {

                    Shader tmpShader = Shader.Find(mats[j].shader.name);
                    dict_Shaders.Add(mats[j].shader.name, tmpShader);
                    mats[j].shader = tmpShader;
                }
            }
        }
    }

    private static void InjectShader( ref UIAtlas[] Atlas)
    {
        for (int i = 0; i < Atlas.Length; i++)
        {
            UIAtlas atlas = Atlas[i];
            Material mat = atlas.spriteMaterial;

            // Atlases without a sprite material have no shader to replace and are skipped.
            if (mat == null)
                continue;

            if (dict_Shaders.ContainsKey(mat.shader.name))
            {
                mat.shader = dict_Shaders[mat.shader.name];
            }
            else
            {
                Shader tmpShader = Shader.Find(mat.shader.name);
                dict_Shaders.Add(mat.shader.name, tmpShader);
                mat.shader = tmpShader;
            }
        }
    }
}
