/*
 * Reads ten-column janggumai_info rows into DataJanggumai: an info number, six range values and a
 * probability.
 */
using UnityEngine;

public class DBReaderJanggumai : DBReader<DataJanggumai>
{
	public DBReaderJanggumai(DataJanggumai data) : base(data) { }

	public override string file_name { get { return "janggumai_info"; } }

    protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 10)
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormJanggumai form = new DataFormJanggumai();

		form.info_no		= int.Parse(arr[(int)eJanggumaiInfoType.INFO_NO]);
		// The loop writes into form.ranges without allocating it, so DataFormJanggumai must supply
		// at least six slots. RANGE_1 to RANGE_6 must also be adjacent positions.
		for (int i = (int)eJanggumaiInfoType.RANGE_1; i <= (int)eJanggumaiInfoType.RANGE_6; ++i)
		{
			form.ranges[i - (int)eJanggumaiInfoType.RANGE_1] = int.Parse(arr[i]);
		}
		form.probability	= int.Parse(arr[(int)eJanggumaiInfoType.PROBABILITY]);

		return mData.Add(form);
	}
}
