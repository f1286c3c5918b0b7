/*
 * Builds the trigger named by the form's condition number: 1 damage, 2 time, 3 HP percent; any
 * other value, Turn (4) included, gives null, so the data never fires.
 */
using UnityEngine;

public class cExtraTimeConditionFactory
{
    public static cExtraTimeCondition Instance(cExtraTimeData data)
    {
        switch ((cExtraTimeManager.ECondition)data.Form.condition)
        {
            case cExtraTimeManager.ECondition.Damage: return new cExtraTimeConditionDamage(data);
            case cExtraTimeManager.ECondition.Time: return new cExtraTimeConditionTime(data);
            case cExtraTimeManager.ECondition.HP_Percent: return new cExtraTimeConditionHPPercent(data);
            default: return null;
        }
    }
}
