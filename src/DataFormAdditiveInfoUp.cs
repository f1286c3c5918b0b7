// Row of the AdditiveInfoUp table (DBReaderAdditiveInfoUp).
#region using
#endregion

public class DataFormAdditiveInfoUp : IDataForm
{
	public int additive_info_no;
	public int level;
	public int chance;
	public int rate;
	public int addValue;
	public int turn;
}
