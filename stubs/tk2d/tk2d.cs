// Stand-in for 2D Toolkit's UI manager, sprites and image font: keeps the values it is given; draws nothing.
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager sInstance;

	public bool InputEnabled = true;

	public static tk2dUIManager Instance__NoCreate
	{
		get { return sInstance; }
	}

	void Awake()
	{
		sInstance = this;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public float alpha = 1f;

	string mSpriteName;

	public void SetSprite(string spriteName)
	{
		mSpriteName = spriteName;
	}
}

public class tk2dImageFont : MonoBehaviour
{
	public string Number;
	public string SpriteSetName;
	public float SpaceX;
	public float alpha = 1f;
}

public class tk2dUIItem : MonoBehaviour
{
}
