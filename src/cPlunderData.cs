/*
 * Plain containers for plunder-mode server responses: the ranking, the player's own status, the
 * target list, the revenge and death-note lists and a provocation message. Each nested class fills
 * its fields from a LitJson JsonData in Build, using casts that expect every key to be present
 * with the right type. cPlunderData.Init must run before any Build, because the sub-object fields
 * start out null. Ranking rows are added to across Build calls for paging, while the target,
 * revenge and death-note lists are cleared and rebuilt each time. The revenge and death-note lists
 * keep only entries whose status passes a filter.
 */
using UnityEngine;
using LitJson;

using System.Collections.Generic;

public class cPlunderData
{
	public cRankingList RankingList;
	public cMyInfo MyInfo;
	public cTargetList TargetList;
	public cRevengeList RevengeList;
	public cDeathNoteList DeathNoteList;
	public cProvocationMessage ProvoMessage;
	
	public cPlunderData()
	{
		
	}
	
	/// <summary>
	/// Creates fresh sub-objects and discards every earlier result.
	/// </summary>
	public void Init()
	{
		RankingList = new cRankingList();
		MyInfo = new cMyInfo();
		TargetList = new cTargetList();
		RevengeList = new cRevengeList();
		DeathNoteList = new cDeathNoteList();
		ProvoMessage = new cProvocationMessage();
	}

	public class cRankingList
	{
		/// <summary>
		/// Number of rows per ranking page, used by PageIndex and IsLastPage.
		/// </summary>
		public const int PAGE_COUNT = 50;
		
		public int      list_cnt;
		public List<tList>  ranking_list            = new List<tList>();
		
		public cRankingList()
		{
			
		}
		
		public int PageIndex {
			get {
				// Next page to request, counted from 1. With 100 rows held, 100 / 50 + 1 = 3. This
				// assumes every earlier page was full.
				return ranking_list.Count / PAGE_COUNT + 1;
			}
		}
		
		public bool IsLastPage {
			get {
				// list_cnt is the row count of the latest Build. For example, 37 rows marks the
				// last page, while exactly 50 does not.
				return list_cnt < PAGE_COUNT;
			}
		}
		
		public void Build(JsonData json_data)
		{
			// Rows are appended, not replaced, so successive pages grow one list.
			// cRankingList.Init clears it to start over.
			list_cnt    = (int)json_data["list_cnt"];
			
			JsonData list = json_data["ranking_list"];
			for (int i = 0; i < list.Count; i++ ) {
				tList d = new tList();
				d.Build(list[i]);
				ranking_list.Add(d);
			}
		}
		
		public void Init()
		{
			list_cnt        = 0;
			ranking_list.Clear();
		}
		
		public class tList
		{
			public string    nickname;
			public int       user_no;
			public int       user_level;
			public int       ranking;
			public int       plunder_item_cnt;
			public int 		 leader_mercenary_info_no;
			
			public tList()
			{
				
			}
			
			public void Build(JsonData json_data)
			{
				nickname    			= (string)json_data["nickname"];
				user_no     			= (int)json_data["user_no"];
				user_level  			= (int)json_data["user_level"];
				ranking     			= (int)json_data["ranking"];
				plunder_item_cnt	 	= (int)json_data["plunder_item_cnt"];
				leader_mercenary_info_no = (int)json_data["leader_mercenary_info_no"];
			}
		}
	}

	public class cMyInfo
	{
		public int ranking;
		public int plunder_item_info_no;
		public int plunder_item_cnt;
		public int plunder_cnt;
		public int max_plunder_cnt;
		public int plunder_need_star;
		
		public cMyInfo()
		{
			
		}
		
		public void Build(JsonData json_data)
		{
			ranking              = (int)json_data["ranking"];
			// The JSON key plunder_item_no fills the field plunder_item_info_no; the names differ.
			plunder_item_info_no = (int)json_data["plunder_item_no"];
			plunder_item_cnt     = (int)json_data["plunder_item_cnt"];
			plunder_cnt          = (int)json_data["plunder_cnt"];
			max_plunder_cnt      = (int)json_data["max_plunder_cnt"];
			plunder_need_star    = (int)json_data["plunder_need_star"];
		}
	}

	public class cTargetList
	{
		public int next_reflash_left_secs;
		public int next_restart_left_secs;
		public List<tList> plunder_user_list = new List<tList>();
		
