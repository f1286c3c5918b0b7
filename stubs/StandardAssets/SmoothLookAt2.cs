// Replacement of the SmoothLookAt2 camera script: turns the camera to its target (or a fixed point), eased over frames when smooth.
using UnityEngine;

public class SmoothLookAt2 : MonoBehaviour
{
	public Transform Target;
	public Vector3 targetPos;
	public bool smooth = true;
	public float damping = 6f;

	void LateUpdate()
	{
		Vector3 point = Target != null ? Target.position : targetPos;
		if (!smooth)
		{
			transform.LookAt(point);
			return;
		}
		Vector3 from = transform.eulerAngles;
		transform.LookAt(point);
		Vector3 to = transform.eulerAngles;
		float k = System.Math.Min(1f, damping * Time.deltaTime);
		transform.eulerAngles = new Vector3(Turn(from.x, to.x, k), Turn(from.y, to.y, k), Turn(from.z, to.z, k));
	}

	static float Turn(float from, float to, float k)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return from + d * k;
	}
}
