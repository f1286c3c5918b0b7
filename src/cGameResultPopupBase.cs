/*
 * Shows the result popup's follow-up buttons and opens the popup behind each one. Awake sets the
 * starting button state, hiding the achievement button and, during the tutorial, the damage meter
 * button. It then registers this popup as an observer on the root popup, and OnDestroy removes it.
 * When a cAchieveExistParam arrives through UpdateSubject, the achievement button is shown and the
 * grid re-laid out. Pressing that button locks the screen, requests the notification list and then
 * the achievement list, and opens the achievement popup; the other handlers are virtual so
 * subclasses can replace them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TapjoyUnity;

/// <summary>
/// 타이탄 심장 방어전 등의 결과가 나왔을 때 보여주는 베이스 팝업
/// </summary>
public class cGameResultPopupBase : PopupBase, IObserver
{
    /// <summary>
    /// Re-laid out in ShowAchieveButton so the grid makes room for the achievement button once it
    /// becomes active.
    /// </summary>
    public UIGrid ButtonGrid;
    public GameObject AchieveButton;
    public GameObject NewIcon;
    public GameObject StrongButton;
    public GameObject UpgradeButton;
    public GameObject DamageMeterButton;

    public override void Awake()
    {
		base.Awake();

		//업적 관련
        if (AchieveButton != null)
        {
            // Starts hidden and is only turned on by ShowAchieveButton, which runs when an
            // achievement notification reaches UpdateSubject.
            AchieveButton.SetActive(false);
        }

        if (NewIcon != null)
        {
            // The marker follows the navigation manager's new-content flag for achievements; the
            // same check runs again when the button is shown and when the achievement popup
            // closes.
            NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Achieve));
        }

		//튜토리얼에서는 미터기를 보여주지 않도록 한다.
		if (cTutorialManager.Instance.IsTutorial() == true
			&& DamageMeterButton != null)
		{
			DamageMeterButton.SetActive(false);
		}

        //업적 달성 옵저버 등록해줌
        GameObject go = cUIRootPopup.getGameObject;
        // If the root popup object is absent, no observer is registered and UpdateSubject never
        // fires, so the achievement button stays hidden.
        if (go != null)
        {
            cUIRootPopup popup = go.GetComponent<cUIRootPopup>();
            popup.AddObserver(this);
        }

        // This runs after AddObserver, so any notification it sends to observers already includes
        // this popup.
        cUIRootPopup.checkAchieveAlert();
        Tapjoy.SetUserLevel(GlobalData.Instance.UserInfo.LordInfo.Level);
    }
    /// <summary>
    /// Empty hook for subclasses; Awake calls the static cUIRootPopup.checkAchieveAlert, not this
    /// method.
    /// </summary>
    public virtual void checkAchieveAlert() { }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Uses the same lookup as Awake so the removal matches the earlier AddObserver on the same
        // root popup.
        GameObject go = cUIRootPopup.getGameObject;
        if (go != null)
        {
            cUIRootPopup popup = go.GetComponent<cUIRootPopup>();
            popup.RemoveObserver(this);
        }
    }

    public void UpdateSubject(cSubjectParam param)
    {
        // Only cAchieveExistParam is handled; any other parameter type is ignored.
        if (param is cAchieveExistParam)
        {
            ShowAchieveButton();
        }
    }

    void OnMessageButton()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Message");
        GameObject t_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIMessage message = t_popup.GetComponent<cUIMessage>();
        message.setData();

        // The new popup is moved to the popup handler's layer so it is drawn with the other popups
        // it sits among.
        NGUITools.SetLayer(t_popup, UICamera.popupEventHandler.gameObject.layer);
    }

    void ShowAchieveButton()
    {
        if (AchieveButton != null)
        {
            AchieveButton.SetActive(true);

            if (NewIcon != null)
            {
                NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Achieve));
            }
        }

        if (ButtonGrid != null)
        {
            // Reposition is needed because activating a child does not re-lay out the grid on its
            // own.
            ButtonGrid.Reposition();
        }
    }

    void OnAhcieveButton()
    {
        // The lock stays on across both requests and is released only inside the AchieveList
        // callback.
        ScreenLock.Instance.LockNetwork();

        // The handler ignores is_success, so the achievement list is requested and the popup
        // opened even when the notification request failed.
        Protocol.OnFinish = (is_success) =>
        {
            GlobalData.Instance.UserInfo.mAchieve.AchieveList(() =>
            {
                ScreenLock.Instance.UnLock();
                ShowAchievePopup();
            });
        };

        // NoRetry means a failed request is not sent again; ResultNotiList handles the response
        // and any failure.
        Protocol.GetAllNotifyList(new tNetworkReceiver(this, ResultNotiList, cNetworkManager.ERetryType.NoRetry));
    }

    /// <summary>
    /// The notification dictionary is reset before the status is checked, so after any failure it
    /// is left empty; next_step_callback gets 0 on a global error or after the error popup, and 1
    /// on 401 or success.
    /// </summary>
    void ResultNotiList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        //	데이터 초기화
        if (GlobalData.Instance.mNotifyInfo.mNotifyDic == null)
        {
            GlobalData.Instance.mNotifyInfo.mNotifyDic = new Dictionary<int, int>();
        }
        else
        {
            GlobalData.Instance.mNotifyInfo.mNotifyDic.Clear();
        }

        // 네트워크 실패 시
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else if (res.Status == 401)
            {
                next_step_callback(1);
            }
            else
            {
                // For a plain failure the callback is held back until the player presses OK, and
                // after it runs the previous scene is loaded.
                Popup p = Popup.ShowUpFader(
                            DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res),
                            Popup.Type.OK);

                p.clickOk = () =>
                {
                    next_step_callback(0);

                    SceneChanger.LoadLevelPrev();
                };
            }

            return;
        }

        JsonData json = res.ResultJson;
        // LitJson data is tested through IDictionary; a response without "list" still ends in
        // success with an empty dictionary.
        if (((IDictionary)json).Contains("list"))
        {
            JsonData list = json["list"];
            int length = list.Count;
            for (int i = 0; i < length; i++)
            {
                // Each entry's noti_type is added on its own; a list with types 3 and 5 calls
                // addNotifyType(3) and then addNotifyType(5).
                int type = Util.ParseInt(list[i]["noti_type"]);
                GlobalData.Instance.mNotifyInfo.addNotifyType(type);
            }
        }
        next_step_callback(1);
    }

    void ShowAchievePopup()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Achieve");
        GameObject t_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIAchieve uiAchieve = t_popup.GetComponent<cUIAchieve>();
        uiAchieve.setData();
        NGUITools.SetLayer(t_popup, UICamera.popupEventHandler.gameObject.layer);

        // Rechecked on close so the marker reflects any change to the achievement new-content flag
        // made while the popup was open.
        uiAchieve.closedCallback = () =>
        {
            if (NewIcon != null)
            {
                NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Achieve));
            }
        };
    }

    void OnNewLandButton()
    {
        SceneChanger.LoadLevel("NewLandLobby_New");
    }

    protected virtual void OnStrongButton()
    {
        // The base version only reveals the upgrade button; subclasses can override it to do more.
        if (UpgradeButton != null)
        {
            UpgradeButton.SetActive(true);
        }
    }

    protected virtual void OnHeroMergeButton()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroMerge");
        // Passes a null parent and sets no layer, unlike the equipment, talent and damage meter
        // popups, which attach to the popup event handler.
        GameObject t_popup = NGUITools.AddChild(null, prefab);
        cPopupHeroDetailHeroMerge heroMerge = t_popup.GetComponent<cPopupHeroDetailHeroMerge>();
        heroMerge.setData_NoneBase(cHeroListFeedback.FEEDBACK_TYPE_HERO_MERGE);
    }

    protected virtual void OnHeroUpgradeButton()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroUpgrade_New");
        GameObject t_popup = NGUITools.AddChild(null, prefab);
        cPopupHeroDetailHeroUpgrade_New heroUpgrade = t_popup.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
        heroUpgrade.setData_NoneBase();

    }

    protected virtual void OnHeroEvolutionButton()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEvolution");
        GameObject t_popup = NGUITools.AddChild(null, prefab);
        cPopupHeroDetailEvolution heroEvo = t_popup.GetComponent<cPopupHeroDetailEvolution>();
        heroEvo.setData_NoneBase(cHeroListFeedback.FEEDBACK_TYPE_HERO_EVOLUTION);
    }

    protected virtual void OnEquipUpgradeButton()
    {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip");
		GameObject t_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cPopupHeroDetailEquip prefabHeroDetailEquip = t_popup.GetComponent<cPopupHeroDetailEquip>();
		prefabHeroDetailEquip.setDataEnchant_Nonebase(true);
    }

    protected virtual void OnEquipButton()
    {
        // When the equipment menu is locked, a notice is built from the menu name plus a particle
        // chosen by whether its last Hangul syllable has a final consonant, and no popup opens.
        if (cLockMenuManager.Instance.IsLock(cLockMenuManager.EContents.EContents_Equipment))
        {
            string tempString = DataString.Get("GOTO_IMPOSSIBLE_TEXT_MAKE_EQUIP");				
			string ga = HangulJongsungChecker.Get(tempString, EHangulJongsungChecker.I_Ga);
			string labelGoto = string.Format(DataString.Get("GOTO_IMPOSSIBLE_TEXT"), tempString, ga);

            Popup.Show(labelGoto);
            return;
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ProductEquip");
        GameObject t_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cPopupProductEquip prefabProductEquip = t_popup.GetComponent<cPopupProductEquip>();
        prefabProductEquip.setData(null);
    }

    protected virtual void OnTalentButton()
    {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LordTalent");
		GameObject t_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cCallevoLordTalent prefabTalent = t_popup.GetComponent<cCallevoLordTalent>();
        // Init is skipped when the prefab has no cCallevoLordTalent component.
        if(prefabTalent != null)
        {
            prefabTalent.Init();
        }
    }

	protected virtual void OnDamageMeter()
	{
		cDamageMeterManager damageMeterManager = cDamageMeterManager.Instance;

		GameObject prefabDamageMeter = LocalDefine.GetPopupPrefab("Popup_Pvp_Statistics");
		GameObject objDamageMeter = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefabDamageMeter);
		cUIDamageMeter uiDamageMeter = objDamageMeter.GetComponent<cUIDamageMeter>();

		// Passes the win flag and each side's level and nickname from the damage meter manager
		// singleton.
		uiDamageMeter.SetData(damageMeterManager.IsAttackerTeamWin, damageMeterManager.AttackerInfo.level, damageMeterManager.AttackerInfo.nickname, damageMeterManager.DefenderInfo.level, damageMeterManager.DefenderInfo.nickname);
	}

}
