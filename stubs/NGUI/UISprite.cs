// Replacement of NGUI's UISprite, UITexture, UIAtlas, UISpriteData and UIFont: they keep the art they are given; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
	// The game's own: whether the named atlas is built into the app instead of coming from an asset bundle.
	// Every atlas here comes through the asset-bundle stand-in, so none is built in.
	public static bool isNoAssetBundleAtlas(string atlasName) { return false; }

	public string spriteName;
	public UIAtlas atlas;
	public float fillAmount = 1f;

	public override Texture mainTexture
	{
		get { return atlas != null ? atlas.mainTexture : null; }
		set { if (atlas != null) atlas.mainTexture = value; }
	}
}

public class UITexture : UIWidget
{
	public Material material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UISpriteData
{
	public string name;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public Texture mainTexture
	{
		get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; }
		set { if (spriteMaterial != null) spriteMaterial.mainTexture = value; }
	}

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

public class UIFont : MonoBehaviour
{
}
