// Row of the BattleSkybox table (DBReaderBattleSkybox).
#region using
using UnityEngine;
#endregion

/// <summary>
/// Holds one BattleSkybox row and builds Unity Colors from its colour columns on every read:
/// skybox_color from three floats with alpha 1, and the two hero colours by unpacking packed RGB
/// ints through ToColor.
/// </summary>
public class DataFormBattleSkybox : IDataForm
{
	public int infoNo;
	public string name;
	public float skybox_r;
	public float skybox_g;
	public float skybox_b;
	public int hero_main;		// 0xRRGGBB
	public int hero_rim;		// 0xRRGGBB

	public Color skybox_color
	{
		get { return new Color(skybox_r, skybox_g, skybox_b); }
	}

	public Color hero_main_color
	{
		get { return ToColor(hero_main); }
	}

	public Color hero_rim_color
	{
		get { return ToColor(hero_rim); }
	}

	private static Color ToColor(int rgb)
	{
		// Each byte is divided by 255 and alpha stays 1. For example, 0xFF8000 gives (1, 128/255 ≈
		// 0.502, 0). Bits above the low 24 are masked away.
		return new Color(((rgb >> 16) & 0xFF) / 255.0f, ((rgb >> 8) & 0xFF) / 255.0f, (rgb & 0xFF) / 255.0f);
	}
}
