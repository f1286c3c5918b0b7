/*
 * Runs a panel that adds a socket to a target equipment item by using up a selected drill item for
 * a fixed gold cost. setData shows the target, clears the material through OnSelectedMtrlDrill and
 * shows the cost. OnSelectedMtrlDrill toggles the chosen drill, keeps the list checkmark in step
 * and refreshes the labels that predict the outcome. OnPressedTry checks the preconditions and
 * asks for confirmation, and REQ_TrySocket sends the request. CALLBACK_RECVED_RESULT charges the
 * gold and opens a result popup; that popup gets PlayAnimSuccess or PlayAnimFail as a callback,
 * which update the local item data and rebuild the list.
 */
using UnityEngine;

public class cUIHeroDetailEquipSocket : MonoBehaviour
{
    #region SET UP DATA
    /// <summary>
    /// The fixed gold cost per attempt. It is shown in lbl_cost, compared with the user's gold
    /// before asking for confirmation, and subtracted locally on a status 200 reply.
    /// </summary>
    const int N_COST_GOLD = 100000;

    [Header("Icons")]
    public cUIEquipIcon _targetUI;
    public cUIEquipIcon _mtrlUI;
    public GameObject   obj_MtrlUI;

    [Space(5)]
    [Header("Simulate UI")]
    public UILabel lbl_currentSocketCount;
    public UILabel lbl_simulate_percent;
    public UILabel lbl_simulate_result;
    
    [Header("Cost")]
    [Space(5)]
	public UILabel lbl_cost;
	#endregion

	#region Value
	private cEquipInfo  _target;
    private cEquipInfo _mtrl;
	private cEquipChoice_New prev_equip_item = null;
	#endregion

	#region Popup Value
	// 팝업 정보
	private cHeroDetail					mMain;
	private cPopupHeroDetailEquip		mEquipMain;
	private cPopupEquipBuildupPlay.showEquipUpgradeDelegate	mPlayCallback;
    #endregion

