/*
 * Marks an evolution material slot as empty or filled. update only switches the alpha overlay on
 * when no hero is set and off when one is.
 */
using UnityEngine;

public class cUIHeroMaterialEvo : MonoBehaviour
{
    public UITexture mSprIcon;
    public UISprite mSprGrade;
    public UISprite mSprBattleType;
    public UISprite mSprAlpha;
    public UILabel mLblName;
    public UILabel mLblLevel;
    public GameObject mSprBack;

    public cHeroInfo mHero;

    string mDefaultFace = string.Empty;

    public void setData(cHeroInfo hero)
    {
        mHero = hero;

        update();
    }

    public void setDefaultFace(string strFace)
    {
        // The face name is only stored here; update does not read it.
        mDefaultFace = strFace;
    }

    public void update()
    {
        if (mHero == null)
        {
            mSprAlpha.gameObject.SetActive(true);
        }
        else
        {
            mSprAlpha.gameObject.SetActive(false);
        }
    }
}
