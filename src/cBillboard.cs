/*
 * Each frame copies the main camera's rotation onto this object so it faces the view, and Update
 * skips while no camera is stored.
 */
using UnityEngine;

public class cBillboard : MonoBehaviour
{
	GameObject[] mProps;
	Camera mCamera;
	private void Start()
	{
		GameObject CameraObject = GameObject.FindWithTag("MainCamera");
		mCamera = CameraObject.GetComponent<Camera>();
	}
	private void Update()
	{
		if( mCamera ==  null )return;
		
		Vector3 vDelta = mCamera.transform.position - transform.position;
		vDelta.x = vDelta.z = 0;
		transform.LookAt(mCamera.transform.position - vDelta);
		
		transform.rotation = mCamera.transform.rotation;
	}
}
