/*
 * Forwards each OnMoveAnimationEvent it receives to every Target object by SendMessage, tolerating
 * objects that lack a receiver.
 */
using UnityEngine;

public class AnimationEventBroadcaster : MonoBehaviour {
	
	public GameObject[] Target;
	
	void OnMoveAnimationEvent()
	{
		for (int i = 0; i < Target.Length; i++)
		{
			Target[i].SendMessage("OnMoveAnimationEvent", SendMessageOptions.DontRequireReceiver);	
		}
	}
}
