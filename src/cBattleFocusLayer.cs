/*
 * Keeps the GameObject passed in at construction in a private field.
 */
using UnityEngine;

public class cBattleFocusLayer
{
	private GameObject mObj;

	public cBattleFocusLayer(GameObject obj)
	{
		mObj = obj; 
	}

	public void SetFocusLayer(bool is_set)
	{
	}
}
