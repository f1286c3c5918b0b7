/*
 * Reads twelve-column stage_effect_info rows into DataFormStageEffectInfo records that tie an
 * effect name to a stage number. After the id, stage number and effect name come three float
 * triples, position, rotation and scale, each parsed with the invariant culture so dot decimals
 * read the same on every locale.
 */
using System.Globalization;

public class DBReaderStageEffectInfo : DBReader<DataStageEffectInfo>
{
    public DBReaderStageEffectInfo(DataStageEffectInfo data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "stage_effect_info";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        // A wrong width goes to ShowLengthError and the row returns false.
        if (arr.Length != 12)
        {
            ShowLengthError(arr);
            return false;
        }
        DataFormStageEffectInfo data = new DataFormStageEffectInfo();
        data.stage_effect_info = int.Parse(arr[0]);
        data.stage_info_no = int.Parse(arr[1]);
        data.effect_name = arr[2];
        // Each triple runs x, y, z: position in columns 3 to 5, rotation in 6 to 8, scale in 9 to
        // 11.
        data.pos_x = float.Parse(arr[3], CultureInfo.InvariantCulture);
        data.pos_y = float.Parse(arr[4], CultureInfo.InvariantCulture);
        data.pos_z = float.Parse(arr[5], CultureInfo.InvariantCulture);
        data.rot_x = float.Parse(arr[6], CultureInfo.InvariantCulture);
        data.rot_y = float.Parse(arr[7], CultureInfo.InvariantCulture);
        data.rot_z = float.Parse(arr[8], CultureInfo.InvariantCulture);
        data.scale_x = float.Parse(arr[9], CultureInfo.InvariantCulture);
        data.scale_y = float.Parse(arr[10], CultureInfo.InvariantCulture);
        data.scale_z = float.Parse(arr[11], CultureInfo.InvariantCulture);

        return mData.Add(data);
    }
}
