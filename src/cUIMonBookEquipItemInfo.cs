/*
 * Fills an equipment info panel from a cEquipInfo. It sets the icon, grade and name, and each of
 * the five base stats appears only when positive. Up to three additive lines and two
 * extra-additive lines follow, then the special type, with the stat grid re-laid out last.
 * Accessories above grade 4 also get an extra-option button whose press-and-hold tooltip lists the
 * distinct possible extra options.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using System.Text;

public class cUIMonBookEquipItemInfo : MonoBehaviour
{
    public UISprite mSprBackGround;
    public UISprite mSprIcon;
    public UISprite mSprGrade;
    public UILabel mLblName;
    public UILabel mLblStatus;
    public UILabel mLblStatus2;
    public UILabel mLblStatus3;
    public UILabel mLblStatus4;
    public UILabel mLblStatus5;
    public UILabel mLblAdditive1;
    public UILabel mLblAdditive2;
    public UILabel mLblAdditive3;
    public UILabel mExtraAdditive1;
    public UILabel mExtraAdditive2;
    public GameObject mAlpha;

    public UILabel SpecialType;

    public GameObject ExtraOptionButton;
    public GameObject ExtraAdditiveToolTipParent;
    public UILabel ExtraAdditiveToolTip;
    public UILabel ExtraAdditiveSelectDesc;

    public UIGrid mStatusGrid;

    cEquipInfo mEquip;


    /// <summary>
    /// mSprIcon, mSprGrade, the three additive labels and mStatusGrid are used without null checks,
    /// so they must be assigned. The other labels are optional.
    /// </summary>
    public void setData(cEquipInfo dfe)
    {
        mEquip = dfe;
        mSprIcon.spriteName = dfe.form.mIcon;
        mSprGrade.spriteName = mEquip.getIconGrade();
        mSprGrade.MakePixelPerfect();
        if (mLblName != null)
        {
            mLblName.text = mEquip.form.mName;
        }

        if (mLblStatus != null)
        {
            // Zero or negative stats hide their label rather than show "+ 0".
            if (mEquip.STR > 0)
            {
                mLblStatus.gameObject.SetActive(true);
                mLblStatus.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", mEquip.STR);
            }
            else
            {
                mLblStatus.gameObject.SetActive(false);
            }
        }

        if (mLblStatus2 != null)
        {
            if (mEquip.DEF > 0)
            {
                mLblStatus2.gameObject.SetActive(true);
                mLblStatus2.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", mEquip.DEF);
            }
            else
            {
                mLblStatus2.gameObject.SetActive(false);
            }
        }

        if (mLblStatus3 != null)
        {
            if (mEquip.HP > 0)
            {
                mLblStatus3.gameObject.SetActive(true);
                mLblStatus3.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", mEquip.HP);
            }
            else
            {
                mLblStatus3.gameObject.SetActive(false);
            }
        }

        if (mLblStatus4 != null)
        {
            if (mEquip.DEX > 0)
            {
                mLblStatus4.gameObject.SetActive(true);
                mLblStatus4.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", mEquip.DEX);
            }
            else
            {
                mLblStatus4.gameObject.SetActive(false);
            }
        }

        if (mLblStatus5 != null)
        {
            if (mEquip.INT > 0)
            {
                mLblStatus5.gameObject.SetActive(true);
                mLblStatus5.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", mEquip.INT);
            }
            else
            {
                mLblStatus5.gameObject.SetActive(false);
            }
        }

        if (mAlpha != null)
        {
            mAlpha.SetActive(mEquip.form.isHave4MonBook);
        }

        // Additive slots 0 to 2 map one-to-one onto the three additive labels.
        if (dfe.hasAdditiveByIndex(0))
        {
            mLblAdditive1.gameObject.SetActive(true);
            mLblAdditive1.text = mEquip.GetAdditiveText(0);
        }
        else
        {
            mLblAdditive1.gameObject.SetActive(false);
        }

        if (dfe.hasAdditiveByIndex(1))
        {
            mLblAdditive2.gameObject.SetActive(true);
            mLblAdditive2.text = mEquip.GetAdditiveText(1);
        }
        else
        {
            mLblAdditive2.gameObject.SetActive(false);
        }

        if (dfe.hasAdditiveByIndex(2))
        {
            mLblAdditive3.gameObject.SetActive(true);
            mLblAdditive3.text = mEquip.GetAdditiveText(2);
        }
        else
        {
            mLblAdditive3.gameObject.SetActive(false);
        }

        // An extra-additive slot counts as present when its info number is positive. The label is
        // optional either way.
        if(dfe.ExtraAddtiveInfoNo[0] > 0)
        {
            if(mExtraAdditive1 != null)
            {
                mExtraAdditive1.gameObject.SetActive(true);
                mExtraAdditive1.text = dfe.GetExtraAdditiveText(0);
            }
        }
        else if(mExtraAdditive1 != null)
            mExtraAdditive1.gameObject.SetActive(false);

        if(dfe.ExtraAddtiveInfoNo[1] > 0)
        {
            if(mExtraAdditive2 != null)
            {
                mExtraAdditive2.gameObject.SetActive(true);
                mExtraAdditive2.text = dfe.GetExtraAdditiveText(1);
            }
        }
        else if(mExtraAdditive2 != null)
            mExtraAdditive2.gameObject.SetActive(false);

        // Runs after every row has been toggled, so the grid lays out with the final active
        // states.
        mStatusGrid.Reposition();

        if (SpecialType != null)
        {
            SpecialType.text = dfe.GetSpecialTypeString();
        }

        // 추가 옵션 등장 부분.
        if (mEquip.IsAccessory() && mEquip.form.mGrade > 4)
        {
            // Grades 5 and up qualify. The tooltip starts hidden and appears only while the button
            // is pressed.
            if (ExtraOptionButton != null)
                ExtraOptionButton.SetActive(true);

            if (ExtraAdditiveToolTipParent != null)
                ExtraAdditiveToolTipParent.SetActive(false);

            SetExtraAdditiveOption();
        }
        else
        {
            if (ExtraOptionButton != null)
                ExtraOptionButton.SetActive(false);
        }
    }

    /// <summary>
    /// Gathers the texts for candidates 0 to 4, drops duplicates and joins them with newlines and
    /// no trailing one. Distinct keeps first-seen order, so texts A, B, A, C, C give "A\nB\nC" with
    /// a count of 3.
    /// </summary>
    void SetExtraAdditiveOption()
    {
        List<string> optionList = new List<string>();
        for (int i = 0; i < 5; ++i)
        {
            optionList.Add(mEquip.GetPossibleExtraAdditiveText(i));
        }

        // 중복 옵션을 제거.
        optionList = optionList.Distinct().ToList();
        int optionCount = optionList.Count;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < optionCount; ++i)
        {
            sb.Append(optionList[i]);
            if (i < optionCount - 1)
                sb.Append("\n");
        }

        if (ExtraAdditiveToolTip != null)
            ExtraAdditiveToolTip.text = sb.ToString();

        if (ExtraAdditiveSelectDesc != null)
        {
            // The count inserted is grade minus 4; for example, grade 6 gives 2. With only one
            // distinct option there is no choice, so the description is cleared.
            if (optionCount > 1)
                ExtraAdditiveSelectDesc.text = DataString.Get("UI_TEXT_EQUIP_EXTRA_ADDITIVE_SELECT_DESC", "<>CNT<>", mEquip.form.mGrade - 4);
            else
                ExtraAdditiveSelectDesc.text = string.Empty;
        }
    }

    void OnPressExtraAdditive()
    {
        // ExtraAdditiveToolTipParent must be assigned for this handler and the release handler.
        ExtraAdditiveToolTipParent.SetActive(true);
    }

    void OnReleaseExtraAdditive()
    {
        ExtraAdditiveToolTipParent.SetActive(false);
    }

    void doSelectItem()
    {
    }
}
