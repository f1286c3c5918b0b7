/*
 * A popup that lists mercenaries for hire for one space party. SetData stores the party and the
 * list and sets up the virtual scroll view. Each row is filled by index from mHireSoldierList, so
 * sorting that list in place and setting up the view again changes the order shown. Buying goes
 * through a confirmation popup, a gold check, a hire query and then an enemy-info refresh query.
 * Only after both queries succeed is the list rebuilt, the owner notified and both popups closed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cUIBuyMercenaryGuildStruggle : PopupBase
{
	public cUISortMenu SortMenu;
	public UIDraggablePanel2 ScrollView;
	/// <summary>
	/// This field holds the same list reference the caller passed in, so the in-place sorts below
	/// also reorder the caller's list.
	/// </summary>
	private List<tStruggleRegisteredHireSoldier.tSoldierInfo> mHireSoldierList;
	/// <summary>
	/// Supplies castle_info_no and space_num for the hire query.
	/// </summary>
	private tGuildStruggleMyInfo.tSpacePartyData mSpacePartyData;

	// 조작 완료 후 호출
	public ResultHandler OnBuyAfterCallback;

	public override void Start()
	{
		base.Start();

		// 정렬들...
		cUISortMenu.tSortData[] menu_data = new cUISortMenu.tSortData[]{
			new cUISortMenu.tSortData( DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), SortMenuGrade ),
			new cUISortMenu.tSortData( DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"), SortMenuLevel ),
			new cUISortMenu.tSortData( DataString.Get("UI_LABEL_SELL_COST"), SortMenuHireCost ),
		};

		// The menu offers three entries in this order: grade, level and hire cost, each bound to
		// its sort handler.
		SortMenu.MakeMenu( menu_data, 0 );
	}

	public void SetData( tGuildStruggleMyInfo.tSpacePartyData t_space_party_data, List<tStruggleRegisteredHireSoldier.tSoldierInfo> hire_soldier_list )
	{
		mSpacePartyData = t_space_party_data;
		mHireSoldierList = hire_soldier_list;

		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}

	// 아이템 리스트 정보...
	private void SetListItemCallback( List<UIListItem> item_list )
	{
		// The buy callback is assigned rather than added, so setting the view up again never
		// leaves more than one handler on an item.
		for( int i=0; i<item_list.Count; i++ )
		{
			cUIGuildStruggleMercenaryListItem item = item_list[i].Target.GetComponent<cUIGuildStruggleMercenaryListItem>();
			item.OnBuyButtonCallback = OnBuySoldier;
		}
	}

	public delegate void BuyHireSoldierDelegate( tStruggleRegisteredHireSoldier.tSoldierInfo hire_soldier_info );

	private void OnBuySoldier( tStruggleRegisteredHireSoldier.tSoldierInfo hire_soldier_info )
	{
		GameObject ui_popup_prefab = LocalDefine.GetPopupPrefab( "Popup_Plunder_Buy_Mercenary" );
		GameObject popup_object = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, ui_popup_prefab );
		cUIPopupNewLandHireSoldierAsk ui = popup_object.GetComponent<cUIPopupNewLandHireSoldierAsk>();
		ui.SetDataByGuildStruggle( hire_soldier_info );
		ui.clickCancel = delegate()
		{
			ui.ClosePopup();
		};
		// The cost depends only on the soldier's grade. Without enough gold the charge shop opens,
		// and the confirmation popup stays open.
		ui.clickOk = delegate()
		{
			// 골드가 모자름~
			int cost = cGuildStruggleManager.Instance.MyInfo.GetHireSoldierCostByGold( hire_soldier_info.hero.hero_data.grade );

			if( GlobalData.Instance.UserInfo.mGold < cost )
			{
				LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.GOLD, false );
				return;
			}

			// If either query fails, nothing is rebuilt and both popups stay open.
			cGuildStruggleManager.Instance.FuncQuery.QueryHireSoldier( mSpacePartyData.castle_info_no, mSpacePartyData.space_num, hire_soldier_info.hire_soldier_seq, result =>
			{
				if( result == cGuildStruggleQuery.EResult.Success )
				{
					cGuildStruggleManager.Instance.FuncQuery.QueryGetGuildStruggleEnemyInfo( 0, 0, result2 =>
					{
						if( result2 == cGuildStruggleQuery.EResult.Success )
						{
							// Rebuilds the view from the stored list, notifies the owner, then
							// closes the confirmation popup and this popup.
							SetData( mSpacePartyData, mHireSoldierList );

							if( OnBuyAfterCallback != null )
							{
								OnBuyAfterCallback();
							}

							ui.ClosePopup();
							ClosePopup();
						}
					} );
				}
			} );
		};
	}

	/// <summary>
	/// Compare tries the subclass key first and falls back to the hero name. Both results pass
	/// through ParseAlign, so ties are broken by name in the same direction.
	/// </summary>
	public abstract class CompareBase : IComparer<tStruggleRegisteredHireSoldier.tSoldierInfo>
	{
		private cUISortMenu.EAlign mAlign;

		protected abstract int CompareImpl( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 );

		public CompareBase( cUISortMenu.EAlign align )
		{
			mAlign = align;
		}

		/// <summary>
		/// Ascending returns the result unchanged. Descending maps any negative to 1 and any
		/// positive to -1, so a string compare of -5 becomes 1. Any other align value passes
		/// through unchanged.
		/// </summary>
		protected int ParseAlign( int ret )
		{
			switch( mAlign )
			{
			case cUISortMenu.EAlign.Ascending: return ret;
			case cUISortMenu.EAlign.Descending:
				if( ret < 0 )		return 1;
				else if ( ret > 0 )	return -1;
				return 0;
			}

			return ret;
		}

		public int Compare( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 )
		{
			int ret = CompareImpl( s1, s2 );

			if( ret != 0 )
			{
				return ret;
			}

			return DefaultCompare( s1, s2 );
		}

		protected int DefaultCompare( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 )
		{
			// Equal names give 0, and List.Sort is not stable, so fully tied soldiers have no
			// fixed order.
			return ParseAlign( s1.hero.hero_data.name.CompareTo( s2.hero.hero_data.name ) );
		}
	}

	public class CompareGrade : CompareBase
	{
		public CompareGrade( cUISortMenu.EAlign align )
			: base( align )
		{
		}

		protected override int CompareImpl( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 )
		{
			return ParseAlign( s1.hero.hero_data.grade.CompareTo( s2.hero.hero_data.grade ) );
		}
	}

	public class CompareLevel : CompareBase
	{
		public CompareLevel( cUISortMenu.EAlign align )
			: base( align )
		{
		}

		protected override int CompareImpl( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 )
		{
			return ParseAlign( s1.hero.LevelInfo.Level.CompareTo( s2.hero.LevelInfo.Level ) );
		}
	}

	public class CompareHireCost : CompareBase
	{
		public CompareHireCost( cUISortMenu.EAlign align )
			: base( align )
		{
		}

		protected override int CompareImpl( tStruggleRegisteredHireSoldier.tSoldierInfo s1, tStruggleRegisteredHireSoldier.tSoldierInfo s2 )
		{
			// The cost is derived from grade alone, so this sort groups soldiers by grade cost and
			// breaks ties by name.
			int hire_cost1 = cGuildStruggleManager.Instance.MyInfo.GetHireSoldierCostByGold( s1.hero.hero_data.grade );
			int hire_cost2 = cGuildStruggleManager.Instance.MyInfo.GetHireSoldierCostByGold( s2.hero.hero_data.grade );
			return ParseAlign( hire_cost1.CompareTo( hire_cost2 ) );
		}
	}

	// ㅡ> 정렬.
	private void SortMenuGrade( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		// The list is sorted in place, then the view is set up again so rows rebind to the new
		// order.
		mHireSoldierList.Sort( new CompareGrade( align ) );
		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}

	private void SortMenuLevel( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mHireSoldierList.Sort( new CompareLevel( align ) );
		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}

	private void SortMenuHireCost( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mHireSoldierList.Sort( new CompareHireCost( align ) );
		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}

	/// <summary>
	/// The index refers to the list's current order, which the sort handlers change.
	/// </summary>
	private void ScrollViewSetListDataCallback( UIListItem item, int index )
	{
		cUIGuildStruggleMercenaryListItem ui = item.Target.GetComponent<cUIGuildStruggleMercenaryListItem>();
		ui.SetData( mHireSoldierList[index] );
	}
}
