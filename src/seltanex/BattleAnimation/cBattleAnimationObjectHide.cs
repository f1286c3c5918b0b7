/*
 * Hides objects through the battle view, except the current commander and its targets, passing the
 * entry's r, g and b with alpha 1 as the color; it does nothing when no battle target instance
 * exists.
 */
namespace seltanex.BattleAnimation
{
	using UnityEngine;

	public class cBattleAnimationObjectHide : cBattleAnimationLauncherBase
	{
		public cBattleAnimationObjectHide(cBattleAnimationManager manager)
			: base(manager)
		{ }

        public cBattleAnimationDataObjectHide Data
        {
            get { return mData as cBattleAnimationDataObjectHide; }
        }

        public override void Run()
		{
			cBattleTarget battleTarget = cBattleTarget.Instance;
			if (battleTarget != null)
			{
				mManager.BattleView.HideObject(new cHeroInfo[] { battleTarget.Commander }, battleTarget.Targets, new Color((float)Data.r, (float)Data.g, (float)Data.b, 1.0f));
			}
		}
	}
}
