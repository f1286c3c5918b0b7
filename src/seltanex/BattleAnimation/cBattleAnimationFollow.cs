/*
 * Points the battle camera's follow component at a target chosen by the step data, applying a
 * position offset taken from the data. Run uses the hero and data given to SetData. Target None
 * removes the follow component instead of setting it up.
 */
using UnityEngine;

namespace seltanex.BattleAnimation
{
    public class cBattleAnimationFollow : cBattleAnimationLauncherBase
    {
        public cBattleAnimationFollow(cBattleAnimationManager manager) : base(manager) { }

        public cBattleAnimationDataFollow Data { get { return mData as cBattleAnimationDataFollow; } }

        public override void Run()
        {
            // The component stays on the camera between steps and is added only on first use.
            SmoothFollow2 smooth_follow = mManager.BattleCamera.GetComponent<SmoothFollow2>();

            if (smooth_follow == null)
            {
                smooth_follow = mManager.BattleCamera.gameObject.AddComponent<SmoothFollow2>();
            }

            Transform target = null;

            switch (Data.target)
            {
                case ETarget.None:
                    // Removing the component stops the camera from following anything, and the
                    // offset below is skipped.
                    UnityEngine.Object.DestroyImmediate(smooth_follow);
                    return;

                case ETarget.Center:
                    target = mManager.BattleView.BattlePosition.LookAt;
                    break;

                // Uses the commander's actor, at FreezeBip when it has one and FreezeBottom
                // otherwise. With no battle target or no actor, target stays null.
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

                // Same lookup as Attacker, applied to the main target's actor.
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
            }

            // A target value with no case here, and any failed lookup, leaves target null. It is
            // still assigned below.
            Vector3 pos = new Vector3((float)Data.pos_x, (float)Data.pos_y, (float)Data.pos_z);

            // For an enemy hero of Normal boss type the z offset is mirrored, e.g. (0, 2, -5)
            // becomes (0, 2, 5). Other boss types keep the data's sign.
            if (mTargetHero != null && 
                mTargetHero.IsEnemy && 
                mTargetHero.BossType == cHeroInfo.EBossType.Normal)
            {
                pos.z = -pos.z;
            }

            smooth_follow.Target = target;
            smooth_follow.Position = pos;
        }
    }
}
