/// <summary>
/// Turns each six-column row of the skill_info_cost table into a DataFormSkillUpCost and adds it to
/// the shared DataSkillUpCost store.
/// </summary>
public class DBReaderSkillUpCost : DBReader<DataSkillUpCost>
{
    public DBReaderSkillUpCost(DataSkillUpCost data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "skill_info_cost";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        // A row of any other width returns false at once, before any column is parsed.
        if (arr.Length != 6)
        {
            return false;
        }
        DataFormSkillUpCost data = new DataFormSkillUpCost();
        data.skillInfoNo = int.Parse(arr[0]);
        // Columns 1 to 5 fill productCodeByLv slots 0 to 4 as raw strings.
        data.productCodeByLv[0] = arr[1];
        data.productCodeByLv[1] = arr[2];
        data.productCodeByLv[2] = arr[3];
        data.productCodeByLv[3] = arr[4];
        data.productCodeByLv[4] = arr[5];
        return mData.Add(data);
    }
}
