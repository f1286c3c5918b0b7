/*
 * Maps a stage event detail's numeric type to the component that plays it, passing on the detail's
 * target_no.
 */
using UnityEngine;

public class cStageEventComponentFactory
{
	public static cStageEventComponent Get(DataFormStageEvent.cDetailInfo info)
	{
		cStageEventComponent ret = null;
		// Types 1 to 9 each create a component; any other type returns null, which callers must
		// handle.
		switch(info.type)
		{
		case 1: ret = new cStageEventComponentStory(info.target_no); break;
		case 2: ret = new cStageEventComponentBattle(info.target_no); break;
		case 3: ret = new cStageEventComponentCamera(info.target_no); break;
		case 4: ret = new cStageEventComponentEffect(info.target_no); break;
		case 5: ret = new cStageEventComponentHeroChange(info.target_no); break;
		case 6: ret = new cStageEventComponentSound(info.target_no); break;
		case 7: ret = new cStageEventComponentMove(info.target_no); break;
		case 8: ret = new cStageEventComponentFade(info.target_no); break;
		case 9: ret = new cStageEventComponentUI(info.target_no); break;
		}
		return ret;
	}
}
