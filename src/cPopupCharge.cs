/*
 * Shows a shortage popup for AP, star or gold. SetData stores the type and builds the icon and two
 * messages, with the Korean particle picked for the resource word. The charge button closes the
 * popup, then either hands back to the caller through clickOk or opens the normal shop on the
 * matching tab.
 */
using UnityEngine;

public class cPopupCharge : PopupBase
{
    public enum CHARGE_TYPE
    {
        AP,
        STAR,
        GOLD,
    }

    public UISprite mIcon;
    public UILabel mItemLack;
    public UILabel mItemBuyAsk;
    public GameObject mStar;

    private CHARGE_TYPE mType;

    /// <summary>
    /// When true, the charge button calls clickOk instead of opening a new shop popup.
    /// </summary>
    private bool IsAlreadyExistShop;

    public override void Awake()
    {
        base.Awake();
    }

    public void SetData(CHARGE_TYPE type, bool is_already_exist_shop = false)
    {
        this.mType = type;
        this.IsAlreadyExistShop = is_already_exist_shop;
        UpdateUI();
    }

    void UpdateUI()
    {
        switch (mType)
        {
            case CHARGE_TYPE.AP:
                mIcon.gameObject.SetActive(true);
                mStar.SetActive(false);
                mIcon.spriteName = "icon_sword";
                // Only the AP sprite is resized to pixel-perfect; gold keeps the sprite's current
                // size.
                mIcon.MakePixelPerfect();
                SetWord(DataString.Get("UI_LABEL_SHOP_AP"));
                break;
            case CHARGE_TYPE.GOLD:
                mIcon.gameObject.SetActive(true);
                mStar.SetActive(false);
                mIcon.spriteName = "icon_money";
                SetWord(DataString.Get("UI_LABEL_SHOP_GOLD"));
                break;
            case CHARGE_TYPE.STAR:
                mIcon.gameObject.SetActive(false);
                mStar.SetActive(true);
                SetWord(DataString.Get("UI_LABEL_SHOP_STAR"));
                break;
        }
    }

    private void SetWord(string word)
    {
        // Each message formats {0} as the resource word and {1} as the particle that
        // HangulJongsungChecker returns for that word.
        string josa = HangulJongsungChecker.Get(word, EHangulJongsungChecker.I_Ga);
        string msg = string.Format(DataString.Get("LACK_TEXT"), word, josa);

        mItemLack.text = msg;

        josa = HangulJongsungChecker.Get(word, EHangulJongsungChecker.Eul_Reul);
        msg = string.Format(DataString.Get("ASK_BUY_TEXT"), word, josa);

        mItemBuyAsk.text = msg;
    }


    void OnChargeButton()
    {
        // The popup closes first on both paths; the shop, when opened, is parented under the popup
        // event handler at zero position.
        doClose();

        if (IsAlreadyExistShop)
        {
            if (this.clickOk != null)
                this.clickOk();

            return;
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Normal");
        GameObject uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        uiObj.transform.localPosition = Vector3.zero;

        cUINormalShop ui = uiObj.GetComponent<cUINormalShop>();

        switch (mType)
        {
            case CHARGE_TYPE.AP:
                ui.SetData(cUINormalShop.ETabType.Ap);
                break;
            case CHARGE_TYPE.GOLD:
                ui.SetData(cUINormalShop.ETabType.Gold);
                break;
            case CHARGE_TYPE.STAR:
                ui.SetData(cUINormalShop.ETabType.Star);
                break;
        }
    }

    void doClose()
    {
        ClosePopup();
    }
}
