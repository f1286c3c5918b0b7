/*
 * Turns named Spine animation events into effect activation: at start one handler is subscribed on
 * each direct child's SkeletonAnimation, and each event whose name matches an entry, ignoring
 * case, switches that entry's GameObject on. Effects are switched off at Start and on every
 * enable, so each one reappears only when its event fires again.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpineEffectEventInfo
{
    /// <summary>
    /// Matched against the Spine event's data name after both sides are lowercased.
    /// </summary>
    public string strEventName;
    public GameObject effectObject;
}

/// <summary>
/// 스파인 이벤트 별로 SetActive(true) 를 호출 해주는 클래스
/// </summary>
public class SpineEffectEventAction : MonoBehaviour
{
    public List<SpineEffectEventInfo> m_EffectEventInfo = new List<SpineEffectEventInfo>();

    void Start()
    {
        SkeletonAnimation pAnimation = null;

        // Only direct children are searched, not deeper descendants.
        for (int i = 0; i < transform.childCount; ++i)
        {
            pAnimation = transform.GetChild(i).GetComponent<SkeletonAnimation>();

            if (pAnimation == null)
                continue;

            if (pAnimation.state != null)
            {
                pAnimation.state.Event += OnEvent;
            }
            
            pAnimation.SetAnimationEventFunc(new Spine.AnimationState.EventDelegate(OnEvent));
        }

        for (int i = 0; i < m_EffectEventInfo.Count; ++i)
        {
            if (m_EffectEventInfo[i] == null)
                continue;

            if (m_EffectEventInfo[i].effectObject == null)
                continue;

            m_EffectEventInfo[i].effectObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < m_EffectEventInfo.Count; ++i)
        {
            if (m_EffectEventInfo[i] == null)
                continue;

            if (m_EffectEventInfo[i].effectObject == null)
                continue;

            m_EffectEventInfo[i].effectObject.SetActive(false);
        }
    }

    void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        if (e == null || e.Data == null || m_EffectEventInfo.Count == 0)
            return;

        // Find returns the first match, so with duplicate names only the earliest entry's effect
        // is activated.
        SpineEffectEventInfo pEventInfo = m_EffectEventInfo.Find(obj => obj.strEventName.ToLower() == e.Data.name.ToLower());

        if (pEventInfo != null && pEventInfo.effectObject != null)
            pEventInfo.effectObject.SetActive(true);
    }

}
