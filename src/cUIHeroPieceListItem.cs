/*
 * Shows one hero or evolution piece item that can be exchanged for a reward. It shows the piece
 * count against the required amount and switches between the exchange and not-possible buttons.
 * setData picks the exchange entry from the table that matches the exchange type. doExchangeItem
 * asks the server for one trade. ResultExchangeFieldRewardItem applies the result to the user's
 * data, refreshes the row and opens a reward popup for an equipment, hero or item. The row
 * position is compared in updateSelect to show the selection sprite.
 */
using UnityEngine;

public class cUIHeroPieceListItem : cUIScrollListBase
{
    public delegate void HeroPieceItemDelegate();
    public HeroPieceItemDelegate SelectItemCallback;

    private cItemInfo mItemInfo;
    public UISprite mSprSelect;
    public UISprite mSprIcon;
    public UISprite mSprGrade;
    public UILabel mLblName;
    public UILabel mLblCount;

    public GameObject RewardButton;
    public GameObject NotRewardButton;

    [HideInInspector]
    public int mPos;
    /// <summary>
    /// The piece count and required amount come from mItemInfo and the exchange entry, not from
    /// this field.
    /// </summary>
    int max;

    cExchangeItemInfoList.cExchangeItemInfo mExchangeItemInfo;
    ItemExchangeType mExchangeType;

    public cExchangeItemInfoList.cExchangeItemInfo ExchangeItemInfo
    {
        get { return mExchangeItemInfo; }
    }

	public void setData(int pos, cItemInfo item, ItemExchangeType type = ItemExchangeType.FIELD_PIECE)
    {
        mItemInfo = item;
        mPos = pos;
        mExchangeType = type;

        // Only FIELD_PIECE and NEW_LAND choose a table. With any other type, mExchangeItemInfo
        // keeps its earlier value, which is null on a fresh row, so updateUI would then fail when
        // it reads the entry.
        switch (type)
        {
            case ItemExchangeType.FIELD_PIECE:
                mExchangeItemInfo = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(item.mItemInfoNo);
                break;
            case ItemExchangeType.NEW_LAND:
                mExchangeItemInfo = GlobalData.Instance.mEvoPieceExchangeInfo.GetExchangeInfoItem(item.mItemInfoNo);
                break;
        }

        updateUI();
    }

    void updateUI()
    {
        mSprIcon.spriteName = mItemInfo.mForm.icon;
        SetUIByRewardType();
        mLblName.text = mItemInfo.mForm.name;

        // This shows owned against required, for example "7 / 10".
        mLblCount.text = mItemInfo.mCount + " / " + ExchangeItemInfo.material_item_cnt;

        // Exactly one of the two buttons is active at any time.
        RewardButton.SetActive(IsPossibleReward());
        NotRewardButton.SetActive(!IsPossibleReward());
    }

    void SetUIByRewardType()
    {
        // An item reward hides the grade sprite. An equipment or hero reward gets the grade icon
        // of the target's data form.
        switch (ExchangeItemInfo.target_type)
        {
            case Types.REWARD_TYPE_ITEM:
                mSprGrade.gameObject.SetActive(false);
                break;
            case Types.REWARD_TYPE_EQUIP:
                DataFormEquip equip = GameData.Instance.mEquip.Get(ExchangeItemInfo.target_info_no);
                mSprGrade.spriteName = cEquipInfo.GetIconGrade(equip.mGrade);
                mSprGrade.MakePixelPerfect();
                break;
            case Types.REWARD_TYPE_HERO:
                DataFormHero hero = GameData.Instance.mHeros.GetHero(ExchangeItemInfo.target_info_no);
                mSprGrade.spriteName = cHeroInfo.GetIconGrade(hero.grade);
                mSprGrade.MakePixelPerfect();
                break;
        }
    }

    bool IsPossibleReward()
    {
        if (null != mItemInfo)
        {
            // Having exactly the required amount is enough. For example, 10 owned against 10
            // required returns true, and a null item always returns false.
            if (mItemInfo.mCount >= ExchangeItemInfo.material_item_cnt)
            {
                return true;
            }
        }

        return false;
    }

    public void updateSelect(int pos)
    {        
        mSprSelect.gameObject.SetActive(mPos == pos);
    }

    void doSelectItem()
    {
        if (null != SelectItemCallback)
            SelectItemCallback();
    }

