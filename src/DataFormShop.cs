#region using
#endregion

/// <summary>
/// Shop tab row; shop_tab and sort_no set display order.
/// </summary>
public class DataFormShop : IDataForm
{
    public int shop_info_no;    //상점 인포 번호
	public string name;       //이름
	public string icon;       //아이콘
	public string desc;       //설명
	public int shop_tab;       //탭 순서
	public int shop_type; 	//상점 타입
	public int sort_no;		//정렬 순서
}
