/*
 * Builds an event PvP battle. The player's side is the event party saved for the current event
 * sequence, whose heroes are looked up in the user's own hero list. The defender is rebuilt from
 * stored simulate data, with no temporary heroes.
 */
using System.Collections.Generic;

/// <summary>
/// EventPVP 전투.
/// </summary>
public class cBattleCoreEventPVP : cBattleCoreBase {
	public cBattleCoreEventPVP( cBattleController controller ) : base( controller ) {
	}

	public override void SetUserHeroData() {
		List<tEventPVPParty.tEventPartyData> list = cEventPVPManager.Instance.EventPVPParty.GetEventParty( cEventPVPManager.Instance.CurrEventPVPSeq );

		cHeroInfo hero = null;

		// There are five slots, and -1 marks an empty one. Each party entry's slot_no must be 0 to
		// 4 to index this array.
		int[]	heroNo = new int[]{ -1, -1, -1, -1, -1 };
		int		mainHeroIndex = -1;

		if( list != null ) {
			for( int i = 0; i < list.Count; ++i ) {
				heroNo[list[ i ].slot_no] = list[ i ].mercenary_no;

				if( list[ i ].is_leader == 1 ) {
					mainHeroIndex = list[ i ].mercenary_no;
				}
			}
		}

		for( int i = 0; i < heroNo.Length; ++i ) {
			if( heroNo[ i ] == -1 ) {
				continue;
			}

			hero = GlobalData.Instance.UserInfo.GetHero( heroNo[ i ] );
			if( hero == null ) {
				continue;
			}

			hero.IsEnemy = false;
			hero.Init();

			hero.skillManager.SetSkill( GameData.Instance.mHeroSkills.Gets( hero.hero_info_no ) );

			UserTeam.SetHero( hero, hero.hero_no == mainHeroIndex );
		}

		UserTeam.SetCore( this );
	}

	public override void SetEnemyData() {
		SetSimulateDefenderInfo( GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, false );
	}
}
