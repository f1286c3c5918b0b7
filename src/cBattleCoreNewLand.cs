/*
 * Sets up a new land battle. The attacker comes from stored simulate data and the defender from
 * stored defender data. Buff levels of the target are then chosen by battle type and passed to
 * SetSimulateBuffData, along with the player's shop purchase type.
 */
using UnityEngine;

/// <summary>
/// 신규개척지 전투.
/// </summary>
public class cBattleCoreNewLand : cBattleCoreBase {
	public cBattleCoreNewLand( cBattleController controller ) : base( controller ) {
	}

	public override void SetUserHeroData() {
		SetSimulateAttackerInfo( GlobalData.Instance.BattleSimulateDataManager.AttackerInfo );
	}

	public override void SetEnemyData() {
		// Temporary heroes fill empty defender slots in an occupation, a hot land's too (simulated as an occupation).
		SetSimulateDefenderInfo( GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.Occupy || cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.HotLand, cNewLandManager.Instance.AttackLandType );

		// The levels stay 0 for event plunders, hot lands and any other type, or when the source
		// info is missing.
		int					attack_plus_level = 0;
		int					defense_plus_level = 0;
		int					hp_plus_level = 0;

		// 약탈 or 공략할 유저의 버프 적용.
		if( cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.Plunder ) {
			if( cNewLandManager.Instance.m_bEventPlunder == false ) {
				cHomeLandBaseInfo		homeLandInfo = cNewLandManager.Instance.PlunderTargetInfo.m_homeLandInfo;
				if( homeLandInfo != null ) {
					attack_plus_level = homeLandInfo.attack_plus_level;
					defense_plus_level = homeLandInfo.defense_plus_level;
					hp_plus_level = homeLandInfo.hp_plus_level;
				}
			}
		}
		else if( cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.Occupy ) {
			cNewLandSearchInfo		newLandSearchInfo = cNewLandManager.Instance.SearchInfo;
			if( newLandSearchInfo != null ) {
				// An occupation takes its levels from the first search result only.
				tNewLandInfo		newLandInfo = newLandSearchInfo.GetNewLandInfo( 0 );
				if( newLandInfo != null ) {
					attack_plus_level = newLandInfo.buff_attack_level;
					defense_plus_level = newLandInfo.buff_defense_level;
					hp_plus_level = newLandInfo.buff_hp_level;
				}
			}
		}

		// This call is made even when all three levels are 0, so the shop type still reaches
		// SetSimulateBuffData.
		SetSimulateBuffData(cNewLandManager.Instance.BattleType, (int)GlobalData.Instance.NewLandShopInfo.Type, attack_plus_level, defense_plus_level, hp_plus_level);
	}
}
