/*
 * Scrolls paired cloud sprites left every frame and calls a callback three seconds after Show.
 */
using UnityEngine;
using System.Collections;

public class cTitleAnimation : MonoBehaviour
{
    public delegate void AnimationCompleteDelegate();
    /// <summary>
    /// The first mCloudSpeed.Length entries are leading clouds and the next equal block are their
    /// partners, so this array needs at least twice that length.
    /// </summary>
    public UISprite[] mSprCloud = new UISprite[10];
    public float[] mCloudSpeed = new float[5];

    public GameObject AnimationPanel;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        float MoveLimitX = -640f;
        int Count = mCloudSpeed.Length;
        for( int i = 0; i < Count; i ++)
        {
            Vector3 vPos = mSprCloud[i].gameObject.transform.localPosition;
            vPos.x -= mCloudSpeed[i];

            float fSize = mSprCloud[i].localSize.x;
            // Example: a 200-wide cloud hits this once x drops below -740; the leader then takes
            // its partner's position instead of the moved one.
            if( vPos.x + (fSize * 0.5f) < MoveLimitX )
            {
                Vector3 vPosTemp = mSprCloud[i].gameObject.transform.localPosition;
                mSprCloud[i].gameObject.transform.localPosition = mSprCloud[Count + i].gameObject.transform.localPosition;
                mSprCloud[Count + i].gameObject.transform.localPosition = vPosTemp;
            }
            else
            {
                 mSprCloud[i].gameObject.transform.localPosition = vPos;
            }
            // The partner is set 1280 units right of the leader's moved position.
            mSprCloud[Count + i].gameObject.transform.localPosition = vPos + (Vector3.right*1280);
        }
    }

    public void Show(AnimationCompleteDelegate callback)
    {
        StartCoroutine(show(callback));
    }

    IEnumerator show(AnimationCompleteDelegate callback)
    {
        // A null callback is skipped.
        yield return new WaitForSeconds(3);

        if (callback != null)
            callback();
    }
}
