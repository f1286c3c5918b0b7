// Hit event of an animation: the share of the attack's damage dealt on this frame.
using System;

namespace EFFECT_TEST{
	[Serializable]
	public class cEventDataHit : cEventDataComponentBase	{

		public float hit = 0f;							// 데미지 비율

		protected override void	SetData( string key , string val ){
			switch(key){
			case "hit":
				this.hit = float.Parse( val );
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "hit"		+ separator + this.hit	+ separator;
			txt += "\n";
			return txt;
		}

		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			txt = "hit"		+ separator + this.hit	+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataHit new_clone = new cEventDataHit();
			new_clone.frame			= this.frame;
			new_clone.hit			= this.hit;
			return	new_clone;
		}
	}
}
