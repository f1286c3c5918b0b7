/*
 * Reads 31-column additive_info rows into DataFormAdditiveInfo objects and adds them to
 * DataAdditiveInfo. Two effect blocks, the add effect and the run effect, each carry a name, a
 * bone name, a three-value position and a three-value rotation read as floats. The remaining
 * columns are integers or text. Rows of another length are passed to ShowLengthError and skipped.
 */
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
        if (arr.Length != 31)
        {
            ShowLengthError(arr);
            return false;
        }

        var form = new DataFormAdditiveInfo();

        form.additive_info_no = int.Parse(arr[0]);
        form.additive_no = int.Parse(arr[1]);
        form.category = int.Parse(arr[2]);
        form.chance = int.Parse(arr[3]);
        form.rate = int.Parse(arr[4]);
        form.value = int.Parse(arr[5]);
        form.turn = int.Parse(arr[6]);
        form.show_text = int.Parse(arr[7]);
        form.show_color = int.Parse(arr[8]);
        form.add_type = int.Parse(arr[9]);
        form.add_effect = arr[10];
        form.add_effect_bone_name = arr[11];

        // pos
        form.add_effect_pos = new float[3];
        // Columns 12–14 become the add-effect position; for example, fields 0|1.5|-2 give {0, 1.5,
        // -2}, and the rotation follows in 15–17.
        for (int i = 0; i < 3; i++)
        {
            // float.Parse depends on the current culture, so the invariant culture is used
            // to read "1.5" as 1.5 under any locale.
            form.add_effect_pos[i] = float.Parse(arr[12 + i], CultureInfo.InvariantCulture);
        }
        // rot
        form.add_effect_rot = new float[3];
        for (int i = 0; i < 3; i++)
        {
            form.add_effect_rot[i] = float.Parse(arr[15 + i], CultureInfo.InvariantCulture);
        }

        form.run_effect = arr[18];
        form.run_effect_bone_name = arr[19];
        // pos
        form.run_effect_pos = new float[3];
        // The run-effect block repeats the same layout eight columns later, with the position in
        // 20–22 and the rotation in 23–25.
        for (int i = 0; i < 3; i++)
        {
            form.run_effect_pos[i] = float.Parse(arr[20 + i], CultureInfo.InvariantCulture);
        }
        // rot
        form.run_effect_rot = new float[3];
        for (int i = 0; i < 3; i++)
        {
            form.run_effect_rot[i] = float.Parse(arr[23 + i], CultureInfo.InvariantCulture);
        }

        // Columns 26–30 follow the run-effect rotation, and column 30 is kept as text in
        // addtive_icon.
        form.shader_set_no = int.Parse(arr[26]);
        form.show_balloon = int.Parse(arr[27]);
        form.type_balloon = int.Parse(arr[28]);
        form.target_additive_info_no = int.Parse(arr[29]);
        form.addtive_icon = arr[30];

        return mData.Add(form);
    }
}
