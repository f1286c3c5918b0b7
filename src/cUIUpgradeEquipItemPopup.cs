/*
 * Shows one equipment item's details in a popup and sends its buttons to the enchant, merge,
 * jewel, socket, equip, release, sell, sell-lock and evolution flows. SetData must run first: it
 * stores the hero-detail screen and the item, then fills the labels through UpdateUI. Most actions
 * first invoke clickOk (clickCancel for close), then either show a notice, open a child popup
 * under UICamera.popupEventHandler, or call back into the stored cHeroDetail. Equipping runs
 * doEquipItem, then a confirmation popup, then equipToHero, and on success addEquip, which moves
 * the item from the user's inventory onto the hero and refreshes the hero screens.
 */
using UnityEngine;

public class cUIUpgradeEquipItemPopup : PopupBase
{
    public UISprite mIcon;
    public UISprite mGrade;
    public UILabel mName;
    public UILabel mDesc;
    public UILabel mStatus;
    public UILabel mStatus2;
    public UILabel mStatus3;
    public UILabel mStatus4;
    public UILabel mStatus5;
    public UILabel mAdditive1;
    public UILabel mAdditive2;
    public UILabel mAdditive3;
    public UILabel mExtraAdditive1;
    public UILabel mExtraAdditive2;
    public UILabel mEnchant;
    public GameObject mButtonDefault;
    public GameObject mButtonHasHero;
    public GameObject mRare;
    public UILabel       SpecialType;
    public cUIUpgradeEquipItemSlotInfo mSlotInfo;
    public UIToggle SellLockEquip;
    public GameObject obj_ButtonBlocker_Default;
    public GameObject obj_ButtonBlocker_HasHero;
	
    private cHeroDetail mMain;
    private cEquipInfo mEquipInfo;
    private int mPos;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // Input is blocked until the delegate passed to LocalDefine.WaitFrameDrop runs, which
        // unlocks the screen and then calls CreateFinished.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(delegate
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    /// <summary>
    /// equip must not be null, since both the slot info call and the blocker line read it. bHasHero
    /// picks which button row UpdateUI shows and which blocker object is toggled here.
    /// </summary>
    public void SetData(cHeroDetail main, cEquipInfo equip, bool bHasHero)
    {
        mMain = main;
        mEquipInfo = equip;
        mSlotInfo.setData(equip);
        UpdateUI(bHasHero);
        GameObject blocker = bHasHero == true ? this.obj_ButtonBlocker_HasHero : this.obj_ButtonBlocker_Default;
        // The blocker is active for every item whose form.only_type is not 0, which are the same
        // items IsNormalEquip rejects.
        blocker.SetActive((equip.form.only_type == 0) == false);
    }

