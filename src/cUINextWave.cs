/*
 * Shows the current wave and the next one, treating waves below 1 as 1, so 0 shows 1 and 2.
 */
using UnityEngine;

public class cUINextWave : MonoBehaviour {
	public UILabel mAfter;
	public UILabel mBefore;
	
	public void OnEnable() {
		int wave = GlobalData.Instance.WaveNo;
		if( wave < 1 )
		{
			wave = 1;
		}
		mBefore.text = wave.ToString();
		mAfter.text = ( wave + 1 ).ToString() ;
	}
}
