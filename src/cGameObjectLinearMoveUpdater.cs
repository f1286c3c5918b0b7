/*
 * Drives straight-line moves of transforms from one shared component. Instance finds or creates a
 * GameObject of a fixed name and attaches the component on first use. Callers build a cDataSpeed
 * (fixed speed) or a cDataTime (fixed duration) and pass it to Add, which first drops any earlier
 * move of the same transform. Update advances every entry each frame, collects the finished ones,
 * and removes them after the loop so the list is not changed while it is being walked.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGameObjectLinearMoveUpdater : MonoBehaviour
{
	/// <summary>
	/// Unity's null comparison treats a destroyed component as null, so the getter rebuilds the
	/// instance after it is destroyed.
	/// </summary>
	private static cGameObjectLinearMoveUpdater gInstance;
	
	private List<cData> mList = new List<cData>();
	
	private List<cData> mRemoveList = new List<cData>();
	
	public static cGameObjectLinearMoveUpdater Instance
	{
		get
		{
			if (gInstance == null)
			{
				string strGameObjectName = "GameObjectLinearMoveUpdater";
				
				GameObject updaterObject = GameObject.Find(strGameObjectName);
				
				if (updaterObject == null)
					updaterObject = new GameObject(strGameObjectName);
				
				gInstance = updaterObject.GetComponent<cGameObjectLinearMoveUpdater>();
				
				if (gInstance == null)
					gInstance = updaterObject.AddComponent<cGameObjectLinearMoveUpdater>();
			}
			
			return gInstance;
		}
	}
	
	/// <summary>
	/// Returns the first entry whose mover matches, or null if none does.
	/// </summary>
	public cData Get(Transform mMover)
	{
		return mList.Find(delegate(cData obj)
		                  {
			return obj.mMover == mMover;
		});
	}
	
	public void Add(cData data)
	{
		Stop(data.mMover);
		
		mList.Add(data);
	}
	
	public void Stop(Transform mover)
	{
		for (int i = 0; i < mList.Count; ++i)
		{
			if (mList[i].mMover == mover)
			{
				mList.RemoveAt(i);
				// Only the first match is removed; Add keeps one entry per mover, so that is
				// enough.
				break;
			}
		}
	}
	
	private void Update()
	{
		for (int i = 0; i < mList.Count; ++i)
		{
			mList[i].Update();
			if (mList[i].IsFinished)
				mRemoveList.Add(mList[i]);
		}
		for (int i = 0; i < mRemoveList.Count; ++i)
			mList.Remove(mRemoveList[i]);
		mRemoveList.Clear();
	}
	
	public delegate void FinishDelegate();
	
	public abstract class cData
	{
		public Transform mMover;
		public Vector3 mTargetPos;
		protected Vector3 mStartPos;
		public bool mIsLocal;
		protected float mDistance = 0;
		protected float mCurrentTime = 0;
		public bool IsFinished = false;
		protected cGameObjectLinearMoveUpdater.FinishDelegate mFinishCallback;

		public cData(Transform mover, Vector3 target_pos, bool is_local, cGameObjectLinearMoveUpdater.FinishDelegate finish_callback)
		{
			mMover = mover;
			mTargetPos = target_pos;
			mIsLocal = is_local;
			// The start is read when the data object is built, not when it is added, so the mover
			// should not be moved in between.
			if (is_local)
				mStartPos = mMover.localPosition;
			else
				mStartPos = mMover.position;
			mCurrentTime = 0;
			// cDataSpeed uses this distance to turn a speed into a lerp rate.
			mDistance = Vector3.Distance(mTargetPos, mStartPos);
			mFinishCallback = finish_callback;
		}

		public abstract void Update();
	}

	public class cDataSpeed : cData
	{
		public float mSpeed = 0;
		
		private float mLerp;
		
		public cDataSpeed(Transform mover, Vector3 target_pos, float speed, bool is_local = false, FinishDelegate finish_callback = null)
			: base(mover, target_pos, is_local, finish_callback)
		{
			mSpeed = speed;
			// mLerp is the fraction covered per second. For example, distance 10 at speed 5 gives
			// 0.5 per second, so t reaches 1 after 2 s. Zero distance uses a rate of 1.
			if (0.0f == mDistance)
				mLerp = 1.0f;
			else
				mLerp = mSpeed/mDistance;
		}

		public override void Update()
		{
			mCurrentTime += Time.deltaTime;
			
			float t = mLerp*mCurrentTime;
			bool is_finished = false;
			if (mMover != null)
			{
				if (mIsLocal)
				{
					mMover.localPosition = Vector3.Lerp(mStartPos, mTargetPos, t);
					// The move finishes once it is within 0.1 units, a little before t reaches 1.
					// Vector3.Lerp clamps t, so running past the end still lands on the target.
					if (Vector3.Distance(mTargetPos, mMover.localPosition) < 0.1f)
						is_finished = true;
				}
				else
				{
					mMover.position = Vector3.Lerp(mStartPos, mTargetPos, t);
					if (Vector3.Distance(mTargetPos, mMover.position) < 0.1f)
						is_finished = true;
				}
			}
			else
			{
				// With no mover there is no distance to test, so the move finishes when t reaches
				// 1.
				is_finished = t >= 1.0f;
			}
			
			if (is_finished)
			{
				// The entry is removed in the same frame, so the callback runs once.
				IsFinished = true;
				if (null != mFinishCallback)
					mFinishCallback();
			}
		}
	}

	public class cDataTime : cData
	{
		public float mTime = 0;

		public cDataTime(Transform mover, Vector3 target_pos, float time, bool is_local = false, FinishDelegate finish_callback = null)
			: base(mover, target_pos, is_local, finish_callback)
		{
			mTime = time;
		}

		public override void Update()
		{
			mCurrentTime += Time.deltaTime;
			
			// For example, a time of 0.5 s gives t = 0.5 after 0.25 s, halfway. A zero mTime gives
			// an infinite t, so the move completes on its first update.
			float t = mCurrentTime/mTime;
			if (mMover != null)
			{
				if (mIsLocal)
					mMover.localPosition = Vector3.Lerp(mStartPos, mTargetPos, t);
				else
					mMover.position = Vector3.Lerp(mStartPos, mTargetPos, t);
			}
			if (t >= 1.0f)
			{
				IsFinished = true;
				if (null != mFinishCallback)
					mFinishCallback();
			}
		}
	}
}
