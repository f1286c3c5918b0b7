/*
 * Difficulty tab for the daily dungeon: SetData stores its owner, field and difficulty index, and
 * selecting it asks the owner to refresh with both.
 */
using UnityEngine;

public class cUIDailyDifficultyTap : MonoBehaviour {

	public GameObject mNone;
	public GameObject mSelect;

	cUIDailyDungeon mMain = null;
	int mFieldInfoNo = 0;
	int mDifficultyIdx = 0;

	public int FieldInfoNo { get { return mFieldInfoNo; } }
	public int Difficulty_Idx { get { return mDifficultyIdx; } }

	public void SetData( cUIDailyDungeon main, int field_info_no, int difficulty_idx ) {
		mMain = main;
		mFieldInfoNo = field_info_no;
		mDifficultyIdx = difficulty_idx;
	}

	public void NoneActive( bool tf ) { 
		mNone.SetActive( tf );
	}

	public void SelectActive( bool tf ) { 
		mSelect.SetActive( tf );
	}

	void onSelect() { 
		// For field numbers 300 or below, or 308 or above, a tap on difficulty index 3 does
		// nothing.
		if( mFieldInfoNo <= 300 || mFieldInfoNo >= 308 ) {
			if( Difficulty_Idx == 3 ) { return; }
		}

		mMain.RefreshData( FieldInfoNo, Difficulty_Idx );
	}
}
