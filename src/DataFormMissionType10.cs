#region using
#endregion

/// <summary>
/// Mission limited by turns, damage of one type, and a mercenary checked at a given wave.
/// </summary>
public class DataFormMissionType10 : DataFormMissionTypeBase
{
	public int turn;					// 제한 시간
    public int damage_type;				// 딜 타입	1 : 물리, 2 : 마법
    public int damage;					// 제한 딜량
    public int wave;					// 체크용 웨이브
    public int mercenary_info_no;		// 용병 번호
	public int level;					// 용병 레벨
}
