/*
 * Holds two labels and sets their texts together through SetData.
 */
using UnityEngine;

public class cUIToolTipInfo : MonoBehaviour {

	public UILabel				mCurDesc;
	public UILabel				mNextDesc;

	public void SetData( string cur_desc, string next_desc )
	{
		mCurDesc.text = cur_desc;
		mNextDesc.text = next_desc;
	}
}
