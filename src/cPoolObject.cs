/*
 * Tracks whether a pooled clone is handed out, since when and for how long. SetUseObject marks it
 * in use and stamps Time.time; cObjectPoolManager's Update polls IsComplete and calls Complete,
 * which clears that state, deactivates the object and parents it back under the manager.
 */
using UnityEngine;
using PP;

public class cPoolObject : MonoBehaviour
{
    bool m_bUseObject = false;

    float m_fObjectLifeTime = 0f;
    float m_fObjectStartTime = 0f;

    public bool IsUsing
    {
        get { return m_bUseObject; }
        set { m_bUseObject = value; }
    }
    public float LifeTime
    {
        get { return m_fObjectLifeTime; }
        set { m_fObjectLifeTime = value; }
    }
    public float StartTime
    {
        get { return m_fObjectStartTime; }
        set { m_fObjectStartTime = value; }
    }
    public bool UseObject { get { return m_bUseObject; } }


    /// <summary>
    /// Only when a PhantomParticle exists below it is every direct child reactivated; deeper
    /// descendants keep their own active state.
    /// </summary>
    void OnEnable()
    {
        PhantomParticle p = transform.GetComponentInChildren<PhantomParticle>(true);
        if (p != null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Leftover iTween components from an earlier use are removed so they don't act on the reused
    /// object.
    /// </summary>
    public void SetUseObject(float fLifeTime = 0f)
    {
        m_bUseObject = true;

        m_fObjectStartTime = Time.time;
        m_fObjectLifeTime = fLifeTime;

        //obj 재활용시 iTween 제거
        iTween[] tweens = gameObject.GetComponentsInChildren<iTween>(true);

        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].Dispose();
            DestroyImmediate(tweens[i]);
        }
    }

    /// <summary>
    /// Example: start 10 with lifetime 2 completes once current_time reaches 12; lifetime 0
    /// completes on the first check.
    /// </summary>
    public bool IsComplete(float current_time)
    {
        // 시간을 지정하지 않았다면 게임 끌때까지 꺼지지 않음 -1f
        if (m_fObjectLifeTime < 0.0f)
            return false;

        return current_time - m_fObjectStartTime >= m_fObjectLifeTime;
    }

    public void Complete()
    {
        if (this == null || gameObject == null || cObjectPoolManager.Instance == null)
            return;
        
        m_bUseObject = false;
        m_fObjectLifeTime = 0f;
        m_fObjectStartTime = 0f;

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
        // Only in-use objects sit in the manager's active list, so only they are removed from it.
        if (m_bUseObject)
        {
            cObjectPoolManager.Instance.removeActiveEffect(this);
        }
    }
}
