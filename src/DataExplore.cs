/*
 * Holds exploration entries keyed by local_search_info_no and offers views filtered by region and
 * danger level. ToListBySearchLevelAndRegion builds on toRegionList, so its input is first
 * filtered by region and sorted by level before being narrowed to one level and re-sorted by
 * mercenary grade.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataExplore :
	IZenreroData
{
	/// <summary>
	/// The dictionary is exposed read-only through list, but Format swaps in a new dictionary, so a
	/// reference taken earlier keeps the old data.
	/// </summary>
	private Dictionary<int,DataFormExplore>			_dic = new Dictionary<int,DataFormExplore>();

	/// <summary>
	/// データ一覧リスト
	/// </summary>
	public Dictionary<int,DataFormExplore> list{
		get{
			return _dic;	
		}
	}

	/// <summary>
	/// クラスの識別に必要な情報を読み込む
	/// </summary>
	public void loadItemInfo(){
	}
		
	/// <summary>
	/// 情報の登録
	/// </summary>
	/// <param name='info'>挿入データ</param>
	/// <returns>挿入成功でtrue</returns>
	public bool Add( DataFormExplore info ){
		
		// データの上書き禁止
		if( _dic.ContainsKey( info.local_search_info_no ) ){
			return false;
		}
		
		_dic.Add( info.local_search_info_no, info ); // 末尾に挿入

		return true;
	}
	
	/// <summary>
	/// 情報の取得
	/// </summary>
	public DataFormExplore Get( int info_no)
	{
		if(!_dic.ContainsKey(info_no)){
			return null;
		}
		return _dic[info_no];
	}
	
	/// <summary>
	/// リージョン一致のデータを返す
	/// </summary>
	public DataFormExplore GetRegionBasic( int region_no)
	{
		// Returns the first entry with the region in the dictionary's enumeration order, or null
		// when none matches.
		foreach( var data in _dic ){
			if( data.Value.local_search_region == region_no){
				return data.Value;
			}
		}
		return null;
	}
	
	/// <summary>
	/// リスト変換
	/// </summary>
	public List<DataFormExplore> toList()
	{
		List<DataFormExplore> ret_list = new List<DataFormExplore>();
		
		foreach( var data in _dic ){
			ret_list.Add( data.Value );
		}
		
		return ret_list;
	}
	
	//リージョン別の危険度別に登録されたリストの取得処理
	public List<DataFormExplore> toRegionList( int region_no)
	{
		List<DataFormExplore> ret_list = new List<DataFormExplore>();
		
		foreach( var data in _dic ){
			//設定された地方が設定されたエリアと一致したらリストに追加する
			if(data.Value.local_search_region == region_no){
				ret_list.Add( data.Value );
			}
		}

		// Sorts ascending by local_search_level. For example, levels 3, 1, 2 come back as 1, 2, 3.
		ret_list.Sort( delegate(DataFormExplore x,DataFormExplore y){
			return x.local_search_level.CompareTo(y.local_search_level);
		});
		
		return ret_list;
	}
	/// <summary>
	/// 危険度指定したリストを返す関数
	/// </summary>
	/// <returns>The by search level and region.</returns>
	/// <param name="search_level">Search_level.</param>
	/// <param name="search_region">Search_region.</param>
	public List<DataFormExplore> ToListBySearchLevelAndRegion( int search_level,int search_region){
		List<DataFormExplore> ret_list = new List<DataFormExplore>();


		List<DataFormExplore> temp_list = new List<DataFormExplore>();

		// The list created just above is discarded and replaced by the region-filtered,
		// level-sorted list.
		temp_list = toRegionList(search_region);// リージョン指定

		for(int i=0;i<temp_list.Count;i++){

			//level指定
			if( temp_list[i].local_search_level == search_level ){
				ret_list.Add(temp_list[i]);// 調査したいデータリストに格納する
			}
		}

		// 傭兵のランク順にソート
		ret_list.Sort((x,y)=>x.mercenary_grade.CompareTo(y.mercenary_grade));

		return ret_list;
	}
	
	/// <summary>
	/// テーブルの初期化
	/// </summary>
	public void Format(){
		_dic = new Dictionary<int, DataFormExplore>();
	}
}
