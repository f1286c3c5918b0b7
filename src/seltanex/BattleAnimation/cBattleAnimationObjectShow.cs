/*
 * Shows hidden objects again through the battle view and sets the camera background to the skybox
 * color stored for the current map name.
 */
namespace seltanex.BattleAnimation
{
	public class cBattleAnimationObjectShow : cBattleAnimationLauncherBase
	{
		public cBattleAnimationObjectShow(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataObjectShow Data
        {
            get { return mData as cBattleAnimationDataObjectShow; }
        }

        public override void Run()
		{
			mManager.BattleView.ShowObject();
			mManager.BattleCamera.backgroundColor = GameData.Instance.mBattleSkybox.getSkyBoxColor(mManager.BattleView.MapName);
		}
	}
}
