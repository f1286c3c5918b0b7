/// <summary>
/// Lists damage history entries from cNewLandManager in a reused-row scroll view;
/// SetHistoryListScroll clears the list and, when data exists, binds each row index to its entry
/// and scrolls back to the start.
/// </summary>
public class cUIPopupNewLandDamageHistory : PopupBase
{
	public UIDraggablePanel2 HistoryScrollView;

	public override void Awake()
	{
		base.Awake();
	}

	public void SetHistoryListScroll()
	{
		HistoryScrollView.RemoveAll();
		if (cNewLandManager.Instance.GetDamageHistoryData() != null && cNewLandManager.Instance.GetDamageHistoryData().Count != 0)
		{
			HistoryScrollView.Init(cNewLandManager.Instance.GetDamageHistoryData().Count, delegate(UIListItem item, int index)
			{
				cUINewLandHistoryListItem history_item = item.Target.GetComponent<cUINewLandHistoryListItem>();
				history_item.SetData(cNewLandManager.Instance.GetDamageHistoryData()[index]);
			});
			HistoryScrollView.ScrollRatio = 0f;
		}
	}

	private void OnCancelButton()
	{
		ClosePopup();
	}
}
