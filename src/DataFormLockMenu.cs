/*
 * Lock-menu row with a type, condition and value arrays that stay null until filled, and two
 * description strings.
 */
#region using
#endregion

public class DataFormLockMenu : IDataForm
{
	public int info_no;
	public int type;
	public int[] condition = null;
	public int[] value = null;
	public string desc;
	public string desc2;
}
