/*
 * Shows one upgrade material item with its owned count and, when some are chosen, the chosen
 * amount in front. It observes the upgrade controller to redraw the count on material or reset
 * notices and forwards click, long-touch and release to callbacks.
 */
using UnityEngine;

public class cUIScrollItemHeroUpgrade : cUIScrollItemBase, IObserver {

	public delegate void ScrollItemDelegate( cItemInfo item );
	public ScrollItemDelegate	ClickCallback;
	public ScrollItemDelegate	PressCallback;
	public ScrollItemDelegate	ReleaseCallback;

	/// <summary>
	/// Set by a drag and cleared on release, so a long touch during a drag sends no press callback.
	/// </summary>
	bool						mIsDrag;

	public override void SetData( cItemInfo item_info )
	{
		cHeroDetailManager.Instance.HeroUpgrade.AddObserver( this );
		base.SetData ( item_info );
	}

	protected override void BuildUI() 
	{
		cHeroUpgradeController.tMaterialData item_data = cHeroDetailManager.Instance.HeroUpgrade.GetMaterialData( mItemInfo.mItemNo );

		int use_count = 0;
		if( item_data != null )
			use_count = item_data.item_cnt;

		Icon.spriteName =  mItemInfo.mForm.icon;
		Name.text = mItemInfo.mForm.name;

		// With 3 chosen and 1200 owned the text is "<00ff00>3<-> / 1,200"; with none chosen it is
		// just "1,200".
		if( use_count <= 0 )
			Count.text = mItemInfo.mCount.ToString( "#,##0" );
		else
			Count.text = "<00ff00>" + use_count + "<->" + " / " + mItemInfo.mCount.ToString ( "#,##0" );
	}

	void OnPressItem()
	{

	}

	void OnLongTouch()
	{
		if ( mIsDrag )	
			return;

		if ( PressCallback != null )
			PressCallback( mItemInfo );
	}

	void OnDrag() 
	{
		mIsDrag = true;
	}

	void OnReleaseItem()
	{
		mIsDrag = false;

		if ( ReleaseCallback != null )
			ReleaseCallback( mItemInfo );
	}

	void OnClick()
	{
		OnClickItem();
	}

	void OnClickItem() 
	{
		if ( ClickCallback != null )
			ClickCallback( mItemInfo );
	}

	public void UpdateSubject( cSubjectParam param )
	{
		if( param is cHeroUpgradeMaterialItemParam )
			UpdateMaterialItemParamUI( param as cHeroUpgradeMaterialItemParam );
		else if( param is cHeroUpgradeMaterialResetParam )
			UpdateResetUI( param as cHeroUpgradeMaterialResetParam );
	}

	void UpdateMaterialItemParamUI( cHeroUpgradeMaterialItemParam param )
	{
		// The notice's item number selects material data, and cells for other items return without
		// change.
		cHeroUpgradeController.tMaterialData item_data = cHeroDetailManager.Instance.HeroUpgrade.GetMaterialData( param.ItemNo );
		if( item_data.item_no != mItemInfo.mItemNo )
			return;

		if( item_data.item_cnt <= 0 )
			Count.text = mItemInfo.mCount.ToString( "#,##0" );
		else
			Count.text = "<00ff00>" + item_data.item_cnt + "<->" + " / " + mItemInfo.mCount.ToString ( "#,##0" );
	}

	/// <summary>
	/// A reset drops the chosen amount and shows only the owned count.
	/// </summary>
	void UpdateResetUI( cHeroUpgradeMaterialResetParam param )
	{
		Count.text = mItemInfo.mCount.ToString( "#,##0" );
	}
}
