/*
 * Shows a hero's name and its evolution grade sprite, resized to the sprite's pixel size.
 */
using UnityEngine;



public class cEvoNameGrade : MonoBehaviour {
	public UISprite mGrade;
	public UILabel mName;
	
	public void SetData(cHeroInfo h)
	{	
		mName.text = h.hero_data.name;
		
		mGrade.spriteName = h.getIconGradeforHeroEvo1();
		
		mGrade.MakePixelPerfect();
	}
}
