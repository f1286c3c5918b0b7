/*
 * Lobby header for the event PVP in cEventPVPManager.CurrEventPVPSeq. BuildUI fills the title,
 * description, rank and participant count and chooses the join or battle ready button, and Update
 * refreshes the remaining time twice a second. Every method looks the event up by that sequence,
 * so the sequence must be in the event list.
 */
using UnityEngine;

public class cUIEventPVPLobbyInfo : MonoBehaviour {
    [SerializeField]
    public UILabel                  Title;                              // 이벤트PVP 제목.
    [SerializeField]
    public UILabel                  MyRank;                             // 내 순위.
    [SerializeField]
    public UILabel                  TotalCount;                         // 참여 인원.
    [SerializeField]
    public UILabel                  Desc;                               // 출전 보스 정보.
    [SerializeField]
    public UILabel                  RemainTime;                         // 남은시간.
    [SerializeField]
    public GameObject               JoinButton;                         // 참여버튼.
    [SerializeField]
    public GameObject               BattleReadyButton;                  // 출전 버튼.

    float mNextUpdateTime = 0;

    public void BuildUI()
    {
        Title.text = cEventPVPManager.Instance.EventPVPList.GetEventPVPData(cEventPVPManager.Instance.CurrEventPVPSeq).event_pvp_name;
        
        // Rank and participant count need both the detail data and participation, otherwise
        // fallback texts appear; the <>RANK<> and <>NO<> markers in the strings are replaced by
        // the numbers.
        if (cEventPVPManager.Instance.EventPVPDetail != null && 
            cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
        {
            MyRank.text     = DataString.Get("UI_TEXT_RANK", "<>RANK<>", cEventPVPManager.Instance.EventPVPDetail.my_rank);
            TotalCount.text = DataString.Get("UI_LABEL_PERSON_NUMBER", "<>NO<>", cEventPVPManager.Instance.EventPVPDetail.join_user_cnt);
        }
        else
        {
            MyRank.text     = DataString.Get("UI_TEXT_RANK_NOTHING");
            TotalCount.text = DataString.Get("UI_TEXT_UNKNOWN");
        }

        Desc.text       = cEventPVPManager.Instance.EventPVPList.GetEventPVPData(cEventPVPManager.Instance.CurrEventPVPSeq).event_pvp_desc;
        SetReadyButton();
    }

    /// <summary>
    /// Only participation decides here: a participant gets the battle ready button, and anyone else
    /// gets the join button.
    /// </summary>
    void SetReadyButton()
    {
        // 출전 여부에 따라 버튼 활성화.
        // 참여한 조건하에서만 가능하다. 아니면 다시 로비에서 출전하도록 해야함.
        if (cEventPVPManager.Instance.IsParticipate(cEventPVPManager.Instance.CurrEventPVPSeq))
        {
            JoinButton.SetActive(false);
            BattleReadyButton.SetActive(true);
        }
        else
        {
            JoinButton.SetActive(true);
            BattleReadyButton.SetActive(false);
        }
    }

    void Update()
    {
        if (mNextUpdateTime < Time.time)
        {
            mNextUpdateTime = Time.time + 0.5f;

            // 남은시간 갱신.
            UpdateRemainTime();
        }
    }

    /// <summary>
    /// In the wait phase the time comes from GetRemainDate with true, in the play phase with false;
    /// after both phases the label keeps its last text.
    /// </summary>
    void UpdateRemainTime()
    {
        // 화면단 체크.
        tEventPVPData data = cEventPVPManager.Instance.EventPVPList.GetEventPVPData(cEventPVPManager.Instance.CurrEventPVPSeq);

        // 이벤트 PVP 시간대 체크.
        if (cEventPVPManager.Instance.IsRemainTime(data.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.Wait))
        {
            RemainTime.text = Util.GetRemainTime(cEventPVPManager.Instance.GetRemainDate(data.event_pvp_seq, true));
        }
        else if (cEventPVPManager.Instance.IsRemainTime(data.event_pvp_seq, cEventPVPExceptionCheck.TimeExceptType.Play))
        {
            RemainTime.text = Util.GetRemainTime(cEventPVPManager.Instance.GetRemainDate(data.event_pvp_seq, false));
        }
    }
}
