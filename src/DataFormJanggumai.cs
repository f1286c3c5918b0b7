#region using
#endregion

/// <summary>
/// The ranges array always starts with six slots, one per target.
/// </summary>
public class DataFormJanggumai : IDataForm
{
	public int info_no;             //표 인포 번호
	public int probability;         //장군의 확률
	public int[] ranges = new int[6];       //대상별 확률 정보
}
