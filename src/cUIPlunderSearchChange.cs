/*
 * A popup where the player picks a search category and the choice is broadcast to the category
 * items. Start registers each SearchTypeItem as an observer, hooks up its touch callback, then
 * selects WATER_STONE. Each later touch goes through SetSearchType, which stores the type, passes
 * it to cNewLandManager and notifies every observer with a cSearchTypeParam. ClosePopup detaches
 * the items again.
 */
using UnityEngine;

public class cUIPlunderSearchChange : PopupBase
{
    public delegate void PlunderSearchChangeDelegate(); //검색 완료 callback delegate

    public PlunderSearchChangeDelegate AfterPaidSearchCallback; //유료 검색 완료 콜백

    public cUISearchTypeItem[] SearchTypeItem;

    cNewLandManager.SearchType mSearchType; //현재 검색 카테고리 type

    private cSubject mNotifier = new cSubject();

    public void AddObserver(IObserver observer)
    {
        mNotifier.Attach(observer);
    }

    public void RemoveObserver(IObserver observer)
    {
        mNotifier.Deatch(observer);
    }

    public void NotifyObserver(cSubjectParam param)
    {
        mNotifier.Notify(param);
    }

    public void ClearObserver()
    {
        mNotifier.Clear();
    }

    public void SetSearchType(cNewLandManager.SearchType search_type) //카테고리 타입 설정
    {
        mSearchType = search_type;
        cNewLandManager.Instance.SetSearchItemType(search_type);
        NotifyObserver(new cSearchTypeParam(search_type));
    }

    void Start()
    {
        SetSearchTypeItem();
        SetSearchType(cNewLandManager.SearchType.WATER_STONE);
    }

    void SetSearchTypeItem()
    {
        // Items must be attached before Start calls SetSearchType, or the first WATER_STONE
        // selection would reach none of them.
        for (int index = 0; index < SearchTypeItem.Length; index++)
        {
            AddObserver(this.SearchTypeItem[index]);
            this.SearchTypeItem[index].TouchItemCallback = TouchItemCallback;
        }
    }

    void TouchItemCallback(cNewLandManager.SearchType search_type)
    {
        SetSearchType(search_type);
    }

    void OnPaidSearchButton()
    {
    }

    public override void ClosePopup()
    {
        base.ClosePopup();

        for (int i = 0; i < SearchTypeItem.Length; i++)
        {
            RemoveObserver(this.SearchTypeItem[i]);
        }
    }

}
