// Makes the event object for an event name (the first key of a row); null for unknown names.
namespace EFFECT_TEST{
	public class cEventDataComponentFactory {

		public static cEventDataComponentBase	GetComponent( string event_name ){
			switch( event_name ){
			case "effect":			return new cEventDataEffect();
			case "create":			return new cEventDataCreate();
			case "destroy":			return new cEventDataDestroy();
			case "show":			return new cEventDataShow();
			case "hide":			return new cEventDataHide();
			case "sound":			return new cEventDataSound();
			case "material_set":	return new cEventDataMaterialSet();
			case "material_unset":	return new cEventDataMaterialUnset();
			case "shader_set":		return new cEventDataShaderSet();
			case "shader_unset":	return new cEventDataShaderUnset();
			case "timescale":		return new cEventDataTimescale();
			case "hit":				return new cEventDataHit();
			}
			return null;
		}
	}
}
