// Row of the ExtraBehaviour table (DBReaderExtraBehaviour).
#region using
#endregion

public class DataFormExtraBehaviour : IDataForm
{
	public int behaviour_info_no;
	public int mercenary_info_no;
	public int behaviour;
	public int condition;
	public float[] param;
}
