/*
 * Defines the event kinds an animation can carry; each holds its own fields and converts them to
 * and from text. Each kind fills one field per key in SetData, and writes "key, separator, value,
 * separator" pairs plus a newline in GetParam. GetExportString writes the same pairs, but the last
 * value ends with the newline instead of a separator. Most kinds export only "\n" when their
 * leading field is empty, and several store default values into their own fields before writing.
 * Clone returns a new object of the same kind, with frame and the fields the class declares
 * copied.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace EFFECT_TEST{
	/// <summary>
	/// Effect event: an effect path with a lifetime, a target, a bone, and a position, rotation and
	/// scale offset. The scale fields start at 1, so an effect with no scale keys keeps unit scale.
	/// </summary>
	[Serializable]
	public class cEventDataEffect : cEventDataComponentBase	{

		public string effect = null;						// 이펙트 파일 경로
		public string create_name = null;					// 이펙트 이름
		public int lifetime = 0;							// 지속 시간
		public string target = null;						// 소환 대상 ()
		public string bone = null;							// 부착될 본 ()
		public float px = 0f;								// 위치 x
		public float py = 0f;								// 위치 y
		public float pz = 0f;								// 위치 z
		public float rx = 0f;								// 회전 x
		public float ry = 0f;								// 회전 y
		public float rz = 0f;								// 회전 z
		public float sx = 1f;								// 스케일 x
		public float sy = 1f;								// 스케일 y
		public float sz = 1f;								// 스케일 z

		/// <summary>
		/// Sets the field named by key and ignores unknown keys. Numbers go through int.Parse and
		/// float.Parse, which throw on text that is not a number in the current culture's format.
		/// </summary>
		protected override void	SetData( string key , string val ){
			switch(key){
			case "effect":
				this.effect = val;
				break;
			case "create_name":
				this.create_name = val;
				break;
			case "lifetime":
				this.lifetime = int.Parse( val );
				break;
			case "target":
				this.target = val;
				break;
			case "bone":
				this.bone = val;
				break;
			case "px":
				this.px = float.Parse( val );
				break;
			case "py":
				this.py = float.Parse( val );
				break;
			case "pz":
				this.pz = float.Parse( val );
				break;
			case "rx":
				this.rx = float.Parse( val );
				break;
			case "ry":
				this.ry = float.Parse( val );
				break;
			case "rz":
				this.rz = float.Parse( val );
				break;
			case "sx":
				this.sx = float.Parse( val );
				break;
			case "sy":
				this.sy = float.Parse( val );
				break;
			case "sz":
				this.sz = float.Parse( val );
				break;
			case "scale":
				// "scale" sets all three axes at once. A later sx, sy or sz key overrides just
				// that axis, so scale 2 followed by sy 3 gives 2, 3, 2.
				this.sx = this.sy = this.sz = float.Parse( val );
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			// Null strings join as empty text, so with "|" as the separator an unset create_name
			// shows as "create_name||".
			txt = "effect"				+ separator + this.effect			+ separator;
			txt += "create_name"		+ separator + this.create_name		+ separator;
			txt += "lifetime"			+ separator + this.lifetime			+ separator;
			txt += "target"				+ separator + this.target			+ separator;
			txt += "bone"				+ separator + this.bone				+ separator;
			txt += "px"					+ separator + this.px				+ separator;
			txt += "py"					+ separator + this.py				+ separator;
			txt += "pz"					+ separator + this.pz				+ separator;
			txt += "rx"					+ separator + this.rx				+ separator;
			txt += "ry"					+ separator + this.ry				+ separator;
			txt += "rz"					+ separator + this.rz				+ separator;
			txt += "sx"					+ separator + this.sx				+ separator;
			txt += "sy"					+ separator + this.sy				+ separator;
			txt += "sz"					+ separator + this.sz				+ separator;
			txt += "\n";
			return txt;
		}
		
		/// <summary>
		/// With "|" as the separator and only effect set to A, the row is
		/// "effect|A|create_name||lifetime|0|target|me|bone|Freeze Bip01
		/// Spine1|px|0|py|0|pz|0|rx|0|ry|0|rz|0|sx|1|sy|1|sz|1" followed by a newline. "scale" is
		/// never written; the three axes always appear separately.
		/// </summary>
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// Without an effect path only a newline is written, which leaves the caller's prefix
			// as an otherwise empty row.
			if ( string.IsNullOrEmpty( this.effect ) ){
				return global_data;
			}
			// These defaults are stored on the object, so after one export, GetParam and Clone
			// also see "me" and the default bone.
			if ( string.IsNullOrEmpty( target ) ){
				this.target = "me";
			}
			if ( string.IsNullOrEmpty( bone ) ){
				this.bone = "Freeze Bip01 Spine1";
			}
			txt = "effect"				+ separator + this.effect			+ separator;
			txt += "create_name"		+ separator + this.create_name		+ separator;
			txt += "lifetime"			+ separator + this.lifetime			+ separator;
			txt += "target"				+ separator + this.target			+ separator;
			txt += "bone"				+ separator + this.bone				+ separator;
			txt += "px"					+ separator + this.px				+ separator;
			txt += "py"					+ separator + this.py				+ separator;
			txt += "pz"					+ separator + this.pz				+ separator;
			txt += "rx"					+ separator + this.rx				+ separator;
			txt += "ry"					+ separator + this.ry				+ separator;
			txt += "rz"					+ separator + this.rz				+ separator;
			txt += "sx"					+ separator + this.sx				+ separator;
			txt += "sy"					+ separator + this.sy				+ separator;
			// The last pair ends with the newline instead of a separator, while GetParam keeps a
			// trailing separator before its newline.
			txt += "sz"					+ separator + this.sz				+ global_data;

			return txt;
		}

		/// <summary>
		/// The copy shares its strings with the source; this works as a copy because .NET strings
		/// are immutable.
		/// </summary>
		public override object	Clone(){
			cEventDataEffect new_clone = new cEventDataEffect();
			new_clone.frame			= this.frame;
			new_clone.effect		= this.effect;
			new_clone.create_name	= this.create_name;
			new_clone.lifetime		= this.lifetime;
			new_clone.target		= this.target;
			new_clone.bone			= this.bone;
			new_clone.px			= this.px;
			new_clone.py			= this.py;
			new_clone.pz			= this.pz;
			new_clone.rx			= this.rx;
			new_clone.ry			= this.ry;
			new_clone.rz			= this.rz;
			new_clone.sx			= this.sx;
			new_clone.sy			= this.sy;
			new_clone.sz			= this.sz;
			return	new_clone;
		}

	}

	/// <summary>
	/// Create event: the same layout and defaults as the effect event, keyed by "create", with an
	/// object path in place of the effect path.
	/// </summary>
	[Serializable]
	public class cEventDataCreate : cEventDataComponentBase	{

		public string create = null;						// 오브젝트 경로
		public string create_name = null;					// 오브젝트 이름
		public int lifetime = 0;							// 지속 시간
		public string target = null;						// 소환 대상 ()
		public string bone = null;							// 부착될 본 ()
		public float px = 0f;								// 위치 x
		public float py = 0f;								// 위치 y
		public float pz = 0f;								// 위치 z
		public float rx = 0f;								// 회전 x
		public float ry = 0f;								// 회전 y
		public float rz = 0f;								// 회전 z
		public float sx = 1f;								// 스케일 x
		public float sy = 1f;								// 스케일 y
		public float sz = 1f;								// 스케일 z

		/// <summary>
		/// Handles keys like the effect event, except that the path key is "create". "scale" again
		/// sets sx, sy and sz together.
		/// </summary>
		protected override void	SetData( string key , string val ){
			switch(key){
			case "create":
				this.create = val;
				break;
			case "create_name":
				this.create_name = val;
				break;
			case "lifetime":
				this.lifetime = int.Parse( val );
				break;
			case "target":
				this.target = val;
				break;
			case "bone":
				this.bone = val;
				break;
			case "px":
				this.px = float.Parse( val );
				break;
			case "py":
				this.py = float.Parse( val );
				break;
			case "pz":
				this.pz = float.Parse( val );
				break;
			case "rx":
				this.rx = float.Parse( val );
				break;
			case "ry":
				this.ry = float.Parse( val );
				break;
			case "rz":
				this.rz = float.Parse( val );
				break;
			case "sx":
				this.sx = float.Parse( val );
				break;
			case "sy":
				this.sy = float.Parse( val );
				break;
			case "sz":
				this.sz = float.Parse( val );
				break;
			case "scale":
				this.sx = this.sy = this.sz = float.Parse( val );
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "create"				+ separator + this.create			+ separator;
			txt += "create_name"		+ separator + this.create_name		+ separator;
			txt += "lifetime"			+ separator + this.lifetime			+ separator;
			txt += "target"				+ separator + this.target			+ separator;
			txt += "bone"				+ separator + this.bone				+ separator;
			txt += "px"					+ separator + this.px				+ separator;
			txt += "py"					+ separator + this.py				+ separator;
			txt += "pz"					+ separator + this.pz				+ separator;
			txt += "rx"					+ separator + this.rx				+ separator;
			txt += "ry"					+ separator + this.ry				+ separator;
			txt += "rz"					+ separator + this.rz				+ separator;
			txt += "sx"					+ separator + this.sx				+ separator;
			txt += "sy"					+ separator + this.sy				+ separator;
			txt += "sz"					+ separator + this.sz				+ separator;
			txt += "\n";
			return txt;
		}
		
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// An empty object path exports only a newline. Otherwise target and bone get the same
			// stored defaults as in the effect event.
			if ( string.IsNullOrEmpty( this.create ) ){
				return global_data;
			}
			if ( string.IsNullOrEmpty( target ) ){
				this.target = "me";
			}
			if ( string.IsNullOrEmpty( bone ) ){
				this.bone = "Freeze Bip01 Spine1";
			}
			txt = "create"				+ separator + this.create				+ separator;
			txt += "create_name"		+ separator + this.create_name			+ separator;
			txt += "lifetime"			+ separator + this.lifetime				+ separator;
			txt += "target"				+ separator + this.target				+ separator;
			txt += "bone"				+ separator + this.bone					+ separator;
			txt += "px"					+ separator + this.px					+ separator;
			txt += "py"					+ separator + this.py					+ separator;
			txt += "pz"					+ separator + this.pz					+ separator;
			txt += "rx"					+ separator + this.rx					+ separator;
			txt += "ry"					+ separator + this.ry					+ separator;
			txt += "rz"					+ separator + this.rz					+ separator;
			txt += "sx"					+ separator + this.sx					+ separator;
			txt += "sy"					+ separator + this.sy					+ separator;
			// Ends the row with the newline instead of a separator, as in "...|sz|1\n".
			txt += "sz"					+ separator + this.sz					+ global_data;

			return txt;
		}

		public override object	Clone(){
			cEventDataCreate new_clone = new cEventDataCreate();
			new_clone.frame			= this.frame;
			new_clone.create		= this.create;
			new_clone.create_name	= this.create_name;
			new_clone.lifetime		= this.lifetime;
			new_clone.target		= this.target;
			new_clone.bone			= this.bone;
			new_clone.px			= this.px;
			new_clone.py			= this.py;
			new_clone.pz			= this.pz;
			new_clone.rx			= this.rx;
			new_clone.ry			= this.ry;
			new_clone.rz			= this.rz;
			new_clone.sx			= this.sx;
			new_clone.sy			= this.sy;
			new_clone.sz			= this.sz;
			return	new_clone;
		}

	}

	/// <summary>
	/// Destroy event: the name of the effect or object to remove, and its target.
	/// </summary>
	[Serializable]
	public class cEventDataDestroy : cEventDataComponentBase	{

		public string destroy = null;						// 이펙트/오브젝트 이름
		public string target = null;						// 소환 대상 ()

		protected override void	SetData( string key , string val ){
			switch(key){
			case "destroy":
				this.destroy = val;
				break;
			case "target":
				this.target = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "destroy"		+ separator + this.destroy	+ separator;
			txt += "target"		+ separator + this.target	+ separator;
			txt += "\n";
			return txt;
		}
		
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// Without a name only a newline is written. An empty target is saved as "me" before
			// writing, so the row reads "destroy|name|target|me\n" with "|" as the separator.
			if ( string.IsNullOrEmpty( this.destroy ) ){
				return global_data;
			}
			if ( string.IsNullOrEmpty( target ) ){
				this.target = "me";
			}
			txt = "destroy"		+ separator + this.destroy	+ separator;
			txt += "target"	+ separator + this.target			+ global_data;

			return txt;
		}

		public override object	Clone(){
			cEventDataDestroy new_clone = new cEventDataDestroy();
			new_clone.frame			= this.frame;
			new_clone.destroy		= this.destroy;
			new_clone.target		= this.target;
			return	new_clone;
		}

	}

	/// <summary>
	/// Show event, holding the two names given by the show and renderer keys.
	/// </summary>
	[Serializable]
	public class cEventDataShow : cEventDataComponentBase	{

		public string show = null;			// 스킨메쉬랜더러 이름
		public string renderer = null;			// 랜더러 이름

		protected override void	SetData( string key , string val ){
			switch(key){
			case "show":
				this.show = val;
				break;
			case "renderer":
				this.renderer = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "show"		+ separator + this.show	+ separator;
			txt += "renderer"		+ separator + this.renderer	+ separator;
			txt += "\n";
			return txt;
		}
		
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			if ( string.IsNullOrEmpty( this.show ) ){
				return global_data;
			}
			// Storing string.Empty leaves the text unchanged, since a null would also join as
			// empty; it only makes the field non-null afterwards.
			if ( string.IsNullOrEmpty( renderer ) ){
				this.renderer = string.Empty;
			}
			txt = "show"		+ separator + this.show		+ separator;
			txt += "renderer"	+ separator + this.renderer	+ global_data;

			return txt;
		}

		public override object	Clone(){
			cEventDataShow new_clone = new cEventDataShow();
			new_clone.frame		= this.frame;
			new_clone.show		= this.show;
			new_clone.renderer	= this.renderer;
			return	new_clone;
		}

	}

	/// <summary>
	/// Hide event, with the same layout as the show event under the hide key.
	/// </summary>
	[Serializable]
	public class cEventDataHide : cEventDataComponentBase	{

		public string hide = null;									// 스킨메쉬랜더러 이름
		public string renderer = null;			// 랜더러 이름
		
		protected override void	SetData( string key , string val ){
			switch(key){
			case "hide":
				this.hide = val;
				break;
			case "renderer":
				this.renderer = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "hide"			+ separator + this.hide		+ separator;
			txt += "renderer"		+ separator + this.renderer	+ separator;
			txt += "\n";
			return txt;
		}

		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// An empty hide name exports only a newline. Otherwise the row is
			// "hide|name|renderer|", then the renderer name and the newline.
			if ( string.IsNullOrEmpty( this.hide ) ){
				return global_data;
			}
			if ( string.IsNullOrEmpty( renderer ) ){
				this.renderer = string.Empty;
			}
			txt = "hide"		+ separator + this.hide		+ separator;
			txt += "renderer"	+ separator + this.renderer	+ global_data;

			return txt;
		}

		public override object	Clone(){
			cEventDataHide new_clone = new cEventDataHide();
			new_clone.frame		= this.frame;
			new_clone.hide		= this.hide;
			new_clone.renderer	= this.renderer;
			return	new_clone;
		}
	}

	/// <summary>
	/// Sound event with up to five sound entries.
	/// </summary>
	[Serializable]
	public class cEventDataSound : cEventDataComponentBase	{

		public string sound = null;						// 사운드파일경로
		public string sound2 = null;						
		public string sound3 = null;						
		public string sound4 = null;						
		public string sound5 = null;						

		protected override void	SetData( string key , string val ){
			switch(key){
			case "sound":
				this.sound = val;
				break;
			case "sound2":
				this.sound2 = val;
				break;
			case "sound3":
				this.sound3 = val;
				break;
			case "sound4":
				this.sound4 = val;
				break;
			case "sound5":
				this.sound5 = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "sound"		+ separator + this.sound	+ separator;
			txt += "sound2"		+ separator + this.sound2	+ separator;
			txt += "sound3"		+ separator + this.sound3	+ separator;
			txt += "sound4"		+ separator + this.sound4	+ separator;
			txt += "sound5"		+ separator + this.sound5	+ separator;
			txt += "\n";
			return txt;
		}

		/// <summary>
		/// No field is checked here, so a sound event with every field null still writes each key:
		/// "sound||sound2||sound3||sound4||sound5|" plus a newline.
		/// </summary>
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			txt = "sound"		+ separator + this.sound	+ separator;
			txt += "sound2"		+ separator + this.sound2	+ separator;
			txt += "sound3"		+ separator + this.sound3	+ separator;
			txt += "sound4"		+ separator + this.sound4	+ separator;
			txt += "sound5"		+ separator + this.sound5	+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataSound new_clone = new cEventDataSound();
			new_clone.frame		= this.frame;
			new_clone.sound		= this.sound;
			new_clone.sound2	= this.sound2;
			new_clone.sound3	= this.sound3;
			new_clone.sound4	= this.sound4;
			new_clone.sound5	= this.sound5;
			return	new_clone;
		}
	}

	/// <summary>
	/// Material set event, whose keys differ from its field names.
	/// </summary>
	[Serializable]
	public class cEventDataMaterialSet : cEventDataComponentBase	{

		public string material_name = null;
		public string mesh_name = null;
		public string target_name = null;

		/// <summary>
		/// Key "material_set" fills material_name, "mesh" fills mesh_name and "name" fills
		/// target_name. The writers below emit the same three keys.
		/// </summary>
		protected override void	SetData( string key , string val ){
			switch(key){
			case "material_set":
				this.material_name = val;
				break;
			case "mesh":
				this.mesh_name = val;
				break;
			case "name":
				this.target_name = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "material_set"	+ separator + this.material_name	+ separator;
			txt += "mesh"			+ separator + this.mesh_name		+ separator;
			txt += "name"			+ separator + this.target_name		+ separator;
			txt += "\n";
			return txt;
		}

		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// Without a material name only a newline is exported. Mesh and name are written even
			// when they are null.
			if (string.IsNullOrEmpty(material_name)){
				return global_data;
			}
			txt = "material_set"		+ separator + this.material_name	+ separator;
			txt += "mesh"		+ separator + this.mesh_name		+ separator;
			txt += "name"			+ separator + this.target_name		+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataMaterialSet new_clone = new cEventDataMaterialSet();
			new_clone.frame			= this.frame;
			new_clone.material_name	= this.material_name;
			new_clone.mesh_name		= this.mesh_name;
			new_clone.target_name	= this.target_name;
			return	new_clone;
		}
	}

	/// <summary>
	/// Material unset event: the value of its "material_unset" key is stored as target_name, next
	/// to a mesh name.
	/// </summary>
	public class cEventDataMaterialUnset : cEventDataComponentBase	{

		public string mesh_name = null;
		public string target_name = null;

		protected override void	SetData( string key , string val ){
			switch(key){
			case "material_unset":
				this.target_name = val;
				break;
			case "mesh":
				this.mesh_name = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "material_unset"	+ separator + this.target_name		+ separator;
			txt += "mesh"			+ separator + this.mesh_name		+ separator;
			txt += "\n";
			return txt;
		}
		
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// The check is on target_name, the value written right after "material_unset".
			if ( string.IsNullOrEmpty( target_name ) ){
				return global_data;
			}
			txt = "material_unset"	+ separator + this.target_name		+ separator;
			txt += "mesh"			+ separator + this.mesh_name		+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataMaterialUnset new_clone = new cEventDataMaterialUnset();
			new_clone.frame			= this.frame;
			new_clone.mesh_name		= this.mesh_name;
			new_clone.target_name	= this.target_name;
			return	new_clone;
		}
	}

	/// <summary>
	/// Shader set event with a shader name, a property name and a texture name.
	/// </summary>
	[Serializable]
	public class cEventDataShaderSet : cEventDataComponentBase	{

		public string shader_name = null;
		public string property_name = null;
		public string texture_name = null;

		protected override void	SetData( string key , string val ){
			switch(key){
			case "shader_set":
				this.shader_name = val;
				break;
			case "property":
				this.property_name = val;
				break;
			case "texture":
				this.texture_name = val;
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "shader_set"	+ separator + this.shader_name		+ separator;
			txt += "property"	+ separator + this.property_name	+ separator;
			txt += "texture"	+ separator + this.texture_name		+ separator;
			txt += "\n";
			return txt;
		}

		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// Without a shader name only a newline is exported.
			if (string.IsNullOrEmpty(shader_name)){
				return global_data;
			}
			txt = "shader_set"		+ separator + this.shader_name		+ separator;
			txt += "property"		+ separator + this.property_name	+ separator;
			txt += "texture"		+ separator + this.texture_name		+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataShaderSet new_clone = new cEventDataShaderSet();
			new_clone.frame			= this.frame;
			new_clone.shader_name	= this.shader_name;
			new_clone.property_name		= this.property_name;
			new_clone.texture_name	= this.texture_name;
			return	new_clone;
		}
	}

	/// <summary>
	/// Shader unset event, which holds no data of its own beyond frame.
	/// </summary>
	public class cEventDataShaderUnset : cEventDataComponentBase	{

		/// <summary>
		/// Every key is ignored, since this event has no fields to fill.
		/// </summary>
		protected override void	SetData( string key , string val ){

		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			// The key is written again as its own value, so the row still forms a key and value
			// pair: "shader_unset|shader_unset|".
			txt = "shader_unset"	+ separator + "shader_unset"		+ separator;
			txt += "\n";
			return txt;
		}
		
		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// Always exported, as "shader_unset|shader_unset\n" with "|" as the separator.
			txt = "shader_unset"	+ separator + "shader_unset"		+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataShaderUnset new_clone = new cEventDataShaderUnset();
			new_clone.frame			= this.frame;
			return	new_clone;
		}
	}

	/// <summary>
	/// Timescale event; timescale stays 1 when the text gives no value.
	/// </summary>
	public class cEventDataTimescale : cEventDataComponentBase	{

		public float timescale = 1f;

		protected override void	SetData( string key , string val ){
			switch(key){
			case "timescale":
				// float.Parse throws on text that is not a number, as with the other numeric
				// fields.
				this.timescale = float.Parse( val );
				break;
			}
		}

		public override string	GetParam( string separator ){
			string txt = string.Empty;
			txt = "timescale"		+ separator + this.timescale	+ separator;
			txt += "\n";
			return txt;
		}

		public override string	GetExportString( string separator ){
			string global_data = "\n";
			string txt = string.Empty;
			// There is no check here, so the default is exported as "timescale|1\n".
			txt = "timescale"		+ separator + this.timescale	+ global_data;
			return txt;
		}

		public override object	Clone(){
			cEventDataTimescale new_clone = new cEventDataTimescale();
			new_clone.frame			= this.frame;
			new_clone.timescale		= this.timescale;
			return	new_clone;
		}
	}
}
