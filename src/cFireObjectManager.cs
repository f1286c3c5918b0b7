/*
 * Loads prefabs from the fire asset bundle and spawns copies of them. Each manager instance
 * fetches the bundle operation lazily, in LoadImmediately or GetFireObject, and keeps it for later
 * calls; InstantiateFireObject loads through GetFireObject and returns null when the prefab is
 * missing.
 */
using UnityEngine;

public class cFireObjectManager : cFakeMonoBehaviour
{
    AssetBundleOperation fireObjectABO;

    //- constructor -------------------------------
    public cFireObjectManager(cBattleView view) : base(view)
    {
    }

    public void LoadImmediately(string obj)
    {
        if (fireObjectABO == null)
        {
            fireObjectABO = AssetBundleManager.Instance.GetAssetBundleOperation("fire");
        }
    }

    public void Unload(string effect)
    {
    }

    //------------------------------------------------------------------------//
    public GameObject GetFireObject(string obj)
    {
        if (fireObjectABO == null)
        {
            fireObjectABO = AssetBundleManager.Instance.GetAssetBundleOperation("fire");
        }

        GameObject fireObjectGo = fireObjectABO.LoadAssetBundle<GameObject>(obj, ".prefab", true);

        if (fireObjectGo != null)
        {
            Util.offShadows(fireObjectGo); // 임시 그림자 효과 제거
        }

        return fireObjectGo;
    }

    public GameObject InstantiateFireObject(string obj)
    {
        GameObject fireObjectRes = GetFireObject(obj);
        if (fireObjectRes == null)
        {
            return null;
        }

        // Copies always start at the world origin with no rotation and are activated before being
        // returned.
        GameObject fireObjectGo = UnityEngine.Object.Instantiate(fireObjectRes, Vector3.zero, Quaternion.identity) as GameObject;
        Util.offShadows(fireObjectGo); // 임시 그림자 효과 제거

        fireObjectGo.SetActive(true);

        return fireObjectGo;
    }

}
