// Replacement of NGUI's UILabel: keeps its text, font and effect settings; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	// The printed size in units of the font size. There is no font, so each character counts one unit wide.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest, lines.Length);
		}
	}

	public void AssumeNaturalSize()
	{
		Vector2 size = relativeSize;
		width = Mathf.RoundToInt(size.x * fontSize);
		height = Mathf.RoundToInt(size.y * fontSize);
	}
}
