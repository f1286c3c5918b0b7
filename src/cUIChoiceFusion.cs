/*
 * Lets the player choose normal or high fusion for one stored hero and opens the matching fusion
 * popup. SetData must run first, because each choice closes this popup and passes the stored hero
 * and AfterPlayCallback to the new popup.
 */
using UnityEngine;

public class cUIChoiceFusion : PopupBase 
{
	public ResultHandler AfterPlayCallback;

	private cHeroInfo mHeroInfo;
	
	#region PUBLIC METHOD
	public void SetData (cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
	}
	#endregion

	#region ANIMATION
	void OnNormalFusion()
	{
		ClosePopup();
		GameObject NormalFusion = LocalDefine.GetPopupPrefab ("Popup_HeroDetailHeroFusion");
		// A null parent creates the new popup with no parent object.
		GameObject goNormalFusion = NGUITools.AddChild (null, NormalFusion);
		cUIHeroDetailHeroFusion cUINormalH = goNormalFusion.GetComponent<cUIHeroDetailHeroFusion> ();
		cUINormalH.SetData (mHeroInfo, AfterPlayCallback);

	}

	void OnHighFusion()
	{
		ClosePopup();
		GameObject highFusion = LocalDefine.GetPopupPrefab ("Popup_HeroDetailHeroFusionHigh");
		GameObject goHighFusion = NGUITools.AddChild (null, highFusion);
		cUIHeroDetailHeroFusionHigh cUIHighH = goHighFusion.GetComponent<cUIHeroDetailHeroFusionHigh> ();
		cUIHighH.SetData (mHeroInfo, AfterPlayCallback);
	}
	#endregion
}
