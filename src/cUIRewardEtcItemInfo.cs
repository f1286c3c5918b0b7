/*
 * One scroll row that shows a reward as an icon and a "name x amount" label. One overload picks
 * the icon and localized name from a reward type integer. The other uses an item form's own icon
 * and name.
 */
using UnityEngine;

public class cUIRewardEtcItemInfo : cUIScrollListBase {

	public UISprite mSprIcon;
	public UILabel mLblItemName;
	
	public void setData(int type, int value)
	{
		string icon_name=string.Empty;
		string name = string.Empty; 
		
		// Types without a case, such as HERO and ETC, leave both the icon and the name empty.
		switch(type)
		{
		case (int)cRewardMultiData.RewardType.GOLD:
			icon_name = "Icon_03";
			name = DataString.Get("UI_LABEL_SHOP_GOLD");
			break; 
		case (int)cRewardMultiData.RewardType.STAR:
			icon_name = "Icon_04";
			name = DataString.Get("UI_LABEL_SHOP_STAR");
			break;
		case (int)cRewardMultiData.RewardType.AP:
			icon_name = "Icon_05";
			name = DataString.Get("UI_LABEL_SHOP_AP");
			break;
		case (int)cRewardMultiData.RewardType.HONOR:
			icon_name = "Icon_43";
			name = DataString.Get("UI_LABEL_HONOR");
			break;
		case (int)cRewardMultiData.RewardType.HERO_CARD:
			icon_name = "Icon_44";
			name = DataString.Get("UI_LABEL_HERO_CARD");
			break;
		case (int)cRewardMultiData.RewardType.DRGNORB:
			icon_name = "Icon_877";
			name = DataString.Get("UI_LABEL_DRAGON_ORB");
			break;
		}

		mSprIcon.spriteName=icon_name;
		
		// A positive value adds " x " and the value formatted by Util.getValueWithCommaToString.
		// Zero or less shows the name alone.
		if(value > 0)
		{
			mLblItemName.text = 
				name + " x " + Util.getValueWithCommaToString(value);
		}else
		{
			mLblItemName.text =	name;
		}
	}
	
	public void setData(DataFormItem form_item, int count_with_amount)
	{
		// A null form returns early and leaves the row's previous icon and text.
		if(form_item == null)
		{
			return;
		}

		string icon_name=form_item.icon;
		string name = form_item.name; 
		
		mSprIcon.spriteName=icon_name;
		
		if(count_with_amount > 0)
		{
			mLblItemName.text = 
				name + " x " + Util.getValueWithCommaToString(count_with_amount);
		}
		else
		{
			mLblItemName.text = name;
		}
	}
}
