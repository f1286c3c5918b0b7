/*
 * A tab button: it shows the "tap_normal" sprite set with white labels when selected, and the
 * "tap_none" set with both labels at half-grey when not.
 */
using UnityEngine;

public class cLordTalentTabItem : MonoBehaviour
{
    public UIImageButton mImgBtn;
    public UILabel mLblTalent;
    public UILabel mLblText;
    private string str_o = "tap_normal";
    private string str_x = "tap_none";

    public void setSelect(int idx, bool bSelect)
    {
        mImgBtn.SetImages(bSelect ? str_o : str_x);

        // Both labels share one color, so they dim together.
        Color color = bSelect == true ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        mLblText.color = color;
        mLblTalent.color = color;
    }
}
