// Stand-ins for Unity's legacy Animation (clips, states, play timing in Time, the clips' events), Animator and their clip types; nothing
// moves on screen.
// A clip name that was never added gets a blank placeholder clip (length 0), as missing art does elsewhere.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    // What a clip sends its object (SendMessage) when it plays past the time.
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float frameRate = 60f;
        public WrapMode wrapMode = WrapMode.Default;
        internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }

        // Unity reads the length from the clip's curves; there are none here, so it is what a loader sets (0 if none).
        public float length { get; set; }

        // A clip file (.anim, Unity's text form): its sample rate, wrap mode and the start and stop times of its settings.
        internal static AnimationClip Read(string name, byte[] data)
        {
            AnimationClip clip = new AnimationClip();
            clip.mName = name;
            float start = 0f, stop = 0f;
            foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
            {
                string[] pair = line.Trim().Split(new[] { ':' }, 2);
                if (pair.Length < 2) continue;
                float value;
                if (!float.TryParse(pair[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) continue;
                switch (pair[0])
                {
                    case "m_SampleRate": clip.frameRate = value; break;
                    case "m_WrapMode": clip.wrapMode = (WrapMode)(int)value; break;
                    case "m_StartTime": start = value; break;
                    case "m_StopTime": stop = value; break;
                }
            }
            clip.length = stop - start;
            return clip;
        }
    }

    [System.Serializable]
    public class AnimationState
    {
        [SerializeField] Animation mOwner;
        [SerializeField] string mName;
        [SerializeField] AnimationClip mClip;
        [SerializeField] float mSpeed = 1f;
        float mBase, mStamp, mSampled;
        internal bool mPlaying;

        public WrapMode wrapMode;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            mOwner = owner;
            mName = name;
            mClip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name { get { return mName; } }
        public AnimationClip clip { get { return mClip; } }

        public float length { get { return clip.length; } }

        public float time
        {
            get { return mPlaying ? mBase + (Time.time - mStamp) * mSpeed : mBase; }
            set { mBase = value; mStamp = Time.time; }
        }

        public float speed
        {
            get { return mSpeed; }
            set { time = time; mSpeed = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Start() { time = 0f; mPlaying = true; mSampled = -1f; }

        // The clip's events that its time passed since the last frame (a paused state passes none).
        internal void Sample()
        {
            if (!mPlaying) return;
            float from = mSampled, to = mSampled = time;
            foreach (AnimationEvent e in clip.mEvents.ToArray())
                if (e.time > from && e.time <= to && mPlaying) mOwner.gameObject.SendMessage(e.functionName);
        }

        internal void Stop() { mPlaying = false; time = 0f; }

        // A once-through clip plays until its time passes its length (or 0 when played backwards).
        internal bool Running
        {
            get
            {
                if (!mPlaying) return false;
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : mOwner.wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                float t = time;
                return mSpeed >= 0f ? t < length : t > 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal static readonly List<Animation> sPlayed = new List<Animation>();
        [SerializeField] List<AnimationState> mStates = new List<AnimationState>();

        public AnimationClip clip;
        public WrapMode wrapMode = WrapMode.Default;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;

        AnimationState Find(string name)
        {
            return mStates.Find(s => s.name == name);
        }

        AnimationState State(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                AnimationClip blank = new AnimationClip();
                blank.name = name;
                s = new AnimationState(this, name, blank);
                mStates.Add(s);
            }
            return s;
        }

        public AnimationState this[string name] { get { return State(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            mStates.RemoveAll(s => s.name == newName);
            mStates.Add(new AnimationState(this, newName, clip));
        }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public bool Play()
        {
            if (clip == null) return false;
            if (Find(clip.name) == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            foreach (AnimationState o in mStates) o.mPlaying = false;
            s.Start();
            if (s.clip.mEvents.Count > 0 && !sPlayed.Contains(this)) sPlayed.Add(this);
            return true;
        }

        // Each frame after Update (the frame loop): the clips playing on active objects send the events they passed.
        internal static void Sample()
        {
            sPlayed.RemoveAll(a => a == null);
            foreach (Animation a in sPlayed.ToArray())
                if (a != null && a.enabled && a.gameObject.activeInHierarchy)
                    foreach (AnimationState s in a.mStates.ToArray()) s.Sample();
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() { foreach (AnimationState s in mStates) s.Stop(); }
        public void Stop(string name) { AnimationState s = Find(name); if (s != null) s.Stop(); }

        public bool isPlaying { get { return mStates.Exists(s => s.Running); } }
        public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.Running; }

        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        string mState;

        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName) { mState = stateName; }
        // Back to the default state, as a fresh animator starts.
        public void Rebind() { mState = null; }

        // The clip of the state last played (by name), else the controller's first clip.
        AnimationClip Current()
        {
            if (runtimeAnimatorController == null) return null;
            AnimationClip[] clips = runtimeAnimatorController.animationClips;
            foreach (AnimationClip c in clips)
                if (c != null && c.name == mState) return c;
            return clips.Length > 0 ? clips[0] : null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip c = Current();
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.length = c != null ? c.length : 0f;
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip c = Current();
            if (c == null) return new AnimatorClipInfo[0];
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.clip = c;
            return new AnimatorClipInfo[] { info };
        }
    }
}
