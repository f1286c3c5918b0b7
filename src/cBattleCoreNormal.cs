/// <summary>
/// 스테이지 전투.
/// </summary>
public class cBattleCoreNormal : cBattleCoreBase {
	/// <summary>
	/// Uses every base behaviour unchanged.
	/// </summary>
	public cBattleCoreNormal( cBattleController controller ) : base( controller ) {
	}
}
