/*
 * At wave start, builds the additive named by target_additive_info_no from its own info entry. It
 * adds it to the receiver with the receiver as both sender and receiver.
 */
using UnityEngine;
/// <summary>
/// 웨이브 시작 시 대상 추가효과를 자신에게 부여
/// </summary>
public class cAdditive95 : cAdditiveWaveStart
{
    protected override bool run()
    {
        DataFormAdditiveInfo additiveInfoForm = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        // Going through the battle AdditiveManager.Add means the new additive's chance roll and
        // AdditiveAdd checks still apply.
        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(additiveInfoForm.additive_info_no, additiveInfoForm.chance, additiveInfoForm.rate, additiveInfoForm.value, additiveInfoForm.turn, AdditiveReceiver, AdditiveReceiver, true, AdditiveLevel), null);
        return true;
    }
}
