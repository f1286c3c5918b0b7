// Replacement of the AnimatedTextureUV script: steps the renderer's texture offset through the tiles of a sprite sheet over frames.
using UnityEngine;

public class AnimatedTextureUVWithCSharp : MonoBehaviour
{
	int uvAnimationTileX = 4;
	int uvAnimationTileY = 4;
	float framesPerSecond = 10f;

	float mStartTime;

	/// <summary>
	/// Starts the sheet again from its first tile.
	/// </summary>
	public void Init()
	{
		mStartTime = Time.time;
	}

	void Update()
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null)
			return;
		int index = (int)((Time.time - mStartTime) * framesPerSecond) % (uvAnimationTileX * uvAnimationTileY);
		float w = 1f / uvAnimationTileX, h = 1f / uvAnimationTileY;
		r.material.SetTextureOffset("_MainTex", new Vector2(index % uvAnimationTileX * w, 1f - h - index / uvAnimationTileX * h));
	}
}
