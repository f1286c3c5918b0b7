/*
 * Prepares circle markers in Awake by turning off their shadows, giving each a BoxCollider if it
 * lacks one, and caching the renderer of its first child. setLine later uses that cache, by the
 * same index, to show the before-line or after-line material.
 */
using UnityEngine;

public class cFieldCircles : MonoBehaviour 
{
	public GameObject[] mCircles = new GameObject[1];
	public Renderer[] mRenderers;
	
	private void Awake()
	{
		if(mCircles == null)return;
	
		// mRenderers stays index-aligned with mCircles; a null circle or one with no child leaves
		// a null slot, which setLine treats as nothing to do.
		mRenderers = new Renderer[mCircles.Length];
		for (int i = 0; i < mCircles.Length; i++)
		{
			if (mCircles[i] == null)
				continue;
				
			Util.offShadows(mCircles[i].gameObject);
			BoxCollider cBoxCollider = mCircles[i].GetComponent<BoxCollider>();
			if (cBoxCollider == null)
			{
				cBoxCollider = mCircles[i].AddComponent<BoxCollider>();
				cBoxCollider.enabled = true;
				cBoxCollider.center = new Vector3(0, 0, 0);
			}
			Transform child_transform = mCircles[i].transform.childCount > 0 ? mCircles[i].transform.GetChild(0) : null;
			if (child_transform == null)
				mRenderers[i] = null;
			else
				mRenderers[i] = child_transform.GetComponent<Renderer>(); //image
		}
	}
	
	private void Start()
	{
	}
	
	public void setLine(int i, bool bLineBefore)
	{
		if (mRenderers == null || i >= mRenderers.Length || mRenderers[i] == null)
			return;
			
		string strMaterialName;
		Material[] materials = mRenderers[i].materials;
		for (int j = 0; j < materials.Length; ++j)
		{
			strMaterialName = materials[j].name.Replace(" (Instance)", string.Empty);
			
			if (strMaterialName.Contains("map_line_before_mat"))
				materials[j].SetFloat("_Alpha", bLineBefore ? 1 : 0);
			else if (strMaterialName.Contains("map_line_after_mat"))
				materials[j].SetFloat("_Alpha", bLineBefore ? 0 : 1);
		}
	}
}
