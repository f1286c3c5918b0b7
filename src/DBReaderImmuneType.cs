/// <summary>
/// Reads immune_type rows of exactly thirteen columns: column 0 becomes immune_no, and columns 1 to
/// 12 fill immune_add_no[0] to immune_add_no[11]. Any other width returns false without an error
/// message.
/// </summary>
public class DBReaderImmuneType : DBReader<DataImmuneType>
{
    public DBReaderImmuneType(DataImmuneType data) : base(data) { }

    public override string file_name { get { return "immune_type"; } }

    protected override bool MakeData(string[] arr)
	{
		int add_count = 12;

		if (arr.Length != (1 + add_count))
		{
			return false;
		}

		DataFormImmuneType form = new DataFormImmuneType();
		form.immune_no = int.Parse(arr[0]);
		form.immune_add_no = new int[add_count];
		for (int i = 0; i < add_count; ++i)
		{
			form.immune_add_no[i] = int.Parse(arr[i+1]);
		}
		return mData.Add(form);
	}
}
