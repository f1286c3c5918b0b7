/// <summary>
/// 코스튬 패키지 아이템 db
/// </summary>
public class DBReaderCostumePackageItem : DBReader<DataCostumePackageItem>
{
	public DBReaderCostumePackageItem(DataCostumePackageItem data) : base(data) { }

	public override string file_name { get { return "costume_package_item_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // A row must have exactly three columns; other rows are passed to ShowLengthError and
        // skipped.
        if (arr.Length != 3)
		{
            ShowLengthError(arr);
			return false;
		}

        var form = new DataFormCostumePackageItem();
        // All three columns are integers: the item's own number, its package number and the
        // costume number it links.
        form.costume_package_item_info_no = int.Parse(arr[0]);
        form.costume_package_info_no = int.Parse(arr[1]);
        form.costume_info_no = int.Parse(arr[2]);

        return mData.Add(form);
    }
}
