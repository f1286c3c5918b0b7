/*
 * Builds one hero cell in the level-up material list and observes the level-up controller. A
 * material-hero notice checks or unchecks the cell only when its hero is this cell's hero, and a
 * reset notice unchecks every observing cell.
 */
using UnityEngine;

public class cUIScrollHeroHeroLevelUp : cUIScrollHeroBase, IObserver {

	public delegate void ScrollHeroDelegate( cHeroInfo hero_info );
	public ScrollHeroDelegate	ClickCallback;

	public GameObject		AchieveMaxLevel;
	public GameObject		NewIcon;
	public GameObject		Check;

	public override void SetData( cHeroInfo hero_info )
	{
		base.SetData ( hero_info );

		// Registers this cell as an observer on each call to SetData.
		cHeroDetailManager.Instance.HeroLevelUp.AddObserver( this );
	}


	protected override void BuildUI()
	{
		base.BuildUI ();

		AchieveMaxLevel.SetActive( GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel( mHeroInfo.hero_info_no ) );

		NewIcon.SetActive( cNavigationManager.Instance.IsNewContent( cNavNewContentManager.EContent.Hero, mHeroInfo.hero_no ) );
		SetCheck( false );
	}

	public void SetCheck( bool is_active )
	{
		Check.SetActive( is_active );
	}

	public void OnClickHero()
	{
		if( ClickCallback != null )
			ClickCallback( mHeroInfo );
	}

	public void UpdateSubject( cSubjectParam param )
	{
		if( param is cHeroLevelUpMaterialHeroParam )
			UpdateMaterialHeroParamUI( param as cHeroLevelUpMaterialHeroParam );
		else if( param is cHeroLevelUpMaterialResetParam )
			UpdateResetUI( param as cHeroLevelUpMaterialResetParam );
	}

	void UpdateMaterialHeroParamUI( cHeroLevelUpMaterialHeroParam param )
	{
		// Compares references, so only the same cHeroInfo object toggles this cell.
		if( param.HeroInfo == mHeroInfo )
			SetCheck( param.IsAdd );
	}

	void UpdateResetUI( cHeroLevelUpMaterialResetParam param )
	{
		SetCheck( false );
	}
}
