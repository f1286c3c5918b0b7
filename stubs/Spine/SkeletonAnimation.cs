// Stand-in for the Spine runtime's SkeletonAnimation renderer: keeps the animation name, loop flag and state; plays and draws nothing.
using UnityEngine;
using Spine.Unity;

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop;
	public Spine.AnimationState state = new Spine.AnimationState();

	string mAnimationName;
	Spine.AnimationState.EventDelegate mEventFunc;

	public string AnimationName
	{
		get { return mAnimationName; }
		set { mAnimationName = value; }
	}

	/// <summary>
	/// Keeps the handler for the skeleton's animation events.
	/// </summary>
	public void SetAnimationEventFunc(Spine.AnimationState.EventDelegate func)
	{
		mEventFunc = func;
	}
}
