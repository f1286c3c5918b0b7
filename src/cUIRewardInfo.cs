/*
 * One cell of the popup's reward scroll list. MakeRewardItem renders a stage's single first-clear
 * reward, choosing a hero, item or equipment display. MakeRewardItemList renders one reward-table
 * entry by its item_type_no. Both hide all three holders first, show the matching one and record a
 * display name, which OnItemClick sends to the lobby's tooltip when lobby is set and to the
 * popup's tooltip otherwise.
 */
using UnityEngine;

public class cUIRewardInfo : cUIScrollListBase
{
	private const int REWARD_ITEM = 0;
    private const int REWARD_EQUIP = 1;
    
	public GameObject mCompleteRewardHeroParent;
	public UITexture mCompleteRewardHero;
	public UISprite mCompleteRewardHeroGrade;
	
	public GameObject mCompleteRewardEquipParent;
	public UISprite mCompleteRewardEquip;
	public UISprite mCompleteRewardEquipGrade;
	
	public GameObject mCompleteRewardItemParent;
	public UISprite mCompleteRewardItem;
	public UILabel mCompleteRewardItemCount;

	private DataFormItem form_item;
	private DataFormEquip form_equip;
	private DataFormHero form_hero;

	public cDailyDungeonLobbyInfo lobby;
	public cUIDailyDungeon popup;

	/// <summary>
	/// Display name kept for OnItemClick; it stays at its previous value when nothing could be
	/// rendered.
	/// </summary>
	private string name;
	
    /// <summary>
    /// A hero reward takes precedence. Otherwise firstClearItemType 0 shows an item, looked up by
    /// item number or by reward info number when the item number is 0, and type 1 shows equipment
    /// only when an item number is set.
    /// </summary>
    public void MakeRewardItem(DataFormStage mData)
	{
		mCompleteRewardHeroParent.SetActive(false);
		mCompleteRewardEquipParent.SetActive(false);
		mCompleteRewardItemParent.SetActive(false);
		
        cHeroInfo heroInfo = null;
        
        if(mData.firstClearMerNo > 0)
        {
        	heroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.firstClearMerNo));
        }
        
        if(heroInfo != null)
        {
        	mCompleteRewardHeroParent.SetActive(true);
        	mCompleteRewardHero.mainTexture = Util.getFaceTex(heroInfo.hero_data, heroInfo.CostumeInfo.costume_info_no);
			mCompleteRewardHeroGrade.spriteName = heroInfo.getUIIconGrade();
			mCompleteRewardHeroGrade.MakePixelPerfect();
        	name = heroInfo.hero_data.mRealName;
        }
		else
		{
			switch(mData.firstClearItemType)
			{
				
				case 0:
					DataFormItem item_data = null;
					
					if(mData.firstClearItemInfoNo > 0)
					{
						item_data = GameData.Instance.mItems.Get(mData.firstClearItemInfoNo);
					}
					else 
					{
						item_data = GameData.Instance.mItems.Get(mData.first_clear_reward_info_no);
					}
					
					if(item_data != null)
					{
						mCompleteRewardItemParent.SetActive(true);
						mCompleteRewardItem.spriteName = item_data.icon;
						mCompleteRewardItemCount.text = mData.firstClearItemCnt.ToString();
						name = item_data.name;
					}
					
					break;
				case 1:
					cEquipInfo equipInfo = null;

					if(mData.firstClearItemInfoNo > 0)
					{
						equipInfo = new cEquipInfo(-1, 
							GameData.Instance.mEquip.Get(mData.firstClearItemInfoNo),
							0,
							0,
							0, 
							0,
							null,
							0,
							0,
							cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,
							cEquipInfo.INIT_EXTRA_ADDITIVE,
							true
						);
					}
					if(equipInfo != null)
					{
						mCompleteRewardEquipParent.SetActive(true);
						
						mCompleteRewardEquip.spriteName = equipInfo.getIcon();
						mCompleteRewardEquipGrade.spriteName = equipInfo.getIconGrade6();
						mCompleteRewardEquipGrade.MakePixelPerfect();
						
						name = equipInfo.getUIName();
					}
					
					break;
			}
		}
	}
	
	public void MakeRewardItemList(UIAtlas[] in_atlas, cUIStageInfoBase.cReward mData)
	{
		mCompleteRewardHeroParent.SetActive(false);
		mCompleteRewardEquipParent.SetActive(false);
		mCompleteRewardItemParent.SetActive(false);
		
        DataFormRewardItemInfo rewardItemInfo = mData.form;
        // Type 1 is an item, 2 equipment and 3 a hero. The holder is shown even when the lookup
        // fails, leaving an empty slot, and any other type shows nothing. in_atlas must hold an
        // item atlas at 0 and an equipment atlas at 1.
        switch(rewardItemInfo.item_type_no)
        {
        	case 1:
        		form_item = GameData.Instance.mItems.Get(rewardItemInfo.item_info_no);
        		
				mCompleteRewardItemParent.gameObject.SetActive(true);
				if(form_item != null)
				{
					mCompleteRewardItem.atlas = in_atlas[0];
					mCompleteRewardItem.spriteName = form_item.icon;
					mCompleteRewardItemCount.text = rewardItemInfo.item_cnt.ToString();
					
					name = form_item.name;
				}
        		break;
        	case 2:
        		form_equip = GameData.Instance.mEquip.Get(rewardItemInfo.item_info_no);
        		
				mCompleteRewardEquipParent.gameObject.SetActive(true);
				if(form_equip != null)
				{

					mCompleteRewardEquip.atlas = in_atlas[1];

					mCompleteRewardEquip.spriteName = form_equip.mIcon;
					mCompleteRewardEquipGrade.spriteName = cEquipInfo.GetIconGrade(form_equip.mGrade);
					mCompleteRewardEquipGrade.MakePixelPerfect();
					
					name = form_equip.mName;
				}
        		break;
			case 3:
				form_hero = GameData.Instance.mHeros.GetHero(rewardItemInfo.item_info_no);
				
				mCompleteRewardHeroParent.gameObject.SetActive(true);
				if(form_hero != null)
				{
					// Reward heroes are shown with costume number 0.
					mCompleteRewardHero.mainTexture = Util.getFaceTex(form_hero, 0);
					mCompleteRewardHeroGrade.spriteName = cHeroInfo.GetIconGrade(form_hero.grade);
					mCompleteRewardHeroGrade.MakePixelPerfect();
					
					name = form_hero.name;
				}
				break;
        }
	}

	public void OnItemClick()
	{
		if(lobby == null)
		{
			popup.ShowTooltip(name);
		}
		else
		{
			lobby.ShowTooltip(name);
		}
	}
}
