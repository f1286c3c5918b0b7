/*
 * List entry for a hero that can wear a costume, showing its face with current costume, level,
 * grade, strengthen level and whether a costume is being worn; the owner toggles the highlight and
 * a touch reports the hero through TouchItemCallback.
 */
using UnityEngine;

public class cUIPossibleWearCostumeHeroListItem : cUIScrollListBase
{
    public PossibleWearCostumeDelegate TouchItemCallback = null;
    public delegate void PossibleWearCostumeDelegate(cHeroInfo hero_info);

    public UITexture Icon = null;
    public UILabel Level = null;
    public UILabel Enchant = null;
    public UISprite Grade = null;
    public GameObject Wearing = null;
    public GameObject SelectObject = null;

    cHeroInfo mHeroInfo = null;
    public cHeroInfo HeroInfo { get { return mHeroInfo; } }

    public void SetData(cHeroInfo hero_info)
    {
        mHeroInfo = hero_info;

        BuildUI();
    }

    void BuildUI()
    {
        Icon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
        Level.text = LocalDefine.GetConcatString("Lv", mHeroInfo.LevelInfo.Level);
        Grade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
        Grade.MakePixelPerfect();
        
        // The strengthen label is shown only above 0, so level 0 hides it.
        if (mHeroInfo.LevelInfo.currStrengthenLevel > 0)
        {
            Enchant.gameObject.SetActive(true);
            Enchant.text = LocalDefine.GetConcatString("+", mHeroInfo.LevelInfo.currStrengthenLevel);
        }
        else
        {
            Enchant.gameObject.SetActive(false);
        }

        Wearing.SetActive(mHeroInfo.CostumeInfo.IsWearing);
    }

    public void SetActiveSelect(bool is_select)
    {
        SelectObject.SetActive(is_select);
    }

    void OnTouchItem()
    {
        if (TouchItemCallback != null)
        {
            TouchItemCallback(mHeroInfo);
        }
    }
}
