/*
 * Sets up the lobby stone floor. Start loads a flag texture from the lobby asset bundle onto the
 * flag renderer's shared material. setData tints every renderer under the floor objects with the
 * configured RGB colour and places one fire effect under each fire anchor. Both work on shared
 * materials, so the changes reach every object using those materials.
 */
using UnityEngine;
using System;


public class cStoneFloorManager : MonoBehaviour {

    public SkinnedMeshRenderer mFlagRanderer;
    
    public GameObject[] mStoneFloors = new GameObject[5];
    public GameObject[] mStoneFloorFires = new GameObject[4];

    public float mColorR = 1f;
    public float mColorG = 1f;
    public float mColorB = 1f;

    public void rotateFloor(int pos, Vector3 asix, float angle)
    {
        // pos must be a valid index into mStoneFloors.
        mStoneFloors[pos].transform.Rotate(asix, angle);
    }

	void Start () {
	    
        try
        {
            string sFlagName = "flag_01";
            AssetBundleOperation op_lobby = AssetBundleManager.Instance.GetAssetBundleOperation("lobby");
            // Any exception during the bundle lookup or load is caught and ignored, and a null
            // texture is skipped, leaving the flag's current texture in place.
            Texture flag_tex = op_lobby.LoadAssetBundle<Texture>(sFlagName, ".png");
            if (flag_tex == null)
            {
            }
            else
            {
                mFlagRanderer.sharedMaterial.mainTexture = flag_tex;
            }
        }
        catch (Exception e)
        {            
        }
        

    }

	// Update is called once per frame
    void Update()
    {
	}
    
    public void setData()
    {
        Color mOutputColor = new Color(mColorR, mColorG, mColorB);
        foreach (GameObject item in mStoneFloors)
        {
            
            Renderer[] renderers = item.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sharedMaterial.shader = Resources.Load("Shaders/MyDiffuse") as Shader;
                renderers[i].sharedMaterial.color = mOutputColor;
                renderers[i].sharedMaterial.SetColor("_AmbientColor", mOutputColor);
            }
            
        }
        
        string sEffectName = "lobby_stonefloor_effect_fire";
        // The prefab is loaded once and cloned per anchor, each clone parented to its anchor at
        // local zero.
        GameObject firePrefab = GetEffect(sEffectName);
        
        for (int i = 0; i < mStoneFloorFires.Length; i++)
        {
            GameObject item = GameObject.Instantiate(firePrefab) as GameObject;
            item.transform.parent = mStoneFloorFires[i].transform;
            item.transform.localPosition = Vector3.zero;
        }
    }

    public GameObject GetEffect(string effect)
    {
        AssetBundleOperation op = AssetBundleManager.Instance.GetAssetBundleOperation("effect");
        GameObject pObject = op.LoadAssetBundle<GameObject>(effect, ".prefab");

        // offShadows runs on the loaded prefab itself rather than on each clone, and only when the
        // load returned an object.
        if (pObject != null)
            Util.offShadows(pObject);

        return pObject;
    }
}
