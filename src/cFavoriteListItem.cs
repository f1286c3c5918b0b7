/*
 * Shows one of two child groups for a single favorite type, depending on whether that type is in
 * the user's own favorites list. It registers with the favorites manager as an observer on Start
 * and unregisters on OnDestroy, and only a cFavoriteTypeParam for its own type refreshes the
 * display.
 */
using System;

using UnityEngine;

public class cFavoriteListItem : MonoBehaviour, IObserver
{
    public cFavoriteStorage.FavorateType mType;

    public GameObject ContainMyFavoriteParent;
    public GameObject NotContainMyFavoriteParent;

	void Start()
	{
        // 영웅 즐겨찾기 리스트의 갯수가 열려있을 때 갱신 
		cFavoritesManager.Instance.AddObserver( this );

        // 최초 셋팅 
        SetActiveUI();
	}

	void OnDestroy()
	{
		cFavoritesManager.Instance.RemoveObserver( this );
	}

    /// <summary>
    /// 영웅 즐겨찾기 타입을 내 즐겨찾기로 추가합니다.
    /// </summary>
    private void AddMyFavorite()
    {
        if (IsPossibleAddMyFavorite() == false)
        {
            return;
        }

        cFavoritesManager.Instance.AddMyFavorite(mType);
    }

    private void RemoveMyFavorite()
    {
        cFavoritesManager.Instance.RemoveMyFavorite(mType);
    }

    private void SetActiveUI()
    {
        // 나의 즐겨찾기 포함된 것 On
        ContainMyFavoriteParent.SetActive(cFavoritesManager.Instance.HasMyFavorite(mType));

        // 나의 즐겨찾기 포함되지 않은 것 On
        NotContainMyFavoriteParent.SetActive(!cFavoritesManager.Instance.HasMyFavorite(mType));
    }

    private bool IsPossibleAddMyFavorite()
    {
        // With 10 or more favorites already stored, adding is refused and a notice popup is shown.
        const int MyFavoriteCap = 10;
        if (cFavoritesManager.Instance.GetMyFavoriteListCount() >= MyFavoriteCap)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_FAVORATE_NOT_ADD"));
            return false;
        }

        return true;
    }

    public void UpdateSubject(cSubjectParam param)
    {
        // Other notification kinds are ignored.
        if (param is cFavoriteTypeParam)
        {
            UpdateFavoriteType(param as cFavoriteTypeParam);
        }
    }
	
	private void UpdateFavoriteType( cFavoriteTypeParam param )
	{
        // Changes to other favorite types are ignored.
        if (param.FavoriteType == mType)
        {
		    SetActiveUI();
        }
	}
}
