/*
 * Builds one hero cell in the fusion list, showing max-level achievement, new-content and check
 * marks, and passes its hero to ClickCallback when clicked.
 */
using UnityEngine;

public class cUIScrollHeroHeroFusion : cUIScrollHeroBase {

	public delegate void ScrollHeroDelegate( cHeroInfo hero_info );
	public ScrollHeroDelegate	ClickCallback;

	public GameObject		AchieveMaxLevel;
	public GameObject		NewIcon;
	public GameObject		Check;

	public override void SetData( cHeroInfo hero_info )
	{
		base.SetData ( hero_info );
	}

	protected override void BuildUI()
	{
		base.BuildUI ();

		// Each rebuild clears the check mark, so a selection must be set again through SetCheck
		// after BuildUI runs.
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
}
