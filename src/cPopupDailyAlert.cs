/*
 * Confirm closes the popup, then calls clickOk if set.
 */
using UnityEngine;

public class cPopupDailyAlert : PopupBase {

	void doConFirm() {
		ClosePopup();

		if( clickOk != null ) {
			clickOk();
		}
	}
}
