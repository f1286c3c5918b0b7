// Stand-in for Unity's MonoBehaviour: message state (Awake/OnEnable/Start), coroutines and Invoke timers run by FrameLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mEnableSent, mStarted;

        // Called while the object is active in the hierarchy: Awake once, then OnEnable if enabled.
        internal void Activate()
        {
            if (mDestroyed || !mGameObject.activeInHierarchy) return;
            if (!mAwoken)
            {
                mAwoken = true;
                FrameLoop.Send(this, "Awake");
                if (mDestroyed || !mGameObject.activeInHierarchy) return;
            }
            if (mEnabled && !mEnableSent)
            {
                mEnableSent = true;
                FrameLoop.Send(this, "OnEnable");
                if (!mStarted) FrameLoop.sPendingStart.Add(this);
            }
        }

        internal void Deactivate()
        {
            if (mEnableSent)
            {
                mEnableSent = false;
                FrameLoop.Send(this, "OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void EnabledChanged()
        {
            if (mDestroyed || !mAwoken || !mGameObject.activeInHierarchy) return;
            if (mEnabled) Activate();
            else if (mEnableSent)
            {
                mEnableSent = false;
                FrameLoop.Send(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FrameLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? FrameLoop.FindMethod(GetType(), methodName, value == null ? 1 : 0);
            IEnumerator routine = m == null ? null : FrameLoop.Call(this, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin(routine, methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            FrameLoop.sCoroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Finish();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in FrameLoop.sCoroutines.ToArray())
                if (c.mOwner == this && c.mMethod == methodName) c.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in FrameLoop.sCoroutines.ToArray())
                if (c.mOwner == this) c.Finish();
        }

        public void Invoke(string methodName, float time) { FrameLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { FrameLoop.AddInvoke(this, methodName, time, repeatRate); }
        /// <summary>
        /// Only the by-name forms of CancelInvoke and IsInvoking exist here; Unity also has
        /// parameterless overloads that cover every pending Invoke of the behaviour.
        /// </summary>
        public void CancelInvoke(string methodName) { FrameLoop.CancelInvokes(this, methodName); }

        public bool IsInvoking(string methodName)
        {
            foreach (FrameLoop.InvokeEntry e in FrameLoop.sInvokes)
                if (e.owner == this && e.method == methodName && !e.cancelled) return true;
            return false;
        }
    }
}
