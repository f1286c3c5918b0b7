/// <summary>
/// Reads notice_navi_info rows into notice records: an index, a name, a trigger type, an order
/// weight, five condition/value pairs, three talk lines and a navigation index.
/// </summary>
public class DBReaderNoticeNavi : DBReader<DataNoticeNavi>
{
	public DBReaderNoticeNavi(DataNoticeNavi data) : base(data) {}
	
	public override string file_name { get {return "notice_navi_info";}}

	protected override bool MakeData(string[] arr)
	{
		const int Count = 5;
		
		// 4 leading columns + 5 pairs × 2 + 3 talk lines + 1 navigation index = 18 columns.
		if(arr.Length != 4 + Count * 2 + 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormNoticeNavi data = new DataFormNoticeNavi();
        data.notice_no = int.Parse(arr[0]);			// 인덱스                   
		data.notice_name = arr[1];					// 이름
		data.happen_type = int.Parse(arr[2]);		// 발동 타입
		data.order_no = int.Parse(arr[3]);			// 가중치
		data.condition = new int[Count];
		data.value = new int[Count];
		for(int i=0; i<Count; ++i)
		{
			// i = 0 reads columns 4 and 5; i = 4 reads columns 12 and 13, which ends right before
			// the talk columns.
			data.condition[i] = int.Parse(arr[4 + i * 2]);		// 조건 종류 
			data.value[i] = int.Parse(arr[5 + i * 2]);			// 조건 값		
		}
		// Talk lines come from columns 14–16; talk is filled here without being allocated.
		for(int i=0; i<3; ++i)
            data.talk[i] = arr[14 + i];	// 네비	
		data.navigation_info_no = int.Parse(arr[17]);           // 네비 정보
		return mData.Add(data);
	}
}
