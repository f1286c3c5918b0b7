/*
 * Shows a story dialogue as a stage event. The constructor loads the story group for
 * STAGE_EVENT_STORY_TYPE and the target number. Play shows it and calls Finish from the dialog
 * box's completion callback, and UnLoad releases the actors of the group's current story entry.
 */
using UnityEngine;


public class cStageEventComponentStory : cStageEventComponent
{
	private const int STAGE_EVENT_STORY_TYPE = 99;
	cStoryDialogData.cStoryGroupData mDialogue;
	public cStageEventComponentStory(int target_no) : base(target_no)
	{ 
		mDialogue = cStoryDataLoader.LoadStoryGroup(STAGE_EVENT_STORY_TYPE, mTargetNo);
	}
	public override void Play()
	{

		// OnComplete is a single static callback, so it is set just before the story is shown and
		// replaces any earlier callback.
		cStoryDialogBox.OnComplete = () => {
			Finish();
		};
		cStoryDialogBox.showStory(mDialogue, true);
	}
	
	public override void UpdateSubject(cSubjectParam param)
	{
	}

	public override void PreLoad()
	{
		if( mDialogue == null ) {
			return;
		}

		DataFormStoryGroup form = mDialogue.CurrentForm;
		if( form == null )
		{
			return ;
		}
	}

	public override void UnLoad()
	{
		if( mDialogue == null ) {
			return;
		}

		DataFormStoryGroup form = mDialogue.CurrentForm;
		if( form == null )
		{
			return ;
		}

		cStoryDataLoader.ActorUnload( cStoryDataLoader.LoadStoryData(form.select_type, mDialogue.StoryType, form.story_no) );
	}
}