    #region Popup Routine
    public void setData(cHeroDetail main, cPopupHeroDetailEquip equip_main, cEquipInfo equip_base, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
    {
        if (callback != null)
        {
            mPlayCallback = callback;
        }

        mMain = main;
        mEquipMain = equip_main;
        this._target = equip_base;

        SetEquipIconUI(_targetUI, _target);
        
        OnSelectedMtrlDrill(null);

        lbl_cost.text = Util.getValueWithCommaToString(N_COST_GOLD);
    }

    /// <summary>
    /// Acts as a toggle. Passing the drill already chosen (same mEquipNo) deselects it, a different
    /// drill replaces it, and null clears it. For example, with drill 5 chosen, passing drill 5
    /// again sets _mtrl to null, and the new list entry is then left unchecked.
    /// </summary>
    public void OnSelectedMtrlDrill(cEquipInfo drill, cEquipChoice_New equip_item = null)
    {
        if (_mtrl != null)
        {
            if (drill != null)
            {
                if (_mtrl.mEquipNo == drill.mEquipNo)
                    _mtrl = null;
                else _mtrl = drill;
            }
            else _mtrl = null;
        }
        else _mtrl = drill;
        
        SetEquipIconUI(_mtrlUI, _mtrl);

        if (prev_equip_item != null)
            prev_equip_item.SetCheck(false);
        prev_equip_item = equip_item;
        if (prev_equip_item != null)
            prev_equip_item.SetCheck((_mtrl != null) ? true : false);

        SetSimulateUI();
    }

    /// <summary>
    /// A null item hides every part of the icon. Otherwise each socket marker depends on a count:
    /// with mSocketItemCnt 1 only mEmpty1 shows, and with 2 both show. Filled slots show when the
    /// matching info number is above 0. The code reads indices 0 and 1 of mSocketItemInfoNo and
    /// index 0 of nEmperorSocketItemInfoNo.
    /// </summary>
    private void SetEquipIconUI(cUIEquipIcon target, cEquipInfo data)
    {
        if (data == null)
        {
            target.mMatIcon.gameObject.SetActive(false);
            target.mMatGrade.gameObject.SetActive(false);
            target.mMatEnchant.gameObject.SetActive(false);
            target.mMatRare.SetActive(false);
            target.mMatName.text = "";
            target.mEmpty2.SetActive(false);
            target.mEmpty1.SetActive(false);
            target.EmperorEmpty.SetActive(false);
            target.mSlot1.SetActive(false);
            target.mSlot2.SetActive(false);
            target.EmperorSlot.SetActive(false);

            return;
        }

        // 아이콘
        target.mMatIcon.gameObject.SetActive(true);
        target.mMatIcon.spriteName = data.getIcon();
        target.mMatGrade.gameObject.SetActive(true);
        target.mMatGrade.enabled = true;
        target.mMatGrade.spriteName = data.getIconGrade();
        target.mMatGrade.MakePixelPerfect();
        target.mMatEnchant.gameObject.SetActive(true);
        target.mMatEnchant.text = data.getEnchantString();
        target.mMatRare.SetActive(true);
        target.MatSpecialType.text = data.GetSpecialTypeString();
        target.mMatName.text = data.getUIName();

        target.mEmpty2.SetActive(data.mSocketItemCnt > 1);
        target.mEmpty1.SetActive(data.mSocketItemCnt > 0);
        target.EmperorEmpty.SetActive(data.nEmperorSocketCnt > 0);

        target.mSlot1.SetActive(data.mSocketItemInfoNo[0] > 0);
        target.mSlot2.SetActive(data.mSocketItemInfoNo[1] > 0);
        target.EmperorSlot.SetActive((data.nEmperorSocketItemInfoNo[0] > 0));
    }

    private void SetSimulateUI()
    {
        this.lbl_currentSocketCount.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_BEFORE"), this._target.mSocketItemCnt);
        if (_mtrl != null)
        {
            // socket_rate is scaled by 0.01 and floored, so 2550 is shown as 25.
            // UI_EFFECT_TEST_ROUTINE compares the same field with Random.Range(0, 10000).
            this.lbl_simulate_percent.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_PERCENT"), Mathf.FloorToInt(this._mtrl.form.socket_rate * 0.01f));
        }
        else 
        {
            // With no material, the text "D2" in the format string is replaced with "D1" before 0
            // is formatted into it.
            this.lbl_simulate_percent.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_PERCENT").Replace("D2", "D1"), 0); 
        }

        // The predicted count is the current count plus one, clamped to the range 1 to 2: 0
        // becomes 1, while both 1 and 2 become 2.
        this.lbl_simulate_result.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_AFTER"), Mathf.Clamp(this._target.mSocketItemCnt + 1, 1, 2));
    }

	// 뒤로가기
	private void doBack()
	{
		// Besides closing the popup, refreshes the hero layout, the equipment list, its sort menu
		// and its scroll view so that changed socket counts appear there.
		mEquipMain.ClosePopup();

		if (mMain != null)
		{
			mMain.showHeroDetailEquip();
            mMain.mHeroDetailLayout.updateData();
            mMain.mHeroDetailInfo.SetEquipList();
            mMain.mHeroDetailInfo.SortMenu.ReSortMenu();
            mMain.mHeroDetailInfo.MakeEquipScrollView(true);
		}
	}

    private void doReset()
    {
        OnSelectedMtrlDrill(null);
    }
    #endregion

    #region Socketing
    /// <summary>
    /// Checks run in this order: material chosen, no socket added yet, fewer than two sockets, then
    /// enough gold. A nonzero mSocketAddedCount blocks any further attempt on this item. The
    /// request is sent only from the confirmation popup's OK.
    /// </summary>
    public void OnPressedTry()
    {
        if (_mtrl == null)
        {
            Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_NO_MTRL"));
            return;
        }

        if (_target.mSocketAddedCount > 0)
        {
            Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_COUNT"));
            return;
        }

        if (_target.mSocketItemCnt > 1)
        {
            Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_SLOT"));
            return;
        }

        if (GlobalData.Instance.UserInfo.mGold >= N_COST_GOLD)
        {
            Popup popup = Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ADD_ASK"), Popup.Type.OKCANCEL);
            popup.clickOk = () => REQ_TrySocket();
        }
        else LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
    }

    /// <summary>
    /// OnFinish releases the network lock whatever the outcome; _mtrl must still be set when this
    /// runs.
    /// </summary>
    private void REQ_TrySocket()
    {
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate(bool is_success) { ScreenLock.Instance.UnLock(); };

        Protocol.EquipSocketAdd(_target.mEquipNo, _mtrl.mEquipNo,
            new tNetworkReceiver(this, CALLBACK_RECVED_RESULT, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Rolls a result locally instead of asking the server and opens the result popup with no
    /// callback, so no local data changes.
    /// </summary>
    private void UI_EFFECT_TEST_ROUTINE()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Socket_Equip_Result");
        GameObject obj = NGUITools.AddChild(UICamera.eventHandler.gameObject, prefab);
        cPopupHeroDetailAddSocketResult ele = obj.GetComponent<cPopupHeroDetailAddSocketResult>();

        bool result = ( UnityEngine.Random.Range(0, 10000) < _mtrl.form.socket_rate ) ? true : false;
        ele.Init(cPopupHeroDetailAddSocketResult.ESocketType.Normal, _target, result, null);
    }

    /// <summary>
    /// On status 200, a "result" of 1 picks the success callback and any other value picks the
    /// failure callback. The result popup receives that callback, and the local item changes happen
    /// inside it. Statuses 401 to 404 show specific messages. Every error path advances the queue
    /// with 0 only after OK is pressed.
    /// </summary>
    private void CALLBACK_RECVED_RESULT(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int request_status = res.Status;
        switch (request_status)
        {
            case 200:
                bool addSocketResult = false;
                System.Action delegatePlayAnim = null;

                if ((int)res.ResultJson["result"] == 1)
                {
                    addSocketResult = true;
                    delegatePlayAnim = PlayAnimSuccess;
                }
                else delegatePlayAnim = PlayAnimFail;

                prev_equip_item = null;
                // Gold is charged on both success and failure, because this runs before the result
                // is known to the result popup.
                GlobalData.Instance.UserInfo.mGold -= N_COST_GOLD;

                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Socket_Equip_Result");
                GameObject obj = NGUITools.AddChild(UICamera.eventHandler.gameObject, prefab);
                cPopupHeroDetailAddSocketResult ele = obj.GetComponent<cPopupHeroDetailAddSocketResult>();
                ele.Init(cPopupHeroDetailAddSocketResult.ESocketType.Normal, _target, addSocketResult, delegatePlayAnim);
                
                next_step_callback.Invoke(1);
            break;

            case 401:
                Popup popup = Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_HAVE_NOT_EQUIP"));
                popup.clickOk = () => next_step_callback.Invoke(0);
                break;

            case 402:
                popup = Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_SLOT"));
                popup.clickOk = () => next_step_callback.Invoke(0);
                break;

            case 403:
                popup = Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_COUNT"));
                popup.clickOk = () => next_step_callback.Invoke(0);
                break;

            case 404:
                popup = Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_TEXT_MONEY_LACK_DSC"));
                popup.clickOk = () => next_step_callback.Invoke(0);

            break;
            default:
                popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () => { next_step_callback.Invoke(0); };
                return;
        }
    }

    /// <summary>
    /// Finds the live copy of the target: from the owned items by mEquipNo, otherwise from the
    /// hero's equipped weapon, armor or accessory chosen by the target's type. Raising
    /// mSocketAddedCount is what makes OnPressedTry refuse a second attempt on this item.
    /// </summary>
    private void PlayAnimSuccess()
    {
        cEquipInfo ImproveEquip = null;
        if (GlobalData.Instance.UserInfo.mEquips.ContainsKey(_target.mEquipNo))
            ImproveEquip = GlobalData.Instance.UserInfo.mEquips[_target.mEquipNo];
        else if (_target.isWeapon()) 
            ImproveEquip = cHeroDetail.mHero.getWeapon();
        else if (_target.isArmor())
            ImproveEquip = cHeroDetail.mHero.getArmor();
        else
            ImproveEquip = cHeroDetail.mHero.GetAccessory();

        ImproveEquip.mSocketItemCnt++;
        ImproveEquip.mSocketAddedCount++;
        // Uses _mtrl before OnSelectedMtrlDrill(null) clears it at the end; reversing that order
        // would leave nothing to remove.
        GlobalData.Instance.UserInfo.mEquips.Remove(_mtrl.mEquipNo);

        mEquipMain.mHeroDetailEquip.MakeList4Socket();
        SetEquipIconUI(this._targetUI, ImproveEquip);

        OnSelectedMtrlDrill(null);
    }

    /// <summary>
    /// The drill is used up on failure too, and it is removed before the selection is cleared.
    /// </summary>
    private void PlayAnimFail()
    {
        GlobalData.Instance.UserInfo.mEquips.Remove(_mtrl.mEquipNo);

        OnSelectedMtrlDrill(null);
        mEquipMain.mHeroDetailEquip.MakeList4Socket();
    }
    #endregion
}
