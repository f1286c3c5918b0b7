/*
 * A toast popup with no dark background or collider that places its message at a given height,
 * slides it by a tween range and destroys itself after mLifeTime seconds.
 */
using UnityEngine;

public class cGameToastAlarm : PopupBase
{
    public UILabel mLblMessage;
    public TweenPosition mTweenPosition;
    float mStartY;

    public float mLifeTime = 3.0f;
   
    public override void Awake()
    {
        mbUseDarkBG = false;
        mbUseCollider = false;
        base.Awake();
    }

    /// <summary>
    /// Moves both tween ends and the label to posY; the tween runs upward by hight.
    /// </summary>
    public void SetData(string txt, float posY, float hight ) 
    {
        if (mTweenPosition != null)
        {
            mTweenPosition.from.y = posY;
            mTweenPosition.to.y = posY + hight;
        }
        if (mLblMessage != null)
        {
            var crtPos = mLblMessage.transform.localPosition;
            crtPos.y = posY;
            mLblMessage.transform.localPosition = crtPos;
            mLblMessage.text = txt;
        }
        // Each call schedules its own AutoClose, which destroys the whole object after mLifeTime
        // seconds.
        Invoke("AutoClose", mLifeTime);
    }

    private void AutoClose()
    {
        Destroy(gameObject);
    }

}
