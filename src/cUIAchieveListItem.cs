/*
 * One row of the achievement list. setData fills in the icon, texts, a progress bar with a
 * "current / needed" label and the reward display, and shows one of three buttons based on the
 * achievement's completion flags. Clicking the reward button passes the row to its listener's
 * popupBaseClick. The navigation button jumps to another screen and, once that screen closes,
 * reloads achievements and fires NavigationPrevClosedCallback a single time. Both clicks do
 * nothing when the daily reward is already complete.
 */
using UnityEngine;

public class cUIAchieveListItem : cUIScrollListBase
{
    [SerializeField] public UISprite mSprIcon;
    [SerializeField] public UILabel mLblAchieveName;
    [SerializeField] public UILabel mLblAchieveDesc;
    [SerializeField] public UISlider mSlider;
    [SerializeField] public UISprite mSprSliderBackground;
    [SerializeField] public UILabel mLblSlider;
    [SerializeField] public UISprite mRewardIcon;
    [SerializeField] public UILabel mRewardCount;
    [SerializeField] public UILabel mRewardName;

    /// <summary>
    /// Listener passed in by setData; doClick sends clicks to it.
    /// </summary>
    private cPopupBaseListener mMain;
    public cAchieveItem mAchieveItem;

    public GameObject mRewardButtonObject;
    public GameObject mNotRewardButtonObject;
    
    [SerializeField] public GameObject mGOComplete;
    [SerializeField] public UILabel mLblCompleteDate;

    public GameObject NavigationButton;
    public UIWidget[] NavigationWidgets;

    /// <summary>
    /// Called once after the navigated screen closes, then cleared; cUIAchieve sets it to its
    /// RefreshUI.
    /// </summary>
    public System.Action NavigationPrevClosedCallback = null;

    [SerializeField] 
    public GameObject ToolTipParent;

    private bool mbCompleteListItem = false;

    public void setData(cPopupBaseListener main, cAchieveItem item, bool isCompleteListItem)
    {
        this.mMain = main;
        this.mbCompleteListItem = isCompleteListItem;

        {
            // The completion overlay shows when the daily reward is done or all stages are
            // cleared. The date label, if present, is always cleared.
            if (item.IsDailyRewardComplete == true || item.IsAllClear == true)
            {
                this.mGOComplete.SetActive(true);
            }
            else
            {
                this.mGOComplete.SetActive(false);
            }

            if (this.mLblCompleteDate != null)
            {
                this.mLblCompleteDate.text = string.Empty;
            }
        }

        this.mAchieveItem = item;
        this.mSprIcon.spriteName = item.IconName;
        this.mLblAchieveName.text = item.Name;
        this.mLblAchieveDesc.text = item.Descrption;

        // Example: needCnt 10 and CurrentValue 14 clamp to 10, so the bar is full and the label
        // reads "10 / 10". For InfoNo in either listed range no clamping happens, so the label
        // reads "14 / 10" while the bar is still capped at 1 below.
        float maxVal = item.form.needCnt;
        float curVal = item.CurrentValue;

        if (
            (400 <= mAchieveItem.InfoNo && mAchieveItem.InfoNo <= 419)
            || (222 <= mAchieveItem.InfoNo && mAchieveItem.InfoNo <= 241))
        {
        }
        else
        {
            if (curVal > maxVal)
            {
                curVal = maxVal;
            }
        }


        // A finished daily reward always shows a full bar.
        if (item.IsDailyRewardComplete)
        {
            curVal = maxVal;
        }

        float f = curVal / maxVal;
        if (f > 1) f = 1;

        this.SetActiveRewardButton(item.IsComplete);
        // Only claimable rows get bright reward colours; the daily-complete and in-progress
        // branches set the same grey shades.
        if (item.IsComplete)
        {
            this.mRewardIcon.color = Color.white;
            this.mRewardCount.color = new Color(255.0f / 255.0f, 249.0f / 255.0f, 141.0f / 255.0f);
            if (this.mRewardName != null)
            {
                this.mRewardName.color = new Color(255.0f / 255.0f, 249.0f / 255.0f, 141.0f / 255.0f);
            }
        }
        else if (item.IsDailyRewardComplete)
        {
            this.mRewardIcon.color = new Color(156.0f / 255.0f, 156.0f / 255.0f, 156.0f / 255.0f);
            this.mRewardCount.color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
            if (this.mRewardName != null)
            {
                this.mRewardName.color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
            }
        }
        else
        {
            this.mRewardIcon.color = new Color(156.0f / 255.0f, 156.0f / 255.0f, 156.0f / 255.0f);
            this.mRewardCount.color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
            if (this.mRewardName != null)
            {
                this.mRewardName.color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
            }
        }

        this.mSlider.value = f;
        // Both values are truncated to whole numbers for the label, for example 2.7 shows as 2.
        this.mLblSlider.text = ((int)curVal).ToString() + " / " + ((int)maxVal).ToString();

        // The reward name is filled in only for known items whose type allows a name; the count
        // always shows. Without item data the icon keeps its current sprite.
        DataFormItem dataItem = GameData.Instance.mItems.Get(item.RewardItemInfoNo);
        if (dataItem != null && UIUtil.isShowName(dataItem.itemType))
        {
            if (this.mRewardName != null && dataItem != null)
            {
                this.mRewardName.text = dataItem.name;
            }

            this.mRewardCount.text = LocalDefine.GetConcatString("x", item.RewarditemInfoCnt);
        }
        else
        {
            if (this.mRewardName != null)
            {
                this.mRewardName.text = string.Empty;
            }

            this.mRewardCount.text = LocalDefine.GetConcatString("x", item.RewarditemInfoCnt);
        }

        if (dataItem != null)
        {
            this.mRewardIcon.spriteName = dataItem.icon;
        }
    }

