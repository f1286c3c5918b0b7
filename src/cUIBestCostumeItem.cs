/*
 * Shows one costume as a hero face and reports a touch to OnTouchCallback with the hero and
 * costume it shows.
 */
using UnityEngine;

public class cUIBestCostumeItem : MonoBehaviour
{
    public delegate void BestCostumeDelegate(DataFormHero hero_data, DataFormCostume costume_data);

    public UITexture HeroIcon;
    public UITexture HeroShadow;
    public UILabel Name;

    public BestCostumeDelegate OnTouchCallback;

    private DataFormCostume mCostumeData;
    private DataFormHero mHeroData;

    public void SetData(DataFormCostume costume_data)
    {
        mCostumeData = costume_data;
        // A null costume skips BuildUI and leaves the earlier hero in place; OnTouchItem then does
        // nothing because it needs both fields set.
        if (null == costume_data) return;

        // The costume is drawn on the top-grade hero of its base number; if none is found, no UI
        // is built and touches are ignored.
        mHeroData = GameData.Instance.mHeros.GetHeroByBaseHeroTopGrade(mCostumeData.base_mercenary_info_no);
        if (null == mHeroData) return;

        BuildUI();
    }

    private void BuildUI()
    {
        HeroIcon.mainTexture = Util.getFaceTex(mHeroData, mCostumeData.costume_info_no);
        HeroShadow.mainTexture = Util.getFaceTex(mHeroData, mCostumeData.costume_info_no);

        if (null != Name)
        {
            Name.text = mCostumeData.costume_name;
        }
    }

    private void OnTouchItem()
    {
        if (null == mHeroData || null == mCostumeData) return;

        if (OnTouchCallback != null)
        {
            OnTouchCallback(mHeroData, mCostumeData);
        }
    }
}
