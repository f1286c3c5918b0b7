#region using
#endregion

/// <summary>
/// mission_type9_info_no links to a type 9 row that sets the result limit.
/// </summary>
public class DataFormMissionType3 : DataFormMissionTypeBase
{
	public int time;			//내구도 20%까지 도달시 제한 시간
	
	public string icon;			//에셋명

    public int mission_type9_info_no;	// 결과 제한 발동 조건
}
