/*
 * Fills one reward slot of the exploration result popup. SetData hides all four panels (hero,
 * gold, item, equip), chooses one by the reward's runtime type and fills it with its inner widgets
 * hidden; ShowReal then turns those widgets on. SetData_NotItem uses the gold panel for gold,
 * star, AP and honor amounts. FlashHideComplete and GoldAmountUpdate count a gold item's amount
 * down to zero and report the counted part through GoldAmountCallback.
 */
using UnityEngine;

public class cExploreRewardBox : MonoBehaviour
{
	public GameObject CharacterParent;
	public UITexture CharacterIcon;
	public UISprite CharacterGrade;

	public GameObject GoldParent;
	public UISprite GoldIcon;
	public UILabel GoldAmount;

	public GameObject ItemParent;
	public UISprite ItemIcon;
	public UILabel ItemCount;

	public GameObject EquipParent;
	public UISprite EquipIcon;
	public UISprite EquipGrade;
	public UILabel EquipName;

	private MetaData.cBattleReward mReward;
	/// <summary>
	/// Receives how much of a gold reward has been counted off so far.
	/// </summary>
	public delegate void SetGoldAmountDelegate(int value);
	public SetGoldAmountDelegate GoldAmountCallback;
	
	
	/// <summary>
	/// Hides every panel first, so a reused box shows only the panel for its new reward.
	/// </summary>
	public void SetData(MetaData.cBattleReward reward)
	{
		ItemParent.SetActive(false);
		CharacterParent.SetActive(false);
		GoldParent.SetActive(false);
		EquipParent.SetActive(false);
		
		mReward = reward;
		if( mReward is MetaData.cBattleRewardHero )
		{
			MetaData.cBattleRewardHero hero_reward = mReward as MetaData.cBattleRewardHero;
			if( hero_reward != null && hero_reward.HeroInfoNo > 0 )
			{
				DataFormHero form = cDataUtil.GetDataFormHero( hero_reward.HeroInfoNo);
				if( form != null )
				{					
					SetHero( form );
					
				}
			}
		}
		else if( mReward is MetaData.cBattleRewardItem )
		{
			MetaData.cBattleRewardItem item_reward = mReward as MetaData.cBattleRewardItem;
			DataFormItem form = GameData.Instance.mItems.Get( item_reward.ItemInfoNo );
			if( form != null )
			{
				if( form.itemType == (int)cItemInfo.EItemType.GOLD)
				{
					//add_cnt은 개별 단가, amount는 최종 보상으로 지급하는 금액
					int amount = (form.item_amount) * item_reward.AddCount;	
					
					SetGold(amount);

				}
				else
				{								
					SetItem(form.icon,  item_reward.AddCount);
				}
			}
		}
		else if( mReward is MetaData.cBattleRewardEquip )
		{
			MetaData.cBattleRewardEquip equip_reward = mReward as MetaData.cBattleRewardEquip;
			if( equip_reward != null && equip_reward.EquipInfoNo > 0 )
			{
				DataFormEquip form  = GameData.Instance.mEquip.Get( equip_reward.EquipInfoNo);
				if( form != null )
				{					
					SetEquip(form.mIcon, form.mGrade, form.mName);
				}
			}
		}

		ShowReal();
	}

	/// <summary>
	/// Needs no ShowReal call, because SetGoldStarApHonor turns its amount label on itself.
	/// </summary>
	public void SetData_NotItem(cExploreResult_New.cGoldStarApHonor reward)
	{
		ItemParent.SetActive(false);
		CharacterParent.SetActive(false);
		GoldParent.SetActive(false);
		EquipParent.SetActive(false);
		SetGoldStarApHonor(reward.aType, reward.Add_Cnt);
	}



	
	/// <summary>
	/// Sets the count on the item and passes it to the user's inventory refresh; a null item does
	/// nothing.
	/// </summary>
	private void refreshInvenItem(cItemInfo item, int item_cnt)
	{
		if (item != null)
		{
			item.mCount = item_cnt;
			GlobalData.Instance.UserInfo.RefreshInvenItem( item );
		}
	}

	public void SetHero(DataFormHero form)
	{
		CharacterParent.SetActive(true);
		CharacterIcon.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지
		CharacterGrade.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지

		// The face texture comes from the hero form with index 0.
		CharacterIcon.mainTexture = Util.getFaceTex(form, 0);

		CharacterGrade.spriteName = cHeroInfo.GetIconGrade(form.grade);
		CharacterGrade.MakePixelPerfect();
	}

