/*
 * Holds an item icon and count, set by sprite name and integer.
 */
using UnityEngine;

public class cUIItemBasic : MonoBehaviour 
{
	public UISprite Icon;
	public UIImageFont Count;
	
	public void SetIcon(string name)
	{
		Icon.spriteName = name;
	}
	
	public void SetCount(int count)
	{
		Count.number = count.ToString();
	}
	 
	
}
