// Shortcut button of one of my favorites in the favorites popup: shown while the type is a favorite; a click closes the popup and goes there.
using UnityEngine;

public class cMyFavoriteListItem : MonoBehaviour
{
	// 이동하기 전에 할 일 (예: 파티 저장). 끝나면 callback 을 불러 이동을 잇는다.
	public delegate void ParamResultHandlerDelegate(PopupBase.ResultHandler callback);

	// 즐겨찾기 번호 = 이동할 곳 (cGotoNavigationManager.ENavigationInfo)
	public cFavoriteStorage.FavorateType mType;

	public ParamResultHandlerDelegate PrevGotoFavoriteCallback;
	public PopupBase OwnerPopup;

	public void Refresh()
	{
		gameObject.SetActive(cFavoritesManager.Instance.HasMyFavorite(mType));
	}

	void OnClick()
	{
		PopupBase.ResultHandler go = delegate ()
		{
			if (OwnerPopup != null)
				OwnerPopup.ClosePopup();
			cNavigationManager.Instance.GotoNavigation((cGotoNavigationManager.ENavigationInfo)(int)mType);
		};

		if (PrevGotoFavoriteCallback != null)
			PrevGotoFavoriteCallback(go);
		else
			go();
	}
}
