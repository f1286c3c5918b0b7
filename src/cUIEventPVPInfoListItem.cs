/*
 * One row of the event PVP list. SetData stores the event and shows its name plus one of the wait,
 * play or end markers, based on the manager's time checks. Update then refreshes the remaining
 * time label every half second. A click passes the event to ItemClickCallBack and highlights the
 * row.
 */
using UnityEngine;

/// <summary>
/// 이벤트PVP 리스트에 출력될 아이템.
/// </summary>
public class cUIEventPVPInfoListItem : cUIScrollListBase
{
    public delegate void EventPVPItemDelegate(tEventPVPData event_data);

    public EventPVPItemDelegate ItemClickCallBack;           // 아이템 클릭 delegate.

    public tEventPVPData        Data { get { return mData; } }

    [SerializeField]
    public UILabel[]            Name;                           // 이벤트 이름.
    [SerializeField]
    public UILabel[]            RemainTime;                     // 남은 시간.
    [SerializeField]
    public GameObject           WaitObject;
    [SerializeField]
    public GameObject           PlayObject;
    [SerializeField]
    public GameObject           EndObject;
    [SerializeField]
    public GameObject           Select;

    tEventPVPData               mData;
    /// <summary>
    /// Zero makes the first Update refresh the label at once.
    /// </summary>
    float                       mNextUpdateTime = 0f;

    public void SetData(tEventPVPData data)
    {
        mData = data;
        BuildUI();
    }

    /// <summary>
    /// The wait check runs first, then the play check; an event in neither phase shows the end
    /// marker.
    /// </summary>
    void BuildUI()
    {
        // 이벤트 PVP 이름 설정.
        for (int i = 0; i < Name.Length; ++i)
        {
            Name[i].text = mData.event_pvp_name;
        }

        // 이벤트 PVP 시간대 체크.
        if (cEventPVPManager.Instance.IsRemainTime( mData.event_pvp_seq , cEventPVPExceptionCheck.TimeExceptType.Wait ))
        {
            WaitObject.SetActive(true);
            PlayObject.SetActive(false);
            EndObject.SetActive(false);
        }
        else if (cEventPVPManager.Instance.IsRemainTime(mData.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.Play))
        {
            WaitObject.SetActive(false);
            PlayObject.SetActive(true);
            EndObject.SetActive(false);
        }
        else
        {
            WaitObject.SetActive(false);
            PlayObject.SetActive(false);
            EndObject.SetActive(true);
        }

        UpdateRemainTime();
    }

    /// <summary>
    /// Refreshes at most once per half second of game time; UpdateRemainTime reads mData, so
    /// SetData must run before the row updates.
    /// </summary>
    void Update()
    {
        if (mNextUpdateTime < Time.time)
        {
            mNextUpdateTime = Time.time + 0.5f;

            UpdateRemainTime();
        }
    }

    /// <summary>
    /// RemainTime[0] belongs to the wait phase and RemainTime[1] to the play phase; in the end
    /// phase neither label changes.
    /// </summary>
    void UpdateRemainTime()
    {
        if ( cEventPVPManager.Instance.IsRemainTime(mData.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.Wait))
        {
            RemainTime[0].text = LocalDefine.GetConcatString(Util.GetRemainTime(cEventPVPManager.Instance.GetRemainDate(mData.event_pvp_seq , true )), 
                                                " ", DataString.Get("UI_TEXT_REMAIN_WORD"));
        }
        else if (cEventPVPManager.Instance.IsRemainTime(mData.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.Play))
        {
            RemainTime[1].text = LocalDefine.GetConcatString(Util.GetRemainTime(cEventPVPManager.Instance.GetRemainDate(mData.event_pvp_seq, false)),
                                                " ", DataString.Get("UI_TEXT_REMAIN_WORD"));
        }
    }

    /// <summary>
    /// The callback runs before the row's own highlight; in cUIEventPVPInfoList that callback
    /// already sets the highlight on every row.
    /// </summary>
    void OnClickMenu()
    {
        // 클릭 전달.
        if (ItemClickCallBack != null)
        {
            ItemClickCallBack(mData);
        }

        ActiveSelect(true);
    }

    public void ActiveSelect(bool is_select)
    {
        if (Select != null)
            Select.SetActive(is_select);
    }
}
