/*
 * Fills one reward row from a raid reward entry, according to its item type: 1 shows an item icon
 * with a count, 2 an equipment icon with its grade, and 3 a hero face with its grade. Each case
 * hides the other two parents and shows its own only when its table lookup succeeds, so a failed
 * lookup leaves that parent as it was. A type outside 1 to 3 leaves all three parents unchanged.
 */
using UnityEngine;

public class cUINetherRaidRewardDetailItem : cUIScrollListBase
{
    public GameObject       HeroParent;
    public UITexture        HeroIcon;
    public UISprite         HeroGrade;

    public GameObject       EquipParent;
    public UISprite         EquipIcon;
    public UISprite         EquipGrade;

    public GameObject       ItemParent;
    public UISprite         ItemIcon;
    public UILabel          ItemCount;

    public UILabel          Name;

    MetaData.tRaidRewardData    mRewardData = null;

    public GameObject       RareObj;
    public UILabel          SpecialType;

    public void SetData(MetaData.tRaidRewardData data)
    {
        mRewardData = data;

        BuildUI();
    }

    private void BuildUI()
    {
        // RareObj is cleared first and set again only for equipment, so a row that earlier showed
        // equipment loses it.
        RareObj.SetActive(false);
        switch (mRewardData.item_type_no)
        {
            case 1:     // 아이템
                {
                    HeroParent.SetActive(false);
                    EquipParent.SetActive(false);

                    DataFormItem data = GameData.Instance.mItems.Get(mRewardData.item_info_no);
                    if (data != null)
                    {
                        ItemParent.SetActive(true);

                        ItemIcon.spriteName = data.icon;
                        // Counts shown are item_amount times the reward count. Example:
                        // item_amount 100 with counts 2 to 5 shows 200 ~ 500, and equal bounds
                        // show a single number.
                        if (mRewardData.min_count == mRewardData.max_count)
                        {
                            ItemCount.text = (data.item_amount * mRewardData.min_count).ToString();
                        }
                        else
                        {
                            int min_item_count = data.item_amount * mRewardData.min_count;
                            int max_item_count = data.item_amount * mRewardData.max_count;
                            ItemCount.text = LocalDefine.GetConcatString(min_item_count, " ~ ", max_item_count);
                        }

                        // Name may be unassigned, so each case checks it before writing.
                        if (Name != null)
                        {
                            Name.text = data.name;
                        }
                    }
                }
                break;
            case 2:     // 장비
                {
                    HeroParent.SetActive(false);
                    ItemParent.SetActive(false);
                    // The result of a constructor is never null, so the form is checked too. A
                    // missing equipment form shows up as a null data.form.
                    cEquipInfo data = new cEquipInfo(-1, GameData.Instance.mEquip.Get(mRewardData.item_info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
                    if (data != null && data.form != null)
                    {
                        EquipParent.SetActive(true);

                        EquipIcon.spriteName = data.getIcon();

                        // The scale is set after MakePixelPerfect, so the 0.8 factor applies to
                        // the pixel-perfect size.
                        EquipGrade.spriteName = cEquipInfo.GetIconGrade(data.form.mGrade);
                        EquipGrade.MakePixelPerfect();
                        EquipGrade.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                        if (Name != null)
                        {
                            Name.text = data.form.mName;
                        }

                        RareObj.SetActive(true);
                        if (SpecialType != null)
                            SpecialType.text = data.GetSpecialTypeString();
                    }
                }
                break;
            case 3:     // 유닛
                {
                    EquipParent.SetActive(false);
                    ItemParent.SetActive(false);

                    // The result of a constructor is never null, so this check is always true. A
                    // missing hero form surfaces inside the hero info object.
                    cHeroInfo data = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mRewardData.item_info_no));
                    if (data != null)
                    {
                        HeroParent.SetActive(true);

                        // The face texture depends on the hero data and the costume number taken
                        // from the built hero info.
                        HeroIcon.mainTexture = Util.getFaceTex(data.hero_data, data.CostumeInfo.costume_info_no);
                        HeroGrade.spriteName = data.getUIIconGrade();
                        HeroGrade.MakePixelPerfect();
                        HeroGrade.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                        if (Name != null)
                        {
                            Name.text = data.hero_data.mRealName;
                        }
                    }
                }
                break;
        }
    }
}
