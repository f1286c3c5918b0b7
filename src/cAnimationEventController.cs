/*
 * Runs one-shot timed callbacks on a single scene object. AddTimeNoification queues a subject with
 * a delay, and Update measures real elapsed time with TimeHelper.realtimeSinceStartup. DoUpdate
 * then advances every subject, fires each whose elapsed time reaches its delay, and drops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class cAnimationEventController : MonoBehaviour
{
    public delegate void TimeDelegate();

    public class cAnimationTimerSubject
    {
        public float Time;
        public float CurrentTime;
        public TimeDelegate Callback;

        public void Update(float delta)
        {
            CurrentTime += delta;
        }

        /// <summary>
        /// A Time of 0 or less counts as done on the first update.
        /// </summary>
        public bool IsDone { get { return CurrentTime >= Time; } }
    }
    private static cAnimationEventController _instance = null;

    private float mPrevTime = 0;
    private List<cAnimationTimerSubject> mTimeNotiList = new List<cAnimationTimerSubject>();
    private List<cAnimationTimerSubject> mRemoveTimeNotiList = new List<cAnimationTimerSubject>();

	//--------------------------------------------------------------------------------------------------
	//	Property, Action
	//--------------------------------------------------------------------------------------------------
	public static cAnimationEventController Instance
    {
        get
        {
            // Reuses a scene object named "AnimationEventController" and its component when
            // present, and creates either one only if it is missing.
            if (_instance == null)
            {
                GameObject newGameObject = GameObject.Find("AnimationEventController");
                if (newGameObject == null)
                    newGameObject = new GameObject("AnimationEventController");

                _instance = newGameObject.GetComponent<cAnimationEventController>();
                if (_instance == null)
                    _instance = newGameObject.AddComponent<cAnimationEventController>();
            }

            return _instance;
        }
    }
    
    //--------------------------------------------------------------------------------------------------
    //	Unity Function
    //--------------------------------------------------------------------------------------------------
    private void Start()
    {
        mPrevTime = TimeHelper.realtimeSinceStartup;
    }

    private void Update()
    {
        float current = TimeHelper.realtimeSinceStartup;

        // Delta is real time since the previous Update, or since Start on the first frame.
        DoUpdate(current - mPrevTime);

        mPrevTime = current;
    }

    //--------------------------------------------------------------------------------------------------
    //	Functions
    //--------------------------------------------------------------------------------------------------
    void DoUpdate(float delta)
    {
        // Count is read on every pass, so a subject added by a callback is also advanced this
        // frame. Finished subjects are removed after the loop so indices stay valid while
        // iterating; each callback runs once and must be non-null.
        for (int i = 0; i < mTimeNotiList.Count; ++i)
        {
            mTimeNotiList[i].Update(delta);
            if (mTimeNotiList[i].IsDone == true)
            {
                mTimeNotiList[i].Callback();
                mRemoveTimeNotiList.Add(mTimeNotiList[i]);
            }
        }

        for (int i = 0; i < mRemoveTimeNotiList.Count; ++i)
        {
            mTimeNotiList.Remove(mRemoveTimeNotiList[i]);
        }

        mRemoveTimeNotiList.Clear();
    }

    public void AddTimeNoification(float time, TimeDelegate callback)
    {
        // The subject starts from zero elapsed time; when several finish on the same frame, their
        // callbacks fire in the order they were added.
        cAnimationTimerSubject obj = new cAnimationTimerSubject();
        obj.Callback = callback;
        obj.Time = time;
        obj.CurrentTime = 0;
        mTimeNotiList.Add(obj);
    }
}
