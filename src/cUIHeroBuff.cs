/*
 * Lists the current hero buff events in a scroll view. SetData sizes the view to the event list,
 * binds each row's cUIHeroBuffItem to its index and entry, and then scrolls back to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIHeroBuff : PopupBase
{
    public UIDraggablePanel2 mScrollView;

	public override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{
	
	}

    public void SetData()
    {
        List<cEventManager.cHeroBuffEventData> data = GlobalData.Instance.mEventManager.HeroBuffEventList;

        mScrollView.Init(data.Count, (item, index) =>
        {
            cUIHeroBuffItem hbi = item.Target.GetComponent<cUIHeroBuffItem>();
            hbi.SetData(index, data[index]);
        });

        mScrollView.ScrollRatio = 0;
    }

    private void doClose()
    {
        ClosePopup();
    }

}
