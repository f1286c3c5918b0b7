#region using
#endregion

/// <summary>
/// Ordeal stage row; reward_info holds one entry per reward, each with type, info number and count.
/// </summary>
public class DataFormInfiniteOrdeal : IDataForm
{
	public int stage_id;
	public string stage_name;
	public string stage_no;

	public int restriction;
	public int restriction_count;
	public int stage_info_no;
	
    public tRewardData[] reward_info;

	/// <summary>
	/// Values of restriction (int constants, so a switch on the int field can use them).
	/// </summary>
	public static class eRestriction
	{
		public const int TYPE_ENERGY = 1;				// 에너지 제약
		public const int FIXED_CLASS = 2;				// 지정 클래스
		public const int FIXED_FORCE = 3;				// 진영
		public const int FIXED_FORCE_TWO_KIND = 4;		// 진영 2종류
		public const int FIXED_FORCE_THREE_KIND = 5;	// 진영 3종류
		public const int FIXED_TYPE = 6;				// 속성
		public const int FIXED_SCHOOL = 7;				// 지정 학원
		public const int FIXED_SCHOOL_TWO_KIND = 8;		// 지정 학원 2가지
		public const int FIXED_STYLE = 9;				// 계열
		public const int SPD = 10;
		public const int MAX_RANK = 11;
		public const int MAX_STAT_POINT = 12;
		public const int MAX_STAT_POINT_ST = 13;
		public const int MAX_STAT_POINT_WI = 14;
		public const int MAX_STAT_POINT_DE = 15;
		public const int MAX_STAT_POINT_DX = 16;
		public const int MAX_STAT_POINT_MA = 17;
	}

    public class tRewardData
    {
        public int type;
        public int info_no;
        public int count;
    }

}
