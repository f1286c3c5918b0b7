/*
 * Tweens a dissolve value on this object's material over TotalTime after DelayTime, with ease-out.
 * It goes from 0 to 1 when ShowType is 0, and from 1 to 0 for any other value.
 */
using UnityEngine;

public class cTextureDissolve : MonoBehaviour
{
    public int ShowType;
    public float DelayTime;
    public float TotalTime = 1.0f;

    void Start()
    {
        float from = ShowType == 0 ? 0 : 1;
        float to = ShowType == 0 ? 1 : 0;
        // Setting the start value first means the object already shows that value during the
        // delay.
        this.updateSliceAmount(from);
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", TotalTime, "delay", DelayTime, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "updateSliceAmount"));
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void updateSliceAmount(float t)
    {
        if (GetComponent<Renderer>() == null || GetComponent<Renderer>().material == null)
            return;

        // Reading material gives this renderer its own material instance, so other objects sharing
        // the material are unaffected.
        GetComponent<Renderer>().material.SetFloat("_SliceAmount", t);
    }
}
