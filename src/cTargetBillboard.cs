using UnityEngine;

public class cTargetBillboard : MonoBehaviour
{
	public Transform Target;
	
	void Start () {
	
	}
	
	void LateUpdate()
	{
		if (Target == null)
		{
			transform.localRotation = Quaternion.identity;
			return;
		}
		// Face the Target, then turn 180° about local Y so the front side shows toward it;
		// no Target gives the identity rotation.
		transform.LookAt(Target);
		transform.Rotate(0f, 180f, 0f);
	}
}
