/*
 * Plays a random talk animation, talk_01 to talk_10, with the sound of the matching index, then
 * returns the skeleton to a looping idle when it completes.
 */
using UnityEngine;
using Spine;

public class cSkeletalAnimationController : MonoBehaviour {

	public SkeletonAnimation targetAnimation;

	public void PlayAnimation()
    {
        if (targetAnimation != null)
        {
            // The int overload of Random.Range excludes 2172.
            int index = Random.Range(2162, 2172);
            ESoundManager.Instance.Play(index, false);
            int returnIndex = index - 2161;
            string str = "talk_" + returnIndex.ToString("D2");
            targetAnimation.AnimationName = str;
			targetAnimation.loop = false;
            targetAnimation.state.Complete += OnComplete;
        }
    }

	public void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
		if (targetAnimation != null)
		{
            targetAnimation.loop = true;
            targetAnimation.AnimationName = "idle";
		}
    }
}
