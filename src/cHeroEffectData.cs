// Per-hero attached effects (hero_effect): rows of
// hero_info_no|effect_name|bone_name|px|py|pz|rx|ry|rz|scale, several rows per hero.
using System.Collections.Generic;
using System.Globalization;

public class cHeroEffectData
{
	/// <summary>
	/// Keyed by hero_info_no. Each info collects all of that hero's rows in file order.
	/// </summary>
	private Dictionary<int, cHeroEffectDataInfo> list = new Dictionary<int, cHeroEffectDataInfo>();

	public void Load(string text)
	{
		// CRLF is turned into LF first so the last column keeps no trailing '\r', which
		// double.Parse would reject.
		string[] lines = text.Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string[] arr = lines[i].Split('|');
			// 빈 줄과 열 수가 다른 줄은 건너뛴다.
			if (arr.Length != 10)
			{
				continue;
			}

			// int.Parse and double.Parse throw on a malformed value. The load then stops, and the
			// rows read before it stay added.
			int hero_info_no = int.Parse(arr[0]);
			cHeroEffectDataInfo info;
			if (list.TryGetValue(hero_info_no, out info) == false)
			{
				info = new cHeroEffectDataInfo();
				info.hero_info_no = hero_info_no;
				list.Add(hero_info_no, info);
			}

			cHeroEffectDataInfo.Effect effect = new cHeroEffectDataInfo.Effect();
			effect.effect_name = arr[1];
			effect.bone_name = arr[2];
			// InvariantCulture makes "1.5" parse the same on locales that use a comma.
			effect.px = double.Parse(arr[3], CultureInfo.InvariantCulture);
			effect.py = double.Parse(arr[4], CultureInfo.InvariantCulture);
			effect.pz = double.Parse(arr[5], CultureInfo.InvariantCulture);
			effect.rx = double.Parse(arr[6], CultureInfo.InvariantCulture);
			effect.ry = double.Parse(arr[7], CultureInfo.InvariantCulture);
			effect.rz = double.Parse(arr[8], CultureInfo.InvariantCulture);
			effect.scale = double.Parse(arr[9], CultureInfo.InvariantCulture);
			info.effects.Add(effect);
		}
	}

	// 이펙트가 없는 영웅은 null.
	public cHeroEffectDataInfo GetData(int hero_info_no)
	{
		cHeroEffectDataInfo info;
		// When the hero is missing, TryGetValue leaves info null.
		list.TryGetValue(hero_info_no, out info);
		return info;
	}
}
