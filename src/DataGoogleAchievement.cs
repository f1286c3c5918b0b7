/*
 * Keeps Google Play achievement definitions keyed by info_no and, for a given type, reports
 * progress on every matching achievement through PlayGamesPlatform.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class DataGoogleAchievement {
	private Dictionary<int, DataFormGoogleAchievement> list = new Dictionary<int, DataFormGoogleAchievement>();
	
	public bool Add( DataFormGoogleAchievement form ){
		
		if( list.ContainsKey( form.info_no ) ){
			return false;
		}
		
		list.Add( form.info_no , form);
		
		return true;
	}
	
	/// <summary>
	/// タイプによって実績の取得
	/// </summary>
	/// <returns>The data row by type.</returns>
	/// <param name="type">Type.</param>
	public List<DataFormGoogleAchievement> GetList( int type ){
		// Collects every achievement whose type matches, in the dictionary's enumeration order.
		List<DataFormGoogleAchievement> data_list = new List<DataFormGoogleAchievement>();
		
		foreach( KeyValuePair<int, DataFormGoogleAchievement> pair in list ){
			
			if( pair.Value.type == type ){
				data_list.Add(pair.Value);
			}
		}
		
		return data_list;
	}
	
	/// <summary>
	/// ここから更新
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="step">Step.</param>
	public void QueryUpdateType( int type, int step ){
		// タイプ別で指定された回数を取る
		
		// タイプから成長値のリストを取得
		List<DataFormGoogleAchievement> data_list = GetList(type);
			
		// 取得した実績をstepずつ増やす
		for( int i=0;i<data_list.Count;i++ ){

			// An achievement with max_step 1 is reported at 100.0 percent progress in a single
			// call. Any other achievement is incremented by step. Both callbacks ignore the
			// success flag.
			DataFormGoogleAchievement data = data_list[i];

			//進捗数で１回だけのものはmax_stepが１となる
			if(data.max_step == 1){
			
				PlayGamesPlatform.Instance.ReportProgress(data.key,100.0,(bool success)=>{
				});
			}else{
				PlayGamesPlatform.Instance.IncrementAchievement(data.key, step, (bool success)=>{

				});
			}
		}
	}
}
