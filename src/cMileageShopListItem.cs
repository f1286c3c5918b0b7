/*
 * Trade shop list item whose UI update only defers to its base.
 */
using UnityEngine;

public class cMileageShopListItem : cTradeShopListItem {
	
	protected override void TargetUpdateUI() {
		base.TargetUpdateUI();
	}
}
