/*
 * Shows the reward of an explore region form as an icon and a name. SetData stores the form and
 * rebuilds, and a null form hides all three icons and blanks the name. A form with a positive
 * reward count shows an item, equipment or hero icon looked up by reward_info_no; otherwise a
 * positive hourly experience shows a fixed experience icon.
 */
using UnityEngine;

public class cUIExploreRewardItem : MonoBehaviour
{
    public UISprite ItemIcon;
    public UISprite EquipIcon;
    public UITexture HeroIcon;
    public UILabel Name;
    public GameObject Select;
    public GameObject InSelect;

    private DataFormExplore mData;

    public DataFormExplore Data { get { return mData; } }

    public void SetData(DataFormExplore data)
    {
        mData = data;

        BuildUI();
    }

    private void BuildUI()
    {
        if (mData == null)
        {
            ItemIcon.gameObject.SetActive(false);
            EquipIcon.gameObject.SetActive(false);
            HeroIcon.gameObject.SetActive(false);
            Name.text = string.Empty;
            return;
        }

        // A reward count above zero takes priority over experience, so a form with both shows only
        // the reward.
        if (mData.reward_start_cnt > 0)
        {
            // An unknown reward type changes nothing.
            switch (mData.reward_type)
            {
                case Types.REWARD_TYPE_ITEM:
                    {
                        ItemIcon.gameObject.SetActive(true);
                        EquipIcon.gameObject.SetActive(false);
                        HeroIcon.gameObject.SetActive(false);

                        DataFormItem data = GameData.Instance.mItems.Get(mData.reward_info_no);
                        // When the lookup finds nothing, the icon is shown but keeps its previous
                        // sprite, and the name keeps its old text.
                        if (data != null)
                        {
                            ItemIcon.spriteName = data.icon;
                            Name.text = data.name;
                        }
                    }
                    break;

                case Types.REWARD_TYPE_EQUIP:
                    {
                        ItemIcon.gameObject.SetActive(false);
                        EquipIcon.gameObject.SetActive(true);
                        HeroIcon.gameObject.SetActive(false);

                        DataFormEquip data = GameData.Instance.mEquip.Get(mData.reward_info_no);
                        if (data != null)
                        {
                            EquipIcon.spriteName = data.mIcon;
                            Name.text = data.mName;
                        }
                    }
                    
                    break;

                case Types.REWARD_TYPE_HERO:
                    {
                        ItemIcon.gameObject.SetActive(false);
                        EquipIcon.gameObject.SetActive(false);
                        HeroIcon.gameObject.SetActive(true);

                        DataFormHero data = GameData.Instance.mHeros.GetHero(mData.reward_info_no);
                        if (data != null)
                        {
                            HeroIcon.mainTexture = Util.getFaceTex(data, 0);
                            Name.text = data.mRealName;
                        }
                    }
                    break;
            }
        }
        else if (mData.success_exp_per_hour > 0)
        {
            ItemIcon.gameObject.SetActive(true);
            EquipIcon.gameObject.SetActive(false);
            HeroIcon.gameObject.SetActive(false);

            ItemIcon.spriteName = "Icon_40";
            Name.text = DataString.Get("UI_TEXT_HERO_EXP");
        }
        else
        {
            // A form with neither a reward nor experience leaves the icons and name as they were.
            return;
        }
    }
}
