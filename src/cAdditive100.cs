/// <summary>
/// Before damage is calculated, this applies while the receiver is paralyzed or stunned and is the
/// target. It gives the target a new additive built from the target_additive_info_no record, with
/// the attacker as sender, at this AdditiveLevel. The duplicate check skips the grant when one
/// already exists, and run returns true only when it adds one.
/// </summary>
public class cAdditive100 : cAdditiveDamageCalcBefore
{
    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
    {
        // 麻痺かスタン状態ではない場合
        if (AdditiveReceiver.IsParalyze == false &&
            AdditiveReceiver.IsStun == false)
            return false;

        // 被攻撃者が対象ではない場合
        if (target != AdditiveReceiver) {
            return false;
        }

        // 既に付与されているかをチェック
        if (target.HeroAdditiveManager.GetAdditivesWithInfoNo(AdditiveInfoForm.target_additive_info_no).Count > 0)
            return false;

        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        target.Core.AdditiveManager.Add(
            target,
            cAdditiveFactory.GetAdditive(info.additive_info_no, info.chance, info.rate, info.value, info.turn, attacker, target, true, AdditiveLevel),
            null
        );

        return true;

    }
}
