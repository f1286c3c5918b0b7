/*
 * Tweens the battle camera in world space to the battle position's origin plus the entry's offset.
 * It takes move_frame frames at 30 per second, e.g. 45 frames give 1.5 seconds.
 */
namespace seltanex.BattleAnimation
{
	public class cBattleAnimationMove : cBattleAnimationLauncherBase
	{
		public cBattleAnimationMove(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataMove Data
        {
            get { return mData as cBattleAnimationDataMove; }
        }

        public override void Run()
		{
            UnityEngine.Vector3 basePos = mManager.BattleView.BattlePosition.transform.position;
			UnityEngine.Vector3 addPos = new UnityEngine.Vector3((float)Data.pos_x, (float)Data.pos_y, (float)Data.pos_z);

            // For a non-boss enemy hero the Z offset is negated, which mirrors the shot to the
            // other side.
            if (mTargetHero != null && mTargetHero.IsEnemy && mTargetHero.BossType == cHeroInfo.EBossType.Normal)
            {
                addPos.z = -addPos.z;
            }

			iTween.MoveTo(mManager.BattleCamera.gameObject, iTween.Hash(
							"position", basePos + addPos,
							"time", Data.move_frame / 30f,
							"easetype", Data.ease_type,
							"islocal", false));
		}
	}
}
