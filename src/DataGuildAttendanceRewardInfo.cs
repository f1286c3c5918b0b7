/*
 * Stores guild attendance rewards as a list per guild level, where each entry is tied to an
 * attendance_member count. Lookups by level go through GetGuildLevelList, which registers an empty
 * list for an unknown level, so reading the data can add keys to dict.
 */
using UnityEngine;
using System.Collections.Generic;


public class DataGuildAttendanceRewardInfo {
	public Dictionary<int,List<DataFormGuildAttendanceRewardInfo>>	dict = new Dictionary<int,List<DataFormGuildAttendanceRewardInfo>>();
	
	/// <summary>
	/// Always returns true. Entries are only appended, so two entries with the same level and
	/// attendance count are both kept, and Get returns the first one added.
	/// </summary>
	public bool Add( DataFormGuildAttendanceRewardInfo form ){
		//レベル情報１０から１００までのレベル別の情報が入っている想定
		List<DataFormGuildAttendanceRewardInfo> 
			_temp_list = null;
		
		if( dict.ContainsKey(form.guild_level) ){
			//登録されていた場合は、既存の登録情報を流用する
			_temp_list = dict[form.guild_level];
		}else{
			//レベルの情報が登録されていない場合、新規にリストを登録する
			_temp_list = new List<DataFormGuildAttendanceRewardInfo>();
			//新規登録したリストをディクショナリに登録する
			dict.Add( form.guild_level ,  _temp_list);
		}
		
		//該当のギルドレベルの報酬情報をリストに登録する
		_temp_list.Add( form );
		
		return true;
	}
	
	
	/// <summary>
	/// レベル毎に対応したリストを取得する関数
	/// </summary>
	/// <returns>The guild level list.</returns>
	/// <param name="guild_level">Guild level.</param>
	public List<DataFormGuildAttendanceRewardInfo> GetGuildLevelList(int guild_level){
		
		// Querying an unknown level, such as 0, stores an empty list under it. A later Add for
		// that level appends to this same list.
		if( dict.ContainsKey(guild_level) == false ){
			// 新規で、報酬が定義されていないギルドレベル（0なども含む）から取得する場合は、
			// 空の報酬リストを登録し、返却する
			List<DataFormGuildAttendanceRewardInfo> list = new List<DataFormGuildAttendanceRewardInfo>();
			dict.Add(guild_level, list);
			return list;
		}
		
		return dict[guild_level];
	}
	
	
	/// <summary>
	///	ギルドレベルと参加人数から、報酬情報を取得する
	/// </summary>
	/// <returns>The guild level and attendance member.</returns>
	public DataFormGuildAttendanceRewardInfo Get(int guild_level, int attendance_member){
		
		List<DataFormGuildAttendanceRewardInfo> guild_level_list = GetGuildLevelList(guild_level);
		
		// The search is linear and returns the first entry with exactly that attendance count; it
		// does not fall back to the nearest smaller count.
		for( int i=0; i<guild_level_list.Count; i++ ){
			if( guild_level_list[i].attendance_member == attendance_member ){
				return guild_level_list[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// ギルドレベルのリストから、報酬が獲得できる人数を返す
	/// </summary>
	/// <returns>The possible reward attendance count.</returns>
	/// <param name="guild_level">Guild level.</param>
	public int GetPossibleRewardAttendanceCount(int guild_level){
		
		// 9999 is a sentinel for "no entries". For example, entries for 10, 7 and 15 members give
		// 7.
		int min_attendance_member = 9999;
		List<DataFormGuildAttendanceRewardInfo> guild_level_list = GetGuildLevelList(guild_level);
		
		for( int i=0; i<guild_level_list.Count; i++ ){
			if( min_attendance_member > guild_level_list[i].attendance_member ){
				min_attendance_member = guild_level_list[i].attendance_member;
			}
		}
		
		// 報酬が定義されていない場合は５とする
		if( min_attendance_member == 9999 ){
			min_attendance_member = 5;
		}
		
		return min_attendance_member;
	}
	
	public void Format(){
		dict = new Dictionary<int, List<DataFormGuildAttendanceRewardInfo>>();
	}
}
