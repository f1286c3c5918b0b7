/// <summary>
/// Reads story normal rows into DataFormStoryNormal records from a file named after the
/// constructor's story type, for instance "story_normal_2" for type 2, and adds them to
/// DataStoryNormal.
/// </summary>
public class DBReaderStoryNormal : DBReader<DataStoryNormal>
{
    private string mFileName;

    public DBReaderStoryNormal(DataStoryNormal data, int story_type) : base(data)
    {
        mFileName = "story_normal_" + story_type.ToString();
    }

    public override string file_name
    {
        get { return mFileName; }
    }


    protected override bool MakeData(string[] arr)
    {
        // The row must hold exactly 26 columns. Column 15 is the colour-or-image cell, and 23 to
        // 24 are dot-decimal shake floats.
        if (arr.Length != 26)
        {
            // A wrong width goes to ShowLengthError and the row returns false.
            ShowLengthError(arr);

            return false;
        }

        DataFormStoryNormal data = new DataFormStoryNormal();
        data.story_normal_info_no = int.Parse(arr[0]);
        data.story_no = int.Parse(arr[1]);
        data.list_index = int.Parse(arr[2]);
        data.align = int.Parse(arr[3]);
        data.animation = int.Parse(arr[4]);
        data.hero_info_no = int.Parse(arr[5]);
        data.name = arr[6];
        
        // Columns 7 to 9 fill the three talk lines as raw strings.
        data.talk[0] = arr[7];
        data.talk[1] = arr[8];
        data.talk[2] = arr[9];

        data.talk_color = int.Parse(arr[10]);
        data.talk_speed = int.Parse(arr[11]);

        data.emoticon_type = arr[12];
        // The delay cell is divided by 1000f, so 750 becomes 0.75.
        data.emoticon_delay_time = int.Parse(arr[13]) / 1000f;
        data.bg_alpha = int.Parse(arr[14]);

        int tmpBgColor;
        // An integer cell sets bg_color and empties bg_image_name; other text, an empty cell
        // included, becomes bg_image_name with bg_color left as the new record had it.
        if (int.TryParse(arr[15], out tmpBgColor))
        {
            data.bg_color = tmpBgColor;
            data.bg_image_name = string.Empty;
        }
        else
        {
            data.bg_image_name = arr[15];
        }

        data.hero_rotation = int.Parse(arr[16]);
        data.hero_size = int.Parse(arr[17]);

        // Columns 18 to 20 fill the three sound slots; shake_time in column 25 stays an integer,
        // unlike the two shake floats before it.
        data.sound_play = new int[3];
        data.sound_play[0] = int.Parse(arr[18]);
        data.sound_play[1] = int.Parse(arr[19]);
        data.sound_play[2] = int.Parse(arr[20]);
        data.sound_loop = int.Parse(arr[21]);
        data.start_delay = int.Parse(arr[22]);
        data.shake_x = float.Parse(arr[23], System.Globalization.CultureInfo.InvariantCulture);
        data.shake_y = float.Parse(arr[24], System.Globalization.CultureInfo.InvariantCulture);
        data.shake_time = int.Parse(arr[25]);

        return mData.Add(data);
    }
}
