// Stand-in for Unity's ParticleSystem: keeps its settings and play time; no particles are drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool mPlaying;
        float mStart, mSimulated;

        public float duration = 5f, startSize = 1f, startSpeed = 5f;
        public bool loop = true, playOnAwake = true;
        public Vector3 startRotation3D;

        public void Play() { mPlaying = true; mStart = Time.time; }
        public void Stop() { mPlaying = false; }

        // Unity fast-forwards the system by t and leaves it paused.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            mSimulated = restart ? t : mSimulated + t;
            mPlaying = false;
        }

        public bool isPlaying { get { return mPlaying && (loop || Time.time - mStart < duration); } }
    }
}
