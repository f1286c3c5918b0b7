/*
 * Scroll list row showing one additive's icon sprite and its name label.
 */
using UnityEngine;

public class cUIScrollItemAddIcon : cUIScrollListBase 
{
	public UISprite AdditiveIconSprite;
	public UILabel AdditiveNameLabel;

	public void SetData( string addIconName, string addName )
	{
		AdditiveIconSprite.spriteName = addIconName;
		AdditiveNameLabel.text = addName;
	}
}
