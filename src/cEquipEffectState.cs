/*
 * Fills an enchant result effect's labels, showing the before and after enchant levels on success,
 * or the localized bonus text with its placeholder replaced on failure.
 */
using UnityEngine;

public class cEquipEffectState : MonoBehaviour {

    public UILabel mBefore_Enchant;
    public UILabel mAfter_Enchant;

    public void SetSuccess(string _before, string _after)
    {
        mBefore_Enchant.text = _before;
        mAfter_Enchant.text = _after;
    }


    public UILabel mBonusCount;

    public void SetFail(string _bonus)
    {
        mBonusCount.text = DataString.Get("UI_TEXT_ENCHANT_BONUS", new object[] { "<>BONUS<>", _bonus });
    }

}
