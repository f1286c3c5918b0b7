/*
 * Turns the battle camera toward a point chosen by the step data, through a SmoothLookAt2
 * component. Run resolves a target transform much as the follow step does. It adds ally and enemy
 * centers, which swap sides for enemy Normal-boss heroes. It then gives the look-at a fixed
 * position rather than a transform to track.
 */
using UnityEngine;

namespace seltanex.BattleAnimation
{
    public class cBattleAnimationLookAtPosition : cBattleAnimationLauncherBase
    {
        public cBattleAnimationLookAtPosition(cBattleAnimationManager manager) : base(manager) { }

        public cBattleAnimationDataLookAtPosition Data { get { return mData as cBattleAnimationDataLookAtPosition; } }

        public override void Run()
        {
            // The component stays on the camera between steps and is added only on first use.
            SmoothLookAt2 smooth_look_at = mManager.BattleCamera.GetComponent<SmoothLookAt2>();

            if (smooth_look_at == null)
            {
                smooth_look_at = mManager.BattleCamera.gameObject.AddComponent<SmoothLookAt2>();
            }

            Transform target = null;

            switch (Data.target)
            {
                case ETarget.None:
                    // Target None removes the look-at component and skips every setting below.
                    UnityEngine.Object.DestroyImmediate(smooth_look_at);
                    return;

                case ETarget.Center:
                    target = mManager.BattleView.BattlePosition.LookAt;
                    break;

                // Uses the commander's actor, at FreezeBip when present and FreezeBottom
                // otherwise. A missing battle target or actor leaves target null.
                case ETarget.Attacker:
                    cBattleTarget bt = cBattleTarget.Instance;
                    if (bt != null)
                    {
                        cHeroInfo actor = bt.Commander;
                        cActor one_actor = cActorManager.Instance.GetActor(actor);
                        
                        if (one_actor != null && one_actor.FreezeBip != null)
                        {
                            target = one_actor.FreezeBip;
                        }
                        else if (one_actor != null)
                        {
                            target = one_actor.FreezeBottom;
                        }
                    }

                    break;

                case ETarget.MainTarget:
                    cBattleTarget bt2 = cBattleTarget.Instance;
                    if (bt2 != null)
                    {
                        cHeroInfo actor = bt2.MainTarget;
                        cActor one_actor = cActorManager.Instance.GetActor(actor);

                        if (one_actor != null && one_actor.FreezeBip != null)
                        {
                            target = one_actor.FreezeBip;
                        }
                        else if (one_actor != null)
                        {
                            target = one_actor.FreezeBottom;
                        }
                    }

                    break;

                case ETarget.FireObject:
                    cBattleTarget bt3 = cBattleTarget.Instance;
                    if (bt3 != null)
                    {
                        target = bt3.MainFireObject;
                    }

                    break;

                // Seen from an enemy hero of Normal boss type the sides are reversed, so the ally
                // center resolves to the enemy formation's transform. EnemyCenter does the
                // reverse.
                case ETarget.AllyCenter:
                    if(mTargetHero != null &&
                        mTargetHero.IsEnemy && 
                        mTargetHero.BossType == cHeroInfo.EBossType.Normal)
                    {
                        target = mManager.BattleView.BattlePosition.GetEnemyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.GetAllyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }

                    break;

                case ETarget.EnemyCenter:
                    if (mTargetHero != null &&
                        mTargetHero.IsEnemy &&
                        mTargetHero.BossType == cHeroInfo.EBossType.Normal)
                    {
                        target = mManager.BattleView.BattlePosition.GetAllyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.GetEnemyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }

                    break;
            }

            // A look_speed of 0 turns smoothing off; any other value is used as the damping.
            smooth_look_at.smooth = Data.look_speed == 0 ? false : true;
            smooth_look_at.damping = (float)Data.look_speed;
            // Clearing Target and setting targetPos makes the camera look at a position copied
            // now. It does not track the target if the target moves later.
            smooth_look_at.Target = null;

            // A null target, from a failed lookup or an unhandled value, falls back to the battle
            // position's LookAt point.
            smooth_look_at.targetPos = target == null ? mManager.BattleView.BattlePosition.LookAt.position : target.position;
        }
    }
}
