/*
 * Plays a keyframe camera clip relative to a target chosen by the step data. Run loads the clip
 * through the manager, then reparents the camera's parent under the target with a reset local
 * transform and starts the clip. It then configures mirroring: the mirror component on the camera
 * reflects the animated pose, and the camera parent's mirror state follows the chosen actor.
 */
using UnityEngine;

namespace seltanex.BattleAnimation
{
    public class cBattleAnimationKeyframe : cBattleAnimationLauncherBase
    {
        public cBattleAnimationKeyframe(cBattleAnimationManager manager) : base(manager) { }

        public cBattleAnimationDataKeyframeAnimation Data { get { return mData as cBattleAnimationDataKeyframeAnimation; } }

        /// <summary>
        /// The last animation state started by any instance, shared through this static field.
        /// </summary>
        public static AnimationState CurrentAnimationState;

        /// <summary>
        /// A static switch read by every Run to choose the clip speed.
        /// </summary>
        public static bool IsSpeedWithFrameRate = false;

        public override void Run()
        {
            // If the manager cannot load the clip, nothing on the camera is changed.
            if (ClipCheck(Data.animation_name) == false)
            {
                return;
            }

            bool is_mirror = false;
            Transform view_transform = null;
            Transform target = null;

            // Target None and any value without a case leave target null, so the reparenting below
            // moves the camera's parent to the scene root.
            switch (Data.target)
            {
                case ETarget.Center:
                    target = mManager.BattleView.BattlePosition.transform;
                    break;

                // A custom target actor set on the manager takes priority over the commander.
                // is_mirror comes from the chosen actor's transform.
                case ETarget.Attacker:
                    // 원거리 타격 각도 통합
                    if (mManager.CustomTargetActor != null)
                    {
                        cActor one_actor = mManager.CustomTargetActor;
                        target = one_actor.FreezeBottom;
                        view_transform = one_actor.transform;

                        is_mirror = LocalDefine.IsMirror(one_actor.transform);
                    }
                    else
                    {
                        cBattleTarget bt = cBattleTarget.Instance;
                        if (bt != null)
                        {
                            cHeroInfo actor = bt.Commander;
                            cActor one_actor = cActorManager.Instance.GetActor(actor);

                            // A missing actor ends the step before the camera is touched.
                            if (one_actor == null)
                            {
                                return;
                            }

                            target = one_actor.FreezeBottom;
                            view_transform = one_actor.transform;

                            is_mirror = LocalDefine.IsMirror(one_actor.transform);
                        }
                        else
                        {
                            // Without a battle target this falls back to the battle position, as
                            // Center does.
                            target = mManager.BattleView.BattlePosition.transform;
                        }
                    }

                    break;

                case ETarget.MainTarget:
                    cBattleTarget bt2 = cBattleTarget.Instance;
                    if (bt2 != null)
                    {
                        cHeroInfo actor = bt2.MainTarget;
                        cActor one_actor = cActorManager.Instance.GetActor(actor);

                        if (one_actor == null)
                        {
                            return;
                        }

                        target = one_actor.FreezeBottom;
                        view_transform = one_actor.transform;

                        is_mirror = LocalDefine.IsMirror(one_actor.transform);
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.transform;
                    }

                    break;

				case ETarget.FireObject:
                    cBattleTarget bt3 = cBattleTarget.Instance;
                    if (bt3 != null)
                    {
                        target = bt3.MainFireObject;
                    }
                    else
                    {
                        target = mManager.BattleView.BattlePosition.transform;
                    }

                    break;
            }
            
            // The camera's parent is the keyframe root. Zeroing its local transform under the
            // target makes the clip's keyframes play in the target's space.
            Transform keyframe_parent = mManager.BattleCamera.transform.parent;
            keyframe_parent.parent = target;
            keyframe_parent.localPosition = Vector3.zero;
            keyframe_parent.localEulerAngles = Vector3.zero;
            keyframe_parent.localScale = Vector3.one;

            // CrossFade blends from whatever clip was playing. Otherwise the named clip becomes
            // the default clip and is played.
            if (Data.cross_fade)
            {
                mManager.BattleCamera.GetComponent<Animation>().CrossFade(Data.animation_name);
            }
            else
            {
                mManager.BattleCamera.GetComponent<Animation>().clip = mManager.BattleCamera.GetComponent<Animation>().GetClip(Data.animation_name);
                mManager.BattleCamera.GetComponent<Animation>().Play();
            }

            AnimationState state = mManager.BattleCamera.GetComponent<Animation>()[Data.animation_name];
            CurrentAnimationState = state;

            if (IsSpeedWithFrameRate)
            {
                // For example, a 60 fps clip gets speed 0.5 and a 30 fps clip gets speed 1.
                state.speed = 30f / state.clip.frameRate;
            }
            else
            {
                state.speed = 1f;
            }

            cBattleAnimationKeyframeAnimationMirror mirror =
                mManager.BattleCamera.GetComponent<cBattleAnimationKeyframeAnimationMirror>();

            if (mirror == null)
            {
                mirror = mManager.BattleCamera.gameObject.AddComponent<cBattleAnimationKeyframeAnimationMirror>();
            }

            // Enemy heroes other than huge bosses always mirror, using the data's prop_pos and
            // prop_rot flags. The 180 degree yaw on the parent is added only for skill cameras.
            if (mTargetHero != null &&
                mTargetHero.IsEnemy &&
                mTargetHero.BossType != cHeroInfo.EBossType.HugeBoss)
            {
                mirror.is_mirror = true;
                mirror.prop_pos = Data.prop_pos;
                mirror.prop_rot = Data.prop_rot;

                if (mManager.IsSkillCamera)
                {
                    keyframe_parent.localEulerAngles = new Vector3(0f, 180f, 0f);
                }
            }
            else
            {
                // 원거리 타격 각도 통합
                if (mManager.CustomTargetActor != null && is_mirror)
                {
                    // In the other branch, mirroring and the yaw need both a custom target actor
                    // and a mirrored chosen actor.
                    mirror.is_mirror = true;
                    mirror.prop_pos = Data.prop_pos;
                    mirror.prop_rot = Data.prop_rot;

                    keyframe_parent.localEulerAngles = new Vector3(0f, 180f, 0f);
                }
                else
                {
                    mirror.is_mirror = false;
                }
            }

            // is_mirror is false for Center, FireObject and failed lookups. It sets the camera
            // parent's mirror state even when the mirror component is off.
            LocalDefine.SetMirror(mManager.BattleView.BattleCameraParent.transform, is_mirror);
        }

        private bool ClipCheck(string clip_name)
        {
            return mManager.LoadKeyframeAnimationClip(clip_name);
        }
    }
}
