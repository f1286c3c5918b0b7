// Row of the BattleSupport table (DBReaderBattleSupport).
#region using
#endregion

public class DataFormBattleSupport : IDataForm
{
	public int info_no;
	public int range_min;
	public int range_max;
	public string desc;
}
