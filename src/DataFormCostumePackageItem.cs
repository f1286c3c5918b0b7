// Row of the CostumePackageItem table (DBReaderCostumePackageItem).
#region using
#endregion

public class DataFormCostumePackageItem : IDataForm
{
	public int costume_package_item_info_no;
	public int costume_package_info_no;
	public int costume_info_no;
}
