/// <summary>
/// Reads four-column motion_camera rows into records linking an index and a hero index to a clip
/// name and a camera reference id. Any other width calls ShowLengthError and returns false.
/// </summary>
public class DBReaderMotionCamera : DBReader<DataMotionCamera>
{
	public DBReaderMotionCamera(DataMotionCamera data) : base(data) {}

	public override string file_name { get {return "motion_camera";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}
		
		DataFormMotionCamera data = new DataFormMotionCamera();
		data.motion_camera_info_no = int.Parse(arr[0]);			// 인덱스
		data.hero_info_no = int.Parse(arr[1]);					// 영웅 인덱스
		data.clip_name = arr[2];								// 클립 이름
		data.camera_reference_id = int.Parse(arr[3]);			// 참조 아이디
		
		return mData.Add(data);
	}
}
