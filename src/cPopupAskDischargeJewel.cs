/// <summary>
/// Confirmation popup for removing a jewel. Init fills the prompt with the cost and the player's
/// current dragon orb count; OK runs the clickOk handler if one is set and then closes, while
/// Cancel only closes.
/// </summary>
public class cPopupAskDischargeJewel : PopupBase
{
    public UILabel lbl_Desc;
    public UILabel lbl_PlayerDragonOrb;
    public UILabel lbl_Cost;

    public void Init(int cost)
    {
        this.lbl_Desc.text = string.Format(DataString.Get("UI_LABEL_EQUIP_DISCHARGE_JEWEL_ASK"), cost);
        this.lbl_PlayerDragonOrb.text = string.Format(": {0}", GlobalData.Instance.UserInfo.mDragonOrb);
        this.lbl_Cost.text = cost.ToString();
    }

    public void doOK()
    {
        if (this.clickOk != null)
        {
            this.clickOk();
        }
        base.ClosePopup();
    }

    public void doCancel()
    {
        base.ClosePopup();
    }
}
