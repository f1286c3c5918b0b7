/*
 * Sets up a guild war battle. The attacker comes from stored simulate data. The defender is
 * rebuilt from a JSON string, takes its talents from the guild war manager's enemy info, and gets
 * temporary heroes at a grade taken from the current castle. After that, SetDecreaseStatus weakens
 * enemy heroes by the castle space's penalty percent, and SetWeapon raises the attack rates of
 * player heroes matching the selected weapon's battle type. Both modifiers act only on heroes
 * already registered in their team when they are called.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 길드전 전투.
/// </summary>
public class cBattleCoreGuildStruggle : cBattleCoreBase {
	public cBattleCoreGuildStruggle( cBattleController controller ) : base( controller ) {
	}

	public override void SetUserHeroData() {
		SetSimulateAttackerInfo( GlobalData.Instance.BattleSimulateDataManager.AttackerInfo );
	}

	public override void SetEnemyData() {
		DataFormGuildCastleSpaceInfo			dataInfo = cGuildStruggleManager.Instance.CurrCastleSpace;
		// The castle is found through the current space's castle_info_no, and its grade_type is
		// passed on to SetSimulateDefenderInfo for temporary hero placement.
		DataFormGuildCastleInfo					castleInfo = GameData.Instance.mGuildCastleInfo.Get( dataInfo.castle_info_no );
		SetSimulateDefenderInfo( GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, true, castleInfo.grade_type );
	}

	public override void SetDecreaseStatus() {
		DataFormGuildCastleSpaceInfo			dataInfo = cGuildStruggleManager.Instance.CurrCastleSpace;
		tGuildStruggleSpaceSearch.tCastleSpaceData	castleData = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData( dataInfo.space_num );
		// No penalty is applied when the space search has no data for this space number.
		if( castleData != null ) {
			SetDecreaseStatusData( castleData.penalty_percent );
		}
	}

	public override void SetWeapon() {
		DataFormRaidWeapon		weapon = GlobalData.Instance.GuildDataInfo.SelectedWeapon;
		if( weapon != null ) {
			// atk_up is a percent, so 15 becomes 0.15, which is added to both the physical and the
			// skill attack rate.
			float				value = weapon.atk_up * 0.01f;
			List<cHeroInfo>		herolist = UserTeam.GetHeroWithBattleType( (cBattleType.EBattleType)weapon.battle_type, false );
			for( int i = 0; i < herolist.Count; ++i ) {
				herolist[ i ].status.CustomStatus.PHYSICS_ATTACK_RATE += value;
				herolist[ i ].status.CustomStatus.SKILL_ATTACK_RATE += value;
			}
		}
	}

	private void SetDecreaseStatusData( int penalty_percent ) {
		cTeamInfo		enemyInfo = EnemyTeam;
		// A penalty of 20 becomes 0.2, subtracted from the attack, defense and HP rates of every
		// enemy hero. HP is then set to MAX_HP, so each hero starts full.
		float			value = penalty_percent * 0.01f;

		List<cHeroInfo>		heroList = enemyInfo.GetHeroList();
		for( int i = 0; i < heroList.Count; ++i ) {
			heroList[ i ].status.CustomStatus.PHYSICS_ATTACK_RATE -= value;
			heroList[ i ].status.CustomStatus.SKILL_ATTACK_RATE -= value;

			heroList[ i ].status.CustomStatus.PHYSICS_DEF_RATE -= value;
			heroList[ i ].status.CustomStatus.MAGIC_DEF_RATE -= value;

			heroList[ i ].status.CustomStatus.HP_RATE -= value;
			heroList[ i ].status.HP = heroList[ i ].status.MAX_HP;
		}
	}

	// 슬롯 순서대로 적 영웅을 등록한다.
	protected override void SetSimulateDefenderInfo( string compressString, bool isUseTempHero, int grade_type = 0 ) {
		// The string is parsed directly as JSON. Talents come from the manager's enemy info, each
		// one a talent id plus its point count.
		JsonData					decompressData = JsonMapper.ToObject( compressString );

		int							leaderHeroNo = -1;
		// 탤런트 정보.
		JsonData					jData = cGuildStruggleManager.Instance.EnemyInfo.talent_list;
		List<cTalent>				talentList = new List<cTalent>();
		for( int i = 0; i < jData.Count; ++i ) {
			cTalent		talent = new cTalent( GameData.Instance.mTalent.Get( (int)jData[ i ][ "talent_info_no" ] ) );
			talent.CurrentPoint = (int)jData[ i ][ "count" ];
			talentList.Add( talent );
		}

		int[]							position = LocalDefine.PositionIndex;
		// Collects the slot number of each placed hero, and is handed to SetTempHero at the end.
		List<int>						eventHeroSlotNo = new List<int>();

		if( LocalDefine.IsDamageMeterBattle() ) {
			cDamageMeterManager.Instance.ClearDefenderTeam();
		}

		JsonData						jsonData = GetMercenariesJsonData( decompressData );
		if( jsonData != null ) {
			for( int i = 0, count = jsonData.Count; i < count; ++i ) {
				// 영웅 및 용병 Info를 생성한다.
				cHeroInfo		hero = LocalDefine.AddDetailHero( jsonData[ i ], false );
				// The slot defaults to 0 when neither slot_no nor slot is present.
				int				slot_no = 0;
				if( jsonData[ i ].ContainKey( "slot_no" ) ) {
					slot_no = (int)jsonData[ i ][ "slot_no" ];
				}
				else if( jsonData[ i ].ContainKey( "slot" ) ) {
					slot_no = (int)jsonData[ i ][ "slot" ];
				}
				eventHeroSlotNo.Add( slot_no );
				hero.IsEnemy = true;
				// The slot maps through PositionIndex to a grid index laid out three per row, so
				// an index of 4 gives x 1, y 1.
				hero.position = new Point2D( position[ slot_no ] % 3, position[ slot_no ] / 3 );

				int				is_leader = LocalDefine.GetJsonDataToIsLeader( jsonData[ i ] );
				// Only the first entry flagged as leader becomes leader. Later flagged entries
				// join as ordinary heroes.
				if( is_leader == 1 && leaderHeroNo == -1 ) {
					leaderHeroNo = hero.hero_info_no;
					EnemyTeam.SetHero( hero, hero.hero_info_no == leaderHeroNo );
				}
				else {
					EnemyTeam.SetHero( hero, false );
				}

				if( LocalDefine.IsDamageMeterBattle() ) {
					hero.DamageMeter.InitDamageMeter();

					int		slotNo = LocalDefine.GetHeroPositionBySequence( hero.position.x, hero.position.y );
					cDamageMeterManager.Instance.AddDefenderTeamHero( slotNo, hero );
				}
			}
		}

		jsonData = GetSoliderJsonData( decompressData );
		if( jsonData != null ) {
			for( int i = 0; i < jsonData.Count; ++i ) {
				JsonData		data = jsonData[ i ];
				// 병력 Info를 생성한다.
				cHeroInfo		mercenary = LocalDefine.AddDetailHero( data, false );
				if( mercenary != null ) {
					// Only the first soldier entry that yields a hero is added. Each of its base
					// stat rates is cut by the mercenary_panelty_value constant read as a percent,
					// so 10 gives 0.1.
					float		value = cDataUtil.GetConstant( "mercenary_panelty_value" ) * 0.01f;
					mercenary.status.CustomStatus.STR_RATE -= value;
					mercenary.status.CustomStatus.DEF_RATE -= value;
					mercenary.status.CustomStatus.INT_RATE -= value;
					mercenary.status.CustomStatus.DEX_RATE -= value;
					mercenary.status.CustomStatus.SPD_RATE -= value;

					mercenary.IsEnemy = true;
					mercenary.position = new Point2D( 1, 0 );		//병력 고정 위치 사용
					EnemyTeam.SetHero( mercenary, false );
					break;
				}
			}
		}

		// 임시영웅을 배치한다.
		if( isUseTempHero ) {
			SetTempHero( eventHeroSlotNo, ref leaderHeroNo, grade_type + 4 ); // +4 진홍성 추가색
		}
		EnemyTalentList = talentList;
	}
}
