/// <summary>
/// Parses 25-column talent_info rows into DataFormTalent records, skipping rows whose status column
/// is "D". Fields follow the order of the header comment minus its leading table name, so each
/// index is one less than the header position.
/// </summary>
public class DBReaderTalent : DBReader<DataTalent>
{
    public DBReaderTalent(DataTalent data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "talent_info";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 25)
        {
            ShowLengthError(arr);
            return false;
        }

        // A "D" row returns true, unlike a width error, and adds nothing.
        if (arr[24] == "D")
        {
            return true;
        }


        //talent_info    talent_info_no    name    icon    simple_desc    desc    open_level    group_name    max_point    need_point    parent1    parent1_need_count    parent2    parent2_need_count    parent3    parent3_need_count    who    battle_type    tribe_type    additive_info1    value1    additive_info2    value2    additive_info3    value3    status

        DataFormTalent data = new DataFormTalent();

        data.talent_info_no = int.Parse(arr[0]);
        data.name = arr[1];
        data.icon = arr[2];
        data.simple_desc = arr[3];
        data.desc = arr[4];
        data.open_level = int.Parse(arr[5]);
        data.group_name = arr[6];
        data.max_point = int.Parse(arr[7]);
        data.need_point = int.Parse(arr[8]);
        data.parent1_no = int.Parse(arr[9]);
        data.parent1_need_count = int.Parse(arr[10]);
        data.parent2_no = int.Parse(arr[11]);
        data.parent2_need_count = int.Parse(arr[12]);
        data.parent3_no = int.Parse(arr[13]);
        data.parent3_need_count = int.Parse(arr[14]);
        data.who = int.Parse(arr[15]);
        data.battle_type = int.Parse(arr[16]);
        data.tribe_type = int.Parse(arr[17]);
        // Both arrays are created with three slots to match the three additive and value column
        // pairs.
        data.additive_info_no = new int[3];
        data.value_increase = new int[3];

        for (int i = 0; i < 3; i++)
        {
            // Pair i uses column 18 + 2i and the one after it: 18 and 19, then 20 and 21, then 22
            // and 23.
            data.additive_info_no[i] = int.Parse(arr[18 + i * 2]);
            data.value_increase[i] = int.Parse(arr[19 + i * 2]);
        }
       

        return mData.Add(data);
    }
}
