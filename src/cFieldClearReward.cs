/*
 * Fills one reward slot with an icon and a count, looking the reward up in the item, equip or hero
 * table by its type. The type also indexes mAtlas, so the atlases must sit in that order.
 */
using UnityEngine;

public class cFieldClearReward : MonoBehaviour 
{
	private const int _dITEM = 0;
	private const int _dEQUIP = 1;
	private const int _dHEROS = 2;

	public UISprite mItemIcon;
	public UILabel mCnt;

	public UIAtlas[] mAtlas;

	public void SetData(int item_type, int item_info_no, int cnt)
	{
		switch(item_type)
		{
			case _dITEM:
				DataFormItem item_data = GameData.Instance.mItems.Get(item_info_no);
				if (item_data != null)
				{
					mItemIcon.atlas = mAtlas[item_type];
					mItemIcon.spriteName = item_data.icon;
					// The item's own amount scales the count: amount 5 and cnt 3 show "15"; an
					// unknown type or missing data leaves the slot unchanged.
					mCnt.text = (item_data.item_amount * cnt).ToString();
				}
				break;
			case _dEQUIP:
				DataFormEquip equip_data = GameData.Instance.mEquip.Get(item_info_no);
				if (equip_data != null)
				{
					mItemIcon.atlas = mAtlas[item_type];
					mItemIcon.spriteName = equip_data.mIcon;
					mCnt.text = cnt.ToString();
				}
				break;
			case _dHEROS:
				DataFormHero hero_data = GameData.Instance.mHeros.GetHero(item_info_no);
				if (hero_data != null)
				{
					mItemIcon.atlas = mAtlas[item_type];
					mItemIcon.spriteName = hero_data.face;
					mCnt.text = cnt.ToString();					
				}
				break;
		}
	}
}
