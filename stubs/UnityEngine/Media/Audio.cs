// Stand-ins for Unity's AudioSource, AudioClip and AudioListener: they keep their values and play time; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Unity reads the length from the sound data; there is none here, so it is what a loader sets (0 if none).
        public float length { get; set; }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        bool mPlaying;
        float mStart;
        AudioClip mLastOneShot;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;

        public void Play() { mPlaying = clip != null; mStart = Time.time; }
        public void Stop() { mPlaying = false; }
        public void Pause() { mPlaying = false; }

        // A one-shot does not change what the source itself is playing.
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { mLastOneShot = clip; }

        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.time - mStart < clip.length); }
        }
    }
}
