/*
 * Row of the reward detail scroll. Both SetData methods choose an atlas slot and take the name and
 * icon from the game data table that matches the reward's target type.
 */
using UnityEngine;

public class cUIRewardSystemDetailItem : cUIScrollListBase {
    public UIAtlas[] Atlas;
	public UISprite				    Icon;
	public UILabel				    Name;
	
	//=============================================================================
	// public

	public void SetData(tEventRewardDatailInfo.ttReward rewardData)
	{
        // Type 1 (item) uses Atlas[0], type 2 (equip) uses Atlas[1] and type 3 (hero) uses
        // Atlas[2]; any other type leaves the row as it was.
        if (rewardData.target_type == 1) // item
        {
            DataFormItem form = GameData.Instance.mItems.Get(rewardData.target_info_no);
            Icon.atlas = Atlas[0];
            Icon.spriteName = form.icon;
            // A negative item_amount prints " MAX". Otherwise the total is count times amount, so
            // count 2 and amount 50 give " x100".
            Name.text = form.name + (form.item_amount<0 ? " MAX" : " x" + rewardData.target_cnt * form.item_amount);
        }
        else if (rewardData.target_type == 2) // equip
        {
            DataFormEquip form = GameData.Instance.mEquip.Get(rewardData.target_info_no);
            Icon.atlas = Atlas[1];
            Icon.spriteName = form.mIcon;
            Name.text = form.mName + " x" + rewardData.target_cnt;
        }
        else if (rewardData.target_type == 3) // hero
        {
            // Heroes are looked up through cDataUtil instead of GameData, and the face string is
            // also used as the sprite name.
            DataFormHero form = cDataUtil.GetDataFormHero(rewardData.target_info_no);
            Icon.atlas = Atlas[2];
            Icon.spriteName = form.face;
            Name.text = form.name + " x" + rewardData.target_cnt;
        }
	}

    /// <summary>
    /// Guild struggle rewards handle only the item and equip types; other types leave the row
    /// unchanged.
    /// </summary>
    public void SetDataByGuildStruggle (tGuildStruggleGetReward.tStruggleRewardData reward_data)
    {
        if (reward_data.target_type == 1 )      // 아이템
        {
            DataFormItem form = GameData.Instance.mItems.Get(reward_data.target_info_no);
            Icon.atlas = Atlas[0];
            Icon.spriteName = form.icon;
            Name.text = form.name + (form.item_amount < 0 ? " MAX" : " x" + reward_data.target_cnt * form.item_amount);
        }
        else if (reward_data.target_type == 2)       // 장비
        {
            DataFormEquip form = GameData.Instance.mEquip.Get(reward_data.target_info_no);
            Icon.atlas = Atlas[1];
            Icon.spriteName = form.mIcon;
            Name.text = LocalDefine.GetConcatString(form.mName, " x", reward_data.target_cnt);
        }
    }
}
