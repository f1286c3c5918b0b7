// Reads wave_info rows: number, type, enemy count range, camera position and eight monster slots.
public class DBReaderWave : DBReader<DataWave>
{
	public DBReaderWave(DataWave data) : base(data) {}

	public override string file_name { get { return "wave_info"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 13)
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormWave data = new DataFormWave();
		data.waveNo = int.Parse(arr[0]);				// 웨이브 번호
		data.waveType = int.Parse(arr[1]);				// 웨이브 타입
		data.enemyMinCnt = int.Parse(arr[2]);			// 최소 적 수
		data.enemyMaxCnt = int.Parse(arr[3]);			// 최대 적 수
		data.mCameraPosPercent = float.Parse(arr[4], System.Globalization.CultureInfo.InvariantCulture);	// 카메라 경로 위치 (0~1)
		for (int i = 0; i < data.mons.Length; i++)
		{
			data.mons[i] = int.Parse(arr[5 + i]);		// 몬스터 1~8 (0 = 빈 자리)
		}
		return mData.Add(data);
	}
}
