// One hero's attached effects: prefab name, bone, local position/rotation and scale.
using System.Collections.Generic;

public class cHeroEffectDataInfo
{
	public class Effect
	{
		public string effect_name;
		public string bone_name;
		public double px, py, pz;
		public double rx, ry, rz;
		public double scale;
	}

	public int hero_info_no;
	public List<Effect> effects = new List<Effect>();
}
