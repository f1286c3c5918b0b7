/*
 * Holds one event's reward rows and answers which of them can be received. Parse groups the server
 * rows by idx into tReward objects, so rows sharing an idx become several ttReward entries in one
 * tReward. It then reorders the list by status. attendance_cnt, GetTomorrowReward and the receive
 * checks read that ordered list, and IsPossibleReceive applies a different threshold for each
 * event type.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class tEventRewardDatailInfo
{
	public class ttReward
	{
		public int reward_seq;
		public int target_type;
		public int target_info_no;
		public int target_cnt;
		public string icon_sprite_name;
		public int reward_status;
		public ERewardStatus RewardStaus{ get{ return (ERewardStatus)reward_status; }}

		public ttReward( int reward_seq, int target_type, int target_info_no, int target_cnt, string icon_sprite_name, int reward_status )
		{
			this.reward_seq = reward_seq;
			this.target_type = target_type;
			this.target_info_no = target_info_no;
			this.target_cnt = target_cnt;
			this.icon_sprite_name = icon_sprite_name;
			this.reward_status = reward_status;
		}
	}

	/// <summary>
	/// Holds every reward row that shares one idx. Its top-level fields mirror the row whose
	/// reward_seq is 0 or 1.
	/// </summary>
	public class tReward
	{
		public int idx;
		public List<ttReward> target_data_list;


		int excp_seq; // 구버전 호환 패치
		public int target_type;
		public int target_info_no;
		public int target_cnt;
		public string icon_sprite_name;
		public int reward_status;

		public ERewardStatus RewardStaus{ get{ return (ERewardStatus)reward_status; }}
		public bool IsMultiReward{ get{ if( target_data_list == null ) return false; return target_data_list.Count > 1 ; }}

		public tReward( JsonData json_data )
		{
			Parse( json_data );
		}
		
		/// <summary>
		/// A row without reward_seq is treated as seq 0, so it fills the top-level fields. Parse
		/// also resets excp_seq, which restarts the numbering that Insert uses.
		/// </summary>
		public virtual void Parse( JsonData json_data )
		{
			excp_seq = 0; // 구버전 호환 패치

			if( target_data_list == null )
				target_data_list = new List<ttReward>();

			int reward_seq = 0;
			if( json_data.Contains( "reward_seq" ) )
				reward_seq = (int)json_data["reward_seq"];
			
			idx = (int)json_data["idx"];

			int target_type = (int)json_data["target_type"];
			int target_info_no = (int)json_data["target_info_no"];
			int target_cnt = (int)json_data["target_cnt"];
			string icon_sprite_name = (string)json_data["icon_sprite_name"];
			int reward_status = (int)json_data["reward_status"];
			target_data_list.Add( new ttReward( reward_seq, target_type, target_info_no, target_cnt, icon_sprite_name, reward_status ) );

			if( reward_seq <= 1 ) // 구버전 호환 패치
			{
				this.target_type = target_type;
				this.target_info_no = target_info_no;
				this.target_cnt = target_cnt;
				this.icon_sprite_name = icon_sprite_name;
				this.reward_status = reward_status;
			}
		}
		
		/// <summary>
		/// A row without reward_seq gets 101, then 102 and so on, which keeps it above 1 so it
		/// never overwrites the top-level fields.
		/// </summary>
		public void Insert( JsonData json_data )
		{
			if( target_data_list == null )
				target_data_list = new List<ttReward>();

			int reward_seq = 0;
			if( json_data.Contains( "reward_seq" ) )
				reward_seq = (int)json_data["reward_seq"];
			else
				reward_seq = 100 + (++excp_seq);
			
			int target_type = (int)json_data["target_type"];
			int target_info_no = (int)json_data["target_info_no"];
			int target_cnt = (int)json_data["target_cnt"];
			string icon_sprite_name = (string)json_data["icon_sprite_name"];
			int reward_status = (int)json_data["reward_status"];
			target_data_list.Add( new ttReward( reward_seq, target_type, target_info_no, target_cnt, icon_sprite_name, reward_status ) );
		}
	}
	
	public enum ERewardStatus
	{
		DontAchieve		= 0,
		RewardWait		= 1,
		RewardComplete	= 11,
	}

	public cRewardInfo.EType type;
	public cRewardInfo.EStatus status;

	public List<tReward> reward_list;
	
	/// <summary>
	/// Walks the list in its current order and stops at the first DontAchieve entry. After Sort,
	/// this gives the largest idx among the RewardWait entries at the front. For example,
	/// RewardWait idx 3 and 5 followed by DontAchieve give 5.
	/// </summary>
	public int attendance_cnt{ 
		get {
			int max_idx = 0;
			if( reward_list == null )
				return max_idx;
			
			for( int i=0; i<reward_list.Count; ++i )
			{
				if( reward_list[i].RewardStaus == ERewardStatus.DontAchieve )
					break;
				
				max_idx = Mathf.Max( max_idx, reward_list[i].idx );
			}
			return max_idx;
		}
	}

	public void Init()
	{
		status = cRewardInfo.EStatus.None;
		reward_list = null;
	}
	
	/// <summary>
	/// Each row is merged into the existing tReward with the same idx, or starts a new one. The
	/// list is then regrouped by status.
	/// </summary>
	public void Parse( JsonData json_data )
	{
		JsonData list = json_data["attendance_event_detail_list"];
		reward_list = new List<tReward>();
		for( int i=0; i<list.Count;++i)
		{
			int idx = alreadyInsertCheck(list[i]);
			if( idx == -1 )
			{
				reward_list.Add( new tReward( list[i] ) );
			}
			else if( idx >= 0 && idx < reward_list.Count )
			{					
				reward_list[idx].Insert(list[i]);
			}
			else
			{
				Debug.LogError("error...");
			}
		}
		Sort();
	}


	/// <summary>
	/// Returns the position in reward_list, not the idx, or -1 when no entry matches. reward_list
	/// must already exist.
	/// </summary>
	public int alreadyInsertCheck( JsonData json_data )
	{
		int idx = (int)json_data["idx"];
		for(int i=0; i<reward_list.Count; ++i)
		{
			if(reward_list[i].idx == idx)
			{
				return i;
			}
		}		
		
		return -1;
	}

	public tReward GetReward( int idx ){
		if( reward_list == null )
			return null;

		for(int i=0; i<reward_list.Count; ++i )
		{
			if( reward_list[i].idx == idx )
				return reward_list[i];
		}
		return null;
	}
	
	/// <summary>
	/// Groups entries as RewardWait, then DontAchieve, then RewardComplete, keeping their relative
	/// order within each group. Entries with any other status are not kept.
	/// </summary>
	public void Sort()
	{
		if( reward_list == null )
			return;
		
		List<tReward> temp_list = new List<tReward>();
		
		ERewardStatus[] sort_status = new ERewardStatus[]{ ERewardStatus.RewardWait, ERewardStatus.DontAchieve, ERewardStatus.RewardComplete };
		for( int i=0; i<sort_status.Length; ++i )
		{
			for( int j=0; j<reward_list.Count; ++j )
			{
				if( reward_list[j].RewardStaus == sort_status[i] )
					temp_list.Add( reward_list[j] );
			}
		}
		
		reward_list = temp_list;
	}
	
	public void SortByIndex()
	{
		if( reward_list == null )
			return;
		
		reward_list.Sort( delegate( tReward x, tReward y )
         {
             return x.idx.CompareTo( y.idx );
         }
        );
	}
	
	/// <summary>
	/// Returns null for a Fail status or when there is no list. Otherwise it returns the first
	/// entry in the current order whose idx is above attendance_cnt.
	/// </summary>
	public tReward GetTomorrowReward()
	{
		if( status == cRewardInfo.EStatus.Fail )
			return null;

		if( reward_list == null )
			return null;
		
		int attendance_idx = attendance_cnt;
		for( int i=0; i<reward_list.Count; ++i )
		{
			if( attendance_idx < reward_list[i].idx )
				return reward_list[i];
		}
		
		return null;
	}
	
	public List<tReward> GetCanReceiveList()
	{
		List<tReward> can_receive_list = new List<tReward>();
		if( reward_list == null )
			return can_receive_list;
		
		for( int i=0; i<reward_list.Count; ++i )
		{
			if( IsPossibleReceive( reward_list[i] ) == false )
				continue;
			
			can_receive_list.Add( reward_list[i] );
		}
		
		return can_receive_list;
	}
	
	/// <summary>
	/// RewardComplete is never receivable. For each event type, the threshold applies to
	/// DontAchieve entries (for KeepAlive, also when the status is End). Any entry that passes its
	/// check is receivable.
	/// </summary>
	bool IsPossibleReceive( tReward reward )
	{
		if( reward.RewardStaus == ERewardStatus.RewardComplete )
			return false;
		
		switch( type )
		{
		case cRewardInfo.EType.OpenEvent: // 오픈 이벤트
			{
				if( reward.RewardStaus == ERewardStatus.DontAchieve && attendance_cnt < reward.idx )
					return false;
			}	
			break;
			
		case cRewardInfo.EType.KeepAlive: // 체류 시간
			{
				int elapsed_sec = GameInfo.Instance.GetCurrentUnixTime() - cNewDateCheckManager.Instance.GetElapsedKeepAliveTime();		
				
				if( reward.RewardStaus == ERewardStatus.DontAchieve || status == cRewardInfo.EStatus.End)
				{
					// idx is in minutes; for example, idx 30 needs at least 1800 seconds elapsed.
					if( elapsed_sec < reward.idx*60 )
						return false;
				}
			}
			break;
		
		case cRewardInfo.EType.LordLevel: // 로드 레벨
		case cRewardInfo.EType.GrowthLordLevel: // 경정비 - 카츄사 중위
		case cRewardInfo.EType.GrowthLordLevel2: // 경정비 - 카츄사 대위
			{
				int my_level = GlobalData.Instance.UserInfo.LordInfo.Level;
				if( reward.RewardStaus == ERewardStatus.DontAchieve && my_level < reward.idx )
					return false;
			}
			break;
			
		case cRewardInfo.EType.NewAttendance: // 신규 출석
		case cRewardInfo.EType.ReturnAttendance: // 복귀 출석
		{
			if( reward.RewardStaus == ERewardStatus.DontAchieve && attendance_cnt < reward.idx )
				return false;
		}
		break;
		
		case cRewardInfo.EType.VipLevel: // 성장 VIP 레벨 도달 보상
		case cRewardInfo.EType.VipDaily: // 매일 VIP 보상
			{
				int my_level = cVIPManager.Instance.GetMyVipLevel();
				if( reward.RewardStaus == ERewardStatus.DontAchieve && my_level < reward.idx )
					return false;
			}
			break;
			
		default:
		{
			if( reward.RewardStaus == ERewardStatus.DontAchieve && attendance_cnt < reward.idx )
				return false;
			
		}
		break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Takes the largest idx among entries not in DontAchieve, scanning the whole list. This makes
	/// it independent of order, unlike attendance_cnt.
	/// </summary>
	public int GetLastAchieveRewardIndex()
	{
		int value = 0;
		if( reward_list == null )
			return value;
		
		for( int i=0; i<reward_list.Count; ++i )
		{
			if( reward_list[i].RewardStaus == ERewardStatus.DontAchieve )
				continue;
			
			if( value < reward_list[i].idx )
				value = reward_list[i].idx;
		}
		
		return value;
	}
}
