/*
 * Rank popup built from cEventPVPManager.EventPVPRank, so the rank list must exist before SetData
 * is called, as cUIEventPVPInfoList ensures after its fetch. SetData switches the empty notice on
 * or off and fills the scroll view.
 */
using UnityEngine;

/// <summary>
/// 이벤트PVP 순위를 보여준다.
/// </summary>
public class cUIEventPVPRankInfo : PopupBase
{
    [SerializeField]
    public UIDraggablePanel2                    RankInfoScrollView;     // 순위 리스트 panel.
    [SerializeField]
    public GameObject                           NoneRank;               // 순위 없음 텍스트.

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData()
    {
        // UI 설정. 
        BuildUI();

        // 순위 정보 설정.
        SetRankListScroll();
    }

    void BuildUI()
    {
        bool bIsNone = cEventPVPManager.Instance.EventPVPRank.ranking.Count <= 0;

        if (NoneRank != null)
        {
            NoneRank.SetActive(bIsNone);
        }
    }

    void SetRankListScroll()
    {
        RankInfoScrollView.Init(cEventPVPManager.Instance.EventPVPRank.ranking.Count, (UIListItem item, int index) =>
        {
            cUIEventPVPRankInfoListItem listItem = item.Target.GetComponent<cUIEventPVPRankInfoListItem>();

            listItem.SetData(cEventPVPManager.Instance.EventPVPRank.ranking[index]);

        });

        // Setting ScrollRatio to 0 moves the filled list back to its start.
        RankInfoScrollView.ScrollRatio = 0;
    }

    void doClose()
    {
        ClosePopup();
    }

}
