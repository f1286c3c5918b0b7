/*
 * Sound row with an info number, a type, a name and an extension.
 */
#region using
#endregion

public class DataFormSound : IDataForm
{
	public int sound_info_no;
	public int type;
	public string name;
	public string extention;
}
