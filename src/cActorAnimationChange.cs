// Notice of the animation clip an actor just started.
public class cActorAnimationChange : cSubjectParam
{
	public string AnimName;

	public cActorAnimationChange(string anim_name)
	{
		AnimName = anim_name;
	}

	public void SetAnim(string anim_name)
	{
		AnimName = anim_name;
	}
}
