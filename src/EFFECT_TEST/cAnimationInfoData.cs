// The event lists of one animation_info_no, one list per animation name.
using System.Collections.Generic;

namespace EFFECT_TEST{
	public class cAnimationInfoData {

		public int animation_info_no;
		public List<cAnimationEventDataList> anim_list = new List<cAnimationEventDataList>();

		public void	Sort(){
			anim_list.Sort(
				delegate(cAnimationEventDataList x, cAnimationEventDataList y){
					return string.CompareOrdinal( x.anim_name, y.anim_name );
				}
			);
			for ( int i = 0; i < anim_list.Count; i++ ){
				anim_list[i].Sort();
			}
		}

		/// <summary>
		/// Column 1 is the animation name; the row goes to that animation's list, made on first use.
		/// </summary>
		public void	Load( string[] strings ){
			GetEventDataList( strings[1] ).Load( strings );
		}

		private cAnimationEventDataList	GetEventDataList( string anim_name ){
			for ( int i = 0; i < anim_list.Count; i++ ){
				if ( anim_list[i].anim_name == anim_name ){
					return anim_list[i];
				}
			}
			cAnimationEventDataList list = new cAnimationEventDataList();
			list.anim_name = anim_name;
			anim_list.Add( list );
			return list;
		}

		public string	GetParam( string separator ){
			string txt = "[" + animation_info_no + "]\n";
			for ( int i = 0; i < anim_list.Count; i++ ){
				txt += anim_list[i].GetParam( separator );
			}
			return txt;
		}

		public string	GetExportString( string separator ){
			string txt = string.Empty;
			for ( int i = 0; i < anim_list.Count; i++ ){
				txt += anim_list[i].GetExportString( animation_info_no, separator );
			}
			return txt;
		}
	}
}
