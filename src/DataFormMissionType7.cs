#region using
#endregion

/// <summary>
/// Mission restricting by battle type, tribe and leader.
/// </summary>
public class DataFormMissionType7 : DataFormMissionTypeBase
{
    public int battle_type;     // 전직 체크
    public int tribe_type;      // 종족
	public int leader_block;	// 대장(정,부)
}
