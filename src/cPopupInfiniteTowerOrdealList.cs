/*
 * Shows every ordeal stage in a scroll list laid out in reverse, so the last table entry sits in
 * row 0, and moves a background and a cloud layer with the scroll. Selection goes through
 * BuildDetailItems, which notifies the attached rows through a shared cSubject and plays a left or
 * right animation depending on direction. OnMoveStageDoor also tweens the scroll to the chosen
 * row. The current stage is clamped to the last defined stage wherever it is selected or labelled.
 * The reset button checks the remaining resets and the star balance, asks for confirmation and
 * sends the reset request; on success, RefreshSetting rebuilds everything from the updated global
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPopupInfiniteTowerOrdealList : SceneManager
{
    private int mSelectedStageID;

    public GameObject mTopInfoObject;

    public cUIInfiniteTowerOrdealDetailListItem[] DetailItems;
    public UIDraggablePanel2 StageListView;

    private cUIInfiniteListItemSubjectParam mSelectParam = new cUIInfiniteListItemSubjectParam();

    public UILabel MyBestDoor;

    private cSubject mSubject = new cSubject();

    public UISprite BG;
    public GameObject CloudParent;

    public UILabel RemainResetCount;

    public void AddObserver(IObserver observer)
    {
        mSubject.Attach(observer);
    }
    public void RemoveObserver(IObserver observer)
    {
        mSubject.Deatch(observer);
    }
    public void Notify(cSubjectParam param)
    {
        mSubject.Notify(param);
    }
    public void ClearObserver()
    {
        mSubject.Clear();
    }

    public override void Start()
    {
        base.Start();
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

        
        // Min keeps the selection inside the table. For example, current 31 with a last stage of
        // 30 selects 30.
        int current_stage_id = Mathf.Min(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id, GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id);
        mSelectedStageID = current_stage_id;

        // Sets the default reward index for the current stage before the UI is built.
        CheckBasicRewardIndex();

        BuildUI();
        // BuildUI's BuildDetailItems call sees no change from the stored selection and plays no
        // animation, so the detail item is filled here directly.
        OnMoveAnimationEvent();

        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public override void Update()
    {
        base.Update();
        OnMoveBG();
        OnMoveCloud();
    }

    /// <summary>
    /// Picks index 1 when the stage has fewer than two rewards or its second reward has type 0.
    /// Otherwise it picks index 0.
    /// </summary>
    private void CheckBasicRewardIndex() {
        int current_stage_id = Mathf.Min(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id, GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id);
        DataFormInfiniteOrdeal current_data = GameData.Instance.mInfiniteOrdeal.Get(current_stage_id);

        if (current_data.reward_info.Length < 2)
        {
            GlobalData.Instance.InfiniteShopInfo.SetSelectRewardIndex(1);
            return;
        }

        if (current_data.reward_info[1].type == 0)
        {
            GlobalData.Instance.InfiniteShopInfo.SetSelectRewardIndex(1);
        }
        else
        {
            GlobalData.Instance.InfiniteShopInfo.SetSelectRewardIndex(0);
        }
    }

    private void BuildUI()
    {
        int current_stage_id = Mathf.Min(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id, GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id);

        MyBestDoor.text = current_stage_id + DataString.Get("UI_DOOR_GATEWAY");
        // The remaining reset count fills the <>BATTLE_COUNT<> placeholder.
        RemainResetCount.text = DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT", "<>BATTLE_COUNT<>", GlobalData.Instance.UserInfo.InfiniteOrdealInfo.remain_reset_cnt);

        BuildStageScrollView();
        BuildDetailItems(current_stage_id);
    }

    /// <summary>
    /// The animation plays only when the stage changes. A lower id plays Infinity_Left and a higher
    /// id plays Infinity; for example, moving from 10 to 7 plays Infinity_Left.
    /// </summary>
    private void BuildDetailItems(int stage_id)
    {
        int previousStageID = mSelectedStageID;
        mSelectedStageID = stage_id;

        Notify(mSelectParam.Set(stage_id));

        if (stage_id != previousStageID)
        {
            string animation_name;
            if (stage_id < previousStageID)
            {
                animation_name = "Infinity_Left";
            }
            else
            {
                animation_name = "Infinity";
            }

            GetComponent<Animation>().Play(animation_name);
        }
    }

    public void OnMoveAnimationEvent()
    {
        // Public and parameterless. It fills only the second detail item with the current
        // selection.
        DetailItems[1].SetData(mSelectedStageID);
    }

    private void BuildStageScrollView()
    {
        ClearObserver();
        List<DataFormInfiniteOrdeal> data_list = GameData.Instance.mInfiniteOrdeal.toList();

        // Rows are reversed: row index maps to data_list[last_index - index]. With 30 stages, row
        // 0 shows the last entry and row 29 shows the first.
        int last_index = data_list.Count - 1;

        List<UIListItem> items = StageListView.Init(data_list.Count, (UIListItem item, int index) =>
        {
            cUIInfiniteTowerOrdealInfoListItem list_item = item.Target.GetComponent<cUIInfiniteTowerOrdealInfoListItem>();
            list_item.SetData(data_list[last_index - index], mSelectedStageID);

        });

        for (int i = 0; i < items.Count; i++)
        {
            cUIInfiniteTowerOrdealInfoListItem item = items[i].Target.GetComponent<cUIInfiniteTowerOrdealInfoListItem>();
            item.OnSelectCallback = (int stage_id) =>
            {
                BuildDetailItems(stage_id);        // 상세 갱신
                OnMoveStageDoor(stage_id);

            };
            AddObserver(item);
        }

        int current_stage_id = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id;
        // Stage id s is placed at list index s - 1, so its ratio is (last_index - (s - 1)) /
        // last_index. With 30 stages, current 30 gives 0 and current 1 gives 29/29 = 1. This uses
        // the unclamped current_stage_id.
        StageListView.ScrollRatio = (float)(last_index - (current_stage_id - 1)) / (data_list.Count - 1);
    }

    private void OnMoveBG()
    {
        float ratio = StageListView.ScrollRatio;
        // Only the upper half of the scroll moves the background. Ratios from 0 to 0.5 map to 0,
        // 0.75 maps to 0.5 and 1 maps to 1, so posY runs from -461 up to 461.
        ratio = Mathf.Clamp(ratio * 2.0f, 1.0f, 2.0f) - 1.0f;

        float posY = -461 + Mathf.Clamp((ratio * 922), 0, 922);
        BG.transform.localPosition = new Vector3(-4, posY, 0);

        // Above 0.5 the tint is fixed at 200/255. From ratio 0.5 down to 0 it rises linearly from
        // 200 to 255; for example, 0.25 gives -110 × 0.25 + 255 = 227.5.
        if (StageListView.ScrollRatio > 0.5f) {
            BG.color = new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f);
        }else{
            float tint = ((200.0f - 255.0f)/0.5f)*StageListView.ScrollRatio + 255.0f;
            BG.color = new Color(tint/255.0f, tint/255.0f, tint/255.0f);
        }
            
    }

    private void OnMoveCloud() {
        float ratio = StageListView.ScrollRatio;

        // The clouds sit at -3000 at ratio 0 and reach 0 at ratio 1; for example, 0.5 gives -1500.
        float posY = 3000 * ratio - 3000;
        CloudParent.transform.localPosition = new Vector3(0, posY, 0);
    }

    private void doClose()
    {
        GlobalData.Instance.CoreType = ECoreType.None;
        SceneChanger.LoadLevel("Lobby");
    }

    private void OnGotoMyBestDoor()
    {
        int current_stage_id = Mathf.Min(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id, GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id);
        // Goes through OnMoveStageDoor, which also updates the selection and the detail item.
        OnMoveStageDoor(current_stage_id);
    }

    private void OnMoveStageDoor(int stage_id)
    {
        List<DataFormInfiniteOrdeal> data_list = GameData.Instance.mInfiniteOrdeal.toList();
        int last_index = data_list.Count - 1;

        // The selection changes first, then the scroll tweens from its current ratio to the
        // target.
        BuildDetailItems(stage_id);
        float cur_ratio = StageListView.ScrollRatio;
        float target_ratio = (float)(last_index - (stage_id - 1)) / (data_list.Count - 1);

        float ratio = Mathf.Abs(cur_ratio - target_ratio);
        // Six seconds per full ratio span, so moving 0.25 takes 1.5 s.
        iTween.ValueTo(gameObject, iTween.Hash("from", cur_ratio, "to", target_ratio, "time", (1f * ratio) * 6, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateScrollRatio"));

    }

    private void OnResetButton() {
        int remain_reset_count = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.remain_reset_cnt;

        // The guards run in order. With no resets left, a notice is shown. With fewer stars than
        // reset_cost, the star charge popup opens. Only then is the yes/no confirmation shown.
        if (remain_reset_count <= 0) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_CHALLENGE_RESET_IMPOSSIBLE"));
            return;
        }

        // The same cost value fills the <>STAR<> placeholder of the confirmation text.
        int reset_cost = 5000;
        if (GlobalData.Instance.UserInfo.mStar < reset_cost) {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
            return;
        }

        PopupBase.ResultHandler reusult = () =>
        {
            ScreenLock.Instance.LockNetwork();
            // The lock is released on any outcome; RefreshSetting runs only on success.
            Protocol.OnFinish = (bool is_success) =>
            {
                ScreenLock.Instance.UnLock();

                if (is_success)
                {
                    RefreshSetting();
                }
            };

            Protocol.InfiniteOrdealReset(new tNetworkReceiver(this,
                    new cNetworkManager.ResultDelegate(ResultInfiniteOrdealReset),
                    cNetworkManager.ERetryType.ForceRetry));
        };
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_INFINITE_ORDEAL_ASK_RESET_DESC", "<>STAR<>", reset_cost), Popup.Type.YESNO).clickOk = reusult;
    }

    /// <summary>
    /// Error handling passes 0 as in the other handlers. On success it copies stage_id, reset_cnt
    /// and current_star from the response into the stored ordeal info and the star balance, then
    /// passes 1.
    /// </summary>
    private void ResultInfiniteOrdealReset(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        LitJson.JsonData response = res.ResultJson;

        int current_stage_id = (int)response["stage_id"];            // 무한의 탑 오르다 현재 도착한 스테이지 아이디
        int remain_reset_count = (int)response["reset_cnt"];                       // 초기화 가능 남은 횟수
        int current_star = (int)response["current_star"];                // 보유 별수량

        GlobalData.Instance.UserInfo.InfiniteOrdealInfo.UpdateCurrentStageId(current_stage_id);
        GlobalData.Instance.UserInfo.InfiniteOrdealInfo.UpdateResetCount(remain_reset_count);
        GlobalData.Instance.UserInfo.mStar = current_star;

        next_step_callback(1);
    }


    private void UpdateScrollRatio(float v)
    {
        StageListView.ScrollRatio = v;
    }

    /// <summary>
    /// Repeats the Start sequence: clamp the stage, select it, set the reward index, rebuild the UI
    /// and fill the detail item.
    /// </summary>
    private void RefreshSetting() {
        int current_stage_id = Mathf.Min(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id, GameData.Instance.mInfiniteOrdeal.GetLastData().stage_id);
        mSelectedStageID = current_stage_id;

        CheckBasicRewardIndex();

        BuildUI();
        OnMoveAnimationEvent();
    }
}