    private void UpdateUI(bool bHasHero)
    {
        // With no item, only the grade sprite and the main labels are blanked; the method returns
        // before any button row is toggled.
        if (mEquipInfo == null)
        {
            mGrade.enabled = false;
            mName.text = string.Empty;
            mDesc.text = string.Empty;
            mStatus.text = string.Empty;
            mAdditive1.text = string.Empty;
            mAdditive2.text = string.Empty;
            mAdditive3.text = string.Empty;
            mEnchant.text = string.Empty;
            return;
        }

        mButtonDefault.SetActive(!bHasHero);
        mButtonHasHero.SetActive(bHasHero);
        mIcon.spriteName = mEquipInfo.form.mIcon;
        mGrade.spriteName = mEquipInfo.getIconGrade();
        mGrade.MakePixelPerfect();
        mName.text = mEquipInfo.getUIName();
        mDesc.text = mEquipInfo.getUIName();
        mEnchant.text = mEquipInfo.getEnchantString();

        string statusText;

        // Each of the five stat rows is shown only when its value is above 0, so a zero or
        // negative stat hides its row. The text is the localized stat label, then " + ", then the
        // value: STR 12 gives the STR label followed by " + 12".
        if (mEquipInfo.STR > 0)
        {
            mStatus.gameObject.SetActive(true);
            statusText = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", mEquipInfo.STR);
            mStatus.text = statusText;
        }
        else
        {
            mStatus.gameObject.SetActive(false);
        }

        if (mEquipInfo.DEF > 0)
        {
            mStatus2.gameObject.SetActive(true);
            statusText = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", mEquipInfo.DEF);
            mStatus2.text = statusText;
        }
        else
        {
            mStatus2.gameObject.SetActive(false);
        }

        if (mEquipInfo.HP > 0)
        {
            mStatus3.gameObject.SetActive(true);
            statusText = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", mEquipInfo.HP);
            mStatus3.text = statusText;
        }
        else
        {
            mStatus3.gameObject.SetActive(false);
        }

        if (mEquipInfo.DEX > 0)
        {
            mStatus4.gameObject.SetActive(true);
            statusText = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", mEquipInfo.DEX);
            mStatus4.text = statusText;
        }
        else
        {
            mStatus4.gameObject.SetActive(false);
        }

        if (mEquipInfo.INT > 0)
        {
            mStatus5.gameObject.SetActive(true);
            statusText = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", mEquipInfo.INT);
            mStatus5.text = statusText;
        }
        else
        {
            mStatus5.gameObject.SetActive(false);
        }

        // Additive slots 0 to 2 are shown or hidden one by one through hasAdditiveByIndex, so a
        // gap in slot 1 can still leave slot 2 visible.
        if (mEquipInfo.hasAdditiveByIndex(0))
        {
            mAdditive1.gameObject.SetActive(true);
            mAdditive1.text = mEquipInfo.GetAdditiveText(0);
        }
        else
        {
            mAdditive1.gameObject.SetActive(false);
        }

        if (mEquipInfo.hasAdditiveByIndex(1))
        {
            mAdditive2.gameObject.SetActive(true);
            mAdditive2.text = mEquipInfo.GetAdditiveText(1);
        }
        else
        {
            mAdditive2.gameObject.SetActive(false);
        }

        if (mEquipInfo.hasAdditiveByIndex(2))
        {
            mAdditive3.gameObject.SetActive(true);
            mAdditive3.text = mEquipInfo.GetAdditiveText(2);
        }
        else
        {
            mAdditive3.gameObject.SetActive(false);
        }

        // The extra-additive labels may be unassigned, so each one is null-checked.
        // ExtraAddtiveInfoNo is still read at indices 0 and 1 either way.
        if (mEquipInfo.ExtraAddtiveInfoNo[0] > 0)
        {
            if (mExtraAdditive1 != null)
            {
                mExtraAdditive1.gameObject.SetActive(true);
                mExtraAdditive1.text = mEquipInfo.GetExtraAdditiveText(0);
            }
        }
        else
        {
            if (mExtraAdditive1 != null)
            {
                mExtraAdditive1.gameObject.SetActive(false);
            }
        }

        if (mEquipInfo.ExtraAddtiveInfoNo[1] > 0)
        {
            if (mExtraAdditive2 != null)
            {
                mExtraAdditive2.gameObject.SetActive(true);
                mExtraAdditive2.text = mEquipInfo.GetExtraAdditiveText(1);
            }
        }
        else
        {
            if (mExtraAdditive2 != null)
            {
                mExtraAdditive2.gameObject.SetActive(false);
            }
        }

        mRare.SetActive(true);

        if (SpecialType != null)
            SpecialType.text = mEquipInfo.GetSpecialTypeString();
        // startsActive seeds the lock toggle from the auto-sell manager's lock list for this item
        // number.
        SellLockEquip.startsActive = cAutoSellAndRegisterManager.Instance.IsLockEquip(mEquipInfo.mEquipNo);
    }

    // 강화시도
    private void doTryUpgrade()
    {
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickOk != null)
            clickOk();

