/*
 * Both callbacks act on the top popup, which must be a cPopupHeroDetailHeroMerge because the
 * as-cast yields null otherwise. AddCallbackDoBack queues the popup's ClosePopup and its
 * mMain.doBack as restore steps. AddHeroTag tags the first hero choice whose hero_no equals value.
 */
using UnityEngine;

public class TutoCallback10809 : TutoCallbackBase
{
	public override cUITutorial.TutorialCallbackDelegate[] GetCallback()
	{
		return new cUITutorial.TutorialCallbackDelegate[]
		{
			AddCallbackDoBack,
			AddHeroTag
		};
	}

	private void AddCallbackDoBack(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cPopupHeroDetailHeroMerge ui = PopupBase.GetTopPopup() as cPopupHeroDetailHeroMerge;
		
		cTutorialCallbackManager.RestoreCallbackList.Add(ui.ClosePopup);
		cTutorialCallbackManager.RestoreCallbackList.Add(ui.mMain.doBack);
		
		next_tuto_callback.Invoke();
	}

	private void AddHeroTag(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutorialCallbackDelegate next_tuto_callback)
	{
		cPopupHeroDetailHeroMerge ui = PopupBase.GetTopPopup() as cPopupHeroDetailHeroMerge;

		cHeroChoiceBig[] HeroChoiceBig = ui.mHeroDetailHeroListMerge.HeroChoiceBig;
		
		// Scans the HeroChoiceBig array. The first match gets focus_tag; if nothing matches, no
		// tag is set and the step still continues.
		for(int n = 0; n < HeroChoiceBig.Length; n++)
		{
			if(HeroChoiceBig[n].mHeroInfo.hero_no == value)
			{
				HeroChoiceBig[n].BG.tag = focus_tag;
				
				break;
			}
		}

		next_tuto_callback.Invoke();
	}
}
