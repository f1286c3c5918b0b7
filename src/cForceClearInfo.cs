/*
 * Sends a forced-clear request for a stage and count, and applies what the server returns to the
 * global user data. RunForceClear locks the screen and sends the request.
 * ResultDungeonForceClearUse parses the response into the global UserInfo.ForceClearInfo: the use
 * counters plus a cForceClearResult. It also updates the field clear-count rewards. On success,
 * UpdateData copies that stored result into the user: lord level and exp, gold, AP, honor and
 * red-ball items, each stage reward, and any talent points gained. ShowForceClearResult later
 * opens a popup from the same stored result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = UnityEngine.Object;

public class cForceClearInfo
{
    public delegate void ForceClearResultDelegate();
    
    public int forced_clear_stage_use_cnt;
    public int forced_clear_stage_max_cnt;

    public cForceClearResult result;
    
    /// <summary>
    /// Uses left, computed as max minus used; for example max 5 and used 2 gives 3. Nothing clamps
    /// it, so it goes negative if the use count ever exceeds the max.
    /// </summary>
    public int remain_cnt
    {
        get
        {
            return forced_clear_stage_max_cnt - forced_clear_stage_use_cnt;
        }
    }
    
    public void Build(JsonData json_data)
    {
        forced_clear_stage_use_cnt = (int)json_data["forced_clear_stage_use_cnt"];
        forced_clear_stage_max_cnt = (int)json_data["forced_clear_stage_max_cnt"];
    }

    /// <summary>
    /// The server sends the counters and the reward data in one object, so both are read from the
    /// same json_data. Each call replaces the previous result with a new instance.
    /// </summary>
    public void BuildResult(JsonData json_data)
    {
        Build(json_data);

        result = new cForceClearResult();
        result.Build(json_data);
    }
    
    /// <summary>
    /// The screen is locked before the request, and every branch of the finish handler unlocks it.
    /// On success the callback runs before UnLock, so it executes while the screen is still locked.
    /// Protocol.OnFinish is a single slot that is reassigned on each call.
    /// </summary>
    public void RunForceClear(int stage_info_no, int count, ForceClearResultDelegate callback)
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            if (is_success)
            {
                // UpdateData reads the result that ResultDungeonForceClearUse stored on the global
                // UserInfo.ForceClearInfo, so the response handler must have run first.
                UpdateData();

                if (callback != null)
                {
                    callback();

                    ScreenLock.Instance.UnLock();
                }
                else
                {
                    ScreenLock.Instance.UnLock();
                }
            }
            else
            {
                ScreenLock.Instance.UnLock();
            }
        };
        Protocol.DungeonForceClearUse(stage_info_no, count, new tNetworkReceiver(this, ResultDungeonForceClearUse, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Only status 200 counts as success. Global errors go straight to the next step with 0 and
    /// show no popup. Any other error shows an OK popup and continues with 0 only after the user
    /// presses OK. On success the result is built on the global user's ForceClearInfo, not on this
    /// instance, and the step continues with 1.
    /// </summary>
    void ResultDungeonForceClearUse(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int local_error_code = res.Status;
        if (local_error_code != 200)
        {
            if (res.is_global_error)
            {
                // 글로벌 처리 에러
                next_step_callback(0);
                return;
            }

            // 일반 처리 에러
            Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            popup.clickOk = delegate()
            {
                next_step_callback(0);
            };
            return;
        }

        JsonData res_data = res.ResultJson;

        cUserInfo user_info = GlobalData.Instance.UserInfo;

        cForceClearInfo info = user_info.ForceClearInfo;
        info.BuildResult(res_data);
        // Field clear-count rewards are updated for cFieldData.lastFieldNo from the same response
        // data.
        GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.UpdateFieldClearCountRewardInfoByCount(cFieldData.lastFieldNo, res_data);

        next_step_callback(1);
    }

    /// <summary>
    /// Gold, AP, AP charge time and max AP are overwritten with the server's current values, not
    /// added to. Item rewards, equipment and heroes are added one by one through AddReward.
    /// </summary>
    void UpdateData()
    {
        cUserInfo user_data = GlobalData.Instance.UserInfo;
        cForceClearInfo info = user_data.ForceClearInfo;

        cForceClearResult result = info.result;

        user_data.LordInfo.Level = result.lord_level;
        user_data.LordInfo.Exp = result.lord_exp;

        user_data.mGold = result.current_gold;
        user_data.mAp = result.current_ap;
        user_data.mApUpdateTime = result.ap_charge_dt;
        user_data.mApMax = result.max_ap;

        user_data.AddItem(result.honor_item_no, 10601, result.current_honor);
        // The red-ball item is added only when the server gives it an item number above zero.
        if (result.current_red_ball_no > 0)
        {
            user_data.AddItem(result.current_red_ball_no, 50006, result.current_red_ball);
        }

        List<cForceClearResult.cStageRewardInfo.cRewardInfo> rewards = result.GetAllReward();
        for (int i = 0; i < rewards.Count; i++)
        {
            AddReward(rewards[i]);
        }

        int level = LocalDefine.GetLordLevel(result.prev_lord_exp);
        if (level < result.lord_level)
        {
            user_data.TalentSectionManager.TotalPoint += (result.lord_level - level);
        }
    }
    
    /// <summary>
    /// Creates the result popup under the popup event handler's object and hands it the stored
    /// result, so BuildResult must have run before this.
    /// </summary>
    public void ShowForceClearResult()
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        cForceClearInfo info = user_info.ForceClearInfo;

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_Sweep");
        GameObject inst = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        var popup = inst.GetComponent<cUIPopupForceClearResult>();
        popup.SetData(info.result);
    }

    /// <summary>
    /// Type 1 adds an item, 2 adds equipment and 40 adds a hero. Type 30 is what cCardInfo produces
    /// for a gold card; it adds nothing here because gold is set from current_gold in UpdateData.
    /// Any other type is ignored.
    /// </summary>
    void AddReward(cForceClearResult.cStageRewardInfo.cRewardInfo reward)
    {
        switch (reward.target_type)
        {
            case 1:
                AddItem(reward.target_no, reward.target_info_no, reward.target_cnt);
                break;
            case 2:
                AddEquip(reward.target_no, reward.target_info_no, reward.target_cnt, reward.extra_additive_info_no);
                break;
            case 30:
                // no op
                break;
            case 40:
                AddHero(reward.target_no, reward.target_info_no);
                break;
        }
    }

    void AddItem(int item_no, int item_info_no, int count)
    {
        cItemInfo new_item = new cItemInfo(item_no, item_info_no, true);
        new_item.mCount = count;

        GlobalData.Instance.UserInfo.AddItem(new_item);
    }
    
    /// <summary>
    /// If no equipment data form exists for item_info_no, the reward is skipped with no message.
    /// </summary>
    void AddEquip(int item_no, int item_info_no, int count, int[] extra_additive_info_no)
    {
        DataFormEquip data_form_equip = GameData.Instance.mEquip.Get(item_info_no);
        if (null != data_form_equip)
        {
            cEquipInfo equ = new cEquipInfo(
                item_no,
                data_form_equip,
                0,
                0,
                0,
                count,
                cEquipInfo.INIT_SOCKET_ITEMS,
                0,
                0,
                cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
                extra_additive_info_no,
                true);
            GlobalData.Instance.UserInfo.AddEquip(equ, true);
        }
    }

    /// <summary>
    /// The hero is added only when a hero data form exists for hero_info_no; otherwise the reward
    /// is dropped.
    /// </summary>
    void AddHero(int hero_no, int hero_info_no)
    {
        DataFormHero form = cDataUtil.GetDataFormHero(hero_info_no);
        if (null != form)
        {
            GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);
        }
    }
}
