/*
 * Scrolls a UITexture's UV x offset by mUVSpeed per second. When |x| reaches |mEndRate|, it snaps
 * x to mStartRate and waits mTimeDelay seconds before scrolling again.
 */
using UnityEngine;

public class cNGUITextureUVAnimation : MonoBehaviour {

    UITexture mUITexture;
    public float mUVSpeed = -2.0f;
    public float mStartRate = 1;
    public float mEndRate = -1;

    public float mTimeDelay = 4;

    float mTime;
    int mState;

    // Use this for initialization
    void Awake () {
        mUITexture = gameObject.GetComponent<UITexture>();
        mState = 0;
        mTime = 0;

    }
	
	// Update is called once per frame
	void LateUpdate () {
        if (mUITexture == null || mUITexture.material == null)
            return;

        if (mState == 1)
        {
            mTime += Time.deltaTime;
            if (mTime >= mTimeDelay)
            {
                mState = 0;
            }
        }
        else
        {
            Rect rect = mUITexture.uvRect;

            rect.x += mUVSpeed * Time.deltaTime;
            // With the defaults, x falls from 1 at 2 per second and reaches -1 after about 1
            // second. It then resets to 1 and pauses for 4 seconds.
            if (Mathf.Abs(rect.x) >= Mathf.Abs(mEndRate))
            {
                mState = 1;
                mTime = 0;
                rect.x = mStartRate;
            }

            mUITexture.uvRect = rect;

        }
    }
}
