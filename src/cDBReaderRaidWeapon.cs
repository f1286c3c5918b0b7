/// <summary>
/// Reads nine-column raid_weapon rows into weapon recipes: a weapon index, an item, a required item
/// and its count, a crafting cost, an icon, a battle type and an attack bonus.
/// </summary>
public class cDBReaderRaidWeapon : DBReader<DataRaidWeapon>
{
	public cDBReaderRaidWeapon(DataRaidWeapon data) : base(data) {}

	public override string file_name { get {return "raid_weapon";}}

	protected override bool MakeData(string[] arr)
	{
		// A wrong width returns false without calling ShowLengthError.
		if(arr.Length != 9)		
			return false;
		
		// Any status other than "A" also returns false, rather than being skipped with true.
		if(arr[8] != "A")
			return false;

		DataFormRaidWeapon data = new DataFormRaidWeapon ();
        data.weapon_info_no = int.Parse(arr[0]);   
		data.item_info_no = int.Parse(arr[1]);      
		data.need_item_info_no = int.Parse(arr[2]); 
		data.need_item_count = int.Parse(arr[3]);   
		data.make_weapon_cost = int.Parse(arr[4]);  
		data.main_icon = arr[5];    
		data.battle_type = int.Parse(arr[6]);       
		data.atk_up = int.Parse(arr[7]);            
 
		return mData.Add(data);
	}
}
