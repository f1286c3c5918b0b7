/*
 * Left-side menu entry of the reward popup. The public BuildUI maps a menu kind to its reward
 * event type and gift notice type. The private BuildUI then reads that event's detail info to set
 * Lock, the New icon and whether the entry is visible. SetMenu and SetMenuEvent only restyle the
 * background sprite and text color for selection.
 */
using UnityEngine;

/// <summary> 일반 보상 좌측 메뉴 Item UI. </summary>
public class cUIRewardMenuItem : MonoBehaviour {

    public UISprite			BG;
    public UILabel			Text;
    public GameObject       NewIcon;
    public GameObject       Lock;
    public Color ActiveTextColor;
    public Color InactiveTextColor;

	//=============================================================================
	// public

    public void BuildUI(cPopupReward.EReward reward_type)
    {
        // Menu kinds with no case here leave Lock, NewIcon and visibility unchanged.
        switch (reward_type)
	    {
            case cPopupReward.EReward.OpenReward:
                BuildUI(cRewardInfo.EType.OpenEvent, cNavNewContentManager.EGiftType.OpenReward);
		        break;

            case cPopupReward.EReward.KeepAlive:
                BuildUI(cRewardInfo.EType.KeepAlive, cNavNewContentManager.EGiftType.KeepAlive);
                break;

            case cPopupReward.EReward.LordLevel:
                BuildUI(cRewardInfo.EType.LordLevel, cNavNewContentManager.EGiftType.LordLevel);
                break;

            case cPopupReward.EReward.VIPLevel:
                // VIP entries lock when the VIP level is 0 or below, and this branch does not
                // change their visibility.
                Lock.SetActive(cVIPManager.Instance.GetMyVipLevel() <= 0);
                NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Gift, (int)cNavNewContentManager.EGiftType.VIPLevel));
                break;

            case cPopupReward.EReward.VIPDaily:
                Lock.SetActive(cVIPManager.Instance.GetMyVipLevel() <= 0);
                NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Gift, (int)cNavNewContentManager.EGiftType.VipDaily));
                break;
            case cPopupReward.EReward.GrowthLordLevel:
                BuildUI(cRewardInfo.EType.GrowthLordLevel, cNavNewContentManager.EGiftType.GrowthLordLevel);
                // Overrides the private BuildUI's hiding, so growth entries stay visible and show
                // Lock when their reward list is null.
                gameObject.SetActive(true);
                break;
            case cPopupReward.EReward.GrowthLordLevel2:
                BuildUI(cRewardInfo.EType.GrowthLordLevel2, cNavNewContentManager.EGiftType.GrowthLordLevel2);
                gameObject.SetActive(true);
                break;
            case cPopupReward.EReward.GrowthLordLevel3:
                BuildUI(cRewardInfo.EType.GrowthLordLevel3, cNavNewContentManager.EGiftType.GrowthLordLevel3);
                gameObject.SetActive(true);
                break;
            case cPopupReward.EReward.MayReward:
                BuildUI(cRewardInfo.EType.MayAttendance, cNavNewContentManager.EGiftType.MayReward);
                break;
            case cPopupReward.EReward.YeopoReward:
                BuildUI(cRewardInfo.EType.YeopoAttendance, cNavNewContentManager.EGiftType.YeopoReward);
                break;
            case cPopupReward.EReward.JunReward:
                BuildUI(cRewardInfo.EType.JunAttendance, cNavNewContentManager.EGiftType.JunReward);
                break;
        }
    }

    private void BuildUI(cRewardInfo.EType eventType, cNavNewContentManager.EGiftType navType)
    {
        // GetDetailInfo's result is used directly, so it must return an object for every event
        // type mapped above.
        tEventRewardDatailInfo reward_info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(eventType);
        // A null reward_list both locks and hides the entry; an empty but non-null list keeps it
        // visible and unlocked.
        Lock.SetActive(reward_info.reward_list == null);
        NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Gift, (int)navType));

        gameObject.SetActive(reward_info.reward_list != null);
    }

    public void SetMenu(bool is_active)
    {
        // Selected entries use "btn_big_00", unlike the "btn_big_01" used by SetMenuEvent.
        BG.spriteName   = (is_active ? "btn_big_00" : "btn_big_none");
        Text.color      = (is_active ? ActiveTextColor : InactiveTextColor);
    }

    public void SetMenuEvent(bool is_active)
    {
        if (is_active)
        {
            BG.spriteName = "btn_big_01";
            // The same dark brown as clrOFF in cUIRewardListItemBase: 71, 49 and 16 out of 255.
            Text.color = new Color(0.2784314f, 0.19215687f, 0.0627451f);
        }
        else
        {
            BG.spriteName = "btn_big_none";
            Text.color = InactiveTextColor;
        }
    }
}
