/*
 * Shows one combo skill set: its name and up to five hero boxes. setData copies the six hero
 * numbers from the combo data and moves the given hero to the front. It then shows as many boxes
 * as the combo count needs and repositions both grids.
 */
using UnityEngine;

public class cHeroComboSet : MonoBehaviour
{
    public UIGrid	mGrid1;
    public UIGrid	mGrid2;
    public UILabel	mSetName;
    public cHeroComboBox[] mHeroBox;
    
    DataFormComboSkill mComboData;
    /// <summary>
    /// Hero numbers in display order; setData replaces this with a new array on each call.
    /// </summary>
    int[] mComboHeroInfo = new int[6];
    
	public void setData( DataFormComboSkill combo_data, int get_hero_info)
    {
        mComboData = combo_data;
        mSetName.text = combo_data.name;

        int[] heroInfo = new int[]{ mComboData.combo_hero1_no, mComboData.combo_hero2_no, mComboData.combo_hero3_no, 
                                    mComboData.combo_hero4_no, mComboData.combo_hero5_no, mComboData.combo_hero6_no };
        mComboHeroInfo = heroInfo;

        SortingHero( get_hero_info );
        SettingHeroBox();
    }


    void SortingHero(int get_hero_info)
    {
		// Swaps the first slot holding get_hero_info with slot 0, so [10,20,30,...] with 30
		// becomes [30,20,10,...]; with no match the order is unchanged.
		for(int i = 0; i < mComboHeroInfo.Length; i++)
        {
            if ( mComboHeroInfo[i] == get_hero_info )
            {
                int tempValue = mComboHeroInfo[0];
                mComboHeroInfo[0] = mComboHeroInfo[i];
                mComboHeroInfo[i] = tempValue;
                break;
            }
        }
    }


    void SettingHeroBox()
    {
        // Only counts 2 to 5 are handled; any other count leaves the boxes as they were.
        switch (mComboData.combo_count)
        {
            case 2:
            {
                mHeroBox[0].setData( mComboHeroInfo[0] );
                mHeroBox[1].setData( mComboHeroInfo[1] );
                for( int i = 2; i < mHeroBox.Length; i++ )    mHeroBox[i].gameObject.SetActive( false );
            }
                break;
            case 3:
            {
                mHeroBox[2].gameObject.SetActive( true );
                mHeroBox[0].setData( mComboHeroInfo[0] );
                mHeroBox[1].setData( mComboHeroInfo[1] );
                mHeroBox[2].setData( mComboHeroInfo[2] );
                for( int i = 3; i < mHeroBox.Length; i++ )    mHeroBox[i].gameObject.SetActive( false );
            }
                break;
            case 4:
            {
                // A count of 4 uses boxes 0, 1, 3 and 4 and hides box 2, so the third and fourth
                // heroes go into boxes 3 and 4.
                mHeroBox[3].gameObject.SetActive( true );
                mHeroBox[4].gameObject.SetActive( true );
                mHeroBox[0].setData( mComboHeroInfo[0] );
                mHeroBox[1].setData( mComboHeroInfo[1] );
                mHeroBox[3].setData( mComboHeroInfo[2] );
                mHeroBox[4].setData( mComboHeroInfo[3] );
                mHeroBox[2].gameObject.SetActive( false );
            }
                break;
            case 5:
            {
                for( int i = 2; i < 5; i++ )    mHeroBox[i].gameObject.SetActive( true );
                mHeroBox[0].setData( mComboHeroInfo[0] );
                mHeroBox[1].setData( mComboHeroInfo[1] );
                mHeroBox[2].setData( mComboHeroInfo[2] );
                mHeroBox[3].setData( mComboHeroInfo[3] );
                mHeroBox[4].setData( mComboHeroInfo[4] );
            }
                break;                                            
        }
        // The grids are repositioned after boxes are shown or hidden so the layout follows the
        // active boxes.
        mGrid1.Reposition();
        mGrid2.Reposition();
    }
}
