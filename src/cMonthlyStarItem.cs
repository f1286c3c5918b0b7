/*
 * Draws one slot of the monthly reward grid. The first SetItemData overload draws a dimmed bonus
 * slot with a circle check. It shows the immediate-bonus text for Bonus and the plus-bonus text
 * for any other type. The second overload draws a daily slot with its day label, reward count and
 * today outline. It then picks the check mark from the day's status.
 */
using UnityEngine;

public class cMonthlyStarItem : MonoBehaviour {

    public enum eSlotTYPE
    {
        Bonus = 0,
        BonusPlus,
        Normal,
        Today
    }
    public UILabel mRewardCount;
    public UILabel mDayDesc;
    public UISprite mRewardIcon;
    public UISprite mSlot;
    public UISprite mCheck;
    public GameObject mDimmed;
    public GameObject mTodayOutline;

    public void SetItemData(eSlotTYPE _type, int rewardCount)
    {
        if(_type == eSlotTYPE.Bonus)
        {
            mDayDesc.text = DataString.Get("UI_TEXT_IMMEDIATLEY_REWARD");
        }
        else
        {
            mDayDesc.text = DataString.Get("UI_TEXT_PLUNDER_BONUS");
        }
        mSlot.spriteName = "bg_slot_05";
        mRewardCount.text = rewardCount.ToString();
        mCheck.spriteName = "img_month_circle";
        mCheck.gameObject.SetActive(true);
        mDimmed.gameObject.SetActive(true);
        mTodayOutline.gameObject.SetActive(false);
    }

    public void SetItemData(MetaData.tMyMonthlyShopInfoData.tRewardSequenceData _data, MetaData.tMonthlyShopItemDailyRewardData _dataInfo, string _dayNum, eSlotTYPE _type)
    {
        mDayDesc.text = _dayNum;
        // Bonus or BonusPlus types passed to this overload get only the day label.
        if(_type == eSlotTYPE.Normal || _type == eSlotTYPE.Today)
        {
            mSlot.spriteName = "bg_slot_01";
            mRewardCount.text = _dataInfo.rewardCount1.ToString();
            mTodayOutline.gameObject.SetActive(_type == eSlotTYPE.Today);
            int _current = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.current_sequence;
            // "F" shows an X, and so does "A" when its sequence is below current_sequence % 30.
            // With current_sequence 35, an "A" day with sequence 3 gets the X.
            if (_data.status == "F" || (_data.status == "A" && _data.sequence < _current % 30))
            {
                mCheck.spriteName = "img_month_X";
            }
            else if (_data.status == "A")
            {
                // An "A" day not yet reached shows neither a check nor the dimmed overlay.
                mCheck.gameObject.SetActive(false);
                mDimmed.gameObject.SetActive(false);
            }
            else if (_data.status == "S")
            {
                mCheck.spriteName = "img_month_circle";
            }
        }
    }
}
