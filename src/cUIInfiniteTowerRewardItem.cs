/*
 * Shows one reward slot as an item, equipment or hero icon, with a tooltip and an optional name
 * label. Two SetReward overloads take ordeal and challenge reward data. Only the ordeal overload
 * records the stage and slot index, which the select handler reports through SelectCallback, and
 * only for the player's current stage. Press and release show and hide the tooltip, which Start
 * hides at first.
 */
using UnityEngine;


public class cUIInfiniteTowerRewardItem : MonoBehaviour 
{
	/// <summary>
	/// Receives the slot index that was recorded by the ordeal SetReward.
	/// </summary>
	public System.Action<int>	SelectCallback;

	public	GameObject			Parent;
	public	GameObject			Hero;
	public	UITexture			HeroIcon;
	public	UISprite			HeroGrade;

	public	GameObject			Item;
	public	UISprite			ItemIcon;
	public	UILabel				ItemCount;

	public	GameObject			Equip;
	public	UISprite			EquipIcon;
	public	UISprite			EquipGrade;

	public	GameObject			TooltipParent;
	public	UILabel				Tooltip;

	public	UILabel				RewardName;

	public	GameObject			SelectObject;

	private	int					mStageId;
	private	int					mRewardOrdealIndex;

	//------------------------------------------------------------------
	void	Start() {
		TooltipParent.SetActive(false);
	}

	//------------------------------------------------------------------
	public void		SetReward( int stage_id, int index, DataFormInfiniteOrdeal.tRewardData reward ) {
		mStageId				= stage_id;
		mRewardOrdealIndex		= index;
		// Type 0 hides the slot; 1 is an item, 2 is equipment, and any other value is a hero.
		if( reward.type == 0 ) {
			Parent.SetActive( false );

			Item.SetActive(false);
			Hero.SetActive(false);
			Equip.SetActive(false);
		}
		else if( reward.type == 1 ) {
			Parent.SetActive( true );

			Item.SetActive(true);
			Hero.SetActive(false);
			Equip.SetActive(false);

			DataFormItem		item_form = GameData.Instance.mItems.Get( reward.info_no );
			ItemIcon.spriteName		= item_form.icon;
			ItemCount.text			= LocalDefine.GetConcatString( "x", reward.count );
			Tooltip.text			= item_form.name;

			if( RewardName != null ) {
				// With a count above one, the count text is appended to the item name; a single
				// item shows the name alone.
				if( reward.count > 1 ) {
					RewardName.text		= LocalDefine.GetConcatString( item_form.name, " ", DataString.Get("UI_TEXT_COUNT", new object[] { "<>CNT<>",reward.count } ) );
				}
				else {
					RewardName.text		= item_form.name;
				}
			}
		}
		else if( reward.type == 2 ) {
			Parent.SetActive( true );

			Item.SetActive(false);
			Hero.SetActive(false);
			Equip.SetActive(true);

			DataFormEquip	equip_form = GameData.Instance.mEquip.Get( reward.info_no );
			EquipIcon.spriteName		= equip_form.mIcon;
			EquipGrade.spriteName		= LocalDefine.GetConcatString( "Character_Star0", equip_form.mGrade );
			EquipGrade.MakePixelPerfect();
			Tooltip.text				= equip_form.mName;

			if( RewardName != null ) {
				RewardName.text		= equip_form.mName;
			}
		}
		else {
			Parent.SetActive( true );

			Item.SetActive(false);
			Hero.SetActive(true);
			Equip.SetActive(false);

			DataFormHero	hero_form = GameData.Instance.mHeros.GetHero( reward.info_no );
			HeroIcon.mainTexture		= Util.getFaceTex( hero_form, 0 );
			HeroGrade.spriteName		= cHeroInfo.GetIconGrade( hero_form.grade );
			HeroGrade.MakePixelPerfect();
			Tooltip.text				= hero_form.mRealName;
			if( RewardName != null ) {
				RewardName.text		= hero_form.mRealName;
			}
		}
	}

	/// <summary>
	/// Uses the same type branches as the ordeal overload but sets no name label. It leaves
	/// mStageId and mRewardOrdealIndex as they were.
	/// </summary>
	public void		SetReward( DataFormInfiniteChallenge.tRewardData reward ) {
		if( reward.type == 0 ) {
			Parent.SetActive( false );

			Item.SetActive(false);
			Hero.SetActive(false);
			Equip.SetActive(false);
		}
		else if( reward.type == 1 ) {
			Parent.SetActive( true );

			Item.SetActive(true);
			Hero.SetActive(false);
			Equip.SetActive(false);

			DataFormItem		item_form = GameData.Instance.mItems.Get( reward.info_no );
			ItemIcon.spriteName		= item_form.icon;
			ItemCount.text			= LocalDefine.GetConcatString( "x", reward.count );
			Tooltip.text			= item_form.name;
		}
		else if( reward.type == 2 ) {
			Parent.SetActive( true );

			Item.SetActive(false);
			Hero.SetActive(false);
			Equip.SetActive(true);

			DataFormEquip	equip_form = GameData.Instance.mEquip.Get( reward.info_no );
			EquipIcon.spriteName		= equip_form.mIcon;
			EquipGrade.spriteName		= LocalDefine.GetConcatString( "Character_Star0", equip_form.mGrade );
			EquipGrade.MakePixelPerfect();
			Tooltip.text				= equip_form.mName;
		}
		else {
			Parent.SetActive( true );

			Item.SetActive(false);
			Hero.SetActive(true);
			Equip.SetActive(false);

			DataFormHero	hero_form = GameData.Instance.mHeros.GetHero( reward.info_no );
			HeroIcon.mainTexture		= Util.getFaceTex( hero_form, 0 );
			HeroGrade.spriteName		= cHeroInfo.GetIconGrade( hero_form.grade );
			HeroGrade.MakePixelPerfect();
			Tooltip.text				= hero_form.mRealName;
		}
	}

	public	void	SetActiveSelect( bool is_select ) {
		// Items without a select object ignore the call.
		if( SelectObject != null ) {
			SelectObject.SetActive( is_select );
		}
	}

	//--------------------------------------------------------------------
	private	void	OnSelectRewardOrdeal() {
		// Selection is ignored for any stage other than the one the player is on now.
		if( GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id != mStageId ) {
			return;
		}
		if( SelectCallback != null ) {
			SelectCallback( mRewardOrdealIndex );
		}
	}

	private	void	OnBoxPress() {
		// The tooltip stays visible only between press and release.
		TooltipParent.SetActive(true);
	}

	private	void	OnBoxRelease() {
		TooltipParent.SetActive(false);
	}
}
