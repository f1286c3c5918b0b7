using System.Globalization;

/// <summary>
/// 어빌리티 디비
/// </summary>
public class DBReaderAdditiveInfo : DBReader<DataAdditiveInfo>
{
    public DBReaderAdditiveInfo(DataAdditiveInfo data) : base(data) { }

    public override string file_name { get { return "additive_info"; } }

    /// <summary>
    /// 데이터 세팅
    /// </summary>
    /// <param name="arr"></param>
    protected override bool MakeData(string[] arr)
    {
        // Needs exactly 31 columns.
        if (arr.Length != 31)
        {
            ShowLengthError(arr);
            return false;
        }

        var temp = new DataFormAdditiveInfo();

        temp.additive_info_no = int.Parse(arr[0]);
        temp.additive_no = int.Parse(arr[1]);
        temp.category = int.Parse(arr[2]);
        temp.chance = int.Parse(arr[3]);
        temp.rate = int.Parse(arr[4]);
        temp.value = int.Parse(arr[5]);
        temp.turn = int.Parse(arr[6]);
        temp.show_text = int.Parse(arr[7]);
        temp.show_color = int.Parse(arr[8]);
        temp.add_type = int.Parse(arr[9]);
        temp.add_effect = arr[10];
        temp.add_effect_bone_name = arr[11];

        // pos
        temp.add_effect_pos = new float[3];
        for (int i = 0; i < 3; i++)
        {
            // float.Parse depends on the current culture, so the invariant culture is used
            // to read "1.5" as 1.5 under any locale.
            temp.add_effect_pos[i] = float.Parse(arr[12 + i], CultureInfo.InvariantCulture);
        }
        // rot
        temp.add_effect_rot = new float[3];
        for (int i = 0; i < 3; i++)
        {
            temp.add_effect_rot[i] = float.Parse(arr[15 + i], CultureInfo.InvariantCulture);
        }

        temp.run_effect = arr[18];
        temp.run_effect_bone_name = arr[19];
        // pos
        temp.run_effect_pos = new float[3];
        for (int i = 0; i < 3; i++)
        {
            temp.run_effect_pos[i] = float.Parse(arr[20 + i], CultureInfo.InvariantCulture);
        }
        // rot
        temp.run_effect_rot = new float[3];
        for (int i = 0; i < 3; i++)
        {
            temp.run_effect_rot[i] = float.Parse(arr[23 + i], CultureInfo.InvariantCulture);
        }

        temp.shader_set_no = int.Parse(arr[26]);
        temp.show_balloon = int.Parse(arr[27]);
        temp.type_balloon = int.Parse(arr[28]);
        temp.target_additive_info_no = int.Parse(arr[29]);
        temp.addtive_icon = arr[30];

        return mData.Add(temp);
    }
}
