/*
 * Controls looping of a particle system on this object and, if asked, of its children. Start
 * applies the loop flag, and ForceClose turns looping off; it runs after force_close_time in Time
 * mode, or whenever TryForceClose schedules it.
 */
using UnityEngine;

public class cParticleSystemLoopManager : MonoBehaviour
{
    public enum LoopingType
    {
        Time,
        Custom
    }

    public bool loop = false;
    public float force_close_time = 0.0f;
    public bool children_ctrl = false;
    public LoopingType looping_type = LoopingType.Time;

    ParticleSystem particleSystem;
    ParticleSystem[] particleSystemChildren;

    void Awake()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        // Children are gathered only here, so children_ctrl must already be set before Awake; the
        // array also includes this object's own system.
        if (children_ctrl)
            particleSystemChildren = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    void Start()
    {
        if (particleSystem != null)
        {
            particleSystem.loop = loop;
        }
        if (looping_type == LoopingType.Time && force_close_time > 0.0f)
            Invoke("ForceClose", force_close_time);

    }

    public void TryForceClose()
    {
        // Cancelling first restarts the countdown instead of queueing a second close.
        CancelInvoke("ForceClose");
        Invoke("ForceClose", force_close_time);
    }

    void ForceClose()
    {
        CancelInvoke("ForceClose");

        if (particleSystem != null)
            particleSystem.loop = false;
        if (children_ctrl && particleSystemChildren != null)
        {
            for (int i = 0; i < particleSystemChildren.Length; i++)
            {
                particleSystemChildren[i].loop = false;
            }
        }
    }
}
