// Stand-in for Unity's coroutine and yield instruction types; FrameLoop resumes each coroutine when what it yielded is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool mDone;
        internal float mProgress;
        public bool isDone { get { return mDone; } }
        public float progress { get { return mProgress; } }
        /// <summary>
        /// This class only stores the flag; in Unity, setting it false on a scene load holds
        /// progress at 0.9 and keeps isDone false until it is set back.
        /// </summary>
        public bool allowSceneActivation = true;

        internal AsyncOperation(bool done) { mDone = done; mProgress = done ? 1f : 0f; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly string mMethod;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        object mWait;
        int mWaitFrame;
        float mWaitUntil;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            mOwner = owner;
            mMethod = method;
            mStack.Push(routine);
        }

        internal void Finish()
        {
            if (mDone) return;
            mDone = true;
            foreach (Coroutine c in FrameLoop.sCoroutines.ToArray())
                if (!c.mDone && c.mWait == this) c.Advance();
        }

        internal bool Ready(int phase)
        {
            int frame = Time.frameCount;
            if (mWait is WaitForEndOfFrame) return phase == FrameLoop.PhaseEnd && frame >= mWaitFrame;
            if (mWait is WaitForFixedUpdate) return phase == FrameLoop.PhaseFixed && frame >= mWaitFrame;
            if (phase != FrameLoop.PhaseUpdate || frame < mWaitFrame) return false;
            if (mWait is WaitForSeconds) return Time.time >= mWaitUntil;
            if (mWait is Coroutine) return ((Coroutine)mWait).mDone;
            if (mWait is AsyncOperation) return ((AsyncOperation)mWait).isDone;
            if (mWait is CustomYieldInstruction) return !((CustomYieldInstruction)mWait).keepWaiting;
            return true;
        }

        // Runs the routine (and the routines it yields) up to its next wait.
        internal void Advance()
        {
            while (!mDone)
            {
                if (mOwner.mDestroyed || !mOwner.gameObject.activeInHierarchy) { Finish(); return; }
                if (mStack.Count == 0) { Finish(); return; }
                IEnumerator top = mStack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!moved) { mStack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { mStack.Push((IEnumerator)y); continue; }
                mWait = y;
                mWaitFrame = Time.frameCount + 1;
                if (y is WaitForEndOfFrame && FrameLoop.sPhase != FrameLoop.PhaseEnd) mWaitFrame = Time.frameCount;
                if (y is Coroutine) mWaitFrame = Time.frameCount;
                if (y is WaitForSeconds) mWaitUntil = Time.time + ((WaitForSeconds)y).mSeconds;
                return;
            }
        }
    }
}
