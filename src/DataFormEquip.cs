// Row of the equipment table (equip_info, 26 columns); the row parses its own columns.
#region using
#endregion

public class DataFormEquip : IDataForm
{
	/// <summary>
	/// Kind of equipment: weapons 0-6, armour 10-16, accessories 20-23.
	/// </summary>
	public enum EKindType
	{
		Sword = 0,
		Sabre,
		Axe,
		Pendulum,
		Spear,
		Bow,
		Fan,

		Helmet = 10,
		Hat,
		Mail,
		Dress,
		Glove,
		Shield,
		Shoes,

		Ring = 20,
		Earring,
		Necklace,
		Bracelet,
	}

	public int mEquipInfoNo;
	public string mName;
	public int mType;			// 0 : 무기, 1 : 방어구, 2 : 장신구
	public EKindType KindType;
	public int mGrade;
	public int mSpecial;
	public string mIcon;
	public string mDesc;
	public int mHP;
	public int mStr;
	public int mDef;
	public int mInt;
	public int mDex;
	public int mMaxEnchant;
	public int only_type;		// 0 : 일반
	public int socket_rate;		// 만분율
	public int[] additive_info_no;
	public int[] extra_additive_info_no;	// 추가 옵션 후보

	public bool isNew;
	public bool isHave4MonBook;

	/// <summary>
	/// Columns: 0 info no, 1 name, 2 type, 3 kind, 4 grade, 5 special, 6 icon, 7 desc,
	/// 8-12 hp/str/def/int/dex, 13 max enchant, 14 only type, 15 socket rate,
	/// 16-18 additive info nos, 19-21 extra additive candidates, 22 status.
	/// </summary>
	public DataFormEquip(string[] arr)
	{
		mEquipInfoNo = int.Parse(arr[0]);
		mName = arr[1];
		mType = int.Parse(arr[2]);
		KindType = (EKindType)int.Parse(arr[3]);
		mGrade = int.Parse(arr[4]);
		mSpecial = int.Parse(arr[5]);
		mIcon = arr[6];
		mDesc = arr[7];
		mHP = int.Parse(arr[8]);
		mStr = int.Parse(arr[9]);
		mDef = int.Parse(arr[10]);
		mInt = int.Parse(arr[11]);
		mDex = int.Parse(arr[12]);
		mMaxEnchant = int.Parse(arr[13]);
		only_type = int.Parse(arr[14]);
		socket_rate = int.Parse(arr[15]);
		additive_info_no = new int[3];
		for (int i = 0; i < 3; i++)
		{
			additive_info_no[i] = int.Parse(arr[16 + i]);
		}
		extra_additive_info_no = new int[3];
		for (int i = 0; i < 3; i++)
		{
			extra_additive_info_no[i] = int.Parse(arr[19 + i]);
		}
	}
}
