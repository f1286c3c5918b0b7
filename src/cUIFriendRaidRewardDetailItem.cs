/*
 * Fills one reward row with an icon and a "name xcount" label, taken either from a reward item
 * entry or from a janggumai target entry. Both methods branch on the same three reward types,
 * picking the atlas and data table for that type.
 */
using UnityEngine;

public class cUIFriendRaidRewardDetailItem : cUIScrollListBase
{
    /// <summary>
    /// Indexed by reward type (0 items, 1 equipment, 2 heroes), so at least three atlases must be
    /// assigned.
    /// </summary>
    public UIAtlas[] Atlas;
    public UISprite Icon;
    public UILabel Name;

    // Use this for initialization
    void Start () {
        
    }
	
    // Update is called once per frame
    void Update () {
	
    }

    public void SetData(DataFormRewardItemInfo rewardData)
    {
        // Any type other than the three handled below leaves Icon and Name unchanged.
        if (rewardData.item_type_no == Types.REWARD_TYPE_ITEM)
        {
            DataFormItem item              = GameData.Instance.mItems.Get(rewardData.item_info_no);

            Icon.atlas                     = Atlas[0];
            Icon.spriteName                = item.icon;

            // A negative item_amount shows " MAX". Otherwise the count is item_cnt times
            // item_amount, e.g. 3 × 10 gives " x30".
            Name.text                      = item.name + (item.item_amount < 0 ? " MAX" : " x" + rewardData.item_cnt * item.item_amount);
        }
        else if (rewardData.item_type_no == Types.REWARD_TYPE_EQUIP)
        {
            DataFormEquip equip            = GameData.Instance.mEquip.Get(rewardData.item_info_no);

            Icon.atlas                     = Atlas[1];
            Icon.spriteName                = equip.mIcon;

            Name.text                      = equip.mName + " x" + rewardData.item_cnt;
        }
        else if (rewardData.item_type_no == Types.REWARD_TYPE_HERO)
        {
            DataFormHero hero              = cDataUtil.GetDataFormHero(rewardData.item_info_no);

            Icon.atlas                     = Atlas[2];
            Icon.spriteName                = hero.face;

            Name.text                      = hero.name + " x" + rewardData.item_cnt;
        }
    }

    public void SetDataForJanggumai(DataFormJanggumaiTargetInfo data)
    {
        if (data.janggumai_target_type == Types.REWARD_TYPE_ITEM)
        {
            DataFormItem item = GameData.Instance.mItems.Get(data.target_no);

            Icon.atlas = Atlas[0];
            Icon.spriteName = item.icon;

            // Same rule using amount, e.g. amount 2 with item_amount 5 gives " x10", and an
            // item_amount of -1 gives " MAX".
            Name.text = item.name + (item.item_amount < 0 ? " MAX" : " x" + data.amount * item.item_amount);
        }
        else if (data.janggumai_target_type == Types.REWARD_TYPE_EQUIP)
        {
            DataFormEquip equip = GameData.Instance.mEquip.Get(data.target_no);

            Icon.atlas = Atlas[1];
            Icon.spriteName = equip.mIcon;

            Name.text = equip.mName + " x" + data.amount;
        }
        else if (data.janggumai_target_type == Types.REWARD_TYPE_HERO)
        {
            DataFormHero hero = cDataUtil.GetDataFormHero(data.target_no);

            Icon.atlas = Atlas[2];
            Icon.spriteName = hero.face;

            Name.text = hero.name + " x" + data.amount;
        }
    }
}
