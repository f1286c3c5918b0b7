/*
 * Stores home-land event info entries by their info number and returns them one at a time or as a
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataEventHomeLandInfo{
	public Dictionary<int, DataFormEventHomeLandInfo> list = new Dictionary<int, DataFormEventHomeLandInfo>();
	
	/// <summary>
	/// Returns false and keeps the existing entry when the number is already registered.
	/// </summary>
	public bool Add( DataFormEventHomeLandInfo form ){

		if( list.ContainsKey( form.event_home_land_info_no ) ){
			return false;
		}
		
		list.Add( form.event_home_land_info_no, form);
			
		return true;
	}
	
	public DataFormEventHomeLandInfo Get( int event_home_land_info_no ){
		if( list.ContainsKey( event_home_land_info_no ) ){
			return list[event_home_land_info_no];
		}
		return null;
	}
	
	/// <summary>
	/// Builds a new list on each call, so changes to the returned list do not affect the
	/// dictionary.
	/// </summary>
	public List<DataFormEventHomeLandInfo> ToList(){
		List<DataFormEventHomeLandInfo> retList = new List<DataFormEventHomeLandInfo>();
		
		foreach( KeyValuePair<int, DataFormEventHomeLandInfo> data in list ){
			retList.Add( data.Value );
		}
		
		return retList;
	}
	
	public void Format(){
		list = new Dictionary<int, DataFormEventHomeLandInfo>();
	}
}
