/*
 * One slot in the lord talent tree. UpdateData reads this slot's talent from the global talent
 * section manager, both its saved entry and its pending (temporary) entry, and shows the icon, a
 * points label and one of three looks: upgradeable, at max level, or locked. OnTalentItemClick
 * works with the parent cCallevoLordTalent. It may spend one pending point, then shows either the
 * parent's normal detail panel or its "impossible" panel, and moves the parent's selection sprite
 * onto this slot. SetData must run first, because a click does nothing while mMain is null.
 */
using UnityEngine;

public class cCallevoTalentItem : MonoBehaviour
{
    public UISprite mSprite;
    public UILabel mLabel;
    public UISprite mSprPath;
    public GameObject mPick;

    /// <summary>
    /// Key for every lookup in the talent managers. It is public and never assigned in this class,
    /// so it has to be set before UpdateData or a click.
    /// </summary>
    public int mTalentInfoNo;

    private cCallevoLordTalent mMain;
    private DataFormTalent mTalentData;

    public void SetData(cCallevoLordTalent main)
    {
        mMain = main;
 
    }

	public void UpdateData ()
    {
        cTalentSectionManager talent_section_manager = GlobalData.Instance.UserInfo.TalentSectionManager;

        cTalent talent_cur = talent_section_manager.CurrentTalentList.GetTalent(mTalentInfoNo);
        cTalent talent_temp = talent_section_manager.CurrentTempAddTalent.GetTalent(mTalentInfoNo);
        // Both the saved and the pending entry must exist. If either is missing, the slot keeps
        // whatever it showed before.
        if (talent_cur == null) return;
        if (talent_temp == null) return;

        mSprite.spriteName = talent_cur.spriteName;
        // Saved plus pending points over the maximum. For example, 2 saved, 1 pending and a max of
        // 5 shows "3/5".
        mLabel.text = string.Format("{0}/{1}", talent_cur.CurrentPoint + talent_temp.CurrentPoint, talent_cur.MaxPoint);

        // The upgradeable test runs first, so the pick marker can only appear in the max-level
        // branch.
        if (talent_section_manager.IsPossibleUpgrade(mTalentInfoNo))
        {
            mSprite.color = Color.white;
            mSprPath.gameObject.SetActive(true);
            mPick.SetActive(false);
        }
        else if (talent_section_manager.IsMaxLevel(mTalentInfoNo))
        {
            mSprite.color = Color.white;
            mSprPath.gameObject.SetActive(true);
            mPick.SetActive(true);
        }
        else
        {
            // The locked look: a dark grey icon with the path sprite hidden.
            mSprite.color = new Color(0.247f, 0.247f, 0.247f);
            mSprPath.gameObject.SetActive(false);
            mPick.SetActive(false);
        }
    }

    public void OnTalentItemClick()
    {
        if (mMain != null && mMain.mLordTalentInfo != null)
        {
            cTalentManager current_talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
            cTalentSectionManager talent_section_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
            if (talent_section_manager.IsPossibleUpgrade(mTalentInfoNo))
            {
                mMain.mLordTalentInfo.gameObject.SetActive(true);
                mMain.mLordTalentInfoImpossible.gameObject.SetActive(false);

                // A point is added only on a repeat click. The first click reaches SetData below,
                // which records this number in the detail panel. A later click, while that panel
                // still shows this number and pending points remain, spends one point.
                if ( talent_section_manager.CurrentTempRemainPoint > 0 && mMain.mLordTalentInfo.TalentInfoNo == mTalentInfoNo )
                {
                    talent_section_manager.AddTempTalent(mTalentInfoNo);
                    mMain.RefreshUI();
                    mMain.ShowUpgradeEffect();
                }

                // Checked again because AddTempTalent may have used the last point or filled the
                // talent. In that case the panel switches to the impossible view.
                if (talent_section_manager.IsPossibleUpgrade(mTalentInfoNo))
                {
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

            // Reparenting at local zero places the shared selection sprite exactly on this slot.
            mMain.mSprSelect.gameObject.transform.parent = this.gameObject.transform;
            mMain.mSprSelect.gameObject.transform.localPosition = Vector3.zero;
            mMain.SetActiveUpArrow(talent_section_manager.IsPossibleUpgrade(mTalentInfoNo));

        }
    }
}
