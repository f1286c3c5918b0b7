// What a battle camera step looks at or follows.
namespace seltanex.BattleAnimation
{
    public enum ETarget
    {
        None = 0,
        Attacker,
        MainTarget,
        Center,
        FireObject,
        AllyCenter,
        EnemyCenter,
    }
}
