/*
 * Popup explaining why a talent cannot be raised yet. SetData finds the talent in the current
 * section's list and shows it darkened, with the next point level and its description, while
 * SetNeedList fills one row per opening requirement and hides the rows whose requirement is zero
 * or less.
 */
using UnityEngine;

public class cPopupTalentImpossible : PopupBase 
{
    public UILabel Title;
    public UISprite TalentIcon;
    public UILabel Level;
    public UILabel Desc;
    public UIGrid Grid;
    public GameObject[] ConditionParents;   // 0:랭크,1:단계, 2:부모1, 3:부모2, 4:부모3
    public UIImageFont NeedLevel;           // 0 레벨필요 미자
    public UISprite GroupIcon;              // 단계 아이콘
    public UIImageFont GroupPoint;          // 단계 포인트
    public UISprite ParentTalent1Icon;      // 부모 특성1 아이콘
    public UIImageFont ParentTalent1Point;  // 부모 특성1 포인트
    public UISprite ParentTalent2Icon;      // 부모 특성2 아이콘
    public UIImageFont ParentTalent2Point;  // 부모 특성2 포인트
    public UISprite ParentTalent3Icon;      // 부모 특성3 아이콘
    public UIImageFont ParentTalent3Point;  // 부모 특성3 포인트

    /// <summary>
    /// Awake가 호출됩니다
    /// </summary>
    public override void Awake()
    {
        base.Awake ();
    }

    public void SetData(int talentInfoNo)
    {
        cTalentManager talentManager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        cTalent talent = talentManager.GetTalent ( talentInfoNo );
        // An unknown talent leaves every label unchanged.
        if (talent == null)
            return;

        Title.text = talent.Name;

        TalentIcon.spriteName = talent.spriteName;
        TalentIcon.color = new Color ( 0.247f, 0.247f, 0.247f );       // 어둡게 표시
        // Shows the level the talent would reach, one above CurrentPoint; CurrentPoint 2 with
        // MaxPoint 5 reads as 3 of 5.
        Level.text = DataString.Get ( "UI_TALENT_POPUP_POINT", "<>CURRENT<>", (talent.CurrentPoint + 1), "<>MAX<>", talent.MaxPoint);
        SetNeedList ( talent );
        Desc.text = cTalent.GetDesc ( talent.form, talent.CurrentPoint + 1 );
    }

    // 개방요구조건 설정
    void SetNeedList(cTalent talent)
    {
        DataFormTalent form = talent.form;
        // Rows are only ever deactivated here, so a row with a positive requirement keeps whatever
        // active state it already had.
        if ( form.open_level > 0 )
        {
            NeedLevel.number = form.open_level.ToString ();
        }
        else
        {
            ConditionParents[0].SetActive ( false );
        }

        if (form.need_point > 0)
        {
            GroupIcon.spriteName = GetGroupIcon ( form.group_name );
            GroupPoint.number = form.need_point.ToString ();
        }
        else
        {
            ConditionParents[1].SetActive ( false );
        }

        if (form.parent1_no > 0)
        {
            // Parent requirements show the parent talent's icon next to the points this talent
            // needs in it.
            DataFormTalent p1 = cDataUtil.GetTalent ( form.parent1_no );
            ParentTalent1Icon.spriteName = p1.icon;
            ParentTalent1Point.number = form.parent1_need_count.ToString ();
        }
        else
        {
            ConditionParents[2].SetActive ( false );
        }

        if (form.parent2_no > 0)
        {
            DataFormTalent p = cDataUtil.GetTalent ( form.parent2_no );
            ParentTalent2Icon.spriteName = p.icon;
            ParentTalent2Point.number = form.parent2_need_count.ToString ();
        }
        else
        {
            ConditionParents[3].SetActive ( false );
        }

        if (form.parent3_no > 0)
        {
            DataFormTalent p = cDataUtil.GetTalent ( form.parent3_no );
            ParentTalent3Icon.spriteName = p.icon;
            ParentTalent3Point.number = form.parent3_need_count.ToString ();
        }
        else
        {
            ConditionParents[4].SetActive ( false );
        }
    }

    /// <summary>
    /// Group O maps to Icon_01, D to Icon_02, and any other value, including null, to Icon_03.
    /// </summary>
    string GetGroupIcon ( string group_name )
    {
        if ( group_name == "O" )
        {
            return "Icon_01";
        }

        if ( group_name == "D" )
        {
            return "Icon_02";
        }

        return "Icon_03";
    }
}
