/*
 * Shows hot lands under a landmark tab and a rare tab, using lists already held by
 * cNewLandManager.HotLandListInfo rather than a server query. OnChangeTab rebuilds the scroll view
 * only when the selected tab actually changes, and SetHotLandListInfoScroll re-reads the list for
 * the current tab each time it runs.
 */
using System.Collections.Generic;

public class cUIPopupNewLandHotList : PopupBase
{
	public UIDraggablePanel2 HotScrollView;

	public UIToggle LandMarkButton;

	public UIToggle RareButton;

	private bool m_isLandMarkTab = true;

	private List<cHotLandInfo> m_listCurrentHotLandInfo = new List<cHotLandInfo>();

	public override void Awake()
	{
		base.Awake();
	}

	private void SetCurrentHotLandList()
	{
		if (m_isLandMarkTab)
		{
			m_listCurrentHotLandInfo = cNewLandManager.Instance.HotLandListInfo.GetLandMarkHotLand();
		}
		else
		{
			m_listCurrentHotLandInfo = cNewLandManager.Instance.HotLandListInfo.GetRareHotLand();
		}
	}

	public void SetHotLandListInfoScroll()
	{
		HotScrollView.RemoveAll();
		SetCurrentHotLandList();
		// An empty list leaves the view cleared with no rows.
		if (m_listCurrentHotLandInfo.Count != 0)
		{
			HotScrollView.Init(m_listCurrentHotLandInfo.Count, delegate(UIListItem item, int index)
			{
				cUINewLandHotListItem listItem = item.Target.GetComponent<cUINewLandHotListItem>();
				listItem.SetData(m_listCurrentHotLandInfo[index]);
			});
			HotScrollView.ScrollRatio = 0f;
		}
	}

	public void OnChangeTab()
	{
		bool isLandMarkTab = m_isLandMarkTab;
		if (LandMarkButton.value)
		{
			isLandMarkTab = true;
		}
		else
		{
			isLandMarkTab = false;
		}
		if (isLandMarkTab != m_isLandMarkTab)
		{
			m_isLandMarkTab = isLandMarkTab;
			SetHotLandListInfoScroll();
		}
	}

	private void OnCancelButton()
	{
		ClosePopup();
	}
}
