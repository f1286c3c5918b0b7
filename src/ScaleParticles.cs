/*
 * Keeps child particle effects in proportion to a target's scale. Start records the target's x
 * lossy scale and the base start size and speed of every ParticleSystem under this object,
 * inactive ones included. Each Update then multiplies those base values by the current-to-recorded
 * scale ratio. Start must run first, because it fills the array that Update reads.
 */
using UnityEngine;

public class ScaleParticles : MonoBehaviour
{
    public Transform	Target;

    //////////////////////////////////////////////////////////////////////////

    public struct	tData
    {
        public ParticleSystem	Particle;
        public float			StartSize;
        public float			StartSpeed;
    }

    private float				mStartScale;
    private tData[]				mData;

    //////////////////////////////////////////////////////////////////////////

	// Use this for initialization
	void Start ()
    {
        if (Target == null)
        {
            Target = this.transform;
        }

        // Only the x component is sampled, so scaling along y or z alone has no effect.
        mStartScale = Target.lossyScale.x;

        ParticleSystem[]	Particles = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);
        this.mData = new tData[Particles.Length];

        for (int i = 0; i != Particles.Length; ++i)
        {
            this.mData[i].Particle		= Particles[i];
            this.mData[i].StartSize		= Particles[i].startSize;
            this.mData[i].StartSpeed	= Particles[i].startSpeed;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Target == null)
            return;

        float	CurrentScale	= Target.lossyScale.x;

        // A zero scale is skipped so the ratio never divides by zero; the last applied sizes stay
        // in place.
        if (Target == null || CurrentScale == 0.0f|| mStartScale == 0.0f)
            return;

        // For example, a recorded scale of 2 and a current scale of 3 give 1.5, so a base start
        // size of 0.4 becomes 0.6.
        float	ScaleRatio		= CurrentScale / mStartScale;

        for (int i = 0; i != this.mData.Length; ++i)
        {
            // Scaling always starts from the recorded base, so repeated frames never compound.
            this.mData[i].Particle.startSize	= this.mData[i].StartSize * ScaleRatio;
            this.mData[i].Particle.startSpeed	= this.mData[i].StartSpeed * ScaleRatio;
        }
    }
}
