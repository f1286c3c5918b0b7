/*
 * A detail popup for one piece of equipment with buttons for its actions. SetData stores the
 * cEquipInfo, passes it to the slot info widget, shows the button blocker for equipment whose
 * only_type is not 0, and builds the labels. Each action handler checks conditions on the stored
 * equipment and shows a notice or returns when they fail. When they pass, most handlers close this
 * popup and open the next one under the popup event handler object; the evolution info handler
 * leaves it open. The sell-lock toggle flips the equip number in the auto-sell manager's lock list
 * and sends the updated list. Start blocks touch until a frame-drop wait ends.
 */
using UnityEngine;
/// <summary>
/// 인벤토리 화면드의 장비 아이템 클릭 시 선택 팝업 처리
/// </summary>
public class cUIInventoryItemTouchByEquip : PopupBase
{
    public UISprite Icon;
    public UISprite Grade;
    public UILabel Name;
    public UILabel Desc;
    public UILabel Status;
    public UILabel Status2;
    public UILabel Status3;
    public UILabel Status4;
    public UILabel Status5;
    public UILabel Additive1;
    public UILabel Additive2;
    public UILabel Additive3;
    public UILabel ExtraAdditive1;
    public UILabel ExtraAdditive2;
    public UILabel Enchant;

    public GameObject Rare;
    public UILabel SpecialType;

    public cUIUpgradeEquipItemSlotInfo SlotInfo;
    public UIToggle SellLockEquip;

    /// <summary>
    /// 터치 blocker
    /// </summary>
    public GameObject obj_ButtonBlocker;

    private cEquipInfo mEquipInfo;
    #region mono

    public override void Awake()
    {
        base.Awake();

    }

    #endregion mono

    public override void Start()
    {
        base.Start();

        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }
    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    /// <param name="equip"></param>
    public void SetData(cEquipInfo equip)
    {
        mEquipInfo = equip;
        // The slot widget gets the same equipment before the labels are built.
        SlotInfo.setData(equip);

        //장비 일반 type은 터치 blocker 제거
        obj_ButtonBlocker.SetActive(equip.form.only_type != 0);

        BuildUI();
    }

    /// <summary>
    /// UI 생성
    /// </summary>
    private void BuildUI()
    {
        // With no equipment the main labels are blanked; the other status, extra additive and rare
        // elements keep their previous state.
        if (mEquipInfo == null)
        {
            Grade.enabled = false;
            Name.text = string.Empty;
            Desc.text = string.Empty;
            Status.text = string.Empty;
            Additive1.text = string.Empty;
            Additive2.text = string.Empty;
            Additive3.text = string.Empty;
            Enchant.text = string.Empty;

            return;
        }

        Icon.spriteName = mEquipInfo.form.mIcon;
        Grade.spriteName = mEquipInfo.getIconGrade();
        Grade.MakePixelPerfect();
        Name.text = mEquipInfo.getUIName();
        // The description also shows the UI name, not a separate text.
        Desc.text = mEquipInfo.getUIName();
        Enchant.text = mEquipInfo.getEnchantString();

        // Each of the five stats has its own label, shown only when the value is positive;
        // strStatus is reused for each one.
        string strStatus = "";
        if (mEquipInfo.STR > 0)
        {
            Status.gameObject.SetActive(true);
            strStatus = DataString.Get("UI_LABEL_STR") + " + " + mEquipInfo.STR;	// 물리 공격력
            Status.text = strStatus;

        }
        else
        {
            Status.gameObject.SetActive(false);

        }
        if (mEquipInfo.DEF > 0)
        {
            Status2.gameObject.SetActive(true);
            strStatus = DataString.Get("UI_LABEL_DEF") + " + " + mEquipInfo.DEF;	// 물리방어도
            Status2.text = strStatus;
        }
        else
        {
            Status2.gameObject.SetActive(false);
        }
        if (mEquipInfo.HP > 0)
        {
            Status3.gameObject.SetActive(true);
            strStatus = DataString.Get("UI_LABEL_HP") + " + " + mEquipInfo.HP;		// 체력
            Status3.text = strStatus;
        }
        else
        {
            Status3.gameObject.SetActive(false);
        }
        if (mEquipInfo.DEX > 0)
        {
            Status4.gameObject.SetActive(true);
            strStatus = DataString.Get("UI_LABEL_DEX") + " + " + mEquipInfo.DEX;	// 마법 공격력
            Status4.text = strStatus;
        }
        else
        {
            Status4.gameObject.SetActive(false);
        }
        if (mEquipInfo.INT > 0)
        {
            Status5.gameObject.SetActive(true);
            strStatus = DataString.Get("UI_LABEL_INT") + " + " + mEquipInfo.INT;	// 마법방어도
            Status5.text = strStatus;
        }
        else
        {
            Status5.gameObject.SetActive(false);
        }

        // 부가옵션
        if (mEquipInfo.hasAdditiveByIndex(0))
        {
            // Additive slots 0 to 2 each show their text only when hasAdditiveByIndex reports a
            // value at that index.
            Additive1.gameObject.SetActive(true);
            Additive1.text = mEquipInfo.GetAdditiveText(0);
        }
        else
        {
            Additive1.gameObject.SetActive(false);
        }

        if (mEquipInfo.hasAdditiveByIndex(1))
        {
            Additive2.gameObject.SetActive(true);
            Additive2.text = mEquipInfo.GetAdditiveText(1);
        }
        else
        {
            Additive2.gameObject.SetActive(false);
        }

        if (mEquipInfo.hasAdditiveByIndex(2))
        {
            Additive3.gameObject.SetActive(true);
            Additive3.text = mEquipInfo.GetAdditiveText(2);
        }
        else
        {
            Additive3.gameObject.SetActive(false);
        }

        // 추가옵션
        if (mEquipInfo.ExtraAddtiveInfoNo[0] > 0)
        {
            // Extra additive labels are optional in the prefab, so each is null-checked; an info
            // number above 0 means the option exists.
            if (ExtraAdditive1 != null)
            {
                ExtraAdditive1.gameObject.SetActive(true);
                ExtraAdditive1.text = mEquipInfo.GetExtraAdditiveText(0);
            }
        }
        else
        {
            if (ExtraAdditive1 != null)
            {
                ExtraAdditive1.gameObject.SetActive(false);
            }
        }

        if (mEquipInfo.ExtraAddtiveInfoNo[1] > 0)
        {
            if (ExtraAdditive2 != null)
            {
                ExtraAdditive2.gameObject.SetActive(true);
                ExtraAdditive2.text = mEquipInfo.GetExtraAdditiveText(1);
            }
        }
        else
        {
            if (ExtraAdditive2 != null)
            {
                ExtraAdditive2.gameObject.SetActive(false);
            }
        }

        // Rare is shown for every item here, as in the list row.
        Rare.SetActive(true);

        if (SpecialType != null)
        {
            SpecialType.text = mEquipInfo.GetSpecialTypeString();
        }

        // Only the toggle's starting state is set, from whether this equip number is on the
        // sell-lock list.
        SellLockEquip.startsActive = cAutoSellAndRegisterManager.Instance.IsLockEquip(mEquipInfo.mEquipNo);
    }

