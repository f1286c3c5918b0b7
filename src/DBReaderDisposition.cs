/// <summary>
/// 전투 태세
/// </summary>
public class DBReaderDisposition : DBReader<DataDisposition>
{
    public DBReaderDisposition(DataDisposition data) : base(data) { }
	
	public override string file_name { get { return "disposition_info"; } }

    protected override bool MakeData(string[] arr)
	{
		// A row must have exactly 13 columns; other rows are passed to ShowLengthError and
		// skipped.
		if (arr.Length != 13)
		{
			ShowLengthError(arr);
			return false;
		}
		if (arr[12] == "D")	// 데이터 삭제 처리
		{
            // A "D" in the last column drops the row; returning true has the same effect as false,
            // because Load ignores the result.
            return true;
        }

        var form = new DataFormDisposition();
        form.disposition_info_no = int.Parse(arr[0]);
        form.name = arr[1];
        form.icon = arr[2];
        form.desc = arr[3];
        form.open_type = int.Parse(arr[4]);
        form.open_type_value = int.Parse(arr[5]);
        form.position = arr[6];

        // Three additive numbers fill columns 7–9, followed by the max level in column 10 and the
        // usable level in column 11.
        form.additive_info_no = new int[3];
        for (int i = 0; i < 3; i++)
        {
            form.additive_info_no[i] = int.Parse(arr[7 + i]);
        }

        form.max_level = int.Parse(arr[10]);
        form.usable_level = int.Parse(arr[11]);

		return mData.Add(form);
	}
}
