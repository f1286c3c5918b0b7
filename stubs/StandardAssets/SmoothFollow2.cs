// Replacement of the SmoothFollow2 camera script: eases the camera to its target's position plus the offset, over frames.
using System;
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour
{
	public Transform Target;
	public Vector3 Position;

	float mDamping = 5f;

	void LateUpdate()
	{
		if (Target == null)
			return;
		Vector3 p = transform.position, t = Target.position;
		float k = Math.Min(1f, mDamping * Time.deltaTime);
		transform.position = new Vector3(p.x + (t.x + Position.x - p.x) * k, p.y + (t.y + Position.y - p.y) * k, p.z + (t.z + Position.z - p.z) * k);
	}
}
