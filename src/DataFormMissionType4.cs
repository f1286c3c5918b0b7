#region using
#endregion

/// <summary>
/// Mission protecting the mercenary at the given level and attack type.
/// </summary>
public class DataFormMissionType4 : DataFormMissionTypeBase
{
	public int mercenary_info_no;		// 용병 번호
	public int level;					// 레벨
	public int attack_type;				// 공격 방식(근, 원)
}
