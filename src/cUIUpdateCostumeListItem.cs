/*
 * List entry showing a costume's icon; SetData resolves the top-grade hero for the costume, and a
 * touch reports hero and costume through OnTouchCallback only when both were resolved.
 */
using UnityEngine;

public class cUIUpdateCostumeListItem : cUIScrollListBase {
    
    public UpdateCostumeDelegate OnTouchCallback = null;
    public delegate void UpdateCostumeDelegate(DataFormHero hero_data, DataFormCostume costume_data);

    public UISprite CostumeIcon = null;

    DataFormCostume mCostumeData = null;
    DataFormHero mHeroData = null;

    public void SetData(DataFormCostume costume_data)
    {
        mCostumeData = costume_data;
        // With a null costume the hero and icon from any earlier call are left as they were, and
        // OnTouchItem then does nothing because mCostumeData is null.
        if (costume_data == null)
        {
            return;
        }

        mHeroData = GameData.Instance.mHeros.GetHeroByBaseHeroTopGrade(costume_data.base_mercenary_info_no);
        if (mHeroData == null)
        {
            return;
        }

        CostumeIcon.spriteName = mCostumeData.update_icon;
    }

    void OnTouchItem()
    {
        if (mHeroData == null || mCostumeData == null)
        {
            return;
        }

        if(OnTouchCallback != null)
        {
            OnTouchCallback(mHeroData, mCostumeData);
        }
    }
}
