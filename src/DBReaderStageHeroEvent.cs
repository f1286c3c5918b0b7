/// <summary>
/// Reads twelve-column stage_hero_event_info rows into DataFormStageHeroEvent records, each with a
/// run type and two five-slot hero lists, and adds them to DataStageHeroEvent.
/// </summary>
public class DBReaderStageHeroEvent : DBReader<DataStageHeroEvent>
{
    public DBReaderStageHeroEvent(DataStageHeroEvent data) : base(data)
    { }

    public override string file_name
    {
        get { return "stage_hero_event_info"; }
    }

    protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 12)
        {
            ShowLengthError(arr);

            return false;
        }        

        DataFormStageHeroEvent data = new DataFormStageHeroEvent();

        data.stage_event_hero_info_no = int.Parse(arr[0]);
        data.run_type = int.Parse(arr[1]);

        data.user_hero_info_no = new int[5];
        for (int i = 0; i < 5; i++)
        {
            // User heroes take columns 2 to 6 and the enemy loop below continues at 7 to 11, so
            // both lists are exactly five long.
            data.user_hero_info_no[i] = int.Parse(arr[2 + i]);
        }

        data.enemy_hero_info_no = new int[5];
        for (int i = 0; i < 5; i++)
        {
            data.enemy_hero_info_no[i] = int.Parse(arr[7 + i]);
        }

        return mData.Add(data);
    }
}
