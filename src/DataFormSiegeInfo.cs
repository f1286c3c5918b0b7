#region using
#endregion

/// <summary>
/// Siege row starting at stage_info_no with a difficulty grade.
/// </summary>
public class DataFormSiegeInfo : IDataForm
{
	public int siege_info_no;                   //포위전 인포 번호
	public int stage_info_no;                   //시작 스테이지 인포 번호
    public string siege_name;                   //포위전 명칭
	public int grade;                           //난이도
}
