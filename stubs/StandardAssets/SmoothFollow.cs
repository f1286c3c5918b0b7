// Replacement of Unity's Standard Assets SmoothFollow: the camera trails its target from behind and above, eased over frames.
using System;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;

	float mDistance = 10f;
	float mHeight = 5f;
	float mHeightDamping = 2f;
	float mRotationDamping = 3f;

	void LateUpdate()
	{
		if (target == null)
			return;
		float dt = Time.deltaTime;
		float angle = transform.eulerAngles.y;
		float turn = (target.eulerAngles.y - angle) % 360f;
		if (turn > 180f) turn -= 360f;
		if (turn < -180f) turn += 360f;
		angle += turn * Math.Min(1f, mRotationDamping * dt);
		float height = transform.position.y;
		height += (target.position.y + mHeight - height) * Math.Min(1f, mHeightDamping * dt);

		double rad = angle * Math.PI / 180.0;
		Vector3 t = target.position;
		transform.position = new Vector3(t.x - (float)Math.Sin(rad) * mDistance, height, t.z - (float)Math.Cos(rad) * mDistance);
		transform.LookAt(target);
	}
}
