/*
 * Holds NGUI sprite and label references for a card front, assigned in the inspector.
 */
using UnityEngine;

public class cFrontAniCard : MonoBehaviour
{
	public UISprite mFrontspr;
	public UISprite mBGspr;
	public UISprite mGrade;
	public UILabel mName;
}
