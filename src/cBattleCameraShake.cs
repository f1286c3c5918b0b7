/*
 * doIt sets a flag. The next Update clears it and starts one 0.25-second shake of 0.75 units on x
 * and y, ignoring time scale, so repeated calls within a frame give one shake.
 */
using UnityEngine;

public class cBattleCameraShake : MonoBehaviour
{
    public bool mbTween = false;

	// Use this for initialization
	void Start ()
    {
        mbTween = false;
	}

    public void doIt()
    {
        if (mbTween == false)
        {
            mbTween = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (mbTween)
        {
            mbTween = false;

            iTween.ShakePosition(this.gameObject, iTween.Hash("amount", new Vector3(0.75f, 0.75f, 0), "time", 0.25f, "ignoretimescale", true));
        }
    }
}
