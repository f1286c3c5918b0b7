/*
 * Wraps one DataFormTalent row together with the points spent on it, falling back to 0 or an empty
 * string for every field when the row is null. GetDesc builds description text whose placeholders
 * are filled with values scaled by the point count.
 */
using UnityEngine;

public class cTalent
{
    public DataFormTalent form;
    private int mCurrentPoint;

    public cTalent(DataFormTalent form)
    {
        this.form = form;
    }

    public int TalentInfoNo
    {
        get { return form != null ? form.talent_info_no : 0; }
    }

    public int CurrentPoint
    {
        get { return mCurrentPoint; }
        // Clamps from above only: values over MaxPoint are cut to it, and negatives pass through.
        // With a null form MaxPoint is 0, so any positive value becomes 0.
        set { mCurrentPoint = Mathf.Min(value, MaxPoint); }
    }

    public int MaxPoint
    {
        get { return form != null ? form.max_point : 0; }

    }

    public string spriteName
    {
        get { return form != null ? form.icon : string.Empty; }
    }

    public string Name
    {
        get { return form != null ? form.name : string.Empty; }
    }

    public string SimpleDesc
    {
        get { return form != null ? form.simple_desc : string.Empty; }
    }

    public string Desc
    {
        get { return form != null ? form.desc : string.Empty; }
    }

    /// <summary>
    /// For each of three additive slots that has an additive row, the value is 0 at zero points,
    /// otherwise base + value_increase[i] × (points − 1). For example, base 5, increase 2 and 3
    /// points give 5 + 2×2 = 9. Slots without a row leave their placeholder in the text.
    /// </summary>
    public static string GetDesc(DataFormTalent talent, int currentPoint)
    {
        string simple_desc = string.Empty;
        if (talent == null)
        {
            return simple_desc;
        }

        simple_desc = talent.simple_desc;

        // Reads indexes 0–2 of additive_info_no and value_increase, so both arrays need at least
        // three entries.
        for (int i = 0; i < 3; ++i)
        {
            DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(talent.additive_info_no[i]);

            if (info == null)
            {
                continue;
            }

            // Rate additives take their base from info.rate and fill the ADDRATE tokens; the
            // others use info.value and the ADDVALUE tokens.
            bool isRateTalent = GameData.Instance.mAdditives.IsTalentIncreaseRate(info.additive_no);

            if (false == isRateTalent)
            {
                int addValue = info.value;

                if (currentPoint == 0)
                {
                    addValue = 0;
                }
                else
                {
                    addValue += talent.value_increase[i] * (currentPoint - 1);
                }

                switch (i)
                {
                    case 0:
                        simple_desc = simple_desc.Replace("<>ADDVALUE1<>", addValue.ToString());
                        break;
                    case 1:
                        simple_desc = simple_desc.Replace("<>ADDVALUE2<>", addValue.ToString());
                        break;
                    case 2:
                        simple_desc = simple_desc.Replace("<>ADDVALUE3<>", addValue.ToString());
                        break;
                }
            }
            else
            {
                int addValue = info.rate;

                if (currentPoint == 0)
                {
                    addValue = 0;
                }
                else
                {
                    addValue += talent.value_increase[i] * (currentPoint - 1);
                }

                switch (i)
                {
                    case 0:
                        simple_desc = simple_desc.Replace("<>ADDRATE1<>", addValue.ToString());
                        break;
                    case 1:
                        simple_desc = simple_desc.Replace("<>ADDRATE2<>", addValue.ToString());
                        break;
                    case 2:
                        simple_desc = simple_desc.Replace("<>ADDRATE3<>", addValue.ToString());
                        break;
                }
            }
        }

        return simple_desc;
    }
}
