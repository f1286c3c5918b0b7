/*
 * Popup listing recent PVP results from GlobalData's history list in a scroll view, one item per
 * entry, scrolled to the top.
 */
using UnityEngine;

public class cPopupPVPHistory : PopupBase
{
	public UIDraggablePanel2 HistoryScrollView;

	public override void Awake()
	{
		base.Awake();
	}

	public void setData()
	{
		// 최근 결과 리스트
		SetHistoryListScroll();
	}

	private void SetHistoryListScroll()
	{
		// CurrentHistory is cleared before the list is built.
		GlobalData.Instance.CurrentHistory = null;
		HistoryScrollView.Init(GlobalData.Instance.ColosseumHistoryList.list.Count, 
		delegate(UIListItem item, int index){
			cUIPVPHistoryListItem cComp = item.Target.GetComponent<cUIPVPHistoryListItem>();
			cComp.SetData( GlobalData.Instance.ColosseumHistoryList.list[index] );
		});
		HistoryScrollView.ScrollRatio = 0.0f;
	}

	void doClose(){ ClosePopup();}
}
