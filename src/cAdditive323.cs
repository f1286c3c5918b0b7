/// <summary>
/// Raises the damage the receiver deals to targets of the Water battle type by Value percent, after
/// that damage has been calculated.
/// </summary>
public class cAdditive323 : cAdditiveDamageCalcAfter {
    public cAdditive323() {
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill) {
        if(AdditiveReceiver != attacker) {
            return false;
        }

        if(target.BattleType == cBattleType.EBattleType.Water) {
            long damage  = target.status.TempStatus.GetDamage(attacker, true);
            // Negative damage is left unchanged and the method returns false.
            if(damage < 0) {
                return false;
            }
            // For example, Value 15 turns 1000 into 1150, and a Value below -100 floors the result
            // at zero.
            damage = LocalDefine.LongMax(0, damage + (long)(damage * this.Value * 0.01f));
            target.status.TempStatus.SetDamage(attacker, damage);
            return true;
        }

        return false;
    }
}
