/*
 * Fires one animation event. The timer passes elapsed seconds, and once they reach the event's
 * frame the receiver gets the param. The event then leaves the timer and returns any pooled
 * object.
 */
using UnityEngine;

public class cActorAnimatorEvent : MonoBehaviour {

	public DataFormAnimationEvent Data;

	public float MaxLength;

	public float FrameRate = 30f;

	private cActorEventReceiver mReceiver;

	void Awake()
	{
		mReceiver = transform.gameObject.GetComponent<cActorEventReceiver>();
	}

	public void UpdateTime(cActorAnimatorTimer timer, float t)
	{
		if (this == null || gameObject == null) {
			RemoveEvent(timer);
			return;
		}


		// Seconds are turned into frames here. At t = 0.5 and 30 fps that gives frame 15, so an
		// event on frame 15 or earlier fires.
		if (t * FrameRate >= Data.frame) {

			if(t <= MaxLength+1 && mReceiver != null)
				mReceiver.Global(Data.param);

			RemoveEvent (timer);
		} 
	}

	private void RemoveEvent(cActorAnimatorTimer timer)
	{
		timer.RemoveEvent (this);

		if (this == null || gameObject == null) {
			return;
		} 

		cPoolObject comp = gameObject.GetComponent<cPoolObject> ();

		if (comp != null)
		{
			cObjectPoolManager.Instance.removeActiveEffect(comp);
			comp.Complete();
		}

	}
}
