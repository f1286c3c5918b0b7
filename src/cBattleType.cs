/// <summary>
/// 배틀 형태 
/// </summary>
public class cBattleType
{
    /// <summary>
    /// 전투계열 상관관계
    /// </summary>
    public enum ERelation
    {
        /// <summary>
        /// Weak starts at 1, so Normal is 2 and Strong is 3.
        /// </summary>
        Weak = 1,   // 약함
        Normal,     // 보통
        Strong,     // 강함
    }

    /// <summary>
    /// 전투 계열
    /// </summary>
    public enum EBattleType
    {
        /// <summary>
        /// All is 0; GetType treats it, like any value without its own case, as Normal.
        /// </summary>
        All = 0,

        Water,      // 물
        Wood,       // 나무
        Fire,       // 불

        Special,    // 어둠
        Light,      // 빛
    }

    /// <summary>
    /// 대상 종류
    /// </summary>
    public enum ETribeType
    {
        All,

        Attack,
        Defence,
        Magic,
        Support,
        Healer,
        Object,
    }

    //------------------------------------------------------------------------//
    // 전투계열 관계 반환
    public static ERelation GetType( cHeroInfo attacker, cHeroInfo target)
    {
        // Returns the attacker's standing against the target: Water beats Fire, Fire beats Wood
        // and Wood beats Water, with the reverse direction of each pair Weak; Special and Light
        // are each Strong against the other and never Weak.
        switch (attacker.BattleType)
        {
            // For example, a Water attacker against a Wood target yields Weak, against Fire
            // Strong, and against Water or Light Normal.
            case EBattleType.Water: // 수 -------------------//
                if (target.BattleType == EBattleType.Wood)
                {
                    return ERelation.Weak;
                }
                else if (target.BattleType == EBattleType.Fire)
                {
                    return ERelation.Strong;
                }
                break;

            case EBattleType.Wood:  // 나무 ------------------//
                if (target.BattleType == EBattleType.Fire)
                {
                    return ERelation.Weak;
                }
                else if (target.BattleType == EBattleType.Water)
                {
                    return ERelation.Strong;
                }
                break;
            case EBattleType.Fire:  // 불 ------------------//
                if (target.BattleType == EBattleType.Water)
                {
                    return ERelation.Weak;
                }
                else if (target.BattleType == EBattleType.Wood)
                {
                    return ERelation.Strong;
                }
                break;

            case EBattleType.Special: // 어둠  -------------------//
                if (target.BattleType == EBattleType.Light)
                {
                    return ERelation.Strong;
                }
                break;

            case EBattleType.Light:  // 빛  ------------------//
                if (target.BattleType == EBattleType.Special)
                {
                    return ERelation.Strong;
                }
                break;
            // All, and any value outside the listed cases, ends here.
            default:
                return ERelation.Normal;
        }

        // Reached when a listed attacker type meets a target with no rule, such as Fire against
        // Fire.
        return ERelation.Normal;
    }
}
