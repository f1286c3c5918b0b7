// Row of the CostumePackage table (DBReaderCostumePackage).
#region using
#endregion

public class DataFormCostumePackage : IDataForm
{
	public int costume_package_info_no;
	public string package_icon;
	public string package_name;
	public string package_description;
	/// <summary>
	/// There are four int arrays here, and the class does not check their lengths against each
	/// other. Each stays null until assigned.
	/// </summary>
	public int[] money_type;
	public int[] prime_cost;
	public int[] sale_cost;
	public int[] discount;
	public string status;
	public string banner_name;
}
