/*
 * Popup that lets the player pick one of three levels for a region, showing each level's search
 * time. The pick is sent back to cExploreStep1.chooseArea.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class cExploreStep1SelectArea : PopupBase
{
	cExploreStep1 mMain;
	int mRegion_Idx;
	public UILabel[] mLblTime = new UILabel[3];
	
	List<DataFormExplore> mFormList = new List<DataFormExplore>();
	
	public void setData(cExploreStep1 main, int region_idx)
	{
		mMain = main;
		mRegion_Idx = region_idx;
		// The table is queried by the one-based region number.
		mFormList = GameData.Instance.mExplore.toRegionList(mRegion_Idx + 1);
		
		for (int i = 0; i < 3; i++ )
		{
			// Each level spans six rows, so the labels read rows 0, 6 and 12.
			mLblTime[i].text = DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", mFormList[i * 6].local_search_time);
		}
	}

	void chooseArea(int level)
	{
		if(mMain == null) {
			return;
		}
		mMain.chooseArea(mRegion_Idx, level);
		ClosePopup();
	}
	
	public void doLv1()
	{
		chooseArea(1);
	}
	
	public void doLv2()
	{
		chooseArea(2);
	}
	
	public void doLv3()
	{
		chooseArea(3);
	}

	public override void ClosePopup()
	{
		for(int i=0; i<mMain.mRegionItems.Length; i++) {
			// Restores the slot actor markers that cExploreStep1 hid before opening this popup.
			mMain.mRegionItems[i].mActorPosParent.SetActive(true);
		}
		base.ClosePopup();
	}
}
