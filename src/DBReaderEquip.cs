using UnityEngine;

/// <summary>
/// 장비 디비
/// </summary>
public class DBReaderEquip : DBReader<DataEquip>
{
	public DBReaderEquip(DataEquip data) : base(data) { }

	public override string file_name { get { return "equip_info"; } }

	/// <summary>
	/// 데이터 세팅
	/// </summary>
	/// <param name="arr"></param>
	protected override bool MakeData(string[] arr)
	{
		// Needs exactly 26 columns.
		if (arr.Length != 26)
		{
			ShowLengthError(arr);
			return false;
		}
		// 에디터 전용 처리
		// 안보여지는 것은 모두 
		if (arr[22] != "A") 
		{
			return false;
		}

        // The record parses the raw columns itself.
        var form = new DataFormEquip(arr);

        return mData.Add(form);
	}
}
