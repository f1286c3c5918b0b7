/*
 * Writes a hero's name, star grade, level and icon sprite into NGUI widgets, one setter per
 * widget.
 */
using UnityEngine;

public class cUIHeroBasic : MonoBehaviour {

    public UILabel Name = null;
    public UISprite Star = null;
    public UILabel Level = null;
    public UISprite Icon = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetName(string name)
    {
        Name.text = name;
    }

    public void SetStar(int star)
    {
        // 3 stars select Character_Star03. MakePixelPerfect resets the native size, then width and
        // height shrink to about two thirds with truncation, so a 90-wide sprite becomes 59.
        Star.spriteName = "Character_Star0" + star;
        Star.MakePixelPerfect();
        Star.width = (int)(Star.width * 0.6666f);
        Star.height = (int)(Star.height * 0.6923f);
    }

    public void SetLevel(int level)
    {
        Level.text = "LV." + level;
    }

    public void SetIcon(string icon)
    {
        Icon.spriteName = icon;
    }
}
