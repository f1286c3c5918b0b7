/*
 * Drives animator events by elapsed time. While unpaused, each frame adds deltaTime and hands the
 * total to every event. It then drops and destroys the events queued for removal, and destroys
 * itself once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class cActorAnimatorTimer : MonoBehaviour {

	public List<cActorAnimatorEvent> Events = new List<cActorAnimatorEvent>();
	private List<cActorAnimatorEvent> RemoveEvents = new List<cActorAnimatorEvent>();

	public bool Pause = true;

	private float mCurrent = 0f;

	public static cActorAnimatorTimer Instance
	{
		get {

			// Every access creates a new GameObject with a fresh timer, and nothing is cached.
			GameObject go = new GameObject("ActorAnimatorTimer");

			cActorAnimatorTimer timer = go.AddComponent<cActorAnimatorTimer>();

			return timer;
			}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Pause == true)
			return;


		mCurrent += Time.deltaTime;

		Notify ();

		if (Events.Count == 0) 
		{
			Destroy(gameObject);
		}

	}

	private void Notify()
	{

		for (int i=0; i<Events.Count; i++) {

			Events[i].UpdateTime (this, mCurrent);
		}

		// Removal waits until after the loop, so events can ask to be removed while Events is
		// still being walked by index.
		if (RemoveEvents.Count > 0) {
			for(int i=0; i<RemoveEvents.Count; i++)
			{
				Events.Remove(RemoveEvents[i]);
				DestroyImmediate(RemoveEvents[i]);
			}



			RemoveEvents.Clear();
		}

	}

	public void Reset()
	{
		mCurrent = 0;
		Pause = true;
		for (int i=0; i<Events.Count; i++) 
		{
			DestroyImmediate(Events[i]);
		}		
		
		Events.Clear ();
	}

	public void AddEvent(cActorAnimatorEvent evt)
	{
		Events.Add (evt);
	}

	public void RemoveEvent(cActorAnimatorEvent evt)
	{


		RemoveEvents.Add (evt);




	}

	public void Sort()
	{
		// Orders events by ascending frame, so events on earlier frames are notified first.
		Events.Sort ((x, y) => x.Data.frame.CompareTo (y.Data.frame));
	}
}
