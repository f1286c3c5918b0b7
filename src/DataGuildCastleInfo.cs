/*
 * Stores guild castle info by castle_info_no and returns single entries, all entries, or the
 * entries whose castle_type matches an ECastleType.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataGuildCastleInfo{
	public Dictionary<int, DataFormGuildCastleInfo> list = new Dictionary<int, DataFormGuildCastleInfo>();
	
	public bool Add( DataFormGuildCastleInfo form ){
		
		// A duplicate castle number is refused and the first entry stays.
		if( list.ContainsKey( form.castle_info_no ) ){
			return false;
		}
		
		list.Add(form.castle_info_no, form);
		
		return true;
	}
	
	public DataFormGuildCastleInfo Get( int castle_info_no ){
		if( list.ContainsKey( castle_info_no ) ){
			return list[castle_info_no];
		}
		return null;
	}
	
	/// <summary>
	/// リストで返します
	/// </summary>
	/// <returns>The list.</returns>
	public List<DataFormGuildCastleInfo> ToList(){
		List<DataFormGuildCastleInfo> retList = new List<DataFormGuildCastleInfo>();
		
		foreach( KeyValuePair<int, DataFormGuildCastleInfo> data in list ){
			retList.Add( data.Value );
		}
		
		return retList;
	}
	
	/// <summary>
	/// Numbering starts at 1, so Main is 1 and Event is 2, matching the int castle_type on each
	/// entry.
	/// </summary>
	public enum ECastleType
	{
		// メイン部分
		Main = 1,//1:メイン

		// イベント部分
		Event,//2:イベント
	}
	
	public List<DataFormGuildCastleInfo> ToListByCastleType( ECastleType castle_type )
	{
		List<DataFormGuildCastleInfo> retList = new List<DataFormGuildCastleInfo>();

		foreach( KeyValuePair<int, DataFormGuildCastleInfo> data in list )
		{
			// castle_type is stored as an int, so the enum is cast before the comparison.
			if( data.Value.castle_type == (int)castle_type )
			{
				retList.Add( data.Value );
			}
		}

		return retList;
	}
}
