/// <summary>
/// Parses 24-column story narration rows into DataFormStoryNarration records from a file named
/// after the constructor's story type, such as "story_narration_3" for type 3.
/// </summary>
public class DBReaderStoryNarration : DBReader<DataStoryNarration>
{
    private string mFileName;

    public DBReaderStoryNarration(DataStoryNarration data, int story_type) : base(data)
    {
        mFileName = "story_narration_" + story_type.ToString();
    }

    public override string file_name
    {
        get { return mFileName; }
    }


    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 24)
        {
            ShowLengthError(arr);

            return false;
        }

        DataFormStoryNarration data = new DataFormStoryNarration();
        data.story_narration_info_no = int.Parse(arr[0]);
        data.story_no = int.Parse(arr[1]);
        data.list_index = int.Parse(arr[2]);
        data.talk_location = int.Parse(arr[3]);

        data.talk[0] = arr[4];
        data.talk[1] = arr[5];
        data.talk[2] = arr[6];

        data.talk_font_size[0] = int.Parse(arr[7]);
        data.talk_font_size[1] = int.Parse(arr[8]);

        data.talk_color = int.Parse(arr[9]);
        data.talk_speed = int.Parse(arr[10]);

        // The cell is divided by 1000f, so 1500 becomes 1.5 and 250 becomes 0.25; event_value two
        // lines below gets the same scaling.
        data.event_wait_time = int.Parse(arr[11]) / 1000f;
        data.event_type = int.Parse(arr[12]);
        data.event_value = int.Parse(arr[13]) / 1000f;

        data.small_image_name = arr[14];

        data.bg_alpha = int.Parse(arr[15]);

        int tmpBgColor;
        // An integer cell sets bg_color and empties bg_image_name; any other text, an empty cell
        // included, becomes bg_image_name and leaves bg_color untouched.
        if (int.TryParse(arr[16], out tmpBgColor))
        {
            data.bg_color = tmpBgColor;
            data.bg_image_name = string.Empty;
        }
        else
        {
            data.bg_image_name = arr[16];
        }


        // Columns 17 to 19 fill the three sound_play slots, and columns 20 to 23 carry loop,
        // effect name, start delay and talk_bg.
        data.sound_play = new int[3];
        data.sound_play[0] = int.Parse(arr[17]);
        data.sound_play[1] = int.Parse(arr[18]);
        data.sound_play[2] = int.Parse(arr[19]);
        data.sound_loop = int.Parse(arr[20]);
        data.effect_name = arr[21];
        data.start_delay = int.Parse(arr[22]);
        data.talk_bg = int.Parse(arr[23]);

        return mData.Add(data);
    }
}
