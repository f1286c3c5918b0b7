/// <summary>
/// 리플레이 전투.
/// </summary>
public class cBattleCoreReplay : cBattleCoreBase {
	public cBattleCoreReplay( cBattleController controller ) : base( controller ) {
	}

	public override void SetUserHeroData() {
		// The attacker line-up is decompressed from the current history record.
		SetSimulateAttackerInfo( LocalDefine.DeCompressString( GlobalData.Instance.CurrentHistory.attacker_replay_info ) );
	}

	public override void SetEnemyData() {
		// PvP histories rebuild the defender with no temporary heroes, grade 0 and no buff data.
		if( GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.PVP ) {
			SetSimulateDefenderInfo( LocalDefine.DeCompressString( GlobalData.Instance.CurrentHistory.defender_replay_info ), false, 0 );
		}
		else {
			// Other histories place temporary heroes only for occupations, graded by the recorded
			// land_type.
			SetSimulateDefenderInfo( LocalDefine.DeCompressString( GlobalData.Instance.CurrentHistory.defender_replay_info ), 
									 GlobalData.Instance.CurrentHistory.historyType == cBattleHistoryInfo.HistoryType.Occupy,
									 GlobalData.Instance.CurrentHistory.NewLandHistoryData.land_type );

			// Plunder is the fallback for any history type not listed below.
			cNewLandManager.EBattleType		battleType = cNewLandManager.EBattleType.Plunder;
			switch( GlobalData.Instance.CurrentHistory.historyType ) {
			case cBattleHistoryInfo.HistoryType.Plunder:
				battleType = cNewLandManager.EBattleType.Plunder;
				break;
			case cBattleHistoryInfo.HistoryType.Occupy:
				battleType = cNewLandManager.EBattleType.Occupy;
				break;
			case cBattleHistoryInfo.HistoryType.Reclaim:
				battleType = cNewLandManager.EBattleType.Reclaim;
				break;
			}

			// The buff purchase type and the defender buff levels come from the history record,
			// not from live managers.
			SetSimulateBuffData( battleType, 
								 GlobalData.Instance.CurrentHistory.attacker_buy_buff_type,
								 GlobalData.Instance.CurrentHistory.defender_attack_plus_level,
								 GlobalData.Instance.CurrentHistory.defender_defense_plus_level,
								 GlobalData.Instance.CurrentHistory.defender_hp_plus_level );
		}
	}
}
