/*
 * Draws one hero entry in a scroll list: grade stars, level, name, face icon, friend name and a
 * placement marker. The sprite for the placement marker is also the only stored record of
 * placement, so isPlacement reads its enabled flag. When the item is selected, it reports itself
 * with its feedback type to the cHeroListFeedback set by setMain. Without setMain the selection
 * does nothing.
 */
using UnityEngine;

public class cPrefabHeroItem : cUIScrollListBase	// 영웅 하나의 Item
{
    public UISprite mHeroIconSprite;
    public UISprite mTypeSprite;	// 속성 아이콘
    public UISprite mHeroStateSprite;	// 출전 상태
    public UISprite[] mSprGrade = new UISprite[6];
    public UILabel mHeroName;
    public UILabel mFriendName;
    public UILabel mHeroLevel;

    private int mType;
    private int mGrade;
    private int mEnchant;
    private int mLevel;
    private bool mbFriend;
    private bool mbRecommend;

    public cHeroInfo mHeroInfo;
    public int mListPos;
    public int mHeroNo;

    cHeroListFeedback mMain;
    int mFeedbackType;

    /// <summary>
    /// Must be called before selection for the item to report anything.
    /// </summary>
    public void setMain(int feedback_type, cHeroListFeedback main)
    {
        mMain = main;
        setFeedbackType(feedback_type);
    }
    public void setFeedbackType(int feedback_type)
    {
        mFeedbackType = feedback_type;
    }

    public void setData(int pos, cHeroInfo hero, bool inbFriend, bool inbRecommend, bool isPlacement)
    {
        int type = 0;
        int grade = hero.hero_data.grade;
        int enchant = 0;  // 임시 강화 수치.
        int level = hero.status.Level;
        bool bFriend = inbFriend;
        bool bRecommend = inbRecommend;

        mHeroInfo = hero;
        mHeroNo = hero.hero_no;
        mListPos = pos;
        mType = type;
        mGrade = grade;
        mEnchant = enchant;
        mLevel = level;
        mbFriend = bFriend;
        mbRecommend = bRecommend;

        // Lights the first grade sprites and leaves the rest off. Grade 3 enables sprites 0, 1 and
        // 2; a grade at or above the array length enables all of them.
        for (int iLop = 0; iLop < mSprGrade.Length; ++iLop)
        {
            mSprGrade[iLop].enabled = iLop < mGrade;
        }

        // The friend name appears only for friend heroes that are not in placement mode.
        mFriendName.enabled = isPlacement == false && inbFriend == true;
        mHeroStateSprite.enabled = isPlacement;
        mHeroLevel.text = "LV." + mLevel;
        mHeroName.text = hero.hero_data.name;
        mHeroIconSprite.spriteName = hero.hero_data.face;
    }

    public void updatePlacement(bool isPlacement)
    {
        mHeroStateSprite.enabled = isPlacement;
    }
    /// <summary>
    /// Reads placement back from the marker sprite, so it stays in step with setData and
    /// updatePlacement.
    /// </summary>
    public bool isPlacement()
    {
        return mHeroStateSprite.enabled;
    }

    private void selectHeroItem()
    {
        if (mMain != null) mMain.selectHeroItem(mFeedbackType, this);
    }
    void Start()
    {
    }

    void Update()
    {
    }

}
