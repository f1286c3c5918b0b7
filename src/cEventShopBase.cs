/*
 * Popup that lists event shop items in one draggable scroll view. Awake creates an empty row list
 * and the top currency bar, and Start sends the list request. The request's result handler copies
 * the server's "list" array into netShopManager.EventShopList. The finish callback then copies
 * that dictionary into mContentList and reinitializes the scroll view, whose rows each bind one
 * entry. Every row's buy-complete callback sends the same request again, so a purchase refreshes
 * the whole list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class cEventShopBase : PopupBase {
    public UIDraggablePanel2 mScrollView;
    /// <summary>
    /// Rows shown by the scroll view, index for index; cleared and refilled from EventShopList
    /// after every request.
    /// </summary>
    private List<MetaData.tShopListData> mContentList;
    public GameObject mTopInfoObject;
    protected cTopAddInfo mTopAddInfo;

    public override void Awake() {
        base.Awake();

        // 목록 초기화
        mContentList = new List<MetaData.tShopListData>();

        // 스크롤 뷰
        mScrollView.disableDragIfFits = true;

        // 상단 정보
        GameObject obj = Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
        obj.transform.localScale = Vector3.one;
        if (obj != null) {
            mTopAddInfo = obj.GetComponent<cTopAddInfo>();
        }
    }

    public override void Start() {
        base.Start();

        RequestEventShopList();

        // 모든 그림이 다 불리고 난 뒤에
        LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public virtual void doBack() {
        ClosePopup();
    }
  
    private void ResetShopList() {
        if (mContentList == null) {
            return;
        }

        // Init gets the row count and a binder that is called with each visible item and its index
        // into mContentList.
        mScrollView.Init(this.mContentList.Count, (item, index) => {
            this.CreateTableContents(item, index);
        });
	}
    
    private void CreateTableContents(UIListItem item, int index) {
        cShopListItem temp = item.Target.GetComponent<cShopListItem>();
        temp.SetData(cShopListItem.DataType.Basic, this.mContentList[index]);
        // A completed purchase requests the list again, which refills mContentList before the view
        // is rebuilt.
        temp.BuyCompleteCallback = this.RequestEventShopList;
    }

    private void RequestEventShopList() {
        ScreenLock.Instance.LockNetwork();

        // Set before the request is sent. It ignores is_success, so a failed request still
        // rebuilds the view from whatever EventShopList currently holds.
        Protocol.OnFinish = (is_success) => {
            ScreenLock.Instance.UnLock();

            mContentList.Clear();

            foreach(KeyValuePair<int, MetaData.tShopListData> item in GameInfo.Instance.netShopManager.EventShopList){
                MetaData.tShopListData shopData = item.Value;

                this.mContentList.Add(shopData);
            }

            ResetShopList();
        };

        Protocol.GetEventShopList(
           new tNetworkReceiver(this, this.ResultEventShopList, cNetworkManager.ERetryType.ForceRetry)
       );
    }

    private void ResultEventShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // The result is applied only while the next scene is "Lobby"; otherwise the method returns
        // without touching the list or the queue callback.
        if (SceneChanger.Instance.getNextScene() != "Lobby")
        {
            return;
        }

        int status = res.Status;
        switch (status)
        {
            case 200:
                {
                    JsonData json_shop_list = res.ResultJson["list"];
                    // Cleared first so items missing from the new response do not remain.
                    GameInfo.Instance.netShopManager.EventShopList.Clear();
                    for (int i = 0; i < json_shop_list.Count; i++)
                    {
                        GameInfo.Instance.netShopManager.AddEventShopList(json_shop_list[i]);
                    }

                    next_step_callback(1);
                }
                break;

            default:
                {
                    if (res.is_global_error)
                    {
                        next_step_callback(0);
                        break;
                    }

                    // 401 and 403 advance the queue with 1 like a success, but leave EventShopList
                    // as it was.
                    switch (status)
                    {
                        case 401:
                        case 403:
                            {
                                next_step_callback(1);
                                break;
                            }

                        default:
                            {
                                Popup popup = Popup.ShowUpFader(
                                    DataString.Get("NETWORK_ERROR_NOTICE"),
                                    DataString.GetNetErrMsg(res),
                                    Popup.Type.OK
                                    );
                                popup.clickOk = () => {
                                };

                                // The queue is advanced with 0 right away; the OK handler does
                                // nothing.
                                next_step_callback(0);
                                break;
                            }
                    }
                }
                break;
        }
    }
}
