/*
 * A popup that offers two ways to search for land. Local search opens a range popup and checks GPS
 * consent unless a certain tutorial stage is active. It then queries nearby lands while an effect
 * popup plays. Only on success, and only if the player has not cancelled, are map textures
 * downloaded; when the effect popup closes, the target list or an empty-list notice opens. Total
 * search checks gold, queries all areas with the previous search type and opens the target list on
 * success.
 */
using UnityEngine;

public class cUIPlunderSearchSelect : PopupBase
{
    public override void Start()
    {
        base.Start();

        // The screen stays locked without an image until the frame-drop wait unlocks it and calls
        // CreateFinished.
        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(()=>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    void OnClickLocalSearch()
    {
        GameObject uiPopup = LocalDefine.GetPopupPrefab("Popup_Plunder_GpsSetup");
        GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPopup);
        cUIGPSSearchRange uiGPSSearchRange = uiObj.GetComponent<cUIGPSSearchRange>();
        // The range popup passes the chosen range back through CheckGPSTerms.
        uiGPSSearchRange.SearchCallback = CheckGPSTerms;
    }

    void CheckGPSTerms(int search_range)
    {
        // While a tutorial is running, with 10227 complete and 10305 not yet complete, the consent
        // check is skipped and the search starts directly.
        if(cTutorialManager.Instance.IsTutorial() && 
           cTutorialManager.Instance.IsCompleteTutorial(10227) && 
           !cTutorialManager.Instance.IsCompleteTutorial(10305))
        {
            LocalSearchCallback(search_range);
        }
        else if (!GlobalData.Instance.UserInfo.gpsAgree)
        {
            GameObject uiPopup = LocalDefine.GetPopupPrefab("Popup_Terms_GPS");
            GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPopup);
            cTermsGPS uiTermsGPS = uiObj.GetComponent<cTermsGPS>();

            // Once the terms popup's callback fires, consent is sent through QueryGPSAgree; only a
            // Success result goes on to the search, and any other result ends here without a
            // message.
            uiTermsGPS.SetData(()=>
            {
                cNewLandManager.Instance.QueryGPSAgree((cNewLandManager.EResult result) =>
                {
                    if (result == cNewLandManager.EResult.Success)
                    {
                        LocalSearchCallback(search_range);
                    }
                });
            });
        }
        else
        {
            LocalSearchCallback(search_range);
        }
    }

    void LocalSearchCallback(int search_range)
    {
        GameObject uiPopup = LocalDefine.GetPopupPrefab("Popup_Plunder_Search_New");
        GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPopup);
        cUIPopupNewLandExplorerEffect ui = uiObj.GetComponent<cUIPopupNewLandExplorerEffect>();
        ui.StartGpsSearchAnimation();

        // Captured by the cancel handler and by both async callbacks, so a cancel before the query
        // or the map download returns stops the later steps.
        bool is_cancel = false;

        ui.clickCancel = () =>
        {
            is_cancel = true;
        };

        cNewLandManager.Instance.QuerySearchNearLandList(search_range, (cNewLandManager.EResult result) =>
        {
            if (result == cNewLandManager.EResult.Success)
            {
                if (!is_cancel)
                {
                    cGPSManager.tGPSResult last_gps_result = cGPSManager.Instance.LastGpsResult;

                    // The map is downloaded for the latest fix stored in
                    // cGPSManager.LastGpsResult.
                    cGPSManager.Instance.DownloadEffectMap(last_gps_result.gps_latitude, last_gps_result.gps_longitude, (Texture2D[] download_tex) =>
                    {
                        if (!is_cancel)
                        {
                            // The result screen opens from the effect popup's closedCallback, not
                            // here; an empty land list shows a notice instead of the target list.
                            ui.closedCallback = () =>
                            {
                                if (cNewLandManager.Instance.SearchInfo.GetLandList().Count == 0)
                                {
                                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EMPTY_SEARCH_LAND_LIST"));
                                }
                                else
                                {
                                    GameObject uiPopup_new = LocalDefine.GetPopupPrefab("Popup_Plunder_Land_Search_By_LocalOccupy_New");
                                    GameObject uiObj_new = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPopup_new);
                                    cUIOccupyTargetInfo uiOccupyTargetInfo = uiObj_new.GetComponent<cUIOccupyTargetInfo>();
                                    uiOccupyTargetInfo.SetData(cUIOccupyTargetInfo.emOccupyType.LOCAL_SEARCH_LAND, search_range);
                                }
                            };

                            ui.SetMapTexture(download_tex);
                            ui.StartMapEffectAnimation();
                        }
                    });
                }
            }
            else
            {
                // On failure the effect popup closes. DisabledGPS opens the location settings
                // after its message closes, LocationFoundFailed only shows a message, and other
                // results show nothing.
                ui.ClosePopup();

                switch (result)
                {
                    case cNewLandManager.EResult.DisabledGPS:
                    {
                        Popup popup = Popup.Show(DataString.Get("UI_TEXT_GPS_DISABLED"));

                        popup.closedCallback = () =>
                        {
                            Native.LocationSettings();
                        };
                    }
                    break;

                    case cNewLandManager.EResult.LocationFoundFailed:
                    {
                        Popup.Show(DataString.Get("UI_TEXT_GPS_LOCATION_FAILED"));
                    }
                    break;
                }
            }
        });
    }

    void OnClickTotalSearch()
    {
        // When gold is below search_cost_for_occupy_by_gold, the charge shop opens and no query is
        // sent; for example, 40 gold against a cost of 50 stops here.
        if(GlobalData.Instance.UserInfo.mGold < cNewLandManager.Instance.DataInfo.search_cost_for_occupy_by_gold)
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);

            return;
        }

        cNewLandManager.Instance.QuerySearchAllArea(cNewLandManager.Instance.DataInfo.previous_search_type, (cNewLandManager.EResult result) =>
        {
            if (result == cNewLandManager.EResult.Success)
            {
                // This popup closes only on success; on failure it stays open with no message. The
                // list opens as ALL_SEARCH_LAND with a range of 0.
                ClosePopup();

                GameObject uiPopup = LocalDefine.GetPopupPrefab("Popup_Plunder_Land_Search_By_LocalOccupy_New");
                GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, uiPopup);
                cUIOccupyTargetInfo uiOccupyTargetInfo = uiObj.GetComponent<cUIOccupyTargetInfo>();
                uiOccupyTargetInfo.SetData(cUIOccupyTargetInfo.emOccupyType.ALL_SEARCH_LAND, 0);
            }
        });
    }
}
