/// <summary>
/// Raises the damage the receiver deals to targets of the Magic tribe by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive318 : cAdditiveDamageCalcAfter {
    public cAdditive318() {

    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
        if(AdditiveReceiver != attacker) {
            return false;
        }

        if(target.TribeType == cBattleType.ETribeType.Magic) {
            long damage = target.status.TempStatus.GetDamage(attacker, true);
            // Negative damage is left as is and counts as not applied.
            if(damage < 0) {
                return false;
            }
            // For example, Value 10 turns 1000 into 1100, and a large negative Value floors the
            // result at zero.
            damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
            target.status.TempStatus.SetDamage(attacker, damage);
            return true;
        }

        return false;
    }
}
