/// <summary>
/// Reads mission_type1 rows, each holding a single integer index, into DataFormMissionType1 records
/// placed in a DataMissionTypeBase container. Every mission_typeN reader here uses that same
/// container type.
/// </summary>
public class DBReaderMissionType1 : DBReader<DataMissionTypeBase>
{
	public DBReaderMissionType1(DataMissionTypeBase data) : base(data) {}

	public override string file_name { get {return "mission_type1";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 1)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMissionType1 data = new DataFormMissionType1();
		data.mission_type_info_no = int.Parse(arr[0]);		// 미션_타입1_인덱스              
		
		return mData.Add(data);
	}
}
