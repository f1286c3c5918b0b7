/// <summary>
/// Reads 18-column story letter rows into DataFormStoryLetter records, from a file named after the
/// constructor's story type.
/// </summary>
public class DBReaderStoryLetter : DBReader<DataStoryLetter>
{
    private string mFileName;

    public DBReaderStoryLetter(DataStoryLetter data, int story_type) : base(data)
    {
        // For example, story_type 1 yields "story_letter_1".
        mFileName = "story_letter_" + story_type.ToString();
    }

    public override string file_name
    {
        get { return mFileName; }
    }


    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 18)
        {
            ShowLengthError(arr);

            return false;
        }

        DataFormStoryLetter data = new DataFormStoryLetter();
        data.story_letter_info_no = int.Parse(arr[0]);
        data.story_no = int.Parse(arr[1]);
        data.list_index = int.Parse(arr[2]);
        data.align = int.Parse(arr[3]);
        data.talk_type = int.Parse(arr[4]);
        data.name = arr[5];


        // Columns 6 to 8 fill the three talk lines as raw strings.
        data.talk[0] = arr[6];
        data.talk[1] = arr[7];
        data.talk[2] = arr[8];

        data.talk_color = int.Parse(arr[9]);
        data.talk_speed = int.Parse(arr[10]);
        data.bg_alpha = int.Parse(arr[11]);

        int tmpBgColor;
        // A cell such as "255" sets bg_color and clears bg_image_name; any non-integer text, an
        // empty cell included, becomes bg_image_name, and bg_color keeps whatever value the new
        // record already had.
        if (int.TryParse(arr[12], out tmpBgColor))
        {
            data.bg_color = tmpBgColor;
            data.bg_image_name = string.Empty;
        }
        else
        {
            data.bg_image_name = arr[12];
        }

        data.sound_play = new int[3];
        data.sound_play[0] = int.Parse(arr[13]);
        data.sound_play[1] = int.Parse(arr[14]);
        data.sound_play[2] = int.Parse(arr[15]);
        data.sound_loop = int.Parse(arr[16]);
        data.start_delay = int.Parse(arr[17]);

        return mData.Add(data);
    }
}
