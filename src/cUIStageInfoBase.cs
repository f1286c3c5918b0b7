/*
 * Base for stage info popups: cReward wraps one reward form row, and subclasses show and hide item
 * and hero tooltips.
 */
using UnityEngine;

public abstract class cUIStageInfoBase : PopupBase
{
	public class cReward
	{
		public DataFormRewardItemInfo form;
		public cReward(DataFormRewardItemInfo in_form)
		{
			form = in_form;
		}
	}

	public abstract void ShowTooltip(cUIStageInfoRewardItem reward_item);
	public abstract void HideTooltip();

	public abstract void ShowTooltipHero(DataFormHero form_hero);
	public abstract void HideTooltipHero(); 
}
