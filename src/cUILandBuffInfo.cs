/*
 * Shows one land buff's level and remaining duration. The level decides which child object is
 * visible: the inactive one at level 0, the active one otherwise.
 */
using UnityEngine;

public class cUILandBuffInfo : MonoBehaviour
{
    public enum EType
    {
        Attack,
        Defence,
        HP,
    }

    public GameObject InactiveParent;
    public GameObject ActiveParent;

    public UILabel  InactiveText;
    public UILabel  ActiveText;
    public UILabel	RemainTime;
    public GameObject Tooltip;
    public UILabel	TooltipText;

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

    public void SetData(EType type, int level, int finish_time = 0)
    {
        string level_text = string.Empty;
		
        // All three buff types currently produce the same "Lv" text, so the type does not change
        // the output.
        switch (type)
        {
            case EType.Attack:
                level_text = "Lv" + level;
                break;

            case EType.Defence:
                level_text = "Lv" + level;
                break;

            case EType.HP:
                level_text = "Lv" + level;
                break;
        }

        InactiveText.text = level_text;
        ActiveText.text = level_text;

        // Level 0 shows only the inactive parent; any other level shows only the active one.
        InactiveParent.SetActive(level == 0);
        ActiveParent.SetActive(!(level == 0));
		
        if (RemainTime != null)
        {
			// Remaining seconds are finish_time minus the current Unix time, clamped at 0. For
			// example, 1000 - 940 gives 60, and the default finish_time of 0 shows 0.
			RemainTime.text = Util.GetRemainTimeByFullColon(Mathf.Max(0, finish_time - cTime.Now_Unix));
        }
    }

    /// <summary>
    /// Same level display as SetData, but without touching RemainTime.
    /// </summary>
    public void SetDataSimple(EType type, int level)
    {
        string level_text = string.Empty;

        level_text = "Lv" + level;

        InactiveText.text = level_text;
        ActiveText.text = level_text;

        InactiveParent.SetActive(level == 0);
        ActiveParent.SetActive(!(level == 0));
    }
}
