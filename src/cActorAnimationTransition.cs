/*
 * Holds the settings for one animation change: the clip and animation names, whether it loops, a
 * cross-fade value and a normalized start time that defaults to 0.
 */
using UnityEngine;

public class cActorAnimationTransition {

	public string ClipName;
	public string AnimationName;
	public bool IsLoop;
	public float CrossFadeValue;
	public float NormalizedTime;

	public cActorAnimationTransition(string clipName,string  animName,bool isLoop, float crossfadeValue, float normalized_time = 0.0f)
	{
		ClipName = clipName;
		AnimationName = animName;
		IsLoop = isLoop;
		CrossFadeValue = crossfadeValue;
		NormalizedTime = normalized_time;
	}


}