	public void SetItem(string icon, int count)
	{
		ItemParent.SetActive(true);
		ItemIcon.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지
		ItemCount.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지

		ItemIcon.spriteName = icon;
		ItemCount.text = count.ToString();
	}

	public void SetEquip(string icon, int grade, string name)
	{
		EquipParent.SetActive(true);
		EquipIcon.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지
		EquipGrade.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지
		EquipName.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지

		EquipIcon.spriteName = icon;

		EquipGrade.spriteName = cHeroInfo.GetIconGrade(grade);
		EquipGrade.MakePixelPerfect();

		EquipName.text = name;
	}

	/// <summary>
	/// The amount label stays hidden until ShowReal turns it on.
	/// </summary>
	public void SetGold(int amount)
	{
		GoldParent.SetActive(true);
		GoldIcon.gameObject.SetActive(true);
		GoldAmount.gameObject.SetActive(false);	//보여지지 않은 잔상을 방지

		GoldAmount.text = amount.ToString();
		
	}



	/// <summary>
	/// Type codes come from cExploreResult_New.SetRewardList; an unknown code keeps the previous
	/// icon sprite.
	/// </summary>
	public void SetGoldStarApHonor(int type, int amount)
	{
		GoldParent.SetActive(true);
		GoldIcon.gameObject.SetActive(true);
		GoldAmount.gameObject.SetActive(true);	
		
		GoldAmount.text = amount.ToString();
		
		switch(type)
		{
			case 1:
				GoldIcon.spriteName = "Icon_03";
			break;
			case 2:
				GoldIcon.spriteName = "Icon_04";
			break;
			case 3:
				GoldIcon.spriteName = "Icon_05";
			break;
			case 4://명예공헌도
				GoldIcon.spriteName = "Icon_43";
			break;

		}
	}

	//숨김 작업 이전 객체 활성
	private void ShowReal()
	{
		if( mReward is MetaData.cBattleRewardHero )
		{
			CharacterIcon.gameObject.SetActive(true);	
			CharacterGrade.gameObject.SetActive(true);	
		}
		else if( mReward is MetaData.cBattleRewardItem )
		{
			MetaData.cBattleRewardItem item_reward = mReward as MetaData.cBattleRewardItem;
			DataFormItem form = GameData.Instance.mItems.Get( item_reward.ItemInfoNo );
			// form is null-checked here, as in SetData.
			if( form == null )
				return;
			if( form.itemType == (int)cItemInfo.EItemType.GOLD)
			{
				GoldAmount.gameObject.SetActive(true);	
			}
			else
			{								
				ItemIcon.gameObject.SetActive(true);	
				ItemCount.gameObject.SetActive(true);	
			}
		}
		else if( mReward is MetaData.cBattleRewardEquip )
		{
			EquipIcon.gameObject.SetActive(true);	
			EquipGrade.gameObject.SetActive(true);	
			EquipName.gameObject.SetActive(true);	
		}
	}

	// flash효과 숨김작업 -> 이후에 UI 보여짐
	private void FlashHideComplete()
	{
		if( mReward is MetaData.cBattleRewardHero )
		{
			MetaData.cBattleRewardHero hero_reward = mReward as MetaData.cBattleRewardHero;
			if( hero_reward.IsFirstGet )
				ShowFirstGetHero(hero_reward.HeroInfoNo);
		}
		else if( mReward is MetaData.cBattleRewardItem )
		{
			MetaData.cBattleRewardItem item_reward = mReward as MetaData.cBattleRewardItem;
			DataFormItem form = GameData.Instance.mItems.Get( item_reward.ItemInfoNo );
			if( form.itemType == (int)cItemInfo.EItemType.GOLD)
			{
				iTween.ValueTo(gameObject, iTween.Hash("from", form.item_amount * item_reward.AddCount , "to",0, "time",0.5f, "easetype",iTween.EaseType.linear, "onupdate","GoldAmountUpdate"));				
			}
			else
			{							

			}
		}
	}
	
	/// <summary>
	/// Example: a total of 300 and a tween value of 120.6 show 120 and pass 180 to the callback.
	/// </summary>
	private void GoldAmountUpdate (float v)
	{
		int gold = (int)v;
		GoldAmount.text = gold.ToString();
		if( GoldAmountCallback != null )
		{
			MetaData.cBattleRewardItem item_reward = mReward as MetaData.cBattleRewardItem;
			DataFormItem form = GameData.Instance.mItems.Get( item_reward.ItemInfoNo );
			GoldAmountCallback( form.item_amount * item_reward.AddCount - gold );
		}
	}

	//퀘스트창 새로열림 방지 위한 임시조치
	private void ShowFirstGetHero(int hero_info_no)
	{
	}

}