		public cTargetList()
		{
			
		}
		
		public void Build(JsonData json_data)
		{
			// Cleared first, so each Build holds only the latest response's targets.
			plunder_user_list.Clear();
			
			JsonData list = json_data["plunder_user_list"];
			for (int i = 0; i < list.Count; i++ ) {
				tList d = new tList();
				d.Build(list[i]);
				
				plunder_user_list.Add(d);
			}
			
			// Adds the current cTime.ToTimestamp value to each remaining-seconds figure. The
			// fields therefore hold an absolute moment rather than a duration: 600 seconds left at
			// time T stores T + 600.
			next_reflash_left_secs = Util.ParseInt(json_data["next_reflash_left_secs"]) + cTime.ToTimestamp();
			next_restart_left_secs = Util.ParseInt(json_data["next_restart_left_secs"]) + cTime.ToTimestamp();
		}
		
		public class tList
		{
			public int region;
			public string    nickname;
			public int       user_no;
			public int       user_level;
			public int       ranking;
			public int       plunder_item_cnt;
			public int		        	leader_mercenary_info_no;
			public List<tInfoList> target_mer_list = new List<tInfoList>();
			
			public tList()
			{
				
			}
			
			public void Build(JsonData json_data)
			{
				region				= (int)json_data["region"];
				nickname            = (string)json_data["nickname"];
				user_no             = (int)json_data["user_no"];
				user_level          = (int)json_data["user_level"];
				ranking             = (int)json_data["ranking"];
				plunder_item_cnt    = (int)json_data["plunder_item_cnt"];
				leader_mercenary_info_no = (int)json_data["leader_mercenary_info_no"];
				
				JsonData list = json_data["mercenary_list"];
				// Cleared before filling, so a rebuilt row does not duplicate its mercenaries.
				target_mer_list.Clear();
				for(int i = 0;i < list.Count;i++ ){
					tInfoList mercenary = new tInfoList();
					mercenary.Build(list[i]);
					target_mer_list.Add(mercenary);
				}
			}
			public class tInfoList
			{
				public int mercenary_info_no;
				public int level;
				public int strengthen;
				public tInfoList(){
					
				}
				
				public void Build(JsonData json_data)
				{
					mercenary_info_no		= Util.ParseInt(json_data["mercenary_info_no"]);
					level					= Util.ParseInt(json_data["level"]);
					strengthen				= Util.ParseInt(json_data["strengthen"]);
				}
			}
		}
	}

	public enum USTAR
	{
		OVER_ONE = 3,
		OVER_TWO = 5,
		OVER_THREE = 10,
		OVER_FOUR = 15,
		OVER_FIVE = 30
	}
	
	public class cRevengeList
	{
		public List<tList> revenge_list = new List<tList>();
		
		public cRevengeList()
		{
		}
		public void Build(JsonData json_data)
		{
			// Cleared first, then refilled with only the entries that pass CheckAddRevengeList.
			revenge_list.Clear();
			
			JsonData list = json_data["revenge_list"];
			for (int i = 0; i < list.Count; i++ ) {
				tList d = new tList();
				d.Build(list[i]);
				// The raw int is cast to RevSuccess. For example, 10 (REV_DEF_FAIL) is kept, 1
				// (REV_SUCCESS) is dropped, and any number with no declared member reaches the
				// default and is dropped.
				if(CheckAddRevengeList((RevSuccess)d.revenge_success)){
					revenge_list.Add(d);
				}
			}
		}	
		private bool CheckAddRevengeList(RevSuccess _status){
			switch(_status){
			case RevSuccess.REV_DEF_FAIL:
			case RevSuccess.N_DEF_FAIL:
			case RevSuccess.N_DEF_SUCCESS_POSS_REC_ITEM:
			case RevSuccess.REV_DEF_SUCCESS_POSS_REC_ITEM:
				return true;
			
			case RevSuccess.REV_REQUESTING:
			case RevSuccess.REV_REQUEST_SUCCESS:
			case RevSuccess.REV_SUCCESS:
			case RevSuccess.N_DEF_SUCCESS_IMPOSS_REC_ITEM:
			case RevSuccess.REV_DEF_SUCCESS_IMPOSS_REC_ITEM:
					return false;
			default:
				return false;
			}
		}
		
