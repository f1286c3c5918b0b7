/*
 * Pools effect GameObjects by string key so they are reused instead of instantiated each time. Get
 * creates a pool on first use from cEffectManager.GetEffect, hands out a free clone from that
 * key's cPoolObjectList, growing it by one when all are busy, resets its animators, optionally
 * stretches its lifetime to its longest particle or clip, and records it as active. Update polls
 * the active objects each frame and completes expired ones, deactivating them and parenting them
 * back here. Awake must have set Instance before any clone is created, since clones are parented
 * under it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class cObjectPoolManager : MonoBehaviour
{
    static cObjectPoolManager _Instance;
    public static cObjectPoolManager Instance { get { return _Instance; } }

    Dictionary<string, cPoolObjectList> m_dicPoolObjectManager = new Dictionary<string, cPoolObjectList>();
    /// <summary>
    /// Handed-out objects still waiting to expire; Update drops entries that have been destroyed or
    /// completed.
    /// </summary>
    List<cPoolObject> m_listCurrentActiveObject = new List<cPoolObject>();
    Dictionary<string, GameObject> mPrefabDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// One source prefab and every clone made from it, free and in use alike; a clone counts as
    /// free when its cPoolObject is not marked in use.
    /// </summary>
    public class cPoolObjectList
    {
        GameObject m_SourceObject;
        List<GameObject> m_listPoolObject = new List<GameObject>();

        public cPoolObjectList(GameObject sourceObject)
        {
            m_SourceObject = sourceObject;
        }

        public GameObject SourceObject { get { return m_SourceObject; } }
        public int PoolObjectCount { get { return m_listPoolObject.Count; } }
        public List<GameObject> ListPoolObject { get { return m_listPoolObject; } }

        /// <summary>
        /// Takes the first free clone in list order, pruning destroyed entries and adding a missing
        /// cPoolObject along the way; if none is free it instantiates one more and uses that. The
        /// chosen object is marked in use with fLifeTime and a start time of Time.time.
        /// </summary>
        public cPoolObject GetPoolObject(float fLifeTime)
        {
            cPoolObject poolObject = null;
            GameObject go = null;

            for (int i = 0; i < m_listPoolObject.Count; i++)
            {
                if (m_listPoolObject[i] == null)
                {
                    // Stepping i back keeps the element that shifts into slot i from being
                    // skipped.
                    m_listPoolObject.RemoveAt(i--);
                    continue;
                }

                poolObject = m_listPoolObject[i].GetComponent<cPoolObject>();

                if (poolObject == null)
                    poolObject = m_listPoolObject[i].AddComponent<cPoolObject>();

                if (poolObject.UseObject == false)
                {
                    go = m_listPoolObject[i];
                    break;
                }
            }

            if (go == null)
            {
                // The new clone is appended, so it sits at the last index.
                CreatePoolObject(1);

                go = m_listPoolObject[m_listPoolObject.Count - 1];

                poolObject = go.GetComponent<cPoolObject>();

                if (poolObject == null)
                    poolObject = go.AddComponent<cPoolObject>();
            }

            poolObject.SetUseObject(fLifeTime);
            
            return poolObject;
        }

        /// <summary>
        /// Each clone starts inactive under the manager; an nCount of 0 or less creates nothing.
        /// </summary>
        public void CreatePoolObject(int nCount)
        {
            for (int i = 0; i < nCount; i++)
            {
                GameObject poolGameObject = GameObject.Instantiate(m_SourceObject) as GameObject;
                poolGameObject.transform.parent = cObjectPoolManager.Instance.transform;
                m_listPoolObject.Add(poolGameObject);
                poolGameObject.SetActive(false); // 비활성화
            }
        }
    }

    void Awake()
    {
        _Instance = this;
    }
    /// <summary>
    /// Objects with a negative lifetime never complete, so they stay listed until destroyed; i--
    /// after each removal keeps the scan from skipping the next entry.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_listCurrentActiveObject.Count; i++)
        {
            if (m_listCurrentActiveObject[i] == null)
            {
                m_listCurrentActiveObject.RemoveAt(i--);
            }
            else if (m_listCurrentActiveObject[i].IsComplete(Time.time))
            {
                m_listCurrentActiveObject[i].Complete();
                m_listCurrentActiveObject.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// A known key reuses its stored source prefab; otherwise the prefab comes from
    /// cEffectManager.GetEffect.
    /// </summary>
    public void CreateEffectObject(string strName, int nSize)
    {
        GameObject go;
        if (m_dicPoolObjectManager.ContainsKey(strName))
        {
            go = m_dicPoolObjectManager[strName].SourceObject;
        }
        else
        {
            go = cEffectManager.GetEffect(strName);
        }
        
        Make(strName, go, nSize);
    }

    /// <summary>
    /// Tops the key's pool up to nSize clones and never shrinks it. Example: a pool holding 3 with
    /// nSize 5 creates 2, while nSize 2 gives -1 and returns. For an existing key the prefab
    /// argument is ignored; a null prefab creates nothing, not even an empty pool.
    /// </summary>
    public void Make(string key, GameObject prefab, int nSize)
    {
        if (prefab == null)
        {
            return;
        }

        int nCreateCount = nSize;
        cPoolObjectList poolObjectList;
        if (m_dicPoolObjectManager.ContainsKey(key))
        {
            nCreateCount = nSize - m_dicPoolObjectManager[key].PoolObjectCount;
            poolObjectList = m_dicPoolObjectManager[key];
        }
        else
        {
            poolObjectList = new cPoolObjectList(prefab);
            m_dicPoolObjectManager.Add(key, poolObjectList);
        }

        if (nCreateCount < 0)
            return;

        poolObjectList.CreatePoolObject(nCreateCount);
    }

    /// <summary>
    /// Rebinding each Animator on the object's active children restarts it, so a reused clone
    /// doesn't resume mid-animation.
    /// </summary>
    public void ResetEffect(GameObject obj)
    {
        Animator[] animator_list = obj.GetComponentsInChildren<Animator>();
        for (int i = 0; i < animator_list.Length; i++)
            animator_list[i].Rebind();
    }

    /// <summary>
    /// Only reads durations, inactive children included, and returns the longest positive one, or
    /// -1 when no system has one.
    /// </summary>
    public static float PlayParticles(GameObject obj)
    {
        ParticleSystem[] ps_list = obj.GetComponentsInChildren<ParticleSystem>(true);

        float time = -1f;

        for (int i = 0; i < ps_list.Length; i++)
        {
            if (ps_list[i].duration > 0f && time < ps_list[i].duration)
                time = ps_list[i].duration;
        }

        return time;
    }
    public static void PlayUVTextureAni(GameObject obj)
    {
        AnimatedTextureUVWithCSharp[] uv_animation_list = obj.GetComponentsInChildren<AnimatedTextureUVWithCSharp>(true);
        for (int i = 0; i < uv_animation_list.Length; i++)
        {
            uv_animation_list[i].Init();
        }

    }

    /// <summary>
    /// Returns the longest clip length in any Animator controller below obj, inactive included, or
    /// -1 when there are no animators or clips; it does not start them.
    /// </summary>
    public static float PlayAnimators(GameObject obj)
    {
        Animator[] animator_list = obj.GetComponentsInChildren<Animator>(true);

        if (animator_list.Length == 0)
            return -1f;

        float time = -1f;
        RuntimeAnimatorController controller;

        for (int i = 0; i < animator_list.Length; i++)
        {
            controller = animator_list[i].runtimeAnimatorController;
            if (controller == null)
                continue;
            for (int j = 0; j < controller.animationClips.Length; j++)
                time = Mathf.Max(time, controller.animationClips[j].length);
        }

        return time;
    }

    /// <summary>
    /// Unlike the other two, this plays each Animation that has a clip, on active children only,
    /// and returns the longest positive clip length or -1.
    /// </summary>
    public static float PlayAnimations(GameObject obj)
    {
        Animation[] animation_list = obj.GetComponentsInChildren<Animation>();

        if (animation_list.Length == 0)
            return -1f;

        float time = -1f;

        for (int i = 0; i < animation_list.Length; i++)
        {
            if (animation_list[i].clip == null)
                continue;

            animation_list[i].Play();

            if (animation_list[i].clip.length > 0f && time < animation_list[i].clip.length)
                time = animation_list[i].clip.length;
        }

        return time;
    }

    /// <summary>
    /// If the key's effect can't be loaded no pool is made, and GetPoolObject then returns null.
    /// </summary>
    public GameObject Get(string key, float life_time = -1f, bool include_play_time = false, GameObject parent = null)
    {
        if (!m_dicPoolObjectManager.ContainsKey(key))
            CreateEffectObject(key, 1);

        return GetPoolObject(key, life_time, include_play_time,parent);
    }

    public GameObject Get(string key, float life_time, GameObject parent)
    {
        return Get(key, life_time, false, parent);
    }

    public void removeActiveEffect(cPoolObject poolObject)
    {
        if (m_listCurrentActiveObject.Contains(poolObject))
        {
            m_listCurrentActiveObject.Remove(poolObject);
        }
    }

    private GameObject GetPoolObject(string strName, float life_time, bool include_play_time, GameObject parent)
    {
        cPoolObjectList poolObjectList;
        
        if (m_dicPoolObjectManager.ContainsKey(strName))
        {
            poolObjectList = m_dicPoolObjectManager[strName];
        }
        else
        {
            return null;
        }

        cPoolObject poolObject = poolObjectList.GetPoolObject(life_time);

        if (poolObject == null)
            return null;

        if (parent != null)
            poolObject.transform.parent = parent.transform;

        ResetEffect(poolObject.gameObject);
        
        // Example: life_time 1 with a 2.5 s particle and no clips gives LifeTime 2.5. With nothing
        // to measure it stays at life_time, so -1 keeps the object alive until destroyed.
        if (include_play_time)
        {
            float particleTime = PlayParticles(poolObject.gameObject);
            float animatorTime = PlayAnimators(poolObject.gameObject);
            float animationTime = PlayAnimations(poolObject.gameObject);

            if (particleTime <= 0 && animatorTime <= 0 && animationTime <= 0)
                poolObject.LifeTime = Mathf.Max(new float[] { life_time, poolObject.LifeTime, -1 });
            else
                poolObject.LifeTime = Mathf.Max(new float[] { life_time, particleTime, animatorTime, animationTime });
        }

        // Listed even without include_play_time, so it then expires after life_time, or never if
        // that is negative.
        m_listCurrentActiveObject.Add(poolObject);

        return poolObject.gameObject;
    }

    /// <summary>
    /// A positive life_time forces include_play_time, so life_time 0.5 on an effect with a 2 s clip
    /// yields a lifetime of 2.
    /// </summary>
    public static GameObject GetEffectObject(string eff, float life_time = -1f, bool include_play_time = false)
    {
        return cObjectPoolManager.Instance.Get(eff, life_time, (life_time > 0f) ? true : include_play_time);
    }
}
