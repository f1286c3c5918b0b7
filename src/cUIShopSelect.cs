/*
 * Shop selection screen. Start builds the top currency bar and, once LocalDefine.WaitFrameDrop
 * runs its callback, releases the screen lock and calls CreateFinished. The special shop and
 * banner entries both reload the event shop list and, on success, open the special shop on the
 * Always or Step tab. The normal shop entry requests trade shop info through ShopData and opens
 * the normal shop on the Star tab. Each network entry locks the screen and assigns
 * Protocol.OnFinish before starting its request, and that handler unlocks the screen.
 */
using UnityEngine;

public class cUIShopSelect : PopupBase {
    public GameObject TopAdd;

    public override void Start()
    {
        base.Start();
        Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    void OnSpecialShop()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                GameObject obj = LocalDefine.GetPopupPrefab("Popup_Shop_Special");
                GameObject instObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);

                cUISpecialShop special_shop = instObj.GetComponent<cUISpecialShop>();
                special_shop.SetData(cUISpecialShop.ETabType.Always);
            }
        };
        // OnEnterBanner sends the same request with the same result handler; the two differ only
        // in the tab passed to the special shop.
        Protocol.GetEventShopList(new tNetworkReceiver(this, ResultEventShopList, cNetworkManager.ERetryType.ForceRetry));
    }

    void OnEnterBanner()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                GameObject obj = LocalDefine.GetPopupPrefab("Popup_Shop_Special");
                GameObject instObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);

                cUISpecialShop special_shop = instObj.GetComponent<cUISpecialShop>();
                special_shop.SetData(cUISpecialShop.ETabType.Step);
            }
        };
        Protocol.GetEventShopList(new tNetworkReceiver(this, ResultEventShopList, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// 401 and 403 continue with 1 and leave the cached list untouched. Other errors show a popup
    /// with an empty OK handler and pass 0 at once rather than waiting for OK.
    /// </summary>
    void ResultEventShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var errorCode = res.Status;
        if (errorCode != 200)
        {
            if (res.is_global_error) { next_step_callback(0); return; }
            if (errorCode == 401 || errorCode == 403)
            {
                next_step_callback(1);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
                    () =>
                    {
                    };
                next_step_callback(0);
            }
            return;
        }

        LitJson.JsonData json = res.ResultJson["list"];
        // The list is cleared before refilling so entries from an earlier load do not remain; it
        // is rebuilt in response order.
        GameInfo.Instance.netShopManager.EventShopList.Clear();
        for (int i = 0; i < json.Count; ++i)
        {
            GameInfo.Instance.netShopManager.AddEventShopList(json[i]);
        }
        next_step_callback(1);
    }

    void OnNormalShop()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                GameObject obj = LocalDefine.GetPopupPrefab("Popup_Shop_Normal");
                GameObject instObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
                instObj.transform.localPosition = Vector3.zero;
                cUINormalShop normal_shop = instObj.GetComponent<cUINormalShop>();
                normal_shop.SetData (cUINormalShop.ETabType.Star);
            }
        };
        // The request is started through GlobalData.Instance.ShopData instead of Protocol
        // directly, and the OnFinish assigned above still decides whether the popup opens.
        GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
    }

    void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var errorCode = res.Status;
        if(errorCode != 200)
        {
            if (res.is_global_error) { next_step_callback(0); return; }
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
                () =>
                {
                    next_step_callback(0);
                };
            return;
        }

        // trade_shop_type is read back from the request body in res.Input, not from the response,
        // and tells ShopData.Build which shop the result belongs to.
        LitJson.JsonData request = LitJson.JsonMapper.ToObject(res.Input);
        int trade_shop_type = (int)request["trade_shop_type"];
        GlobalData.Instance.ShopData.Build(trade_shop_type, res.ResultJson);
        next_step_callback(1);
    }

    /// <summary>
    /// Opens the costume popup directly, with no network request and no screen lock.
    /// </summary>
    void OnCostumeShop()
    {
        GameObject obj = LocalDefine.GetPopupPrefab("Popup_Costume");
        GameObject instObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
    }
}
