// Kind of one step of a battle camera script (the "type" of a cBattleAnimationDataBase; one launcher per kind).
namespace seltanex.BattleAnimation
{
    public enum EAnimationType
    {
        LookAtTarget = 0,
        LookAtPosition,
        Follow,
        Move,
        Rotate,
        KeyframeAnimation,
        ObjectShow,
        ObjectHide,
        Restore,

        Count,
    }
}
