/*
 * Consent popup for GPS terms. Each button handler records an event through
 * TapjoyIntegration.TrackEvent. Agree and oppose close the popup before running the callback from
 * SetData or the inherited clickCancel. ShowTermDetail opens a cTermsDetail popup filled from the
 * Terms/cs_terms4 text resource.
 */
using UnityEngine;


public class cTermsGPS : PopupBase
{
    public delegate void AgreeDelegate();
    private AgreeDelegate m_agreeCallback = null;

    public void SetData(AgreeDelegate agreeCallBack)
    {
        m_agreeCallback = agreeCallBack;
    }

    private void OnAgree()
    {
        TapjoyIntegration.TrackEvent(
            "GPS",
            "Terms",
            "OK",
            string.Empty,
            "GPS_TERMS_OK",
            1);

        // ClosePopup runs before the agree callback. The callback is skipped when SetData was
        // never called or was given null.
        ClosePopup();

        if (m_agreeCallback != null)
            m_agreeCallback();
    }

    private void OnOppose()
    {
        TapjoyIntegration.TrackEvent(
            "GPS",
            "Terms",
            "Cancel",
            string.Empty,
            "GPS_TERMS_Cancel",
            1);
        ClosePopup();

        if (clickCancel != null)
            clickCancel();
    }

    private void ShowTermDetail()
    {
        TapjoyIntegration.TrackEvent(
            "GPS",
            "Terms",
            "ShowGPSTermsDetail",
            string.Empty,
            "ShowGPSTermsDetail",
            1);
        GameObject aPrefab = LocalDefine.GetPopupPrefab("Popup_Terms_Text");

        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, aPrefab);
        cTermsDetail kComp = go.GetComponent<cTermsDetail>();

        var txts = Resources.Load("Terms/cs_terms4") as TextAsset;

        kComp.setData(DataString.Get("UI_LABEL_SUB_TITLE_TERMS3"), txts.text);
    }
}
