/*
 * A field-based timer with the same expiry rule as cPoolObject: a negative LifeTime never
 * completes, otherwise it completes once LifeTime seconds have passed since StartTime. Nothing
 * here sets IsUsing or StartTime, so the holder fills them before polling; Complete needs
 * cObjectPoolManager.Instance to exist.
 */
using UnityEngine;
using PP;

public class cPoolObjectTimer : MonoBehaviour
{
    public bool IsUsing = false;

    public float LifeTime = 0f;
    public float StartTime = 0f;

    public Transform mParent;

    void Start()
    {
    }

    void LateUpdate()
    {
    }

    public bool IsComplete(float current_time)
    {
        if (LifeTime < 0.0f)
            return false;

        return current_time - StartTime >= LifeTime;
    }

    public void Complete()
    {
        IsUsing = false;

        LifeTime = 0f;
        StartTime = 0f;

        iTween[] tweens = gameObject.GetComponentsInChildren<iTween>(true);

        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].Dispose();
            DestroyImmediate(tweens[i]);
        }

        gameObject.SetActive(false);
        transform.parent = cObjectPoolManager.Instance.transform;
    }

    void OnDestroy()
    {
        if (IsUsing) {
        }
    }
}
