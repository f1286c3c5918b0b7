/*
 * Sets up a reclaim battle on a new land. The player's side comes from placement group 1 after the
 * social group is made current. The defender comes from stored simulate data, with mercenaries
 * read only from mercenary_list. SetBuff runs inside SetEnemyData and adds the bought shop buff
 * only to heroes already in UserTeam.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 수복시 전투.
/// </summary>
public class cBattleCoreNewLandReclaim : cBattleCoreBase {
	public cBattleCoreNewLandReclaim( cBattleController controller ) : base( controller ) {
	}

	protected override JsonData GetMercenariesJsonData( JsonData data ) {
		// Only the mercenary_list key is read, and null is returned when it is absent.
		if( ((System.Collections.IDictionary)data).Contains( "mercenary_list" ) == true ) {
			return data[ "mercenary_list" ];
		}
		return null;
	}

	// The team that took the land defends it; the player's team takes the buff it bought.
	public override void SetEnemyData() {
		SetSimulateDefenderInfo( GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, false );
		SetBuff();
	}

	public override void SetUserHeroData() {
		cPlacementGroupManager.Instance.SetCurrentGroupForSocialGroup();
		cGlobalPlacement.Instance.setGroupInfo( cPlacementGroupManager.Instance.getGroupInfo( 1 ) );

		List<cBattleLocationInfo> infos = cGlobalPlacement.Instance.GetLocations();
		cHeroInfo hero = null;
		// Each placement location is expected to hold a hero, and its IsLeader flag decides the
		// team leader.
		for( int i = 0; i < infos.Count; ++i ) {
			hero = infos[ i ].Hero;
			hero.IsEnemy = false;
			hero.Init();

			hero.skillManager.SetSkill( GameData.Instance.mHeroSkills.Gets( hero.hero_info_no ) );

			UserTeam.SetHero( hero, hero.IsLeader );
		}

		UserTeam.SetCore( this );
	}

	// Server|개척지:수복시
	// 공격시에 '피땀눈물'을 샀다
	public void SetBuff() {
		tNewLandShopInfo m_Info = GlobalData.Instance.NewLandShopInfo;
		float rate_atk = 0f;
		float rate_def = 0f;
		float rate_hp = 0f;

		// The shop type sets at most one rate, to NEW_LAND_BUFF_RATE. Any other type leaves all
		// three at 0, but HP is still refilled.
		switch( m_Info.Type ) {
		case tNewLandShopInfo.EType.AtkUp:
			rate_atk = NewLandDefine.NEW_LAND_BUFF_RATE;
			break;
		case tNewLandShopInfo.EType.DefUp:
			rate_def = NewLandDefine.NEW_LAND_BUFF_RATE;
			break;
		case tNewLandShopInfo.EType.HpUp:
			rate_hp = NewLandDefine.NEW_LAND_BUFF_RATE;
			break;
		}
		// 팀 영웅 리스트
		List<cHeroInfo> herolist = UserTeam.GetHeroList();
		for( int i = 0; i < herolist.Count; i++ ) {
			herolist[ i ].status.CustomStatus.PHYSICS_ATTACK_RATE += rate_atk;
			herolist[ i ].status.CustomStatus.PHYSICS_DEF_RATE += rate_def;
			herolist[ i ].status.CustomStatus.HP_RATE += rate_hp;

			herolist[ i ].status.HP = herolist[ i ].status.MAX_HP;
		}
	}
}
