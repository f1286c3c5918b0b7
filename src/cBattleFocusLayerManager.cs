/*
 * Builds an overlay camera for focus effects. SetBaseCamera clones the base camera and makes the
 * clone draw only the Default layer on top of the base image. It parents both this object and the
 * clone to the base camera with no offset, links a FOV updater to the base camera, and publishes
 * the clone on cBattleView. SetFocusLayer turns this object on or off.
 */
using UnityEngine;

public class cBattleFocusLayerManager : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void SetBaseCamera(GameObject base_camera)
	{
		GameObject copy_obj = Object.Instantiate(base_camera) as GameObject;
		
		// Clearing only depth keeps the base camera's picture. Depth 3 makes the clone render
		// after any camera with a lower depth, so Default-layer objects are drawn over the scene.
		copy_obj.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		copy_obj.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
		copy_obj.GetComponent<Camera>().depth = 3;
		
		transform.parent = base_camera.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		copy_obj.transform.parent = base_camera.transform;
		copy_obj.transform.localPosition = Vector3.zero;
		copy_obj.transform.localRotation = Quaternion.identity;
		copy_obj.transform.localScale = Vector3.one;
		
		cBattleCameraFovUpdate camera1 = copy_obj.AddComponent<cBattleCameraFovUpdate>();
		camera1.SetBaseCamera( base_camera.GetComponent<Camera>());

		cBattleView.ViewInstance.DuplicatedBattleCamera = copy_obj.GetComponent<Camera>();
	}

	public void SetFocusLayer(bool is_set)
	{
		gameObject.SetActive(is_set);
	}
}
