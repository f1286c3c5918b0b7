/*
 * Hero choice item for the new-land screens. Selecting it first clears the hero's new-content
 * marker. It then asks the externally assigned IsSelectHeroItemPossibleCallback whether this hero
 * may be picked. A refused hero gets a busy popup; an allowed one is passed to the base handler
 * for the current choice type.
 */
using System;
using UnityEngine;
using LitJson;

public class cHeroChoiceWithNewLand : cHeroChoice
{
	//--------------------------------------
	// String
	//--------------------------------------
	
	//--------------------------------------
	// Enum
	//--------------------------------------

	//--------------------------------------
	// get&set 
	//--------------------------------------

	//--------------------------------------
	// delegate 
	//--------------------------------------

	//--------------------------------------
	// Fields 
	//--------------------------------------
	public IsSelectHeroItemPossibleDelegate IsSelectHeroItemPossibleCallback;
	//--------------------------------------
	// Mono
	//--------------------------------------

	//--------------------------------------
	// public  
	//--------------------------------------
	public cHeroChoiceWithNewLand()
	{
	}

	public override void selectHeroItem()
	{
		// This runs before the busy check, so the marker is released even when the selection is
		// refused.
		cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Hero, new int[] { mHeroInfo.hero_no});

		if (!IsActive()) {
			Popup.Show (DataString.Get ("UI_LABEL_HERO_IS_BUSY"));
			return;
		}

		// Choice types other than NONE and MULTI_SELL do nothing after the busy check.
		switch (mChoiceType)
		{
		    case EHeroChoiceType.NONE:
		        SelectHeroByNoneType();
			    break;
            case EHeroChoiceType.MULTI_SELL:
				SelectHeroByMultiSellType ();
                break;
		}
	}

	public bool IsActive()
	{
		// With no callback assigned, the hero counts as busy and every selection is refused.
		if (IsSelectHeroItemPossibleCallback == null) return false;
		return IsSelectHeroItemPossibleCallback(mHeroInfo);
	}
	//--------------------------------------
	// private  
	//--------------------------------------
	public delegate bool IsSelectHeroItemPossibleDelegate(cHeroInfo select_hero);
}
