/*
 * Shared reward row: subclasses cast the reward in SetData, then fill the icon and name through
 * these setters.
 */
using UnityEngine;

public abstract class cUIBattleContinueBase : MonoBehaviour
{
	public UISprite Icon;

	public UILabel Name;
	
	public abstract void SetData( MetaData.cBattleReward reward );

	public void SetName( string name )
	{
		Name.text = name;
	}

	public void SetIcon( string icon )
	{
		Icon.spriteName = icon;
	}
}
