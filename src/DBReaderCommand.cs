/// <summary>
/// 용병커멘드 디비 리더
/// </summary>
public class DBReaderCommand : DBReader<DataCommand>
{
	public DBReaderCommand(DataCommand data) : base(data) { }

	public override string file_name { get { return "command_info"; } }

	protected override bool MakeData(string[] arr)
	{
        // A row must have exactly 26 columns; other rows are passed to ShowLengthError and
        // skipped.
        if (arr.Length != 26)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormCommand();
        form.command_info_no = int.Parse(arr[0]);
        form.command_name = arr[1];
        form.icon = arr[2];
        form.desc = arr[3];
        form.open_level = int.Parse(arr[4]);
        form.command_type = int.Parse(arr[5]);
        form.parent_info_no = int.Parse(arr[6]);
        form.command_level = int.Parse(arr[7]);
        form.range = int.Parse(arr[8]);
        form.who = int.Parse(arr[9]);
        form.battle_type = int.Parse(arr[10]);
        form.tribe_type = int.Parse(arr[11]);
        form.p_dmg = int.Parse(arr[12]);

        // Three additive numbers sit in columns 13–15; GetString has already turned a NULL that
        // follows a pipe into 0, so an unset slot parses as 0.
        form.additive_info_no = new int[3];
        for (int i = 0; i < 3; i++)
        {
            form.additive_info_no[i] = int.Parse(arr[13 + i]);
        }

        // Reading continues at column 16, right after the three additive columns.
        form.fury_value = int.Parse(arr[16]);
        form.command_cost = int.Parse(arr[17]);
        form.money_type = int.Parse(arr[18]);
        form.prime_cost = int.Parse(arr[19]);
        // The time column uses the invariant culture, so 1.5 means 1.5 whatever the device locale.
        form.time = float.Parse(arr[20], System.Globalization.CultureInfo.InvariantCulture);
        form.use_selector = int.Parse(arr[21]);
        form.selector_icon_name = arr[22];
        form.team_effect = arr[23];
        form.text_effect_type = int.Parse(arr[24]);
        form.text_effect_name = arr[25];

		return mData.Add(form);
	}
}