    /// <summary>
    /// 강화하러 간다
    /// </summary>
    private void DoTryEnchant()
    {
        // Enchanting is refused when the user has no equipment at all, or when this item's enchant
        // is already 5 or more.
        if (GlobalData.Instance.UserInfo.mEquips.Count <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_ENCHANT"));
            return;
        }
        if (mEquipInfo.mEnchant >= 5)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_ENCHANT2"));
            return;
        }

        ClosePopup();

        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);
        cPopupHeroDetailEquip ui = popupObject.GetComponent<cPopupHeroDetailEquip>();

        // After each enchant the callback checks the level again. Below 5 it reloads the popup
        // with the same item and callback so the user can keep going; at 5 it closes. Example: 4
        // to 5 closes, 3 to 4 reopens.
        ui.setDataEnchant(null, null, 1, mEquipInfo, true, delegate ()
        {
            if (mEquipInfo.mEnchant >= 5)
            {
                ui.ClosePopup();
            }
            else
            {
                ui.setDataEnchant(null, null, 1, mEquipInfo, true, ui.mPlayCallback);
            }
        });
    }

    /// <summary>
    /// 보석 장착하러 간다
    /// </summary>
    private void DoEquipJewel()
    {
        // At least one normal or emperor socket is needed before the jewel popup opens.
        if (mEquipInfo.mSocketItemCnt <= 0 && mEquipInfo.nEmperorSocketCnt <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_NO_JEWEL_SLOT"));
            return;
        }

        ClosePopup();

        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_Jewel");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);
        cPopupEquipInsertJewel ui = popup.GetComponent<cPopupEquipInsertJewel>();
        ui.setData(mEquipInfo);
    }

    /// <summary>
    /// 합성하러 간다
    /// </summary>
    private void DoEquipMerge()
    {
        // Merging needs a grade below 6 and an enchant of at least 5; grade is checked first, so a
        // grade-6 item shows the grade notice.
        if (mEquipInfo.form.mGrade >= 6)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_MERGE2"));
            return;
        }
        if (mEquipInfo.getEnchant() < 5)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_MERGE"));
            return;
        }

        ClosePopup();

        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);
        cPopupHeroDetailEquip ui = popupObject.GetComponent<cPopupHeroDetailEquip>();

        ui.setDataMerge(null, null, 2, mEquipInfo, true, null);
    }

    /// <summary>
    /// 판매 시도
    /// </summary>
    private void DoTrySell()
    {
        // 판매 제한된 장비는 판매 안된다고 띄워주기
        if (cAutoSellAndRegisterManager.Instance.IsLockEquip(mEquipInfo.mEquipNo))
        {
            // Locked equipment is refused with a notice, and this popup stays open.
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_EQUIP_LOCK"));
            return;
        }

        ClosePopup();

        GameObject popup = LocalDefine.GetPopupPrefab("Popup_AskSellEquipItem");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
        cUIAskUpgradeEquipItemPopup ui = popupObject.GetComponent<cUIAskUpgradeEquipItemPopup>();
        ui.SetData(mEquipInfo);
        // On OK this handler only closes the confirm popup and shows the sold notice with the
        // item's name and sell cost.
        ui.clickOk = delegate ()
        {
            // 나도 닫는다
            ui.ClosePopup();

            // 판매 완료됨을 알림
            Popup.Show(DataString.Get("UI_LABEL_EQUIP_ITEM_SELL"), DataString.Get("UI_LABEL_EQUIP_ITEM_SELL_DESC", "<>NAME<>", mEquipInfo.getUIName(), "<>GOLD<>", mEquipInfo.GetSellCost())).clickOk = delegate ()
            {
            };
        };
        ui.clickCancel = delegate ()
        {
            ui.ClosePopup();
        };
    }

    /// <summary>
    /// 강화(소켓) 시도
    /// </summary>
    private void DoTrySocket()
    {
        // Adding a socket needs normal equipment with no socket added yet; otherwise it returns
        // without a notice.
        if (!IsNormalEquip())
        {
            return;
        }
        if (mEquipInfo.mSocketAddedCount > 0)
        {
            return;
        }

        ClosePopup();

        GameObject popup = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
        cPopupHeroDetailEquip ui = popupObject.GetComponent<cPopupHeroDetailEquip>();

        ui.setDataSocket(null, null, 4, mEquipInfo, true, null);
    }

    /// <summary>
    /// 황제 강화(소켓) 시도
    /// </summary>
    private void OnTryEmperorSocket()
    {
        if (!IsNormalEquip())
        {
            return;
        }

        // The same rule applies to the emperor socket: it is allowed once, for normal equipment
        // only.
        if (mEquipInfo.nEmperorSocketAddeddCount > 0)
        {
            return;
        }

        ClosePopup();

        GameObject popup = LocalDefine.GetPopupPrefab("Popup_AddEmperorSocket");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
        cUIAddEmperorSocket ui = popupObject.GetComponent<cUIAddEmperorSocket>();
        ui.SetData(mEquipInfo);
    }

    /// <summary>
    /// 장비 타입 체크
    /// </summary>
    /// <returns></returns>
    private bool IsNormalEquip()
    {
        // only_type 0 marks normal equipment, the same value that hides the button blocker in
        // SetData.
        if (mEquipInfo.form.only_type == 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 잠금처리한 장비라면 판매를 못하게 막음
    /// </summary>
    private void OnLockSellEquip()
    {
        if (mEquipInfo == null)
        {
            return;
        }

        var AutoSale = cAutoSellAndRegisterManager.Instance;
        bool isLockState = AutoSale.IsLockEquip(mEquipInfo.mEquipNo);
        // The local lock list changes before the query is sent. The notice appears in the query
        // callback, whatever result value it receives.
        if (isLockState)
        {
            AutoSale.RemoveLockEquipNo(mEquipInfo.mEquipNo);
            AutoSale.QuerySetSaleLockList((result) =>
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SELL_AND_REMOVE_AUTO_LOCK_EQUIP_DESC"));
            });
        }
        else
        {
            AutoSale.AddLockEquipNo(mEquipInfo.mEquipNo);
            AutoSale.QuerySetSaleLockList((result) =>
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SELL_AND_AUTO_LOCK_EQUIP_DESC"));

            });
        }
    }

    private void OnEquipEvoInfo()
    {
        if (mEquipInfo == null) return;

        // 진화 정보 팝업 생성
        if (mEquipInfo.form.only_type != 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
            return;
        }

        // Evolution info needs normal equipment and a positive base make info number from the
        // recipe data.
        int enchatNo = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(mEquipInfo.form.mEquipInfoNo);
        if (enchatNo <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
            return;
        }

        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);
        cUIEquipEvolution ui = popupObject.GetComponent<cUIEquipEvolution>();
        // The popup is keyed by the form's equip info number, not by this item's own number, and
        // this popup stays open.
        ui.SetData(mEquipInfo.form.mEquipInfoNo);
    }
}
