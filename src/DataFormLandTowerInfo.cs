#region using
#endregion

/// <summary>
/// One row per tower type and level; the cost unit depends on the tower type.
/// </summary>
public class DataFormLandTowerInfo : IDataForm
{
    public int land_tower_type;             //영지 타워 종류
	public int land_tower_level;            //영지 타워 레벨
	public int land_tower_cost;             //강화에 드는 비용(넥습인 경우 넥습 개수, 아누재화의 경우 아누, 조각이 들어오면 조각)
	public int land_strengthen_amount;              //강화치
}
