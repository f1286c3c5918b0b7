/*
 * Stores guild castle room info by castle_space_info_no and finds rooms by castle and room number,
 * or lists every room of a castle.
 */
using System.Collections.Generic;

public class DataGuildCastleSpaceInfo
{
    public Dictionary<int, DataFormGuildCastleSpaceInfo> list = new Dictionary<int, DataFormGuildCastleSpaceInfo>();

    public bool Add( DataFormGuildCastleSpaceInfo form )
    {
		// The first entry registered under a number is kept; a duplicate returns false.
		if( list.ContainsKey( form.castle_space_info_no ) ){
			return false;
		}
		
		list.Add(form.castle_space_info_no, form);
		
		return true;
    }

    public DataFormGuildCastleSpaceInfo Get( int castle_space_info_no ){
		if( list.ContainsKey( castle_space_info_no ) ){
			return list[castle_space_info_no];
		}
		return null;
	}

	/// <summary>
	/// 指定したキャッスル情報の部屋番号と一致するのを返す
	/// </summary>
	/// <returns>The by space number.</returns>
	/// <param name="castle_info_no">Castle info no.</param>
	/// <param name="space_num">Space number.</param>
	public DataFormGuildCastleSpaceInfo GetBySpaceNum( int castle_info_no, int space_num ){
		// The search is linear. Both the castle number and the room number must match, and the
		// first hit in enumeration order is returned, or null when none matches.
		foreach( KeyValuePair<int, DataFormGuildCastleSpaceInfo> iter in list ){
			if( iter.Value.castle_info_no == castle_info_no && iter.Value.space_num == space_num ){
				return iter.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// 登録された情報をリスト型で返します
	/// </summary>
	/// <returns>The list.</returns>
	public List<DataFormGuildCastleSpaceInfo> ToList(){
		List<DataFormGuildCastleSpaceInfo> retList = new List<DataFormGuildCastleSpaceInfo>();
		
		foreach( KeyValuePair<int, DataFormGuildCastleSpaceInfo> data in list ){
			retList.Add( data.Value );
		}
		
		return retList;
	}

    //GuildCastleInfoNoが一致した場合のリストを取得する
	public List<DataFormGuildCastleSpaceInfo> ToListByCastleInfoNo(int castle_info_no)
    {
		// Returns an empty list when the castle has no rooms or is unknown.
		List<DataFormGuildCastleSpaceInfo> retList = new List<DataFormGuildCastleSpaceInfo>();

		foreach (KeyValuePair<int, DataFormGuildCastleSpaceInfo> data in list)
        {
			if(data.Value.castle_info_no == castle_info_no)
            {
				retList.Add(data.Value);
            }
        }

		return retList;
    }
	
}
