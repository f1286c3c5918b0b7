/*
 * A help popup that shows the title and text of one help entry and keeps its link, used to open a
 * web view after closing.
 */
using UnityEngine;

public class cHelpDsc : PopupBase
{
    public UILabel mLblDesc;
    public UILabel mLblTitle;

    string link_id;
    
    /// <summary>
    /// An unknown info_no closes the popup right away, so link_id stays unset.
    /// </summary>
    public void SetData(int info_no)
    {
        DataFormHelp form = GameData.Instance.mHelp.Get(info_no);
        if (form != null)
        {
            mLblTitle.text = form.title;
            mLblDesc.text = form.desc;
            link_id = form.link;
        }else
            doClose();
    }

    void doClose()
    {
        ClosePopup();
    }

    void doLink()
    {
        // The pause-UI flag is cleared before the web view opens.
        GlobalData.Instance.IsShowPauseUIForApplicationPause = false;
        ClosePopup();
        Native.ShowHelpWebview(link_id);
    }
}
