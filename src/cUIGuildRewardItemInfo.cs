/*---------------------------------------------------------------------------------------*/
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/*---------------------------------------------------------------------------------------*/

public class cUIGuildRewardItemInfo : MonoBehaviour {
	// Color Code
	const string Sprite_gold = "icon_guild_ranking_00";
	const string Sprite_silver = "icon_guild_ranking_01";
	const string Sprite_bronze = "icon_guild_ranking_02";
	const string Sprite_other = "icon_guild_ranking_03";
	
	/// <summary>
	/// Prefixes that BuildUI puts in front of the RankCount text, one per tier.
	/// </summary>
	const string ColorCode_gold = "<fbfb54>";
	const string ColorCode_silver = "<bce9ff>";
	const string ColorCode_bronze = "<ffb900>";
	const string ColorCode_other = "<e6e6e6>";

	// Reward icon
	const string reward_box_gold = "Icon_59";
	const string reward_box_silver = "Icon_60";
	const string reward_box_bronze = "Icon_47";
	const string reward_box_other = "Icon_46";

	/// <summary>
	/// Reward tier numbers compared against reward_info_no. In BuildUI each guild tier shares its
	/// sprites and color with the matching member tier, while OnClickRewardObject gives each of the
	/// eight its own fixed item.
	/// </summary>
	const int Guild_S = 80001;
	const int Guild_A = 80002;
	const int Guild_B = 80003;
	const int Guild_C = 80004;
	const int Member_S = 80101;
	const int Member_A = 80102;
	const int Member_B = 80103;
	const int Member_C = 80104;

	public UILabel RankCount;
	public UISprite mRewardIcon;
	public UISprite mRankIcon;

	/// <summary>
	/// Both are set by SetData. BuildUI and OnClickRewardObject read mRewardInfo, so SetData has to
	/// run before the object is clicked.
	/// </summary>
	DataFormRankingRewardInfo	mRewardInfo = null;
	int	mIndex = 0;

	/// <summary>
	/// Stores the row data and index, then redraws the icons and rank label at once.
	/// </summary>
	public void SetData( DataFormRankingRewardInfo _data, int _idx )
	{
		mRewardInfo = _data;
		mIndex = _idx;

		BuildUI();
	}

	void BuildUI()
	{
		string ColorCode = string.Empty;

		// A reward_info_no outside the eight tiers matches no case, so both sprites keep their
		// previous names and ColorCode stays empty.
		switch(mRewardInfo.reward_info_no)
		{
		case Guild_S:
		case Member_S:
			mRewardIcon.spriteName = reward_box_gold;
			mRankIcon.spriteName = Sprite_gold;
			ColorCode = ColorCode_gold;
			break;
		case Guild_A:
		case Member_A:
			mRewardIcon.spriteName = reward_box_silver;
			mRankIcon.spriteName = Sprite_silver;
			ColorCode = ColorCode_silver;
			break;
		case Guild_B:
		case Member_B:
			mRewardIcon.spriteName = reward_box_bronze;
			mRankIcon.spriteName = Sprite_bronze;
			ColorCode = ColorCode_bronze;
			break;
		case Guild_C:
		case Member_C:
			mRewardIcon.spriteName = reward_box_other;
			mRankIcon.spriteName = Sprite_other;
			ColorCode = ColorCode_other;
			break;
		}
		// With start 4 and end 10 the label reads the color prefix, then "4 ~ 10" and the
		// localized rank suffix. When the end rank is 1 or less, only the start rank, the suffix
		// and a trailing tilde are shown.
		if( mRewardInfo.target_end_ranking > 1 )
		{
			RankCount.text = ColorCode + mRewardInfo.target_start_ranking + " ~ " +  mRewardInfo.target_end_ranking + DataString.Get("UI_LABEL_RANK2");
		}
		else
		{
			RankCount.text = ColorCode + mRewardInfo.target_start_ranking + DataString.Get("UI_LABEL_RANK2") + "~";
		}
	}
	void OnClickRewardObject()
	{
		GameObject prefabRewardInfo = LocalDefine.GetPopupPrefab ("Popup_GuildRewardDetail");
		GameObject objRewardInfo = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefabRewardInfo );
		cGuildRankingRewardPopup RewardPopup = objRewardInfo.GetComponent<cGuildRankingRewardPopup>();
		// Drop rewards for this tier come from game data and are sorted in place before the fixed
		// item is put ahead of them.
		List<DataFormRewardItemInfo> RewardDropList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(mRewardInfo.reward_info_no);
		SortingRewardList( RewardDropList );

