/// <summary>
/// Reads five-column siege_info rows into siege area records: an index, a stage index, a name and a
/// grade.
/// </summary>
public class DBReaderSiegeInfo : DBReader<DataSiegeInfo>
{
	public DBReaderSiegeInfo(DataSiegeInfo data) : base(data) {}

	public override string file_name { get {return "siege_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 5)
			return false;
		
		// A "D" status returns true without a record; a wrong width returns false with no
		// ShowLengthError.
		if(arr[4] == "D")
			return true;	
		
		DataFormSiegeInfo data = new DataFormSiegeInfo();
		data.siege_info_no = int.Parse(arr[0]);			//토벌지인덱스
		data.stage_info_no = int.Parse(arr[1]);			//스테이지인덱스
		data.siege_name = arr[2];						//토벌지이름		
		data.grade = int.Parse(arr[3]);					//토벌지등급	
		return mData.Add(data);	
	}
}
