/*
 * Shows a hero's face texture, grade icon and level label in a list row. A null hero hides the
 * face and grade and empties both labels.
 */
using UnityEngine;

public class cUIHeroMaterial : cUIScrollListBase
{
    public UITexture mFace;
    public UISprite mSprGrade;
    public UILabel mLblName;
    public UILabel mLblLevel;

    public cHeroInfo mHero;

    string mDefaultFace = string.Empty;

    public void setData(cHeroInfo hero)
    {
        mHero = hero;

        update();
    }

    public void update()
    {
        if (mHero == null)
        {
            // The grade sprite is only disabled, not hidden, so its GameObject stays active.
            mSprGrade.enabled = false;
            mFace.mainTexture = null;
            mFace.gameObject.SetActive(false);

            mLblName.text = string.Empty;
            mLblLevel.text = string.Empty;
        }
        else
        {
            mSprGrade.enabled = true;
            mFace.gameObject.SetActive(true);

            // The face texture depends on both the hero's data and the number of its current
            // costume.
            mFace.mainTexture = Util.getFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);
            // The tint is set back to opaque white each time, so an earlier tint does not carry
            // over.
            mFace.color = new Color(1.0f, 1.0f, 1.0f);

            mSprGrade.spriteName = mHero.getUIIconGrade();
            mSprGrade.MakePixelPerfect();
            mLblLevel.text = mHero.getUILevel();
        }
    }
}
