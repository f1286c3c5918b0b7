/*
 * Shows a list of heroes that can be hired, with a menu that sorts them by grade, level or hire
 * cost. SetData keeps the given list, and each sort reorders that same list in place. After each
 * of these steps the scroll view is rebuilt with ScrollViewSetListDataCallback, which fills each
 * row from the list by index, and every returned row gets OnBuyButtonCallback. The comparers
 * reverse results for descending order and break ties by hero name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 고용대상 영웅 클래스
public class cUILandHireSoldierInfo : MonoBehaviour {

	//------------------------------------------------------------------
	// 각종 Public/Private 필드들

	public cUISortMenu SortMenu;
	public UIDraggablePanel2 ScrollView;
	/// <summary>
	/// Called by each list row's buy button with that row's hero, since SetListItemCallback copies
	/// it into every row.
	/// </summary>
	public delegate void BuyHireSoldierDelegate(tNewLandRegisteredHireSoldierInfo hire_soldier_info);
	/// <summary>
	/// Holds the caller's list itself, not a copy, so sorting here also reorders the caller's list.
	/// </summary>
	List< tNewLandRegisteredHireSoldierInfo > mHireSoldierList;
	
	public BuyHireSoldierDelegate OnBuyButtonCallback;
	
	//------------------------------------------------------------------
	// 각종 유니티 함수들
	void Start()
	{
		// Each entry pairs a label with the handler that sorts and rebuilds the list.
		cUISortMenu.tSortData[] SortMenuData =
		{
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_HERO_ALIGN_GRADE" ), SortMenuGrade ),	// 등급 순
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_HERO_ALIGN_LEVEL" ), SortMenuLevel ),	// 레벨 순
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_SELL_COST" ), SortMenuHireCost ),	// 고용비용
		};

		SortMenu.MakeMenu( SortMenuData, 0 );
	}
	
	
	public void SetData( List< tNewLandRegisteredHireSoldierInfo > hire_soldier_list )
	{
		// Must be set before any sort handler runs, because they sort and count this list.
		mHireSoldierList = hire_soldier_list;


		// Init gets the row count and the fill callback, and returns the row items, which then get
		// the buy callback.
		SetListItemCallback( ScrollView.Init(mHireSoldierList.Count, ScrollViewSetListDataCallback) );
	}
	

	void SetListItemCallback( List< UIListItem > item_list )
	{
		for ( int i = 0; i < item_list.Count; i++ )	{
			cUILandHireSoldierListItem item = item_list[i].Target.GetComponent<cUILandHireSoldierListItem>();
			// Assigning the delegate stores its current value, so a later change to
			// OnBuyButtonCallback reaches rows only after the next rebuild.
			item.OnBuyButtonCallback = OnBuyButtonCallback;
		}
	}


	//------------------------------------------------------------------
	// 이벤트 처리 함수들

	void OnCloseButton()
	{
		gameObject.SetActive(false);

		return;
	}

	void SortMenuGrade( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mHireSoldierList.Sort( new CompareGrade( align ) );

		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}

	
	void SortMenuLevel( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mHireSoldierList.Sort( new CompareLevel( align ) );

		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}
	
	void SortMenuHireCost( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mHireSoldierList.Sort( new CompareHireCost( align ) );

		SetListItemCallback( ScrollView.Init( mHireSoldierList.Count, ScrollViewSetListDataCallback ) );
	}
	
#region LISTVIEW_CALLBACK
	/// <summary>
	/// index points into mHireSoldierList, so a re-sort is shown only after the list is rebuilt.
	/// </summary>
	void ScrollViewSetListDataCallback( UIListItem item, int index) {
		cUILandHireSoldierListItem parent_list_item = item.Target.GetComponent<cUILandHireSoldierListItem>();

		parent_list_item.SetData( mHireSoldierList[ index ] );
	}



	public abstract class CompareBase : IComparer< tNewLandRegisteredHireSoldierInfo >
	{
		cUISortMenu.EAlign mAlign;
		
		public CompareBase( cUISortMenu.EAlign align )
		{
			mAlign = align;
		}
		
		/// <summary>
		/// Descending turns any negative result into 1 and any positive result into -1, so 5
		/// becomes -1. Any other align value is returned unchanged.
		/// </summary>
		protected int ParseAlign( int ret )
		{
			switch ( mAlign )
			{
				case cUISortMenu.EAlign.Ascending:
					return ret;
					
				case cUISortMenu.EAlign.Descending:
					if ( ret < 0 ) {
						return 1;
					} else if ( ret > 0 ) {
						return -1;
					} else {
						return 0;
					}
			}
			
			return ret;
		}


		protected int DefaultCompare( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 )
		{
			// Name order is flipped too, so a descending sort also lists tied heroes in reverse
			// name order.
			return ParseAlign( s1.hero.hero_data.name.CompareTo( s2.hero.hero_data.name ) );
		}

		/// <summary>
		/// CompareImpl has already applied ParseAlign, so it must not be applied again here.
		/// </summary>
		public int Compare( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 )
		{
			int ret = CompareImpl( s1, s2 );
			
			if ( ret != 0 )	// s1과 s2는 틀린 히어로
				return ret;
			else	// 모두 같은 값이면 이름 순
				return DefaultCompare( s1, s2 );
		}
		
		protected abstract int CompareImpl( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 );
	}
	
	public class CompareGrade : CompareBase
	{
		public CompareGrade( cUISortMenu.EAlign align ) : base( align ) {}
		protected override int CompareImpl( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 ) { return ParseAlign( s1.hero.hero_data.grade.CompareTo( s2.hero.hero_data.grade ) ); }
	}
	
	public class CompareLevel : CompareBase
	{
		public CompareLevel( cUISortMenu.EAlign align ) : base( align ) {}
		protected override int CompareImpl( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 ) { return ParseAlign( s1.hero.LevelInfo.Level.CompareTo( s2.hero.LevelInfo.Level ) ); }
	}
	
	public class CompareHireCost : CompareBase
	{
		public CompareHireCost( cUISortMenu.EAlign align ) : base( align ) {}
		protected override int CompareImpl( tNewLandRegisteredHireSoldierInfo s1, tNewLandRegisteredHireSoldierInfo s2 )
		{
			// The cost depends only on grade, so heroes with the same grade tie and are then
			// ordered by name.
			int hire_cost_s1 = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold( s1.hero.hero_data.grade );
			int hire_cost_s2 = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold( s2.hero.hero_data.grade );
			return ParseAlign( hire_cost_s1.CompareTo(hire_cost_s2) );
		}
	}
#endregion
};
