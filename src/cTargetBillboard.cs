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
		// Any Target at all gives a fixed local 180° turn, and none gives the identity rotation;
		// the Target's position is never used.
		transform.localEulerAngles = new Vector3(0f, 180f, 0f);
	}
}
