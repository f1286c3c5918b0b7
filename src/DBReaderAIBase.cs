/// <summary>
/// Parses the ten-column rows shared by the AI tables into forms supplied by each subclass's
/// CreateInstance, then adds them to the shared DataAIBase object. Columns 0–8 are parsed as
/// integers, and column 9 is a status flag. A row with any other column count, or with "D" in
/// column 9, adds nothing, because Load ignores MakeData's result and moves to the next line.
/// </summary>
public abstract class DBReaderAIBase : DBReader<DataAIBase>
{
	protected abstract DataFormAIBase CreateInstance();

	public DBReaderAIBase(DataAIBase data) : base(data) { }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 10)
		{
			ShowLengthError(arr);
			return false;
		}

		if (arr[9] == "D")	// 데이터 삭제 처리
		{
            return true;
        }

		var form = CreateInstance();
        form.ai_info_no = int.Parse(arr[0]);
        form.ai_range_type = int.Parse(arr[1]);
        form.ai_attribute = int.Parse(arr[2]);
        form.ai_condition1 = int.Parse(arr[3]);
        form.ai_value1_min = int.Parse(arr[4]);
        form.ai_value1_max = int.Parse(arr[5]);
        form.ai_condition2 = int.Parse(arr[6]);
        form.ai_value2_min = int.Parse(arr[7]);
        form.ai_value2_max = int.Parse(arr[8]);

		return mData.Add(form);
	}
}
