/*
 * Detail panel for a talent that cannot be upgraded right now. It shows the name, a dimmed icon,
 * the description for the current point count and the unlock conditions: lord level, group points
 * and up to three parent talents. Each condition is switched on or off in its own ConditionParents
 * slot. The save flow matches cLordTalentInfo's: OnUpgradeTalent asks for confirmation,
 * QuerySetTalentList sends the pending points, and ResultTalentSave rebuilds the section and
 * clears those points.
 */
using UnityEngine;

public class cLordTalentInfoImpossible : MonoBehaviour
{
    public delegate void LordTalentInfoImpossibleDelegate();
    public LordTalentInfoImpossibleDelegate SaveTalentCompleteCallback;

    public UILabel Title;

    public UISprite TalentIcon;
    public UILabel Desc;

    /// <summary>
    /// Indexed 0 to 4 without checks: level, group points, parent 1, parent 2, parent 3. It must
    /// hold at least five entries.
    /// </summary>
    public GameObject[] ConditionParents;

    public UILabel NeedLevel;

    public UILabel GroupPoint;

    public UILabel ParentTalent1Point;
    public UILabel ParentTalent2Point;
    public UILabel ParentTalent3Point;

    public UISprite ParentTalent1Icon;
    public UISprite ParentTalent2Icon;
    public UISprite ParentTalent3Icon;

    public void SetData(int talentInfoNo)
    {
        cTalent talent = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.GetTalent(talentInfoNo);
        // For an unknown number, every field keeps its previous content.
        if (talent == null) return;

        Title.text = talent.Name;

        TalentIcon.spriteName = talent.spriteName;
        // Same dim grey that cCallevoTalentItem uses for locked items.
        TalentIcon.color = new Color(0.247f, 0.247f, 0.247f);

        // Condition rows are filled before the description. Neither step depends on the other.
        SetNeedList(talent);

        // Uses GetTempCurrentPoint, the same count cLordTalentInfo.RefreshUI uses.
        int current_point = GlobalData.Instance.UserInfo.TalentSectionManager.GetTempCurrentPoint(talentInfoNo);
        Desc.text = cTalent.GetDesc(talent.form, current_point);
    }

    private void SetNeedList(cTalent talent)
    {
        DataFormTalent form = talent.form;

		// Each row shows only when its form value is above zero. Zero or a negative value hides
		// the row.
		if (form.open_level > 0)
        {
            ConditionParents[0].SetActive(true);
            // For example, an open_level of 10 gives "Lv10 " followed by the localized "up" text.
            NeedLevel.text = LocalDefine.GetConcatString("Lv", form.open_level, " ", DataString.Get("UI_TEXT_UP"));
        }
        else
        {
            ConditionParents[0].SetActive(false);
        }

        if (form.need_point > 0)
        {
            ConditionParents[1].SetActive(true);
            // Group name, then the point word, then " x" and the count. For example, need_point 5
            // ends in " x5".
            GroupPoint.text = LocalDefine.GetConcatString(GetGroupName(form.group_name), DataString.Get("UI_TEXT_POINT"),
                                                            " x", form.need_point);
        }
        else
        {
            ConditionParents[1].SetActive(false);
        }

        if (form.parent1_no > 0)
        {
            ConditionParents[2].SetActive(true);

            DataFormTalent parent_talent_1 = cDataUtil.GetTalent(form.parent1_no);
            // If the parent lookup fails, the row stays visible but keeps its previous icon and
            // text. The same holds for the other two parents.
            if (parent_talent_1 != null)
            {
                ParentTalent1Icon.spriteName = parent_talent_1.icon;
                ParentTalent1Point.text = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_POINT"),
                                                               " x", form.parent1_need_count);
            }
        }
        else
        {
            ConditionParents[2].SetActive(false);
        }

        if (form.parent2_no > 0)
        {
            ConditionParents[3].SetActive(true);

            DataFormTalent parent_talent_2 = cDataUtil.GetTalent(form.parent2_no);
            if (parent_talent_2 != null)
            {
                ParentTalent2Icon.spriteName = parent_talent_2.icon;
                ParentTalent2Point.text = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_POINT"),
                                                               " x", form.parent2_need_count);
            }
        }
        else
        {
            ConditionParents[3].SetActive(false);
        }

        if (form.parent3_no > 0)
        {
            ConditionParents[4].SetActive(true);

            DataFormTalent parent_talent_3 = cDataUtil.GetTalent(form.parent3_no);
            if (parent_talent_3 != null)
            {
                ParentTalent3Icon.spriteName = parent_talent_3.icon;
                ParentTalent3Point.text = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_POINT"),
                                                                " x", form.parent3_need_count);
            }
        }
        else
        {
            ConditionParents[4].SetActive(false);
        }
    }

    /// <summary>
    /// Only "O" and "D" are matched. Any other value, including null, falls through to the utility
    /// text.
    /// </summary>
    private string GetGroupName(string group_name)
    {
        if (group_name == "O")
        {
            return DataString.Get("UI_TALENT_OFFENCE");
        }
        else if (group_name == "D")
        {
            return DataString.Get("UI_TALENT_DEFENCE");
        }

        return DataString.Get("UI_TALENT_UTILITY");
    }

    /// <summary>
    /// Same mapping as GetGroupName, but it returns sprite names, with "Icon_03" as the fallback.
    /// </summary>
    private string  GetGroupIcon(string group_name)
    {
        if (group_name == "O")
            return "Icon_01";
        else if (group_name == "D")
            return "Icon_02";
        
        return "Icon_03";
    }

    void OnUpgradeTalent()
    {
        // Follows the same flow as cLordTalentInfo.OnUpgradeTalent, but never tags the Yes button
        // for the tutorial.
        int submit_point = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTempAddTalent.SubmitPoint;
        if (submit_point <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_DONT_CHOICE_DESC"));
        }
        else
        {
            Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_BUY_ASK_NEW", new object[] {
                "<>CNT<>" , submit_point
            }), Popup.Type.YESNO);
            popup.clickOk = new PopupBase.ResultHandler(QuerySetTalentList);
        }
    }

    private void QuerySetTalentList()
    {
        int section = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;
        cTalentManager tempTalentManager = GlobalData.Instance.UserInfo.TalentSectionManager.GetTalentManagerToSaveTalent();
        ScreenLock.Instance.LockNetwork();
        // Replaces whatever handler was in the shared Protocol slot. Set before the request so the
        // unlock and notice run when it finishes.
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
        Protocol.TalentApply(section, tempTalentManager, new tNetworkReceiver(this, ResultTalentSave, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultTalentSave(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int Status = res.Status;
        // A global error passes 0 at once. Other errors pass 0 only after the popup is closed.
        if (Status != 200)
        {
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
            // Rebuild, then clear pending points, then report 1. The clear happens only on a 200
            // reply.
            talent_section_manager.BuildTalentBySection(talent_section_manager.CurrentSection, json);
            talent_section_manager.AllReSetTempPoint();
            next_step_callback(1);
        }
    }
}
