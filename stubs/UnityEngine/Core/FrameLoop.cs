// The stand-in's frame loop (what Unity's player loop does): the player and the tests call Step/Run/Reset. Also Unity's Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public static class FrameLoop
    {
        internal const int PhaseNone = 0, PhaseFixed = 1, PhaseUpdate = 2, PhaseLate = 3, PhaseEnd = 4;

        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time, rate;
            public bool cancelled;
        }

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> sPendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> sPendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        internal static int sPhase;
        internal static bool sQuitRequested;
        static bool sQuitSent;
        static float sFixedTime;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Runs one frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, Invoke, end of frame, Destroy.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // The real-time clock here advances by the step given to Step, not by wall-clock time
            // as it does in Unity.
            Time.realtimeSinceStartup += deltaTime;
            // The scaled delta is never capped at maximumDeltaTime, so one long step can run any
            // number of fixed updates; Unity caps deltaTime, and the fixed-step catch-up, at that
            // value.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            SceneManagement.SceneManager.LoadPending();
            RunStarts();

            float frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && sFixedTime + Time.fixedDeltaTime <= Time.time)
            {
                sFixedTime += Time.fixedDeltaTime;
                // Only deltaTime is switched for the fixed steps, so Time.time keeps the frame's
                // value inside FixedUpdate; Unity reports the fixed-step time there instead.
                Time.deltaTime = Time.fixedDeltaTime;
                sPhase = PhaseFixed;
                Broadcast("FixedUpdate");
                RunCoroutines(PhaseFixed);
            }
            Time.deltaTime = frameDelta;

            sPhase = PhaseUpdate;
            Broadcast("Update");
            RunCoroutines(PhaseUpdate);
            Animation.Sample();
            sPhase = PhaseLate;
            Broadcast("LateUpdate");
            RunInvokes();
            sPhase = PhaseEnd;
            RunCoroutines(PhaseEnd);
            sPhase = PhaseNone;
            ProcessDestroys();
            if (sQuitRequested) Quit();
        }

        // Runs frames until Application.Quit was called or the frames run out; true when the game quit.
        public static bool Run(int frames, float deltaTime)
        {
            for (int i = 0; i < frames && !sQuitRequested; i++) Step(deltaTime);
            if (sQuitRequested) Quit();
            return sQuitRequested;
        }

        // Destroys every object and clears time, scene, quit and cached asset state (for tests).
        public static void Reset()
        {
            DestroyAll();
            sObjects.Clear();
            sBehaviours.Clear();
            sPendingStart.Clear();
            sPendingDestroy.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            Animation.sPlayed.Clear();
            sPhase = PhaseNone;
            sQuitRequested = sQuitSent = false;
            sFixedTime = 0f;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            SceneManagement.SceneManager.Reset();
            Resources.sCache.Clear();
            PlayerPrefs.sValues = null;
            Application.sLogCallback = null;
            Application.sOpenedUrls.Clear();
            Screen.SetResolution(1280, 720, true);
        }

        static void Quit()
        {
            if (sQuitSent) return;
            sQuitSent = true;
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
                if (!mb.mDestroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationQuit");
            DestroyAll();
        }

        static void DestroyAll()
        {
            foreach (GameObject go in sObjects.ToArray())
                if (!go.mDestroyed && go.transform.parent == null) go.DestroyTree(true);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && sPendingStart.Count > 0; pass++)
            {
                MonoBehaviour[] list = sPendingStart.ToArray();
                sPendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.mDestroyed || mb.mStarted || !mb.mEnableSent) continue;
                    mb.mStarted = true;
                    IEnumerator routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            int count = sBehaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = sBehaviours[i];
                if (mb.mDestroyed || !mb.mStarted || !mb.mEnableSent) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, 0);
                if (m != null) Call(mb, m, null);
            }
        }

        static void RunCoroutines(int phase)
        {
            for (int i = 0; i < sCoroutines.Count; i++)
            {
                Coroutine c = sCoroutines[i];
                if (!c.mDone && c.Ready(phase)) c.Advance();
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            sInvokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void CancelInvokes(Component owner, string method)
        {
            foreach (InvokeEntry e in sInvokes)
                if (e.owner == owner && (method == null || e.method == method)) e.cancelled = true;
        }

        static void RunInvokes()
        {
            int count = sInvokes.Count;
            for (int i = 0; i < count; i++)
            {
                InvokeEntry e = sInvokes[i];
                if (e.cancelled || Time.time < e.time) continue;
                if (e.owner.mDestroyed) { e.cancelled = true; continue; }
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, 0);
                if (e.rate > 0f) e.time += e.rate; else e.cancelled = true;
                if (m == null)
                {
                    e.cancelled = true;
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                }
                else Call(e.owner, m, null);
            }
            sInvokes.RemoveAll(e => e.cancelled);
        }

        static void ProcessDestroys()
        {
            while (sPendingDestroy.Count > 0)
            {
                Object[] list = sPendingDestroy.ToArray();
                sPendingDestroy.Clear();
                foreach (Object o in list) Object.DestroyNow(o);
            }
            sObjects.RemoveAll(go => go.mDestroyed);
            sBehaviours.RemoveAll(mb => mb.mDestroyed);
        }

        // Finds a method by name and parameter count on the script's own classes (any visibility, inherited), cached per type.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            Dictionary<string, MethodInfo> cache;
            if (!sMethods.TryGetValue(type, out cache)) sMethods[type] = cache = new Dictionary<string, MethodInfo>();
            string key = name + "/" + args;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
            cache[key] = found;
            return found;
        }

        internal static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            return m == null ? null : Call(mb, m, null);
        }

        // Calls a script method; an exception is logged and the loop goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
    }
}
