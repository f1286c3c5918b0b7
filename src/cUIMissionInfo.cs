/*
 * Shows a stage's name and mission text, plus the user's progress toward a clear-count reward for
 * the stage's field. SetData stores the stage, looks up its mission and the field's reward record,
 * then UpdateUI fills the labels, the progress bar and the nested reward box.
 * DoGetFieldClearCountReward claims the reward once the clear count reaches the required count. It
 * locks the screen, queues a claim request and then a field-info refresh, and redraws through
 * UpdateUI when the queue finishes successfully. The press and release handlers show or hide the
 * reward box's tooltip.
 */
using System;
using UnityEngine;

public class cUIMissionInfo : MonoBehaviour
{
    delegate void MissionDetailDelegate();
    
    public UILabel StageName;
    public UILabel MissionDesc;
    public UILabel SubMissionDesc;
    public UILabel ClearCount;
    public UIProgressBar ClearBar;
    public GameObject DontGetReward;

    /// <summary>
    /// Serializable so the inspector can assign its widgets; shows one reward as an item, equip or
    /// hero, with a tooltip that holds the reward's name.
    /// </summary>
    [Serializable]
    public class cUIReward
    {
        public GameObject Parent;
        public GameObject Hero;
        public UITexture HeroIcon;
        public UISprite HeroGrade;
        public GameObject Item;
        public UISprite ItemIcon;
        public UILabel ItemCount;
        public GameObject Equip;
        public UISprite EquipIcon;
        public UISprite EquipGrade;

        public GameObject ToolTipParent;
        public UILabel ToolTip;
        
        /// <summary>
        /// Set only by SetReward for the three known reward types; any other type leaves the
        /// previous name in place.
        /// </summary>
        private string mName;

        public String Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Turns on only the child object that matches target_type and fills its icon and tooltip
        /// from game data. Any other type hides the parent and all three children, and leaves the
        /// tooltip text and mName unchanged.
        /// </summary>
        public void SetReward(cFieldClearCountRewardInfo.FieldClearReward reward)
        {
            if (reward.target_type == Types.REWARD_TYPE_ITEM)
            {
                Parent.SetActive(true);
                Item.SetActive(true);
                Hero.SetActive(false);
                Equip.SetActive(false);
                DataFormItem formItem = GameData.Instance.mItems.Get(reward.target_info_no);
                ItemIcon.spriteName = formItem.icon;
                // The shown count is the per-item amount times the reward count, so item_amount 10
                // and target_cnt 3 display "30".
                ItemCount.text = (formItem.item_amount * reward.target_cnt).ToString();
            
                ToolTip.text = formItem.name;
                mName = formItem.name;
            }
            else if (reward.target_type == Types.REWARD_TYPE_EQUIP)
            {
                Parent.SetActive(true);
                Item.SetActive(false);
                Hero.SetActive(false);
                Equip.SetActive(true);
                DataFormEquip formEquip = GameData.Instance.mEquip.Get(reward.target_info_no);
                EquipIcon.spriteName = formEquip.mIcon;
                EquipGrade.spriteName = cEquipInfo.GetIconGrade(formEquip.mGrade);
                // Resizes the widget to match the grade sprite that was just assigned.
                EquipGrade.MakePixelPerfect();
            
                ToolTip.text = formEquip.mName;
                mName = formEquip.mName;
            }
            else if (reward.target_type == Types.REWARD_TYPE_HERO)
            {
                Parent.SetActive(true);
                Item.SetActive(false);
                Hero.SetActive(true);
                Equip.SetActive(false);
                DataFormHero formHero = GameData.Instance.mHeros.GetHero(reward.target_info_no);
                HeroIcon.mainTexture = Util.getFaceTex(formHero);
                HeroGrade.spriteName = cHeroInfo.GetIconGrade(formHero.grade);
                HeroGrade.MakePixelPerfect();
            
                ToolTip.text = formHero.mRealName;
                mName = formHero.mRealName;
            }
            else
            {
                Parent.SetActive(false);
                Item.SetActive(false);
                Hero.SetActive(false);
                Equip.SetActive(false);
            }
        }

        public void OnBoxPress()
        {
            ToolTipParent.SetActive(true);
        }
        
        public void OnBoxRelease()
        {
            ToolTipParent.SetActive(false);
        }
    }
    
    public cUIReward Reward;
    
    DataFormStage mStageData;
    
    DataFormMission mMissionData;

    cFieldClearCountRewardInfo mFieldClearCountReward;

    /// <summary>
    /// Built by UpdateUI and reused as the reward name in the claim popup, so it holds text only
    /// after UpdateUI has run with a non-null reward record.
    /// </summary>
    string mSubMissiongString;
    
    public void SetData(DataFormStage form)
    {
        mStageData = form;
        
        mMissionData = GameData.Instance.mMission.Get(mStageData.mission_info_no);
        
        // Can be null; UpdateUI and the claim guard both check for this.
        mFieldClearCountReward = GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.GetFieldClearCountRewardInfo(mStageData.field_info_no);
        UpdateUI();
    }
    
