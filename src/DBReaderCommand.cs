/// <summary>
/// 용병커멘드 디비 리더
/// </summary>
public class DBReaderCommand : DBReader<DataCommand>
{
	public DBReaderCommand(DataCommand data) : base(data) { }

	public override string file_name { get { return "command_info"; } }

	protected override bool MakeData(string[] arr)
	{
        // Needs exactly 26 columns.
        if (arr.Length != 26)
        {
            ShowLengthError(arr);
            return false;
        }

        var temp = new DataFormCommand();
        temp.command_info_no = int.Parse(arr[0]);
        temp.command_name = arr[1];
        temp.icon = arr[2];
        temp.desc = arr[3];
        temp.open_level = int.Parse(arr[4]);
        temp.command_type = int.Parse(arr[5]);
        temp.parent_info_no = int.Parse(arr[6]);
        temp.command_level = int.Parse(arr[7]);
        temp.range = int.Parse(arr[8]);
        temp.who = int.Parse(arr[9]);
        temp.battle_type = int.Parse(arr[10]);
        temp.tribe_type = int.Parse(arr[11]);
        temp.p_dmg = int.Parse(arr[12]);

        // Columns 13 to 15 are three ability numbers.
        temp.additive_info_no = new int[3];
        for (int i = 0; i < 3; i++)
        {
            temp.additive_info_no[i] = int.Parse(arr[13 + i]);
        }

        temp.fury_value = int.Parse(arr[16]);
        temp.command_cost = int.Parse(arr[17]);
        temp.money_type = int.Parse(arr[18]);
        temp.prime_cost = int.Parse(arr[19]);
        temp.time = float.Parse(arr[20], System.Globalization.CultureInfo.InvariantCulture);
        temp.use_selector = int.Parse(arr[21]);
        temp.selector_icon_name = arr[22];
        temp.team_effect = arr[23];
        temp.text_effect_type = int.Parse(arr[24]);
        temp.text_effect_name = arr[25];

		return mData.Add(temp);
	}
}
