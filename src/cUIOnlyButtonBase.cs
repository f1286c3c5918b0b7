/*
 * Popup whose OK touch handler invokes clickOk when a handler is set.
 */
using UnityEngine;

public class cUIOnlyButtonBase : PopupBase
{
	private void OnTouchClickOK()
	{
		if (clickOk != null) 
			clickOk();
	}
}
