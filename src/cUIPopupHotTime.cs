/*
 * Lists today's in-progress hot-time events from the event manager in a scroll view. Each bound
 * row component is kept by its index in mHotTimeList, and the scroll ratio is reset to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIPopupHotTime : PopupBase {

	public UIDraggablePanel2 mScrollView;

	private cUIHotTimeItem[] mHotTimeList;
	public override void Start () 
	{
		base.Start();
	}

	void Update()
	{
	}

	public void SetData()
	{
		List<cEventManager.cHotTimeEventData> show_list = 
			GlobalData.Instance.mEventManager.GetTodayHotTimeEventListProgress();

		int show_cnt=show_list.Count;
		// The array is sized to the event count. The bind delegate fills it by row index.
		mHotTimeList = new cUIHotTimeItem[show_cnt];

		mScrollView.Init(show_cnt, delegate(UIListItem item, int index) {

            cUIHotTimeItem comp = item.Target.GetComponent<cUIHotTimeItem>();
	
			cEventManager.cHotTimeEventData event_data = show_list[index];		
			
			comp.setData(index, event_data);

			mHotTimeList[index] = comp;
		});

		mScrollView.ScrollRatio = 0;
	}

	void doClose()
	{
		ClosePopup();
	}
}
