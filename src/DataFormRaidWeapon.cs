#region using
#endregion

/// <summary>
/// Raid weapon recipe: need_item_count of need_item_info_no plus make_weapon_cost gives the weapon.
/// </summary>
public class DataFormRaidWeapon : IDataForm
{
    public int weapon_info_no;      	//무기 인포 번호
	public int item_info_no;        	//아이템 인포 번호
	public int need_item_info_no;   	//만드려는 장비
	public int need_item_count;     	//만드는데 필요한 장비 개수
	public int make_weapon_cost;    	//무기 제작 비용 (코스트, 지금은 커스티움)
	public string main_icon;        	//메인 아이콘 파일명
	public int battle_type;         	//전직 타입(이게 필요할지는 모르겠음)
	public int atk_up;              	//공격력 증가량
}
