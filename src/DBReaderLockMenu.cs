/// <summary>
/// Reads lock_menu_info rows into a record with an index, a menu type, two condition/value pairs
/// and two description strings.
/// </summary>
public class DBReaderLockMenu : DBReader<DataLockMenu>
{
	public DBReaderLockMenu(DataLockMenu data) : base(data) {}

	public override string file_name { get { return "lock_menu_info"; } }

	protected override bool MakeData(string[] arr)
	{		
		const int cCondition = 2;
		
		// 2 fixed columns + 2 pairs × 2 columns + 2 descriptions = 8 columns.
		if(arr.Length != 2 + cCondition * 2 + 2)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormLockMenu data = new DataFormLockMenu();
		data.info_no = int.Parse(arr[0]);		// 인덱스                  	
		data.type = int.Parse(arr[1]);			// 메뉴타입                  		
		data.condition = new int[cCondition];
		data.value = new int[cCondition];
		for(int i = 0;i < cCondition; ++i)
		{
			// The stride reuses cCondition only because each pair is also two columns wide: i = 0
			// reads columns 2 and 3, i = 1 reads columns 4 and 5.
			data.condition[i] = int.Parse(arr[2 + i * cCondition]);		// 조건                  
			data.value[i] = int.Parse(arr[3 + i * cCondition]);			// 조건 값
		}
		// These indices are fixed, so changing cCondition also means moving the descriptions and
		// the length check.
		data.desc = arr[6];						// 설명1
		data.desc2 = arr[7];                    // 설명2
		return mData.Add(data);
	}
}
