/// <summary>
/// Turns one nine-column row of the extra_behaviour table into a DataFormExtraBehaviour and adds it
/// to DataExtraBehaviour. Rows of any other width are reported through ShowLengthError and rejected
/// with false.
/// </summary>
public class DBReaderExtraBehaviour : DBReader<DataExtraBehaviour>
{
    public DBReaderExtraBehaviour(DataExtraBehaviour data) : base(data) { }

    public override string file_name { get { return "extra_behaviour"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 9)
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormExtraBehaviour form = new DataFormExtraBehaviour();
		form.behaviour_info_no	= int.Parse(arr[0]);
		form.mercenary_info_no = int.Parse(arr[1]);
		form.behaviour = int.Parse(arr[2]);
		form.condition = int.Parse(arr[3]);
        form.param = new float[5];

        for (int i = 0; i < 5; ++i)
        {
            // Columns 4 to 8 fill param[0] to param[4]. The invariant culture makes "0.5" parse
            // the same way under every device locale.
            form.param[i] = float.Parse(arr[4 + i], System.Globalization.CultureInfo.InvariantCulture);
        }
        
		return mData.Add(form);
    }
}
