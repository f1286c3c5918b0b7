/// <summary>
/// 전투 배경
/// </summary>
public class DBReaderBattleSkybox : DBReader<DataBattleSkybox>
{
    public DBReaderBattleSkybox(DataBattleSkybox data) : base(data) { }

    public override string file_name { get { return "battle_skybox_info"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
    protected override bool MakeData(string[] arr)
    {
        // A row needs exactly seven columns; other rows are skipped without calling
        // ShowLengthError.
        if (arr.Length != 7)
        {
            return false;
        }

        var form = new DataFormBattleSkybox();
        form.infoNo = int.Parse(arr[0]);
        form.name = arr[1];
        // hero ave color
        form.skybox_r = (int.Parse(arr[2]) / 255.0f);
        form.skybox_g = (int.Parse(arr[3]) / 255.0f);
        form.skybox_b = (int.Parse(arr[4]) / 255.0f);

        // The hero colours are parsed as hexadecimal, so FF8000 gives 16744448.
        form.hero_main = System.Convert.ToInt32(arr[5], 16);
        form.hero_rim = System.Convert.ToInt32(arr[6], 16);

        return mData.Add(form);
    }
}