    private void UpdateUI()
    {
        StageName.text = LocalDefine.GetConcatString(mStageData.stage_name, " <ffff00>(", mMissionData.mission_name, ")<->");
        MissionDesc.text = mMissionData.mission_desc;
        
        // With no reward record, the sub-mission label, count and bar keep whatever they showed
        // before.
        if(mFieldClearCountReward != null)
        {
            DataFormField formField = GameData.Instance.mField.Get(mStageData.field_info_no);
            mSubMissiongString = LocalDefine.GetConcatString(formField.worldName, " ", mFieldClearCountReward.field_clear_reward_cnt, DataString.Get("UI_LABEL_FIELD_CLEAR_COUNT"));
            SubMissionDesc.text = mSubMissiongString;
            ClearCount.text = LocalDefine.GetConcatString(mFieldClearCountReward.field_clear_cnt, "/", mFieldClearCountReward.field_clear_reward_cnt);
            // Casting to float before dividing avoids integer division, so 3 of 5 clears gives 0.6
            // instead of 0.
            ClearBar.value = (float)mFieldClearCountReward.field_clear_cnt / mFieldClearCountReward.field_clear_reward_cnt;
            // The "can't get reward" marker stays visible while the count is below the
            // requirement: shown at 3/5, hidden at 5/5.
            DontGetReward.SetActive(mFieldClearCountReward.field_clear_cnt < mFieldClearCountReward.field_clear_reward_cnt);
        }
        
        if(Reward != null && mFieldClearCountReward != null)
        {
            Reward.SetReward(mFieldClearCountReward.field_clear_reward);
        }
    }

    void DoGetFieldClearCountReward()
    {
        // Same threshold as the marker in UpdateUI, so a claim is only sent when that marker is
        // hidden.
        if (mFieldClearCountReward == null || mFieldClearCountReward.field_clear_cnt < mFieldClearCountReward.field_clear_reward_cnt)
        {
            return;
        }
        
        // UpdateUI runs as the success callback, so it redraws from the record that
        // ResultGetFieldClearCountReward has just replaced.
        GetFieldClearCountReward(UpdateUI);
    }
    
    private void GetFieldClearCountReward(MissionDetailDelegate success_callback = null)
    {
        // The screen stays locked until Protocol.OnFinish runs, which unlocks it whatever the
        // outcome.
        ScreenLock.Instance.LockNetwork();

        // Assigned before the requests are queued. The callback runs only when is_success is true,
        // so a failed queue unlocks without redrawing.
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success && success_callback != null)
            {
                success_callback();
            }
        };
        
        // Both requests use ForceRetry and are queued in this order, so the clear info is fetched
        // after the claim.
        Protocol.GetFieldClearReward(mStageData.field_info_no, new tNetworkReceiver(this, ResultGetFieldClearCountReward, cNetworkManager.ERetryType.ForceRetry));
        
        Protocol.FieldClearInfo(mStageData.field_info_no, new tNetworkReceiver(this, ResultFieldClearInfo, cNetworkManager.ERetryType.ForceRetry));

    }
    
    /// <summary>
    /// On status 200 this shows the reward popup and replaces the stored record with the server's
    /// next reward, then reports 1. Global errors report 0 at once; any other error reports 0 only
    /// after the user dismisses the error popup.
    /// </summary>
    void ResultGetFieldClearCountReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        switch (res.Status)
        {
            case 200:
            {
                GlobalData.Instance.RewardSimpleBySingleReward(DataString.Get("UI_LABEL_REWARD"), DataString.Get("UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>", mSubMissiongString), res.ResultJson["field_clear_reward"]);

                GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.UpdateFieldClearCountRewardInfoByTarget(mStageData.field_info_no, res.ResultJson["next_field_clear_reward"]);
				
                next_step_callback(1);
            }
                break;
            default:
            {
                if (res.is_global_error)
                {
                    next_step_callback(0);   
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
						              DataString.GetNetErrMsg(res),
						              Popup.Type.OK).clickOk = 
						delegate()
	                	{ 
							next_step_callback(0);
	                	};                    
                }
            }
            break;
        }
    }
    
    void ResultFieldClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        switch (res.Status)
        {
            case 200:
            {
                // Adds the field clear data returned by the server to the user's reward info.
                GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.Add(res.ResultJson);

                next_step_callback(1);
            }
                break;
            default:
            {
                if (res.is_global_error)
                {
                    next_step_callback(0);   
                }
                else
                {
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
						              DataString.GetNetErrMsg(res),
						              Popup.Type.OK).clickOk = 
						delegate()
	                	{ 
							next_step_callback(0);
	                	};                    
                }
            }
            break;
        }
    }
    
    /// <summary>
    /// Forwards to Reward without a null check, unlike UpdateUI, so Reward must be assigned.
    /// </summary>
    void OnBoxPress()
    {
        Reward.OnBoxPress();
    }
    
    void OnBoxRelease()
    {
        Reward.OnBoxRelease();
    }
}
