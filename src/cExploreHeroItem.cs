/*
 * Fills one scroll-list cell for a hero, showing the face, the name with its strengthen level, the
 * level, the grade, the battle type, an exploring badge, a max-level achievement badge and a
 * selection line. A null hero hides the labels and the face, but the selection line is still set
 * from bPlacement. Clicks go to the cHeroListFeedback owner given to setMain, tagged with the
 * stored feedback type so one owner can tell several lists apart. The three placement handlers
 * report slot 0, 1 or 2.
 */
using UnityEngine;

public class cExploreHeroItem : cUIScrollListBase
{
	public UITexture mSprFace;
	public UILabel mLblName;
	public UILabel mLblLevel;
	public UISprite mSprGrade;
	public UISprite mSprBattleType;
	
	public UISprite mSprChooseLine;
	public GameObject mExploring;
	
	// 업적으로 인한 이펙트
	public GameObject mAchieveMaxLevel;

	public GameObject FaceChangeEffect;
	int mFeedbackType;
	public bool mbPlacement;
	cHeroListFeedback mMain;
	public int mListPos;

	public cHeroInfo mHeroInfo;
	
	public void setData(int pos, cHeroInfo hero, bool bPlacement)
	{
		mHeroInfo = hero;
		mListPos = pos;
		mbPlacement = bPlacement;
		// mLblName is the only label checked for null, so the other labels and sprites must be
		// assigned in the prefab.
		if(mLblName != null) mLblName.gameObject.SetActive(hero != null);
		mLblLevel.gameObject.SetActive(hero != null);
		mSprGrade.gameObject.SetActive(hero != null);
		mSprBattleType.gameObject.SetActive(hero != null);
		
		if( mHeroInfo != null )
		{
			mSprFace.gameObject.SetActive( true );
			mSprFace.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
			if(mLblName != null) 
			{
				// A nonzero strengthen level is added after the name as a tagged "+N", for example
				// level 3 gives "+3". Level 0 shows the plain name.
				if( mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel != 0 )
				{
					mLblName.text = LocalDefine.GetConcatString( mHeroInfo.hero_data.mRealName, "<3bf96c>+", mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel);
				}
				else
				{
					mLblName.text = mHeroInfo.hero_data.mRealName;
				}
			}
			
			if(FaceChangeEffect != null)
			{
				// Turning the effect off and then on again restarts it on every setData call.
				FaceChangeEffect.SetActive(false);
				FaceChangeEffect.SetActive(true);
			}
			
			mLblLevel.text = "Lv" + mHeroInfo.getUILevel();
			mSprGrade.spriteName = heroStarGrade(mHeroInfo.hero_data.grade);
			mSprGrade.MakePixelPerfect();
			mSprBattleType.spriteName = getIconBattleType();
			
			if(mExploring != null)
			{
				mExploring.SetActive( mHeroInfo.IsExplore() );
			}
			
			if( mAchieveMaxLevel != null )
			{
				mAchieveMaxLevel.SetActive( GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel( mHeroInfo.hero_info_no ) );
			}
		}
		else
		{
			mSprFace.gameObject.SetActive( false );
		}
		
		setChooseLine(bPlacement);
	}
	
	public string heroStarGrade(int grade)
	{
		return cHeroInfo.GetIconGrade(grade);
	}
	
	public string getIconBattleType( )
	{
		return cHeroInfo.GetIconAttribute( mHeroInfo.BattleType );
	}
	
	// cPartyHeroItem과 함께 쓰기때문에 함수로 뺐다.
	public void setMain(int feedback_type, cHeroListFeedback main)
	{
		mMain = main;
		setFeedbackType(feedback_type);
	}
	
	public void setFeedbackType(int feedback_type)
	{
		mFeedbackType = feedback_type;
	}
	
	public void selectHeroItem()
	{
		// A hero whose number is -999 is refused with a notice popup and never reaches the owner.
		if( mHeroInfo.hero_no == -999 )
		{
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_IMPOSSIBLE_BATCH_TUTORIAL_HERO") );
			return;
		}
		
		if(mMain != null)
			mMain.selectHeroItem(mFeedbackType, this);
	}

	void selectPlacementItem0()
	{
		// Unlike selectHeroItem, these handlers do not check mMain, so setMain must have been
		// called before a placement slot is clicked.
		mMain.placementClick(mFeedbackType, 0);
	}
	void selectPlacementItem1()
	{
		mMain.placementClick(mFeedbackType, 1);
	}
	void selectPlacementItem2()
	{
		mMain.placementClick(mFeedbackType, 2);
	}

	public void setChooseLine(bool b)
	{
		mSprChooseLine.gameObject.SetActive(b);
	}
}