		// 고정보상 추가
		List< DataFormRewardItemInfo > newList = new List<DataFormRewardItemInfo>();
		DataFormRewardItemInfo fixedRewardItem = new DataFormRewardItemInfo();
		// Guild tiers get 800, 500, 300 or 100 of item 10315 with type 5, and member tiers get 3,
		// 2, 2 or 1 of item 30006 with type 1. Any other tier still adds an item left at its
		// default field values.
		switch(mRewardInfo.reward_info_no)
		{
		case Guild_S:
			fixedRewardItem.item_type_no = 5;
			fixedRewardItem.item_cnt = 800;
			fixedRewardItem.item_info_no = 10315;
			break;
		case Guild_A:
			fixedRewardItem.item_type_no = 5;
			fixedRewardItem.item_cnt = 500;
			fixedRewardItem.item_info_no = 10315;
			break;
		case Guild_B:
			fixedRewardItem.item_type_no = 5;
			fixedRewardItem.item_cnt = 300;
			fixedRewardItem.item_info_no = 10315;
			break;
		case Guild_C:
			fixedRewardItem.item_type_no = 5;//재화
			fixedRewardItem.item_cnt = 100;
			fixedRewardItem.item_info_no = 10315;//길드포인트
			break;
		case Member_S:
			fixedRewardItem.item_type_no = 1;//재화
			fixedRewardItem.item_cnt = 3; // mail_unit_num
			fixedRewardItem.item_info_no = 30006;/// mail_unit_code
			break;
		case Member_A:
			fixedRewardItem.item_type_no = 1;//재화
			fixedRewardItem.item_cnt = 2; // mail_unit_num
			fixedRewardItem.item_info_no = 30006;/// mail_unit_code
			break;
		case Member_B:
			fixedRewardItem.item_type_no = 1;//재화
			fixedRewardItem.item_cnt = 2;// mail_unit_num
			fixedRewardItem.item_info_no = 30006;/// mail_unit_code
			break;
		case Member_C:
			fixedRewardItem.item_type_no = 1;//재화
			fixedRewardItem.item_cnt = 1; // mail_unit_num
			fixedRewardItem.item_info_no = 30006;/// mail_unit_code
			break;
		default:
			break;
		}
		// This item is added first and after sorting, so it always heads the popup list regardless
		// of its type.
		newList.Add(fixedRewardItem);
		for( int i = 0; i < RewardDropList.Count; i++ )
		{
			newList.Add( RewardDropList[i] );
		}

		RewardPopup.SetRewardListData( mRewardInfo.ranking_name, newList, true );
	}
	/// <summary>
	/// Orders rewards by ascending item_type_no. Within equipment it orders by grade and then
	/// special value, within heroes by grade, both highest first; all other types compare as equal.
	/// </summary>
	public static void SortingRewardList( List<DataFormRewardItemInfo> reward_list )
	{
		reward_list.Sort
		((DataFormRewardItemInfo x, DataFormRewardItemInfo y) =>
			{
				if( x.item_type_no != y.item_type_no )
				{
					return x.item_type_no.CompareTo( y.item_type_no );
				}

				// 아이템 종류에 따른 정렬
				switch( x.item_type_no )
				{
				case Types.REWARD_TYPE_EQUIP: // 장비. 등급 > 특전
					DataFormEquip xEquip = GameData.Instance.mEquip.Get( x.item_info_no );
					DataFormEquip yEquip = GameData.Instance.mEquip.Get( y.item_info_no );
					// If either item has no equipment entry, the pair counts as equal.
					if( xEquip == null || yEquip == null)
					{
						return 0;
					}
					// Comparing y against x reverses the order. For x grade 5 and y grade 3,
					// 3.CompareTo(5) = -1, so the grade 5 item comes first.
					if( xEquip.mGrade == yEquip.mGrade )
					{
						return yEquip.mSpecial.CompareTo( xEquip.mSpecial );
					}
					else
					{
						return yEquip.mGrade.CompareTo( xEquip.mGrade );
					}
				case Types.REWARD_TYPE_HERO: // 용병 : 희귀레벨
					DataFormHero xHero = GameData.Instance.mHeros.GetHero( x.item_info_no );
					DataFormHero yHero = GameData.Instance.mHeros.GetHero( y.item_info_no );
					if( xHero == null || yHero == null)
					{
						return 0;
					}
					else
					{
						return yHero.grade.CompareTo(xHero.grade);
					}
				// List.Sort is not stable, so items of the same type that compare equal here may
				// come out in any order.
				default:
					return 0;
				}
			});
	}
}
