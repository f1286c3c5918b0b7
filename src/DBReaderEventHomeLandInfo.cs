/// <summary>
/// 이벤트 땅 정보
/// </summary>
public class DBReaderEventHomeLandInfo : DBReader<DataEventHomeLandInfo>
{
    public DBReaderEventHomeLandInfo(DataEventHomeLandInfo data) : base(data) { }

    public override string file_name { get { return "event_home_land_info"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
    protected override bool MakeData(string[] arr)
    {
        // Needs exactly 16 columns.
        if (arr.Length != 16)
        {
            ShowLengthError(arr);
            return false;
        }

        var temp = new DataFormEventHomeLandInfo();

        temp.event_home_land_info_no = int.Parse(arr[0]);
        temp.event_type = int.Parse(arr[1]);
        temp.land_type = int.Parse(arr[2]);
        temp.land_name = arr[3];
        temp.description = arr[4];
        temp.icon = arr[5];

        temp.mat_water_value = int.Parse(arr[6]);
        temp.mat_fire_value = int.Parse(arr[7]);
        temp.mat_wood_value = int.Parse(arr[8]);
        temp.mat_dark_value = int.Parse(arr[9]);

        temp.wave_info_no = int.Parse(arr[10]);

        temp.normal_mercenary_level = int.Parse(arr[11]);
        temp.boss_mercenary_level = int.Parse(arr[12]);

        temp.normal_mercenary_strengthen = int.Parse(arr[13]);
        temp.boss_mercenary_strengthen = int.Parse(arr[14]);

        // The status is stored but never used to filter rows here, so every status is loaded.
        temp.status = arr[15];

        return mData.Add(temp);
    }
}
