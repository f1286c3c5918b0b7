// Notice of the stage picked in the infinite tower stage lists.
public class cUIInfiniteListItemSubjectParam : cSubjectParam
{
	public int StageID;

	public cUIInfiniteListItemSubjectParam Set(int stage_id)
	{
		StageID = stage_id;
		return this;
	}
}
