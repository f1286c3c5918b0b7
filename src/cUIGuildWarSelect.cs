/*
 * Guild war selection scene with a countdown: BuildUI picks the caption once and Update recomputes
 * the remaining time every frame, both branching on whether siege_open is 0.
 */
using UnityEngine;
using System.Linq;

public class cUIGuildWarSelect : SceneManager {
    #region UI Rules
    public GameObject mTopInfoObject;		// Inspector에서 셋팅되는 상단 정보창 prefab object

    public UILabel RemainText;
    public UILabel RemainTime;
    #endregion

    #region Mono Behaviour
    void Awake() {
    }

    void Start() {
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP);

        BuildUI();

        // 프레임 드랍!!
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    void Update() {
        UpdateTime();
    }
    #endregion

    #region UI Actions.
    void BuildUI() {
        if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_open == 0) {
            RemainText.text = DataString.Get("UI_LABEL_GUILD_WAR_NEXT_WAR_TIME");
        } else {
            RemainText.text = DataString.Get("UI_LABEL_GUILD_WAR_REMAINTIME");
        }
    }

    void UpdateTime() {
        if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_open == 0) {
            // A closed siege counts down to siege_start_dt, and any other siege_open value counts
            // down to siege_end_dt; Mathf.Max clamps a passed time to 0, so a start 30 seconds ago
            // shows zero instead of -30.
            RemainTime.text = UIUtil.GetTimeStringCustom(Mathf.Max(0, GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_start_dt - cTime.Now_Unix), 3, string.Empty);
        } else {
            RemainTime.text = UIUtil.GetTimeStringCustom(Mathf.Max(0, GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_end_dt - cTime.Now_Unix), 3, string.Empty);
        }
    }

    void doBack() {
        SceneChanger.LoadLevelPrev();
    }
    #endregion
}
