/// <summary>
/// Builds a DataFormField from each 29-column field_info row and adds it to DataField, skipping
/// rows marked "D". Columns 4, 5, 7 to 14 and 16 are not read.
/// </summary>
public class DBReaderField : DBReader<DataField>
{
	public DBReaderField(DataField data) : base(data) { }

    public override string file_name { get { return "field_info"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 29)
		{
			ShowLengthError(arr);
			return false;
		}

        string status = arr[22];

        // A "D" status drops the row but returns true, where the width check returns false. The
        // test comes before any parsing, so a dropped row's other cells never throw.
        if (status == "D") return true;

		DataFormField form = new DataFormField();
		form.fieldInfoNo		= int.Parse(arr[0]);
		form.worldNo			= int.Parse(arr[1]);
		form.worldName			= arr[2];
		form.fieldType			= int.Parse(arr[3]);
		form.day_of_week		= int.Parse(arr[6]);
		form.lv					= int.Parse(arr[15]);
		form.fieldIcon			= arr[17];
		form.prev_field_info_no	= int.Parse(arr[18]);
		form.captureRate		= int.Parse(arr[19]);
		form.huntExpRate		= int.Parse(arr[20]);
		form.goldRate			= int.Parse(arr[21]);
		form.wavePerMonsterLevel = int.Parse(arr[23]);
        // Edge colour channels arrive as 0 to 255 and are scaled to the 0 to 1 float range. For
        // example, 255 becomes 1.0 and 51 becomes 0.2.
        form.edge_r = int.Parse(arr[24]) / 255.0f;
        form.edge_g = int.Parse(arr[25]) / 255.0f;
        form.edge_b = int.Parse(arr[26]) / 255.0f;
        form.edge_a = int.Parse(arr[27]) / 255.0f;
        form.field_map_prefab_name = arr[28];

        return mData.Add(form);
	}
}
