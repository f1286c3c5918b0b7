/*
 * At wave start, builds the additive named by target_additive_info_no and adds it to the receiver.
 * Unlike self-granting, the original sender is kept.
 */
using UnityEngine;

/// <summary>
/// 웨이브 시작 시 대상 추가효과 부여
/// </summary>
public class cAdditive96 : cAdditiveWaveStart
{
    protected override bool run()
    {
        DataFormAdditiveInfo additiveInfoForm = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        // The add goes through the battle AdditiveManager.Add, so a chance roll or the debuff
        // checks can still block it.
        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(additiveInfoForm.additive_info_no, additiveInfoForm.chance, additiveInfoForm.rate, additiveInfoForm.value, additiveInfoForm.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel), null);
        return true;
    }
}
