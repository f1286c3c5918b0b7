/*
 * Base for camera animation steps: the manager is fixed at construction, SetData supplies the hero
 * and step data, and each subclass's Run applies them.
 */
using UnityEngine;

namespace seltanex.BattleAnimation
{
	public abstract class cBattleAnimationLauncherBase
	{
		protected cBattleAnimationManager mManager;

		protected cHeroInfo mTargetHero;
		
		protected cBattleAnimationDataBase mData;

		public cBattleAnimationLauncherBase(cBattleAnimationManager manager)
		{
			mManager = manager;
		}

		public void SetData (cHeroInfo target_hero, cBattleAnimationDataBase data) 
		{
			mTargetHero = target_hero;
			mData = data;
		}

		public abstract void Run ();
	}
}
