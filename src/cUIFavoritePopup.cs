// Favorites popup: the favorite toggles (cFavoriteListItem) and the shortcut buttons of my favorites, kept up to date as favorites change.
using UnityEngine;

public class cUIFavoritePopup : PopupBase, IObserver
{
	public cMyFavoriteListItem[]	MyFavoriteItems;
	public UIGrid					MyFavoriteGrid;

	public cMyFavoriteListItem.ParamResultHandlerDelegate PrevGotoFavoriteCallback;

	public void SetData()
	{
		for (int i = 0; i < MyFavoriteItems.Length; i++)
		{
			MyFavoriteItems[i].PrevGotoFavoriteCallback = PrevGotoFavoriteCallback;
			MyFavoriteItems[i].OwnerPopup = this;
		}
		RefreshMyFavorite();
	}

	public void UpdateSubject(cSubjectParam param)
	{
		// 닫힌 뒤에도 관리자에 남아 있으므로 파괴된 뒤의 통지는 무시한다.
		if (this == null)
			return;
		if (param is cFavoriteTypeParam)
			RefreshMyFavorite();
	}

	private void RefreshMyFavorite()
	{
		for (int i = 0; i < MyFavoriteItems.Length; i++)
			MyFavoriteItems[i].Refresh();

		if (MyFavoriteGrid != null)
			MyFavoriteGrid.Reposition();
	}
}
