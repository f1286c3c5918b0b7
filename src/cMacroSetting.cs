/*
 * Popup that edits the macro options kept on cMacroAutoPlay.Instance. SetData shows the cost read
 * from the constant table under "macro_cost" and copies both skip flags into the toggles. Each
 * toggle handler writes its new value straight back, so there is no separate save step.
 */
using UnityEngine;

public class cMacroSetting : PopupBase
{
    public UILabel mLblCost;
    public UILabel mLblONOFF_1;
    public UILabel mLblONOFF_2;
    public cUIToggleCustom mTogSkipFriendBoss;
    public cUIToggleCustom mTogSkipNotiNavi;

    public void SetData()
    {
        mLblCost.text = LocalDefine.GetConcatString(GameData.Instance.mConstant.GetData("macro_cost", 50));

        mTogSkipFriendBoss.value = cMacroAutoPlay.Instance.bSkipFriendBoss;
        mTogSkipNotiNavi.value = cMacroAutoPlay.Instance.bSkipNotiNavi;
    }

    private void doSkipFriendBoss()
    {
        // The click must come first so that the value copied next is the toggled one.
        mTogSkipFriendBoss.doClick();

        cMacroAutoPlay.Instance.bSkipFriendBoss = mTogSkipFriendBoss.value;
    }

    private void doSkipNotiNavi()
    {
        mTogSkipNotiNavi.doClick();

        cMacroAutoPlay.Instance.bSkipNotiNavi = mTogSkipNotiNavi.value;
    }

    private void doClose()
    {
        ClosePopup();
    }

    private void doOK()
    {
        ClosePopup();

        if (clickOk != null)
        {
            clickOk();
        }
    }
}
