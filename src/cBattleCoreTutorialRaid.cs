/// <summary>
/// 튜토리얼 레이드 전투
/// </summary>
public class cBattleCoreTutorialRaid : cBattleCoreBase {
	public cBattleCoreTutorialRaid( cBattleController controller ) : base( controller ) {
	}

	public override void UpdateHero( cHeroInfo hero ) {
		if( hero == null ) {
			return;
		}

		// The loader updates every non-null hero, dead ones included. Only living heroes then
		// update themselves and can be queued.
		BattleController.BCLoader.UpdateHero( hero );

		if( hero.IsDead ) {
			return;
		}

		hero.Update();

		// 무조건적인 큐입력.
		if( hero.State == cHeroInfo.EHeroState.Normal ) {
			if( hero.status.IsMaxAP == true ) {
				// While the hero stays in NormalQueue, later updates do not enqueue it again.
				hero.SetState( cHeroInfo.EHeroState.NormalQueue );

				cHeroSkill NormalAttackSkill = new cHeroSkill( -1, 0, 0, 0, cHeroSkill.EType.Normal );
				BattleCommandManager.Enqueue( new cBattleCommandNormal( this, hero, NormalAttackSkill, false ) );
			}
		}
	}

}
