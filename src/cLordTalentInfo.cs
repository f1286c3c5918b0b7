/*
 * Detail panel for a talent that can still be upgraded. SetData records the talent number and
 * fills either the max view or the normal view from the saved point count. RefreshUI redraws the
 * same views from GetTempCurrentPoint instead. OnUpgradeButton opens an upgrade popup, or an
 * "impossible" popup when the talent cannot be upgraded. The popup's OK handler refreshes the
 * parent cCallevoLordTalent and picks which detail panel to show. OnUpgradeTalent asks the user to
 * confirm the pending points, QuerySetTalentList sends them to the server, and ResultTalentSave
 * rebuilds the section from the reply and clears the pending points.
 */
using UnityEngine;

public class cLordTalentInfo : MonoBehaviour
{
    public delegate void LordTalentInfoDelegate();
    /// <summary>
    /// Raised when the upgrade popup reports success. Left null, it is simply skipped.
    /// </summary>
    public LordTalentInfoDelegate UpgradeSuccessCallback;
    /// <summary>
    /// Raised after a successful save, right after the notice popup.
    /// </summary>
    public LordTalentInfoDelegate SaveTalentCompleteCallback;

    public UILabel Name;

    public UILabel CurrentLevel;
    public UISprite CurrentIcon;
    public UILabel CurrentDesc;

    public UILabel NextDesc;

    public UILabel MaxLevel;
    public UISprite MaxIcon;
    public UILabel MaxDesc;

    private int mTalentInfoNo;
    /// <summary>
    /// cCallevoTalentItem compares this with its own number to tell a repeat click from a first
    /// one.
    /// </summary>
    public int TalentInfoNo
    {
        get
        {
            return mTalentInfoNo;
        }
    }

    private cTalent mTalent;

    /// <summary>
    /// Must be set through setMain before the upgrade popup's OK handler runs, since that handler
    /// dereferences it.
    /// </summary>
    public cCallevoLordTalent mMain;

    public void setMain(cCallevoLordTalent main)
    {
        mMain = main;
    }

	public void SetData(int talent_info_no)
	{
        mTalentInfoNo = talent_info_no;

        cTalentManager current_talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        cTalent talent = current_talent_manager.GetTalent(mTalentInfoNo);
        mTalent = talent;
        // For an unknown number, TalentInfoNo still changes but the labels keep their old text.
        // mTalent becomes null, so RefreshUI then does nothing.
        if (mTalent == null) return;

        Name.text = mTalent.Name;

        // Uses saved points, while RefreshUI compares GetTempCurrentPoint with the max. The two
        // can therefore choose different views for the same talent.
        if (mTalent.CurrentPoint == mTalent.MaxPoint)
        {
            SetMaxData();
            SetMaxPoint();
        }
        else
        {
            SetNormalData();
            SetNormal();
        }
    }

    private void SetNormal()
    {
 
    }

    private void SetMaxPoint()
    {

    }

    void SetNormalData()
    {
        int temp_current_point = GlobalData.Instance.UserInfo.TalentSectionManager.GetTempCurrentPoint(mTalent.TalentInfoNo);
        // The next level is capped at the max. For example, 4 of 5 gives 5, and 5 of 5 also gives
        // 5.
        int temp_next_level = Mathf.Min(temp_current_point + 1, mTalent.MaxPoint);

        // The key-value pairs fill the placeholders of the localized "current/max" string.
        CurrentLevel.text = DataString.Get("UI_TALENT_POPUP_POINT", new object[]
        {
            "<>CURRENT<>" , temp_current_point, "<>MAX<>", mTalent.MaxPoint
        });
        CurrentIcon.spriteName = mTalent.spriteName;
        CurrentDesc.text = cTalent.GetDesc(mTalent.form, temp_current_point);
        
        // Previews the effect one level above the level shown.
        NextDesc.text = cTalent.GetDesc(mTalent.form, temp_next_level);
    }

    void SetMaxData()
    {
        // The max view has no next-level preview, only the current description.
        int temp_current_point = GlobalData.Instance.UserInfo.TalentSectionManager.GetTempCurrentPoint(mTalent.TalentInfoNo);
        MaxLevel.text = DataString.Get("UI_TALENT_POPUP_POINT", new object[]
        {
            "<>CURRENT<>" , temp_current_point, "<>MAX<>", mTalent.MaxPoint
        });
        MaxIcon.spriteName = mTalent.spriteName;
        MaxDesc.text = cTalent.GetDesc(mTalent.form, temp_current_point);
    }

    public void RefreshUI()
    {
        // Does nothing until SetData has found a talent.
        if (mTalent == null) return;
        
        int temp_current_point = GlobalData.Instance.UserInfo.TalentSectionManager.GetTempCurrentPoint(mTalent.TalentInfoNo);
        if (temp_current_point == mTalent.MaxPoint)
        {
            SetMaxData();
            SetMaxPoint();
        }
        else
        {
            SetNormalData();
            SetNormal();
        }
    }

