// Replacement of NGUI's UIPanel, UIDrawCall and UIRoot: they keep their depth, alpha, clipping and scaling; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int sortingOrder;
	public int startingRenderQueue = 3000;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

	// The area the panel shows: its clip region, or the whole screen when it does not clip.
	public Vector4 finalClipRegion
	{
		get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion : new Vector4(0f, 0f, Screen.width, Screen.height); }
	}

	// Draw calls are made when drawing; nothing is drawn, so no widget has one.
	public UIDrawCall FindDrawCall(UIWidget w) { return null; }

	// Rebuilding the draw calls is drawing, which does not happen here.
	public void Refresh() { }
}

public class UIDrawCall : MonoBehaviour
{
	// RevertAlphaClip is the game's own clipping mode (the focus hole of the tutorial).
	public enum Clipping { None, SoftClip, RevertAlphaClip }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.FixedSizeOnMobiles) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}
}
