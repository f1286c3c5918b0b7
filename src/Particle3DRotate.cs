/*
 * Each frame copies this object's Y rotation into the particle system's 3D start rotation, first
 * wrapping it to -180..180 degrees and converting it to radians.
 */
using UnityEngine;

public class Particle3DRotate : MonoBehaviour {

    public ParticleSystem bullet;

	// Update is called once per frame
	void Update () {
        //当前物体向左
        int dirVal = this.transform.eulerAngles.y>180 ? -1 : 1;
        float curRot = dirVal > 0 ? this.transform.eulerAngles.y : (360 - this.transform.eulerAngles.y) * dirVal;

        float angle=0.017453292f * curRot;

        bullet.startRotation3D = new Vector3(0f, angle, 0f);
	}
}
