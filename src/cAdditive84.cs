/*
 * Applies one debuff picked at random from a fixed list of additive info numbers. The debuff is
 * built from that entry's chance, rate, value and turn, keeping this effect's sender, receiver and
 * level.
 */
using UnityEngine;

/// <summary>
/// 랜덤 DeBuff 를 적용한다.
/// </summary>
public class cAdditive84 : cAdditiveNone
{
    public override void Add(params object[] param)
    {
        IsAdd = false;
        base.Add(param);

        // 랜덤 DeBuff
        int[] additiveNo = new int[]{ 10004, 10005, 10006, 10007, 10008, 10009 };
        // The result is used as an index into the six-entry array, so it must land between 0 and
        // 5.
        int selected = cBattleRandom.AdditiveRange(this, 0, additiveNo.Length);

        cBattleCoreBase core = GlobalData.Instance.BattleController.Core;

        var additiveInfoForm = GameData.Instance.mAdditiveInfo.Get(additiveNo[selected]);
        // The debuff is added through the battle AdditiveManager.Add. Its own chance roll and the
        // AdditiveAdd checks can still stop it.
        AdditiveReceiver.Core.AdditiveManager.Add(AdditiveReceiver, cAdditiveFactory.GetAdditive(additiveInfoForm.additive_info_no, additiveInfoForm.chance, additiveInfoForm.rate, additiveInfoForm.value, additiveInfoForm.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel), null);
    }

    public override void Remove()
    {
        base.Remove();
    }
}
