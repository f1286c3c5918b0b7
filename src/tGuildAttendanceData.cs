using System.Collections.Generic;
using LitJson;

/// <summary>
/// Guild weekly attendance state. All counts are measured against a fixed total of 7.
/// </summary>
public class tGuildAttendanceData
{
	public int attendance_result;	// 우리길드 출석 결과
	public int left_attendance_cnt;	// 우리길드 앞으로 출석 가능 횟수
	public int attendance_cnt;		// 우리 길드 현재 길드가 출석한 횟수
	
  	/// <summary>
  	/// 우리길드 출석 보상 리스트
  	/// </summary>
  	public List<RewardData> reward_list = new List<RewardData>();
	
	#region property
	public bool is_current_attendance
	{
  	    get
  	    {
  	        return attendance_result == 1;
  	    }
	}
	
	/// <summary>
	/// Perfect attendance is still reachable only when attended plus remaining equals 7, i.e. no
	/// day has been missed yet.
	/// </summary>
	public bool is_possible_perpect_attendance
	{
  	    get
  	    {
  	        return (left_attendance_cnt + attendance_cnt == 7);
  	    }
	}
	
    public bool is_perpect_attendance
	{
  	    get
  	    {
  	        return (attendance_cnt == 7);
  	    }
	}
	
    public int max_possible_attendance_count
    {
        get
        {
            return left_attendance_cnt + attendance_cnt;
        }
    }
    
    /// <summary>
    /// Days already missed, e.g. 3 attended and 2 left gives 7 - 5 = 2.
    /// </summary>
    public int absence_count
    {
        get
        {
            return 7 - max_possible_attendance_count;
        }
    }
	#endregion property  
	
     /// <summary>
     /// The scalar keys are optional and keep their previous values when absent. The reward list is
     /// always cleared, so a reply without reward_list leaves it empty.
     /// </summary>
     public void Build(JsonData data)
     {
         if (data.ContainKey("attendance_result"))
         {
             attendance_result		=  (int)data["attendance_result"];    // 우리길드 출석 결과
         }
         
         if (data.ContainKey("left_attendance_cnt"))
         {
             left_attendance_cnt	   =  (int)data["left_attendance_cnt"];  // 우리길드 앞으로 출석 가능 횟수
         }
    
         if (data.ContainKey("attendance_cnt"))
         {
             attendance_cnt		   =  (int)data["attendance_cnt"];       // 우리 길드 현재 길드가 출석한 횟수
         }
         
         reward_list.Clear();
         
         if (data.ContainKey("reward_list"))
         {
             JsonData _data = data["reward_list"];
             
             for(int i = 0; i < _data.Count; i++)
             {
                 tGuildAttendanceData.RewardData _rewardData = new tGuildAttendanceData.RewardData();
                 _rewardData.Build(_data[i]);
                 
                 reward_list.Add(_rewardData);
             }  
         }         
     }
     
     /// <summary>
     /// 출석 결과 업데이트
     /// </summary>
     public void UpdateAttendanceResult(int result_data)
     {
         // Changes only the result flag. The counts stay as they were until the next Build.
         this.attendance_result = result_data;
     }
     
	/// <summary>
  	/// 우리길드 출석 보상 데이터
  	/// </summary>
    public class RewardData 
    {
  	    /// <summary>
  	    /// 출석하는 날짜
  	    /// </summary>
  	    public int  attendance_day;
  	    
  	    /// <summary>
  	    /// target type : 용병 1 신수 2 소모품 3 전투포인트 4 다이아 5 골드 6 탈주병모집권 7 사망한용병부활 8 강화석 9 강화지도서 10 능력치초기화권
  	    /// </summary>
  	    public int target_type;
  	    
  	    /// <summary>
  	    /// target type에 맞는 정보 번호
  	    /// </summary>
  	    public int target_info_no;
  	    
  	    /// <summary>
  	    /// 출석 보상 갯수
  	    /// </summary>
  	    public int target_cnt;
  	    
  	    public void Build(JsonData data)
  	    {
  		    attendance_day = (int)data["attendance_day"];
  		    target_type	   = (int)data["target_type"];
  		    target_info_no = (int)data["target_info_no"];
  		    target_cnt	   = (int)data["target_cnt"];
  	    }
    }
}
