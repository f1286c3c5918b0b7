using UnityEngine;

/// <summary>
/// One selectable command in the command set popup. Selecting it puts it in the popup slot given by
/// its command_type, after checking that the user owns it and that the new total cost stays within
/// the user's maximum.
/// </summary>
public class cUICommandChoice : cUIScrollListBase
{
    public UISprite mIcon;
    public UILabel mName;
    public UISprite mCheck;

    cPopupCommandSet mPopupCommandSet;
    DataFormCommand mCommandData;

    public void setData(cPopupCommandSet popup_set, DataFormCommand data_form)
    {
        mPopupCommandSet = popup_set;
        mCommandData = data_form;

        mIcon.spriteName = data_form.icon;
        mName.text = data_form.command_name;
    }

    void selectCommandItem()
    {
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        // Commands the user does not own show a notice and change nothing.
        if (false == GameData.Instance.mCommand.isHaveList(mCommandData.command_info_no))
        {   // 보유중이 아닌 스킬입니다.
            Popup.Show(DataString.Get("UI_LABEL_COMMAND_NOT_ENABLE_TITLE"), DataString.Get("UI_LABEL_COMMAND_NOT_ENABLE_PHRASE1"));
            return;
        }
		
        // The command type doubles as the slot index into the popup's arrays, so it has to be 0, 1
        // or 2.
        int type = mCommandData.command_type;
        int total = 0;
        // Swaps the old slot cost for the new one. With CurrCost 9, an old slot cost of 2 and a
        // new cost of 5, the total is 12; if MaxCommandCost is 10 the choice is rejected.
        total = mPopupCommandSet.CurrCost - mPopupCommandSet.mCommand_Data[type].command_cost + mCommandData.command_cost;
        if (total > user_info.MaxCommandCost)
        {   // 코스트 초과입니다.
            Popup.Show(DataString.Get("UI_LABEL_COMMAND_COST_OVER_TITLE"), DataString.Get("UI_LABEL_COMMAND_COST_OVER_PHRASE1"));
            return;
        }
        // Cost, label, working copy and tab icon are all updated together; none of this is saved
        // until the popup's save succeeds.
        mPopupCommandSet.CurrCost = total;
        mPopupCommandSet.mLblCost.text = "COST : " + total.ToString() + " / " + user_info.MaxCommandCost.ToString();

        mPopupCommandSet.mCommand_Data[type] = mCommandData;
        mPopupCommandSet.mTapIcon[type].spriteName = mCommandData.icon;
    }
}
