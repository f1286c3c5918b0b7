/*
 * Points the battle camera at a chosen target by setting up a SmoothLookAt2 component on it, and
 * adds one if it is missing. The entry's target kind picks the transform. It can be the battle
 * position's look-at point, the current commander or main target actor, or the main fire object.
 * It can also be an ally or enemy formation center, with the sides swapped when the hero is a
 * non-boss enemy. The None kind removes the component instead.
 */
namespace seltanex.BattleAnimation
{
	using UnityEngine;

	public class cBattleAnimationLookAtTarget : cBattleAnimationLauncherBase
	{
		public cBattleAnimationLookAtTarget(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataLookAtTarget Data
        {
            get { return mData as cBattleAnimationDataLookAtTarget; }
        }

        public override void Run()
		{
            // An existing look-at component is reused, so consecutive entries retarget it instead
            // of stacking components.
            SmoothLookAt2 current = mManager.BattleCamera.GetComponent<SmoothLookAt2>();
            if (current == null)
            {
                current = mManager.BattleCamera.gameObject.AddComponent<SmoothLookAt2>();
            }

            Transform target = null;
            switch (Data.target)
            {
                // Removing the component ends any look-at, and the settings below are skipped.
                case ETarget.None:
                    MonoBehaviour.DestroyImmediate(current);
                    return;

                case ETarget.Center:
                    target = mManager.BattleView.BattlePosition.LookAt;
                    break;

                // Prefers the actor's FreezeBip transform and falls back to FreezeBottom; with no
                // battle target instance or no actor, target stays null.
                case ETarget.Attacker:
                    {
                        cBattleTarget t = cBattleTarget.Instance;
                        if (t != null)
                        {
                            cHeroInfo hero = t.Commander;
                            cActor actor = cActorManager.Instance.GetActor(hero);

                            if (actor != null && actor.FreezeBip != null)
                            {
                                target = actor.FreezeBip;
                            }
                            else if (actor != null)
                            {
                                target = actor.FreezeBottom;
                            }
                        }
                    }
                    break;

                case ETarget.MainTarget:
                    {
                        cBattleTarget t = cBattleTarget.Instance;
                        if (t != null)
                        {
                            cHeroInfo hero = t.MainTarget;
                            cActor actor = cActorManager.Instance.GetActor(hero);
                            if (actor != null && actor.FreezeBip != null)
                            {
                                target = actor.FreezeBip;
                            }
                            else if (actor != null)
                            {
                                target = actor.FreezeBottom;
                            }
                        }
                    }
                    break;

                case ETarget.FireObject:
                    {
                        cBattleTarget t = cBattleTarget.Instance;
                        if (t != null)
                        {
                            target = t.MainFireObject;
                        }
                    }
                    break;
                // For a non-boss enemy hero the sides are mirrored: AllyCenter uses the enemy
                // formation transform and EnemyCenter uses the ally one.
                case ETarget.AllyCenter:
                    if (mTargetHero != null && mTargetHero.IsEnemy && mTargetHero.BossType == cHeroInfo.EBossType.Normal)
                    {
                        target = mManager.BattleView.BattlePosition.GetEnemyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.GetAllyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    break;
                case ETarget.EnemyCenter:
                    if (mTargetHero != null && mTargetHero.IsEnemy && mTargetHero.BossType == cHeroInfo.EBossType.Normal)
                    {
                        target = mManager.BattleView.BattlePosition.GetAllyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.GetEnemyTransform(1, 1, cBattleCoreBase.EFormationType.Normal);
                    }
                    break;
            }

            // A look_speed of 0 turns smoothing off; any other value becomes the damping, e.g. 4.0
            // gives smoothing with damping 4.
            current.smooth = Data.look_speed == 0D ? false : true;
            current.damping = (float)Data.look_speed;
            current.Target = target;

            // When no target transform was found, the battle position's look-at point is used as
            // the fixed position instead.
            current.targetPos = target == null ? mManager.BattleView.BattlePosition.LookAt.position : target.position;
        }
    }
}
