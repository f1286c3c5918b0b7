/// <summary>
/// Raises the damage the receiver deals to targets of the Attack tribe by Value percent, after that
/// damage has been calculated.
/// </summary>
public class cAdditive317 : cAdditiveDamageCalcAfter {
    public cAdditive317() {

    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
        if(AdditiveReceiver != attacker) {
            return false;
        }

        if(target.TribeType == cBattleType.ETribeType.Attack) {
            long damage = target.status.TempStatus.GetDamage(attacker, true);
            // Negative damage is left untouched and the method returns false, so only zero or
            // positive damage is scaled.
            if(damage < 0) {
                return false;
            }
            // For example, Value 20 turns 500 into 600, and a Value below -100 floors the result
            // at zero.
            damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
            target.status.TempStatus.SetDamage(attacker, damage);
            return true;
        }

        return false;
    }
}
