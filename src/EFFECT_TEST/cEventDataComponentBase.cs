// Base of one animation event row of animation_event.txt: its frame plus the key/value pairs of its kind.
using System;

namespace EFFECT_TEST{
	[Serializable]
	public abstract class cEventDataComponentBase : ICloneable {

		public int frame = 0;

		/// <summary>
		/// Row layout: info_no | anim_name | frame | "Global" | key | value | key | value ...
		/// </summary>
		public void	Load( string[] strings ){
			this.frame = int.Parse( strings[2] );
			for ( int i = 4; i + 1 < strings.Length; i += 2 ){
				SetData( strings[i], strings[i+1] );
			}
		}

		protected abstract void	SetData( string key , string val );
		public abstract string	GetParam( string separator );
		public abstract string	GetExportString( string separator );
		public abstract object	Clone();
	}
}
