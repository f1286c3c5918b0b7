/*
 * Parses five-column sound_info rows whose status is "A" into DataFormSound records, rewriting the
 * extension column before storing them in DataSound.
 */
using System;

public class DBReaderSound : DBReader<DataSound>
{
    public DBReaderSound(DataSound data) : base(data)
    { }

    public override string file_name
    {
        get { return "sound_info"; }
    }


    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 5)
        {
            ShowLengthError(arr);

            return false;
        }

        if (arr[4] != "A") return false;

        DataFormSound data = new DataFormSound();
        data.sound_info_no = int.Parse(arr[0]);
        data.type = int.Parse(arr[1]);
        data.name = arr[2];
        // Replace swaps every "mp3" substring, so "mp3" becomes "ogg" and other values pass
        // through unchanged.
        data.extention = arr[3].Replace("mp3", "ogg");

        return mData.Add(data);
    }
}
