// Row of the ExperienceFriendInfo table (DBReaderExperienceFriendInfo).
#region using
#endregion

public class DataFormExperienceFriendInfo : IDataForm
{
	public int experience_friend_no;
	public int mercenary_info_no;
	public int mercenary_level;
	public string nickname;
}
