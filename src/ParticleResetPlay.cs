/*
 * Whenever the object is enabled, calls Play on each ParticleSystem on this object, or also on its
 * children when isIncludChild is set.
 */
using UnityEngine;

public class ParticleResetPlay : MonoBehaviour
{
    public bool isIncludChild = false;

    void OnEnable()
    {
        Reset();
    }


    public void Reset()
    {
        Component[] particles = null;
        if (!isIncludChild)
        {
            particles = this.GetComponents<ParticleSystem>();
        }
        else
        {
            particles = this.GetComponentsInChildren<ParticleSystem>();
        }
        foreach (ParticleSystem p in particles)
        {
            p.Play();
        }
    }

}
