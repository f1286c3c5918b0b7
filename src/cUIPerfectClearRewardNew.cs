/*
 * Popup that fills the <>AMOUNT<> token of the UI_LABEL_PERFECT_JEWEL string with the given
 * amount, and closes on doClose.
 */
using UnityEngine;

public class cUIPerfectClearRewardNew : PopupBase
{


    public UILabel mLblReward;


    public override void Awake()
    {
        base.Awake();
    }

    public void setData( int amount )
    {
        if (mLblReward != null)
        {
            mLblReward.text = DataString.Get("UI_LABEL_PERFECT_JEWEL", "<>AMOUNT<>", amount);
        }
    }

    void doClose()
    {
        ClosePopup();
    }




}
