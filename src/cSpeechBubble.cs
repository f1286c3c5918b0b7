/*
 * Holds a speech bubble's label and root, which cMalManager fills and rotates.
 */
using UnityEngine;

public class cSpeechBubble : MonoBehaviour {
	public	UILabel						mLbl;
	public	GameObject					mRoot;
	public	void	setData( string txt ) {
		mLbl.text = txt;
	}
}
