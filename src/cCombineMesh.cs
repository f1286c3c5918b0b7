/*
 * Merges every MeshFilter under this object, inactive ones included, into a single mesh on a
 * target object and hides the sources. SetParent finds or creates a root named BUILD_OBJ_NAME at
 * the origin, and SetTarget reuses or creates a child of that root named after this GameObject.
 * Merge must call SetParent first, and repeated merges refill the same target.
 */
using UnityEngine;

public class cCombineMesh : MonoBehaviour {
	private const string BUILD_OBJ_NAME = "auto_build_background";
	private Transform mParent;
	
	public void Merge ()
	{
		//make mesh parent
		SetParent ();
		//search target mesh
		GameObject target = SetTarget ();
		//mesh list
		MeshFilter[] mesh_filter = GetComponentsInChildren<MeshFilter>(true);
		//empty then return
		if(mesh_filter.Length <= 0){ return; }
		//get target mesh filter
		MeshFilter target_filter = target.GetComponent<MeshFilter>();
		if (target_filter == null) {
			target_filter = target.AddComponent<MeshFilter>();
		}
		//check & make mesh
		if(target_filter.sharedMesh == null)
		{ target_filter.sharedMesh = new Mesh(); }
		else
		{ target_filter.sharedMesh.Clear(); }

		CombineInstance[] combine = new CombineInstance[mesh_filter.Length];
		int length = 0;
		for(int i = 0; i < mesh_filter.Length; i ++)
		{
			// The target's own filter is skipped so its earlier output is not merged back in.
			// Every source, the target included, is deactivated, and the target is switched back
			// on after combining.
			if (target_filter != mesh_filter[i]) {
				combine [length].mesh = mesh_filter [i].sharedMesh;
				combine [length].transform = mesh_filter [i].transform.localToWorldMatrix;
				length ++;
			}
			mesh_filter [i].gameObject.SetActive (false);
		}
		//get meshrender & mat
		MeshRenderer renderer = target.GetComponent<MeshRenderer> ();
		if (renderer == null) {
			renderer = target.AddComponent<MeshRenderer> ();
		}
		// CombineMeshes merges into one submesh by default, so the first filter's material is used
		// for the whole result.
		renderer.material = mesh_filter [0].GetComponent<Renderer> ().sharedMaterial;
		//combine meshs
		target_filter.sharedMesh.CombineMeshes(combine);
		target.SetActive (true);
	}

	private void SetParent()
	{
		if (mParent == null) {
			GameObject parent_obj = GameObject.Find (BUILD_OBJ_NAME);
			if(parent_obj == null)
			{
				parent_obj = new GameObject(BUILD_OBJ_NAME);
				parent_obj.transform.position = Vector3.zero;
				parent_obj.transform.rotation = Quaternion.identity;
				parent_obj.transform.localScale = Vector3.one;
			}
			
			mParent = parent_obj.transform;
		}
	}

	private GameObject SetTarget()
	{
		// FindChild looks only at direct children of the root, so targets for differently named
		// objects sit side by side under it.
		Transform target_tr = mParent.FindChild(name);
		GameObject target = null;
		if (target_tr == null) {
			target = new GameObject (name);
			target.transform.parent = mParent;
		} else {
			target = target_tr.gameObject;
		}
		return target;
	}
}
