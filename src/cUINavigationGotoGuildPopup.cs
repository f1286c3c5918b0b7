/*
 * Guild prompt popup: its button closes the popup, then calls clickOk when one is set.
 */
using UnityEngine;

public class cUINavigationGotoGuildPopup : PopupBase
{
    public override void Start()
    {
        base.Start();
    }

    public void OnGotoGuildButton()
    {
        ClosePopup();

        if (clickOk != null) {
            clickOk();
        }
    }
}