        // The enchant screen opens only when the user holds at least one inventory equip and the
        // item's enchant is below 5. Enchant 5 or more always shows the second notice, whatever
        // the inventory count. The remaining case, no inventory equips with enchant below 5, shows
        // the first notice. clickOk has already run in every case.
        if(GlobalData.Instance.UserInfo.mEquips.Count > 0 && mEquipInfo.mEnchant < 5)
        {
            mMain.showEquipItemEnchant(mEquipInfo, true);
        }
        else if (mEquipInfo.mEnchant >= 5)
        {
            Popup.Show(
                DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_ENCHANT2"));
        }
        else
        {
            // 아니라면
            Popup.Show(
                DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_ENCHANT"));
        }
    }

    // 장착해제
    private void DoReleaseEquip()
    {
        // This popup stays open while the release popup asks. Only on a successful release does
        // the callback refresh the hero screen and then close this popup.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EquipItem_Release");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIAskEquipItemRelease popup = popupObj.GetComponent<cUIAskEquipItemRelease>();
        popup.SetData(mEquipInfo);
        popup.ReleaseSuccessCallback = () =>
            {
                // The equip tab is redrawn if the hero screen has one loaded; otherwise the info
                // view is redrawn with false.
                if (mMain != null)
                {
                    if (mMain.mHeroDetailEquip != null)
                    {
                        mMain.showHeroDetailEquip();
                    }
                    else
                    {
                        mMain.showHeroDetailInfo(false);
                    }
                }
                this.ClosePopup();
            };
    }

    // 보석 장착
    private void doEquipJewel()
    {
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickOk != null)
            clickOk();
        // The jewel popup needs at least one normal or emperor socket. When it closes, the hero's
        // equip view is redrawn.
        if(mEquipInfo.mSocketItemCnt > 0
            || mEquipInfo.nEmperorSocketCnt > 0)
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Jewel");

            GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            cPopupEquipInsertJewel popup = popupObj.GetComponent<cPopupEquipInsertJewel>();
            popup.setData(mEquipInfo);
            popup.closedCallback = () =>
                {
                    if (mMain != null)
                        mMain.showHeroDetailEquip();
                };
        }
        else
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("POPUP_ALERT_EQUIPITEM_NO_JEWEL_SLOT"));
        }
    }

    // 장비강화 준비
    private void doEquipMerge()
    {
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickOk != null)
            clickOk();
        // The grade check runs first, so a grade-6 item at enchant 5 still gets the MERGE2 notice.
        // Below grade 6, only an enchant of exactly 5 opens merging: grade 4 at enchant 5 opens
        // the merge screen, and grade 4 at enchant 3 shows the MERGE notice.
        if(mEquipInfo.form.mGrade >= 6)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_MERGE2"));
        }
        // 최대 강화 수치에서만 합성이 가능하다.
        else if (mEquipInfo.getEnchant() == 5)
        {
            mMain.showEquipItemMerge(mEquipInfo, true);
        }
        else
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_MERGE"));
        }
    }

    private void doEquipItem()
    {
        // A negative hero number is rejected before clickOk runs. Otherwise the work goes to the
        // public overload with this popup's item.
        if (cHeroDetail.mHero.hero_no < 0)
        {
            Popup.Show(DataString.Get("POPUP_TEXT_IMPOSSIBLE_EQUIP_TUTORIAL_HERO"));
            return;
        }
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickOk != null)
            clickOk();
        doEquipItem(mEquipInfo);
    }

    private void DoTrySocket()
    {
        // Socket adding is offered only for only_type 0 items with no socket added yet; any other
        // item returns silently. This popup closes before the hero-detail equip popup opens in
        // socket mode.
        if (IsNormalEquip() == false)
            return;
        if (mEquipInfo.mSocketAddedCount > 0)
        {
            return;
        }

        this.ClosePopup();
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cPopupHeroDetailEquip popup = popupObj.GetComponent<cPopupHeroDetailEquip>();
        popup.setDataSocket(null, null, 4, mEquipInfo, true, null);
    }

    private void OnTryEmperorSocket()
    {
        // Same gate as DoTrySocket, but checked against the emperor socket count, and it opens the
        // emperor-socket popup after closing this one.
        if (IsNormalEquip() == false)
            return;
        if (mEquipInfo.nEmperorSocketAddeddCount > 0)
            return;

        this.ClosePopup();
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_AddEmperorSocket");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIAddEmperorSocket popup = popupObj.GetComponent<cUIAddEmperorSocket>();
        popup.SetData(mEquipInfo);
    }

    private bool IsNormalEquip()
    {
        if (mEquipInfo.form.only_type == 0)
            return true;
        return false;
    }

    // 용병에게 바로 장비를 입힙니다.
    private void addEquip(int hero_no, int equip_no)
    {
        // Updates local game data and then the UI. The item is fetched before RemoveEquip so the
        // same object is handed to the hero before it leaves the inventory list.
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        // process gamedata
        cEquipInfo equip = userInfo.GetEquip(equip_no);
        userInfo.addHeroEquip(hero_no, equip);
        userInfo.RemoveEquip(equip_no);

        // process ui
        if (mMain != null)
        {
            // The hero screen is rebuilt in this order: layout data, then the equip list, then a
            // re-sort, then a rebuilt scroll view, so the scroll view is built from the already
            // re-sorted list.
            mMain.mHeroDetailLayout.updateData();
            mMain.mHeroDetailInfo.SetEquipList();
            mMain.mHeroDetailInfo.SortMenu.ReSortMenu();
            mMain.mHeroDetailInfo.MakeEquipScrollView(true);
        }
    }
    private void equipToHero(cHeroInfo hero, cEquipInfo equip_info)
    {
        // An item numbered -999 is attached locally with no server request. Any other item goes
        // through Protocol.EquipToHero while the network lock is held.
        if (equip_info.mEquipNo == -999)
        {
            addEquip(hero.hero_no, equip_info.mEquipNo);
        }
        else
        {
            ScreenLock.Instance.LockNetwork();
            // OnFinish only releases the network lock; success and failure are handled in the
            // receiver below.
            Protocol.OnFinish = (bool is_success) =>
            {
                ScreenLock.Instance.UnLock();
                if (is_success)
                {
                }
            };

            Protocol.EquipToHero(hero.hero_no, equip_info.mEquipNo, equip_info.form.mType
                , new tNetworkReceiver(this, (tResult res, cNetworkManager.NextQueueDelegate next_step_callback) =>
                    {
                        // Any status other than 200 is an error. Global errors advance the queue
                        // at once with 0, while other errors show a popup and advance with 0 only
                        // after OK is pressed.
                        var status = res.Status;

                        // error
                        if (status != 200)
                        {
                            if (res.is_global_error)
                            {
                                next_step_callback(0);
                                return;
                            }

                            var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE")
                                , DataString.GetNetErrMsg(res), Popup.Type.OK);

                            popup.clickOk = () =>
                            {
                                next_step_callback(0);
                            };
                            return;
                        }

                        // On success, the hero and equip numbers are taken from the server
                        // response, not from the arguments, before the local move is applied and
                        // the queue advances with 1.
                        var heroNo = (int)res.ResultJson["mercenary_no"];
                        var equipNo = (int)res.ResultJson["equip_no"];

                        addEquip(heroNo, equipNo);

                        next_step_callback(1);
                    }, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    public void doEquipItem(cEquipInfo equip)
    {
        // Items with only_type 3 or higher cannot be equipped at all.
        if (equip.form.only_type >= 3)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NOT_EQUIPABLE"), Popup.Type.OK);
            return;
        }
        // The slot is chosen as weapon, then armor, otherwise accessory. An empty slot on the hero
        // gets the single-item confirmation popup; a filled slot gets the change popup comparing
        // the current item with the new one. In every branch, OK equips onto the static
        // cHeroDetail.mHero and closes, and cancel only closes.
        if (equip.isWeapon())
        {
            if (cHeroDetail.mHero.getWeapon() == null)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EmptyChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIEmptyChangeEquipItemPopup ui = popupObj.GetComponent<cUIEmptyChangeEquipItemPopup>();
                ui.SetData(equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
            else
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIChangeEquipItemPopup ui = popupObj.GetComponent<cUIChangeEquipItemPopup>();
                ui.SetData(cHeroDetail.mHero.getWeapon(), equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
        }
        else if (equip.isArmor())
        {
            if (cHeroDetail.mHero.getArmor() == null)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EmptyChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIEmptyChangeEquipItemPopup ui = popupObj.GetComponent<cUIEmptyChangeEquipItemPopup>();
                ui.SetData(equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
            else
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIChangeEquipItemPopup ui = popupObj.GetComponent<cUIChangeEquipItemPopup>();
                ui.SetData(cHeroDetail.mHero.getArmor(), equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
        }
        else
        {
            if (cHeroDetail.mHero.GetAccessory() == null)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EmptyChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIEmptyChangeEquipItemPopup ui = popupObj.GetComponent<cUIEmptyChangeEquipItemPopup>();
                ui.SetData(equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
            else
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChangeEquipItem");
                GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIChangeEquipItemPopup ui = popupObj.GetComponent<cUIChangeEquipItemPopup>();
                ui.SetData(cHeroDetail.mHero.GetAccessory(), equip);
                ui.clickOk = () =>
                {
                    equipToHero(cHeroDetail.mHero, equip);
                    ui.ClosePopup();
                };
                ui.clickCancel = () =>
                {
                    ui.ClosePopup();
                };
            }
        }
    }


    private void doTrySell()
    {
        // A sell-locked item is refused before clickOk fires. Otherwise mMain handles the sell
        // confirmation.
        if (cAutoSellAndRegisterManager.Instance.IsLockEquip(mEquipInfo.mEquipNo))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_EQUIP_LOCK"));
            return;
        }
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickOk != null)
            clickOk();

        mMain.askSell(mEquipInfo);
    }

    private void OnLockSellEquip()
    {
        // Toggles the item's membership in the local lock list first, then sends the whole list
        // with QuerySetSaleLockList. The notice shown depends only on the direction of the change,
        // not on the returned result.
        if (mEquipInfo == null)
            return;
        cAutoSellAndRegisterManager instance = cAutoSellAndRegisterManager.Instance;

        bool isAdd = false;
        if (instance.IsLockEquip(mEquipInfo.mEquipNo))
        {
            isAdd = false;
            instance.RemoveLockEquipNo(mEquipInfo.mEquipNo);
        }
        else
        {
            isAdd = true;
            instance.AddLockEquipNo(mEquipInfo.mEquipNo);
        }

        if (isAdd == false)
        {
            instance.QuerySetSaleLockList((cAutoSellAndRegisterManager.EResult result) =>
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                    DataString.Get("UI_TEXT_SELL_AND_REMOVE_AUTO_LOCK_EQUIP_DESC"));
            });
        }
        else
        {
            instance.QuerySetSaleLockList((cAutoSellAndRegisterManager.EResult result) =>
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                    DataString.Get("UI_TEXT_SELL_AND_AUTO_LOCK_EQUIP_DESC"));
            });
        }
    }

    private void OnEquipEvoInfo()
    {
        if (mEquipInfo == null)
            return;

        // Evolution info exists only for only_type 0 items that have a base make-info number above
        // 0; otherwise the same "no data" notice is shown.
        if (mEquipInfo.form.only_type != 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
            return;
        }

        int infoNo = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(mEquipInfo.form.mEquipInfoNo);
        if (infoNo <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
            return;
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIEquipEvolution ui = popupObj.GetComponent<cUIEquipEvolution>();
        // The evolution popup receives the item's own info number, not the base number looked up
        // above.
        ui.SetData(mEquipInfo.form.mEquipInfoNo);
    }
	
    /// <summary>
    /// Only raises clickCancel; the popup is not closed in this method.
    /// </summary>
    private void doClose()
    {
        // 클릭했을 때 이벤트 발생 (추가적인 팝업처리)
        if (clickCancel != null)
            clickCancel();
    }
}
