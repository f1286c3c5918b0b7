/// <summary>
/// Reads summon_hero_info rows of variable width into DataFormSummonHeroInfo records for
/// DataSummonHeroInfo.
/// </summary>
public class DBReaderSummonHeroInfo : DBReader<DataSummonHeroInfo>
{
    public DBReaderSummonHeroInfo(DataSummonHeroInfo data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "summon_hero_info";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        DataFormSummonHeroInfo data = new DataFormSummonHeroInfo();
        data.summon_hero_info_no = int.Parse(arr[0]);
        data.count = int.Parse(arr[1]);
        // Column 1 decides how many mercenary numbers follow: a count of 3 reads columns 2 to 4,
        // and a row shorter than that throws IndexOutOfRangeException.
        data.mercenary_info_no = new int[data.count];
        for (int i = 0; i < data.count; i++)
        {
            data.mercenary_info_no[i] = int.Parse(arr[2 + i]);
        }

        return mData.Add(data);
    }
}
