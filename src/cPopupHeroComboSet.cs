/*
 * Fills a scroll-list popup with one combo-set row per combo skill and passes a row's chosen hero
 * numbers on to a subscriber. SetData stores the list and entry type, then builds the rows. Each
 * row gets this popup, its combo skill and the entry type, and its change-set callback returns
 * through DoChangeSetCallback to OnChangeSetDelegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPopupHeroComboSet : PopupBase
{
	public	UIDraggablePanel2	mSetScrollView;
	
	List<DataFormComboSkill>	mComboList;
	
	cUIComboSetItem.EnterType	mEnterType;
	
	
	public void SetData(List<DataFormComboSkill> combo_list, cUIComboSetItem.EnterType e_type)
	{
		mComboList = combo_list;
		mEnterType = e_type;
		
		MakeSetList();
	}
	
	
	void MakeSetList()
	{
		mSetScrollView.Init(mComboList.Count, delegate(UIListItem item, int index)
		{
			cUIComboSetItem cs_item = item.Target.GetComponent<cUIComboSetItem>();
			cs_item.SetData(this, mComboList[index], mEnterType);
			cs_item.OnHeroChangeSetCallback = new cUIHeroManagementController.HeroChangeSetDelegate(DoChangeSetCallback);
		});
		
		mSetScrollView.ScrollRatio = 0.0f;
	}
	
	void DoChangeSetCallback(List<int> insert_hero_no_list)
	{
		// The subscriber is optional; without one, the row's hero list is dropped.
		if(OnChangeSetDelegate != null)
		{
			OnChangeSetDelegate(insert_hero_no_list);
		}
	}
	
	void doClose()
	{
		ClosePopup();
	}

	public  cUIHeroManagementController.HeroChangeSetDelegate OnChangeSetDelegate;
}
