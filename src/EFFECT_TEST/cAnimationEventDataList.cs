/*
 * Holds the events of one named animation and converts them to and from text rows. Load appends
 * one event per row, built by the factory from the row's fifth field, and Sort orders the events
 * by frame. GetEvents, GetSumHit, GetParam and GetExportString read the events list. Clone copies
 * each event, while Copy shares the source's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EFFECT_TEST{
	[Serializable]
	public class cAnimationEventDataList: ICloneable{
		public string anim_name;
		public List<cEventDataComponentBase> events = new List<cEventDataComponentBase>();

		public	cAnimationEventDataList(){}

		public void	Sort(){
			// 정렬
			events.Sort(
				delegate(cEventDataComponentBase x, cEventDataComponentBase y){
					return x.frame.CompareTo( y.frame );
				}												  
			);
		}
		
		/// <summary>
		/// Adds whatever the factory returns, null included, unlike the overload below, which skips
		/// null.
		/// </summary>
		public	cEventDataComponentBase	Add( string event_name ){
			cEventDataComponentBase data = cEventDataComponentFactory.GetComponent( event_name );
			events.Add( data );
			return	data;
		}

		public	void	Add( cEventDataComponentBase data ){
			if ( data != null ){
				events.Add( data );
			}
		}

		public void	Load( string[] strings ){
			// strings[4] is the fifth column, the key that each event's GetExportString writes
			// first, as in "3|Attack|12|Global|effect|...".
			cEventDataComponentBase data = cEventDataComponentFactory.GetComponent( strings[4] );
			if ( data == null ){
				return;
			}
			events.Add( data );
			// The event is added before its fields are loaded, so an exception inside data.Load
			// leaves it in the list.
			data.Load( strings );
		}

		public string	GetParam( string separator ){
			string txt = string.Empty;
			txt += "<" + anim_name + ">\n";
			for ( int i = 0; i < events.Count; i++ ){
				// Lines are numbered from 1 in list order, as in "1 : sound|...".
				txt += (i+1) + " : " + events[i].GetParam( separator );
			}
			return	txt;
		}

		public	List<cEventDataComponentBase> GetEvents( int frame ){
			List<cEventDataComponentBase> list = new List<cEventDataComponentBase>();
			// Scans the whole list and returns a new list on each call, which is empty when no
			// event sits on that frame.
			for ( int i =0; i < events.Count; i++ ){
				if ( events[i].frame == frame ){
					list.Add( events[i] );
				}
			}
			return	list;
		}

		public string	GetExportString( int info_no, string separator ){
			string txt = string.Empty;
			for ( int i = 0; i < events.Count; i++ ){
				// Each row starts with info_no, anim_name, frame and the fixed column "Global". An
				// event whose GetExportString gives only "\n" still leaves this prefix as its row.
				txt += info_no + separator + anim_name + separator + events[i].frame + separator + "Global" + separator;
				txt += events[i].GetExportString( separator );
			}
			return txt;
		}
		
		
		#region ICloneable implementation

		public object Clone ()
		{
			cAnimationEventDataList clone = new cAnimationEventDataList();
			clone.anim_name = anim_name;
			for ( int i = 0; i < events.Count; i++ ){
				// Each event is copied through its own Clone, so edits to the copy don't reach the
				// source. Null slots stay null.
				clone.events.Add( events[i] != null ? (cEventDataComponentBase)events[i].Clone() : null );
			}
			return	clone;
		}

		#endregion

		public void	Copy( cAnimationEventDataList source ){
			anim_name = source.anim_name;
			// The list itself is shared, so adding or removing events through either object
			// changes both.
			events = source.events;
		}

		/// <summary>
		/// 모든 Hit 의 합을 리턴 한다. 
		/// </summary>
		public	float	GetSumHit(){
			float sum = 0f;
			// Only cEventDataHit events count. For example, hits of 0.4 and 0.6 plus one sound
			// event give 1.0, and an empty list gives 0.
			for ( int i = 0; i < events.Count; i++ ){
				if ( events[i] is cEventDataHit ){
					cEventDataHit hit = events[i] as cEventDataHit;
					sum += hit.hit;
				}
			}
			return	sum;
		}

	}

}
