/*
 * Bonus reward row for land: a reward item number, an icon name and a description text.
 */
#region using
#endregion

public class DataFormLandBonusRewardInfo : IDataForm
{
    public int reward_item_no;
    public string reward_icon;
    public string reward_desc;
}
