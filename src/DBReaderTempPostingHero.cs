/// <summary>
/// Reads six-column temp_posting_hero_info rows, an id followed by five hero numbers, into
/// DataFormTempPostingHero records.
/// </summary>
public class DBReaderTempPostingHero : DBReader<DataTempPostingHero>
{
    public DBReaderTempPostingHero(DataTempPostingHero data) : base(data)
    { }

    public override string file_name
    {
        get
        {
            return "temp_posting_hero_info";
        }
    }

    protected override bool MakeData(string[] arr)
    {
        // Any other width goes to ShowLengthError and returns false.
        if (arr.Length != 6)
        {
            ShowLengthError(arr);
            return false;
        }
        DataFormTempPostingHero data = new DataFormTempPostingHero();
        data.info_no = int.Parse(arr[0]);

        // Column i + 1 lands in heros[i], so columns 1 to 5 fill slots 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            data.heros[i] = int.Parse(arr[i + 1]);
        }
        
        return mData.Add(data);
    }
}
