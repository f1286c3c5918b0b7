/*
 * Pulses the alpha of this object's tk2d sprite: iTween ping-pongs a value between 0 and 1 each
 * second with easeOutQuad and passes every value to ValueUpdate, which writes it as the alpha.
 */
using UnityEngine;

public class cUI2dtkColorUpdate : MonoBehaviour
{
    private tk2dBaseSprite sprite;

    private float mElapseTime;

    private float mLerp;

    private float mTime = 1f;

    private void Start()
    {
        this.sprite = base.GetComponent<tk2dBaseSprite>();
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
			"from",
			0,
			"to",
			1,
			"time",
			1f,
			"easetype",
			iTween.EaseType.easeOutQuad,
			"looptype",
			iTween.LoopType.pingPong,
			"onupdate",
			"ValueUpdate"
        }));
    }

    private void Update()
    {
    }

    private void ValueUpdate(float v)
    {
        this.sprite.alpha = v;
    }
}
