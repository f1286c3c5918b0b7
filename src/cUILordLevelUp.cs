/*
 * Popup shown when the lord levels up, stepping through one level at a time. setData shows the
 * step from a starting level to the next one, with the AP before and after and the menus unlocked
 * at the new level. It keeps the real target level in mLevelAfter. doClose advances the starting
 * level and calls setData again until the target or the lord's max level is reached, then closes
 * the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUILordLevelUp : PopupBase
{
    private int mLevelBefore;

    private int mLevelAfter;

    public UILabel mLblTitleLevel;

    public UILabel mLblTalent;

    public UILabel mLblCurAP;

    public UILabel mLblMaxAP;

    public UILabel mLblUnLock;

    public GameObject mEffectObject;

    public override void Awake()
    {
        if (this.mEffectObject != null)
        {
            this.mEffectObject.SetActive(false);
        }
        // The effect object is hidden before the base Awake runs, and setData shows it again.
        base.Awake();
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.TeamLevel);
    }

    public void setData(int level_before, int level_after)
    {
        if (this.mEffectObject != null)
        {
            this.mEffectObject.SetActive(true);
        }
        this.mLevelBefore = level_before;
        this.mLevelAfter = level_after;
        // The parameter is overwritten so each step shows exactly one level, while mLevelAfter
        // keeps the real target for doClose; levelGap below is therefore always 1.
        level_after = this.mLevelBefore + 1;
        // AP starts at 11 and gains 2 for each level below 20 and 1 for each level after that,
        // counted up to the old level; for example, level_before 3 gives 11 + 2 + 2 = 15.
        int curAP = 11;
        for (int i = 1; i < level_before; i++)
        {
            curAP++;
            if (i < 20)
            {
                curAP++;
            }
        }
        DataFormVipBonusInfo vipType = cVIPManager.Instance.GetVipType(cVIPManager.EType.APMax);
        if (vipType != null)
        {
            int bonus_cnt = vipType.bonus_cnt;
            curAP += bonus_cnt;
        }
        // The max shown adds 2 more if the new level is under 20, otherwise 1; going from 3 to 4
        // shows 15 and 17 (before any VIP bonus).
        int maxAP = curAP + ((level_after < 20) ? 2 : 1);
        string unLockDesc = this.getUnLockDesc(level_after);
        int levelGap = level_after - level_before;
        this.mLblTitleLevel.text = DataString.Get("UI_LABEL_LORD_LEVEL_UP_TITLE", new object[]
        {
            "<>LEVEL<>",
            level_after
        });
        if (levelGap > 0)
        {
            this.mLblTalent.text = "+" + levelGap;
        }
        else
        {
            this.mLblTalent.text = string.Empty;
        }
        this.mLblCurAP.text = curAP.ToString();
        this.mLblMaxAP.text = maxAP.ToString();
        this.mLblUnLock.text = unLockDesc;
        base.GetComponent<Animation>().Play("popup_king_levelup");
        cAdjustManager.Instance.TrackEventForLevel(level_after);
    }

    private string getUnLockDesc(int lord_level)
    {
        string descText = string.Empty;
        // Joins the unlock descriptions with ", ", so an empty list gives an empty label.
        List<string> desc = GameData.Instance.mLockMenuInfo.GetDesc(lord_level);
        for (int i = 0; i < desc.Count; i++)
        {
            if (i > 0)
            {
                descText += ", ";
            }
            descText += desc[i];
        }
        return descText;
    }

    private void doClose()
    {
        // Advances first, then stops at the max level or at the target; for a target of 5 starting
        // from 3, the popup shows 4, then 5, then closes.
        this.mLevelBefore++;
        int max_level = GlobalData.Instance.UserInfo.LordInfo.Form.max_level;
        if (this.mLevelBefore >= max_level)
        {
            this.ClosePopup();
            return;
        }
        if (this.mLevelBefore >= this.mLevelAfter)
        {
            this.ClosePopup();
            return;
        }
        if (this.mEffectObject != null)
        {
            // The effect is switched off here so that setData turns it on again for the next step.
            this.mEffectObject.SetActive(false);
        }
        this.setData(this.mLevelBefore, this.mLevelAfter);
    }
}
