/*
 * Base for one step of a stage event. A step is built with a target number, loaded with PreLoad,
 * run with Play and released with UnLoad, and it reports completion through OnFinishCallback.
 */
using UnityEngine;

public abstract class cStageEventComponent : IObserver
{
	public delegate void FinishDelegate();
	public FinishDelegate OnFinishCallback;
	
	protected int mTargetNo;
	
	public cStageEventComponent(int target_no)
	{
		mTargetNo = target_no;
	}
	
	protected void Finish()
	{
		// The callback is cleared before it is called, so it runs once per assignment even if it
		// triggers Finish again.
		if (OnFinishCallback != null) {
			FinishDelegate d = OnFinishCallback;
			OnFinishCallback = null;
			d();
		}
	}
	
	public abstract void Play();
	public abstract void UpdateSubject(cSubjectParam param);
	public abstract void PreLoad();
	public abstract void UnLoad();
}
