/*
 * Replays a recorded guild war battle. Attacker and defender line-ups are decompressed from the
 * replay data. A separately decompressed sequence JSON supplies the castle, the enemy talents, the
 * penalty percent and the weapon id. SetEnemyData stores the penalty and weapon into fields that
 * SetDecreaseStatus and SetWeapon read later, so those two see 0 unless SetEnemyData has already
 * run.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 길드전 리플레이 전투
/// </summary>
public class cBattleCoreGuildStruggleReplay : cBattleCoreBase {
	public cBattleCoreGuildStruggleReplay( cBattleController controller ) : base( controller ) {
	}

	/// <summary>
	/// Penalty percent taken from the sequence JSON. It stays 0 when the key is absent.
	/// </summary>
	private int		mPenaltyPercent = 0;
	public int PenaltyPercent { get { return mPenaltyPercent; } }

	/// <summary>
	/// Raid weapon id taken from the sequence JSON and looked up in SetWeapon. It stays 0 when
	/// absent.
	/// </summary>
	private int		mWeaponInfoNo = 0;
	public int WeaponInfoNo { get { return mWeaponInfoNo; } }

	public override void SetUserHeroData() {
		string			replayInfo = LocalDefine.DeCompressString( cGuildStruggleManager.Instance.ReplayData.attacker_replay_info );
		SetSimulateAttackerInfo( replayInfo );
	}

	public override void SetEnemyData() {
		string			dataSequece = LocalDefine.DeCompressString( cGuildStruggleManager.Instance.ReplayData.sequence );
		JsonData		converted = JsonMapper.ToObject( dataSequece );

		// Castle 1001 is used when the sequence names no castle. Its grade_type is passed to
		// SetSimulateDefenderInfo.
		int				castle_info_no = 1001;
		if( converted.ContainKey( "castle_info_no" ) ) {
			castle_info_no = (int)converted[ "castle_info_no" ];
		}
		DataFormGuildCastleInfo		castleInfo = GameData.Instance.mGuildCastleInfo.Get( castle_info_no );

		string			replayInfo = LocalDefine.DeCompressString( cGuildStruggleManager.Instance.ReplayData.defender_replay_info );
		SetSimulateDefenderInfo( replayInfo, true, castleInfo.grade_type );

		// These values are stored for SetDecreaseStatus and SetWeapon. The defender team has
		// already been built at this point.
		if( converted.ContainKey( "penalty_percent" ) ) {
			mPenaltyPercent = (int)converted[ "penalty_percent" ];
		}
		if( converted.ContainKey( "weapon_info_no" ) ) {
			mWeaponInfoNo = (int)converted[ "weapon_info_no" ];
		}
	}

	// 슬롯 순서대로 적 영웅을 등록한다.
	protected override void SetSimulateDefenderInfo( string compressString, bool isUseTempHero, int grade_type = 0 ) {
		JsonData					decompressData = JsonMapper.ToObject( compressString );

		int							leaderHeroNo = -1;
		// 탤런트 정보.
		List<cTalent>				talentList = new List<cTalent>();

		// The sequence is decompressed and parsed again here. Its enemy_talent_list value is
		// itself a JSON string, so it is parsed a second time into talent id and count pairs.
		// Without that key, the enemy gets an empty talent list.
		JsonData					sequence = LitJson.JsonMapper.ToObject( LocalDefine.DeCompressString( cGuildStruggleManager.Instance.ReplayData.sequence ) );
		if( sequence.ContainKey( "enemy_talent_list" ) ) {
			string					enemyTalentInfo = (string)sequence[ "enemy_talent_list" ];
			JsonData				jData = JsonMapper.ToObject( enemyTalentInfo );

			for( int i = 0; i < jData.Count; ++i ) {
				cTalent		talent = new cTalent( GameData.Instance.mTalent.Get( (int)jData[ i ][ "talent_info_no" ] ) );
				talent.CurrentPoint = (int)jData[ i ][ "count" ];
				talentList.Add( talent );
			}
		}

		int[]							position = LocalDefine.PositionIndex;
		List<int>						eventHeroSlotNo = new List<int>();

		if( LocalDefine.IsDamageMeterBattle() ) {
			cDamageMeterManager.Instance.ClearDefenderTeam();
		}

		// Heroes are placed as in the live guild war. The slot defaults to 0, the slot maps
		// through PositionIndex to a three-wide grid, and only the first leader-flagged entry
		// leads.
		JsonData						jsonData = GetMercenariesJsonData( decompressData );
		if( jsonData != null ) {
			for( int i = 0, count = jsonData.Count; i < count; ++i ) {
				// 영웅 및 용병 Info를 생성한다.
				cHeroInfo		hero = LocalDefine.AddDetailHero( jsonData[ i ], false );
				int				slot_no = 0;
				if( jsonData[ i ].ContainKey( "slot_no" ) ) {
					slot_no = (int)jsonData[ i ][ "slot_no" ];
				}
				else if( jsonData[ i ].ContainKey( "slot" ) ) {
					slot_no = (int)jsonData[ i ][ "slot" ];
				}
				eventHeroSlotNo.Add( slot_no );
				hero.IsEnemy = true;
				hero.position = new Point2D( position[ slot_no ] % 3, position[ slot_no ] / 3 );

				int				is_leader = LocalDefine.GetJsonDataToIsLeader( jsonData[ i ] );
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

		// At most one soldier is added: the first entry that yields a hero. Its stat rates are cut
		// by the mercenary_panelty_value percent, and it gets a fixed position.
		jsonData = GetSoliderJsonData( decompressData );
		if( jsonData != null ) {
			for( int i = 0; i < jsonData.Count; ++i ) {
				JsonData		data = jsonData[ i ];
				// 병력 Info를 생성한다.
				cHeroInfo		mercenary = LocalDefine.AddDetailHero( data, false );
				if( mercenary != null ) {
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

	public override void SetDecreaseStatus() {
		// Uses the stored replay penalty. With 0, no rate changes, but HP is still reset to
		// MAX_HP.
		SetDecreaseStatusData( mPenaltyPercent );
	}

	private void SetDecreaseStatusData( int penalty_percent ) {
		cTeamInfo		enemyInfo = EnemyTeam;
		// A penalty of 20 becomes 0.2, subtracted from the attack, defense and HP rates of each
		// enemy hero before HP is refilled to MAX_HP.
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

	public override void SetWeapon() {
		// The weapon comes from the replay's weapon id rather than the current guild selection. If
		// none is found, there is no bonus; otherwise an atk_up of 15 adds 0.15 to both attack
		// rates of matching player heroes.
		DataFormRaidWeapon		weapon = GameData.Instance.mRaidWeapon.Get( WeaponInfoNo );
		if( weapon != null ) {
			float				value = weapon.atk_up * 0.01f;
			List<cHeroInfo>		herolist = UserTeam.GetHeroWithBattleType( (cBattleType.EBattleType)weapon.battle_type, false );
			for( int i = 0; i < herolist.Count; ++i ) {
				herolist[ i ].status.CustomStatus.PHYSICS_ATTACK_RATE += value;
				herolist[ i ].status.CustomStatus.SKILL_ATTACK_RATE += value;
			}
		}
	}
}