    /// <summary>
    /// 강화하기 버튼
    /// </summary>
    public void OnUpgradeButton()
    {
        cTalentManager current_talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        cTalentSectionManager talent_section_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
        // Checked when the button is pressed, so it reflects any pending points added since the
        // panel was filled.
        if (talent_section_manager.IsPossibleUpgrade(mTalentInfoNo))
        {
            GameObject talent_upgrade_resource = LocalDefine.GetPopupPrefab("Popup_TalentUpgrade");
            GameObject talent_upgrdade = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, talent_upgrade_resource);
            talent_upgrdade.SetActive(true);

            cPopupTalentUpgrade talent_upgrade_popup = talent_upgrdade.GetComponent<cPopupTalentUpgrade>();
            talent_upgrade_popup.SetData(mTalentInfoNo);
            // The owner callback is null-checked when the popup fires, so it may be assigned after
            // this point.
            talent_upgrade_popup.TalentUpgradeSuccessCallback = new PopupBase.ResultHandler(() =>
            {
                if (UpgradeSuccessCallback != null)
                {
                    UpgradeSuccessCallback();
                }
            });
            // After OK the parent's data and text refresh first. The panel is then chosen as in
            // cCallevoTalentItem: still upgradeable stays here, otherwise the impossible panel
            // shows, with the condition block hidden once the talent is at max level.
            talent_upgrade_popup.clickOk = new PopupBase.ResultHandler(() =>
            {
                mMain.UpdateData();
                mMain.UpdateText();

                if (talent_section_manager.IsPossibleUpgrade(mTalentInfoNo))
                {
                    mMain.mLordTalentInfo.gameObject.SetActive(true);
                    mMain.mLordTalentInfoImpossible.gameObject.SetActive(false);
                    mMain.mLordTalentInfo.SetData(mTalentInfoNo); 
                }
                else
                {
                    mMain.mLordTalentInfo.gameObject.SetActive(false);
                    mMain.mLordTalentInfoImpossible.gameObject.SetActive(true);
                    if (talent_section_manager.IsMaxLevel(mTalentInfoNo))
                    {
                        mMain.mNecessaryCondition.SetActive(false);
                    }
                    else
                    {
                        mMain.mNecessaryCondition.SetActive(true);
                    }
                    mMain.mLordTalentInfoImpossible.SetData(mTalentInfoNo);
                }
            });
        }
        else
        {
            GameObject talent_impossible_resource = LocalDefine.GetPopupPrefab("Popup_TalentImpossible");
            GameObject talent_impossible = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, talent_impossible_resource);
            talent_impossible.SetActive(true);
            cPopupTalentImpossible talent_impossible_popup = talent_impossible.GetComponent<cPopupTalentImpossible>();
            talent_impossible_popup.SetData(mTalentInfoNo);
        }
    }

    void OnUpgradeTalent()
    {
        int submit_point = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTempAddTalent.SubmitPoint;
        // With no pending points only a notice appears and nothing is sent.
        if (submit_point <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_DONT_CHOICE_DESC"));
        }
        else
        {
            Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_BUY_ASK_NEW", new object[] {
                "<>CNT<>" , submit_point
            }), Popup.Type.YESNO);
            // Only the Yes button starts the save.
            popup.clickOk = new PopupBase.ResultHandler(QuerySetTalentList);

            // The Yes background is tagged so the tutorial can find it. Outside the tutorial the
            // tag is set to Untagged explicitly.
            if (cTutorialManager.Instance.IsTutorial())
            {
                popup.YesBackGround.tag = "TUTORIAL10";
            }
            else
            {
                popup.YesBackGround.tag = "Untagged";
            }
        }
    }

    private void QuerySetTalentList()
    {
        int section = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;
        cTalentManager tempTalentManager = GlobalData.Instance.UserInfo.TalentSectionManager.GetTalentManagerToSaveTalent();
        // The network lock is released in OnFinish on both success and failure.
        ScreenLock.Instance.LockNetwork();
        // OnFinish is one shared slot on Protocol, so it is assigned before the request. Any later
        // assignment elsewhere would replace this handler.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_SAVE_DESC"));
                if (SaveTalentCompleteCallback != null)
                {
                    SaveTalentCompleteCallback();
                }
            }
        };
        // The request is built from GetTalentManagerToSaveTalent for the current section and uses
        // the ForceRetry retry type.
        Protocol.TalentApply(section, tempTalentManager, new tNetworkReceiver(this, ResultTalentSave, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultTalentSave(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int Status = res.Status;
        if (Status != 200)
        {
            // A global error goes straight on with 0. Any other error waits until the user closes
            // the error popup before passing 0.
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = new PopupBase.ResultHandler(() =>
                {
                    next_step_callback(0);
                });
            }
        }
        else
        {
            LitJson.JsonData json = res.ResultJson;

            cTalentSectionManager talent_section_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
            // Pending points are cleared only after the server reply has rebuilt the section, so a
            // failed save leaves them in place.
            talent_section_manager.BuildTalentBySection(talent_section_manager.CurrentSection, json);
            talent_section_manager.AllReSetTempPoint();
            next_step_callback(1);
        }
    }
}
