/*
 * Snaps the camera back to its base position, rotation and field of view at once, without
 * re-showing hidden objects, since init_camera is false.
 */
namespace seltanex.BattleAnimation
{
	public class cBattleAnimationRestore : cBattleAnimationLauncherBase
	{
		public cBattleAnimationRestore(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataRestore Data
        {
            get { return mData as cBattleAnimationDataRestore; }
        }

        public override void Run()
        {
            mManager.RestoreCameraImmediately(false);
		}
	}
}
