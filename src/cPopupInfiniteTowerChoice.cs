/*
 * Lets the player choose between the ordeal and challenge modes. Start resets the shared infinite
 * shop info, and each button invokes its callback only if one is set.
 */
using UnityEngine;

public class cPopupInfiniteTowerChoice : PopupBase {

    public delegate void SelectDelegate();
    public SelectDelegate OnOrdealSelectCallback;
    public SelectDelegate OnChallengeSelectCallback;

    public override void Start()
    {
        base.Start();
        GlobalData.Instance.InfiniteShopInfo.Init();
    }

    private void doClose() {
        ClosePopup();
    }

    private void OnOrdealButton() {
        if (OnOrdealSelectCallback != null)
            OnOrdealSelectCallback();
    }

    private void OnChallengeButton() {
        if (OnChallengeSelectCallback != null)
            OnChallengeSelectCallback();
    }
}
