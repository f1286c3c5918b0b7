/*
 * Tweens the battle camera's world rotation to the base camera rotation plus the entry's offset.
 * It takes rotate_frame frames at 30 per second, e.g. 15 frames give 0.5 seconds.
 */
namespace seltanex.BattleAnimation
{
	public class cBattleAnimationRotate : cBattleAnimationLauncherBase
	{
		public cBattleAnimationRotate(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataRotate Data
        {
            get { return mData as cBattleAnimationDataRotate; }
        }

        public override void Run()
        {
            UnityEngine.Vector3 baseRot = mManager.BattleView.BattlePosition.BaseCameraRotate;
            UnityEngine.Vector3 addRot = new UnityEngine.Vector3((float)Data.rot_x, (float)Data.rot_y, (float)Data.rot_z);

            // For a non-boss enemy hero the Y and Z offsets are negated to mirror the shot; e.g.
            // an offset of (10, 30, 5) becomes (10, -30, -5).
            if (mTargetHero != null && mTargetHero.IsEnemy && mTargetHero.BossType == cHeroInfo.EBossType.Normal)
            {
                addRot.y = -addRot.y;
                addRot.z = -addRot.z;
            }

            iTween.RotateTo(mManager.BattleCamera.gameObject, iTween.Hash(
                            "rotation", baseRot + addRot,
                            "time", Data.rotate_frame / 30f,
                            "easetype", Data.ease_type,
                            "islocal", false
            ));
		}
	}
}
