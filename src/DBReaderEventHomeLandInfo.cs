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
        // A row must have exactly 16 columns; other rows are passed to ShowLengthError and
        // skipped.
        if (arr.Length != 16)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormEventHomeLandInfo();

        form.event_home_land_info_no = int.Parse(arr[0]);
        form.event_type = int.Parse(arr[1]);
        form.land_type = int.Parse(arr[2]);
        form.land_name = arr[3];
        form.description = arr[4];
        form.icon = arr[5];

        // Columns 6–9 hold the water, fire, wood and dark material values, in that order.
        form.mat_water_value = int.Parse(arr[6]);
        form.mat_fire_value = int.Parse(arr[7]);
        form.mat_wood_value = int.Parse(arr[8]);
        form.mat_dark_value = int.Parse(arr[9]);

        form.wave_info_no = int.Parse(arr[10]);

        // The normal and boss levels come from columns 11 and 12, and their strengthen values from
        // columns 13 and 14.
        form.normal_mercenary_level = int.Parse(arr[11]);
        form.boss_mercenary_level = int.Parse(arr[12]);

        form.normal_mercenary_strengthen = int.Parse(arr[13]);
        form.boss_mercenary_strengthen = int.Parse(arr[14]);

        // The status column is stored without any filtering, so rows with any status are added.
        form.status = arr[15];

        return mData.Add(form);
    }
}