    /// <summary>
    /// Claimable rows show only the reward button. Otherwise exactly one of the navigation and
    /// not-reward buttons is active, depending on whether the achievement's navigation target can
    /// be reached now.
    /// </summary>
    private void SetActiveRewardButton(bool is_complete)
    {
        if (is_complete == true)
        {
            this.mRewardButtonObject.SetActive(true);
            this.mNotRewardButtonObject.SetActive(false);
            this.NavigationButton.SetActive(false);
        }
        else
        {
            this.mRewardButtonObject.SetActive(false);
            var val = cNavigationManager.Instance.IsPossibleGotoNavigation(
                (cGotoNavigationManager.ENavigationInfo) mAchieveItem.form.navigation_info_no, false);
            this.mNotRewardButtonObject.SetActive(!val);
            this.NavigationButton.SetActive(val);
        }
    }


    /// <summary>
    /// Ignored for rows whose daily reward is already complete; otherwise forwards this row to the
    /// listener.
    /// </summary>
    private void doClick()
    {
        if (this.mAchieveItem != null && this.mAchieveItem.IsDailyRewardComplete == true)
        {
            return;
        }

        if (this.mMain != null)
        {
            this.mMain.popupBaseClick(this);
        }
    }

    /// <summary>
    /// Navigates first, then sets the manager's close callback. When that screen closes,
    /// achievements are reloaded, the screen unlocks, and the row's one-shot callback runs.
    /// </summary>
    public void OnNavigationButton()
    {
        if (this.mAchieveItem != null && this.mAchieveItem.IsDailyRewardComplete == true)
        {
            return;
        }

        cNavigationManager.Instance.GotoNavigation(
            (cGotoNavigationManager.ENavigationInfo) mAchieveItem.form.navigation_info_no);
        cNavigationManager.Instance.NavigationPrevClosedCallback = () =>
        {
            GlobalData.Instance.UserInfo.mAchieve.AchieveList(() =>
            { 
                ScreenLock.Instance.UnLock();
                
                if (NavigationPrevClosedCallback != null)
                {
                    NavigationPrevClosedCallback();
                    NavigationPrevClosedCallback = null;
                }
            });
        };
    }
   
    /// <summary>
    /// Opens the tooltip only for items whose name is shown, the same rule setData uses for the
    /// name label.
    /// </summary>
    private void PressToolTipRewardName()
    {
        DataFormItem dataItem = GameData.Instance.mItems.Get(mAchieveItem.RewardItemInfoNo);

        if (dataItem == null || !UIUtil.isShowName(dataItem.itemType))
            return;

        ToolTipParent.SetActive(true);
    }
    
    private void ReleaseToolTipRewardName()
    {
        ToolTipParent.SetActive(false);
    }
}
