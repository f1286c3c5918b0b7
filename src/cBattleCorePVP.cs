/// <summary>
/// PVP 전투.
/// </summary>
public class cBattleCorePVP : cBattleCoreBase {
	public cBattleCorePVP( cBattleController controller ) : base( controller ) {
	}

	public override void SetUserHeroData() {
		SetSimulateAttackerInfo( GlobalData.Instance.BattleSimulateDataManager.AttackerInfo );
	}

	public override void SetEnemyData() {
		// Both sides come from stored simulate data. The false argument means no temporary heroes
		// fill empty defender slots.
		SetSimulateDefenderInfo( GlobalData.Instance.BattleSimulateDataManager.DefenderInfo, false );
	}
}