		public class tList
		{
			public int 		revenge_seq;
			public int 		revenge_success;
			public int       revenge_user_no;
			public int 				leader_mercenary_info_no;
			public int       user_level;
			public string    nickname;
			public int       plunder_item_info_no;
			public int       plunder_cnt;
			public int       plunder_date;
			public int current_plunder_item_cnt;
			public tList()
			{
				
			}
			public void Build(JsonData json_data)
			{
				revenge_seq				= (int)json_data["revenge_seq"];
				revenge_success			= (int)json_data["revenge_success"];
				revenge_user_no			= (int)json_data["revenge_user_no"];
				leader_mercenary_info_no			= (int)json_data["leader_mercenary_info_no"];
				user_level          	= (int)json_data["user_level"];
				nickname            	= (string)json_data["nickname"];
				plunder_item_info_no	= (int)json_data["plunder_item_info_no"];
				// The field plunder_cnt is filled from the key plunder_item_cnt.
				plunder_cnt         	= (int)json_data["plunder_item_cnt"];
				plunder_date        	= (int)json_data["plunder_date"];
				current_plunder_item_cnt = (int)json_data["current_plunder_item_cnt"];
			}
			
		}
		/// <summary>
		/// These numbers are the codes read from revenge_success, so they must stay as they are for
		/// the cast in Build to match. Gaps such as 2 to 6 have no member.
		/// </summary>
		public enum RevSuccess
		{
			N_DEF_FAIL = 0,
			REV_SUCCESS = 1,
			REV_REQUESTING = 7,
			REV_REQUEST_SUCCESS = 9,
			REV_DEF_FAIL = 10,
			N_DEF_SUCCESS_POSS_REC_ITEM = 21,
			REV_DEF_SUCCESS_POSS_REC_ITEM = 22,
			N_DEF_SUCCESS_IMPOSS_REC_ITEM = 28,
			REV_DEF_SUCCESS_IMPOSS_REC_ITEM = 29
		}
	}

	public class cDeathNoteList
	{
		public List<tList> deathnote_list = new List<tList>();
		
		public cDeathNoteList()
		{
			
		}
		
		public void Build(JsonData json_data)
		{
			deathnote_list.Clear();
			
			JsonData list = json_data["death_note_list"];
			for (int i = 0; i < list.Count; i++ ) {
				tList d = new tList();
				d.Build(list[i]);
				
				// Keeps only status 0 (REV_WAIT) and 7 (REV_DOING); 1 and every undeclared number
				// are dropped.
				if(CheckAddDeathNoteList((DeathNoteStatus)d.status)){
					deathnote_list.Add(d);
				}
			}
		}
		private bool CheckAddDeathNoteList(DeathNoteStatus _status){
			switch(_status){
			case DeathNoteStatus.REV_WAIT:
			case DeathNoteStatus.REV_DOING:
				return true;
			case DeathNoteStatus.REV_SUCCESS:
				return false;
			default:
				return false;
			}
		}
		
		public class tList
		{
			public int death_note_seq;
			public int revenge_user_no;
			public int leader_mercenary_info_no;
			public int user_level;
			public string    nickname;
			public int left_seconds;
			public int request_user_no;
			public string request_user_nickname;
			public int status;
			public int current_plunder_item_cnt;
			
			public tList()
			{
				
			}
			
			public void Build(JsonData json_data)
			{
				death_note_seq       = (int)json_data["death_note_seq"];
				revenge_user_no      = (int)json_data["revenge_user_no"];
				leader_mercenary_info_no= (int)json_data["leader_mercenary_info_no"];
				user_level           = (int)json_data["user_level"];
				nickname             = (string)json_data["nickname"];
				left_seconds         = (int)json_data["left_seconds"];
				request_user_no      = (int)json_data["request_user_no"];
				request_user_nickname= (string)json_data["request_user_nickname"];
				status              = (int)json_data["status"];
				current_plunder_item_cnt = (int)json_data["current_plunder_item_cnt"];
			}
		}
		/// <summary>
		/// Values are compared after a direct cast from the JSON status int.
		/// </summary>
		public enum DeathNoteStatus
		{
			REV_WAIT = 0,
			REV_SUCCESS = 1,
			REV_DOING = 7
		}
	}

	public class cProvocationMessage{
		public string provocation_message;
		public cProvocationMessage()
		{
		
		}
		public void Build(JsonData json_data)
		{
			provocation_message              = (string)json_data["provocation_message"];
		}
	}
}
