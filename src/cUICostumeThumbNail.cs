/*
 * Shows a hero's face with its costume and the hero's name, or a placeholder when the hero is
 * null; touching it reports the hero, which may be null, through TouchThumbNailCallback.
 */
using UnityEngine;

public class cUICostumeThumbNail : MonoBehaviour {

    public CostumeThumbNailDelegate TouchThumbNailCallback = null;
    public delegate void CostumeThumbNailDelegate(cHeroInfo hero_info);

    public UITexture HeroIcon = null;
    public UILabel HeroName = null;
    public GameObject NoneHero = null;

    cHeroInfo mHeroInfo = null;

    public void SetData(cHeroInfo hero_info)
    {
        mHeroInfo = hero_info;

        BuildUI();
    }

    void BuildUI()
    {
        if(mHeroInfo != null)
        {
            HeroIcon.gameObject.SetActive(true);
            HeroIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
            HeroName.text = mHeroInfo.hero_data.mRealName;
            NoneHero.SetActive(false);
        }
        else
        {
            SetEmptyUI();
        }
    }

    void SetEmptyUI()
    {
        HeroIcon.gameObject.SetActive(false);
        HeroName.text = string.Empty;
        NoneHero.SetActive(true);
    }

    void OnTouchThumbNail()
    {
        if (TouchThumbNailCallback != null)
        {
            TouchThumbNailCallback(mHeroInfo);
        }
    }
}
