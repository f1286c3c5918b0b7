/// <summary>
/// 커스텀 모션 정보 - 모션정보 링크
/// </summary>
public class DBReaderCustomClipInfo : DBReader<DataCustomClipInfo>
{
    public DBReaderCustomClipInfo(DataCustomClipInfo data) : base(data) { }

    public override string file_name { get { return "custom_clip_info"; } }

    protected override bool MakeData(string[] arr)
    {
        // No column count is checked, so a row needs at least 11 columns or reading the clips
        // throws IndexOutOfRangeException out of Load.
        var form = new DataFormCustomClipInfo();
        form.custom_clip_info_no = int.Parse(arr[0]);
        int index = 1;
        int count = 10;

        // Ten clip names come from columns 1–10 as text; an empty field, as in a||b, is stored as
        // an empty string.
        form.clips = new string[count];
        for (int i = 0; i < count; i++)
        {
            form.clips[i] = arr[index + i];
        }

        return mData.Add(form);
    }
}
