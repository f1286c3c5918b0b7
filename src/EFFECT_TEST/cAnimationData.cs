/*
 * Builds and holds the animation event table from pipe-separated text. Load splits the text into
 * lines and fields, picks one cAnimationInfoData by the number in the first field, and hands it
 * the whole row to parse. GetInfoData finds or creates entries in info_list, the only shared
 * state, so rows with the same number build up in one entry. Sort, GetParam and GetExportString
 * then walk info_list in order and join what each entry returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace EFFECT_TEST
{
	public class cAnimationData{

		public List<cAnimationInfoData> info_list = new List<cAnimationInfoData>();

		public	cAnimationData(){}

		/// <summary>
		/// Orders entries by animation_info_no, ascending, then has each entry sort its own
		/// contents. List.Sort is not stable, so entries with equal numbers may trade places.
		/// </summary>
		public void	Sort(){
			// 정렬
			info_list.Sort(
				delegate(cAnimationInfoData x, cAnimationInfoData y){
					return x.animation_info_no.CompareTo( y.animation_info_no );
				}												  
			);
			for ( int i = 0; i < info_list.Count; i++ ){
				info_list[i].Sort();
			}
		}

		public	void	Load( string txt ){
			// Clearing first means Load replaces the table instead of merging into it, and a load
			// that fails partway leaves the table empty or partial.
			info_list.Clear();
			
			string[] lines = GetLineStrings( txt );
			foreach( string line in lines ){
				// Splitting keeps empty strings, so blank lines and the empty tail after a final
				// newline arrive here and are skipped.
				if(string.IsNullOrEmpty( line )){
					continue;
				}
				string[] strings = GetString( line );
				// int.Parse throws on a first field that is not a number, which ends the whole
				// load.
				int animation_info_no = int.Parse( strings[0] );
				cAnimationInfoData data = GetInfoData( animation_info_no );
				// A null entry means the hero lookup gave nothing, and the row is dropped.
				if ( data != null ){
					data.Load( strings );
				}
			}
		}

		/// <summary>
		/// Maps info_no to its hero record's animation_info_no and returns the entry with that
		/// number, adding a new entry when none matches. For example, info_no 101 and 102 whose
		/// hero records both carry animation_info_no 7 share one entry. Any exception during the
		/// scan returns null at once.
		/// </summary>
		public cAnimationInfoData	GetInfoData( int info_no ){
			for ( int i = 0; i < info_list.Count; i++ ){
				try{
					if ( info_list[i].animation_info_no == cDataUtil.GetDataFormHero(info_no).animation_info_no){
						return info_list[i];
					}
				}catch (System.Exception){
					return null;
				}
			}
			cAnimationInfoData new_data = null;
			DataFormHero heroData = cDataUtil.GetDataFormHero(info_no);
			if (heroData != null){

				new_data = new cAnimationInfoData();
				new_data.animation_info_no = cDataUtil.GetDataFormHero(info_no).animation_info_no;
				info_list.Add( new_data );
			}
			return	new_data;
		}

		protected	string[] GetLineStrings( string txt ){
			// Turns CRLF into LF before splitting, but a lone CR stays inside the line text.
			string str = txt.Replace( "\r\n", "\n");
			return str.Split( new string[]{ "\n" }, System.StringSplitOptions.None );
		}

		protected	string[] GetString( string	txt ){
			// Only NULL written in these three spellings right after a pipe becomes 0. So
			// "5|NULL|x" gives ["5","0","x"], while a NULL in the first field is kept as it is.
			txt = txt.Replace( "|NULL", "|0" );
			txt = txt.Replace( "|null", "|0" );
			txt = txt.Replace( "|Null", "|0" );
			return	txt.Split( new string[]{ "|" }, System.StringSplitOptions.None );
		}

		public string	GetParam( string separator, int info_no=-1 ){
			string txt = string.Empty;
			// A negative info_no joins every entry. Any other value goes through GetInfoData,
			// which can add an empty entry as a side effect.
			if ( info_no < 0 ){
				for ( int i = 0; i < info_list.Count; i++ ){
					txt += info_list[i].GetParam( separator );
				}
			}else{
				cAnimationInfoData data = GetInfoData( info_no );
				if ( data != null ){
					txt = data.GetParam( separator );
				}
			}
			return	txt;
		}

		public string	GetExportString( string speparator ){
			string txt = string.Empty;
			for ( int i = 0; i < info_list.Count; i++ ){
				txt += info_list[i].GetExportString( speparator );
			}
			return	txt;
		}
	}

}