    void doExchangeItem()
    {
        // When there are too few pieces, a notice is shown and no request is sent.
        if (!IsPossibleReward())
        {
            Popup.Show(DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_TITLE"), DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_PHRASE1"));
            return;
        }

        // The network lock stays on until the protocol finish handler releases it, whether or not
        // the request succeeds.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {

            }
        };

        DataFormItemExchangeInfo item_exchange_form = GameData.Instance.mItemExchangeInfo.Get(this.ExchangeItemInfo.item_exchange_info_no);

        // One trade is requested of the exchange type found in the form data. Force retry is set
        // as the receiver's retry type.
        Protocol.ExchangeItemTrade(item_exchange_form.item_exchange_type, ExchangeItemInfo.item_exchange_info_no, 1, new tNetworkReceiver(this, ResultExchangeFieldRewardItem, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultExchangeFieldRewardItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int http_status = res.Status;
        // On any status other than 200, the queue moves on with 0. A global error moves on at
        // once; other errors move on only after the OK of the error popup.
        if (http_status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                {
                    next_step_callback(0);
                };
            }
            return;
        }

        LitJson.JsonData json_data = res.ResultJson;
        int material_item_no = Util.ParseInt(json_data["material_item_no"]);
        int material_item_cnt = Util.ParseInt(json_data["material_item_cnt"]);
        int target_type = Util.ParseInt(json_data["target_type"]);
        int target_no = Util.ParseInt(json_data["target_no"]);
        int target_info_no = Util.ParseInt(json_data["target_info_no"]);
        int target_cnt = Util.ParseInt(json_data["target_cnt"]);
        // Both extra values stay 0 when the server omits their keys.
        int[] extra_additive_info_no = new int[2];

        if (json_data.ContainKey("extra_additive_info_no1"))
        {
            extra_additive_info_no[0] = Util.ParseInt(json_data["extra_additive_info_no1"]);
        }

        if (json_data.ContainKey("extra_additive_info_no2"))
        {
            extra_additive_info_no[1] = Util.ParseInt(json_data["extra_additive_info_no2"]);
        }

        // The material count reported by the server is applied to this piece item before the row
        // is redrawn, so the count label and buttons show the result.
        GlobalData.Instance.UserInfo.AddItem(mItemInfo.mItemNo, mItemInfo.mItemInfoNo, material_item_cnt);

        updateUI();

        // An equipment or hero reward is built from its data form and skipped when the form is
        // missing. Any other target type is treated as an item with target_cnt as its count.
        if (target_type == Types.REWARD_TYPE_EQUIP)
        {
            DataFormEquip equipForm = GameData.Instance.mEquip.Get(target_info_no);
            if (null != equipForm)
            {
                GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
                GameObject gameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
                cRoulleteEquip roullete = gameObj.GetComponent<cRoulleteEquip>();
                var equip = new cEquipInfo(target_no, equipForm, 0, 0, 0, target_cnt, 
                    cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, 
                    true);
                // The new equipment is added to the user's data before the roulette popup shows
                // it.
                GlobalData.Instance.UserInfo.AddEquip(equip, true);
                roullete.setDataFromProductEquip(equip, false, 255.0f);

                roullete.closedCallback = () =>
                {
                };
            }
        }
        else if (target_type == Types.REWARD_TYPE_HERO)
        {
            DataFormHero hero_form = cDataUtil.GetDataFormHero(target_info_no);
            if (null != hero_form)
            {
                GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
                GameObject gameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
                cRoulleteCharacter RoulletHero = gameObj.GetComponent<cRoulleteCharacter>();
                RoulletHero.OnClickCallback = delegate()
                {
                    RoulletHero.ClosePopup();
                };

                // The hero is added to the user's data before the roulette popup is filled.
                GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);

                RoulletHero.setData(hero_form, true, 220.0f, 2);

                RoulletHero.closedCallback = () =>
                {
                };
            }
        }
        else
        {
            var item = new cItemInfo(target_no, target_info_no, true);
            item.mCount = target_cnt;

            if (null != item)
            {
                GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
                GameObject gameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
                cUIPopupRewardItem popup = gameObj.GetComponent<cUIPopupRewardItem>();
                GlobalData.Instance.UserInfo.AddItem(item);
                popup.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), item);
                // Here the user's data is updated before the popup is shown.
                LocalDefine.WaitFrameDropWithTweenAutoTouchLock(gameObj, popup, false, null);

                popup.closedCallback = () =>
                {
                };
            }
        }

        // 완료 되었다면.
        next_step_callback(1);
    }
}
