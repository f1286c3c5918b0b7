/*
 * Handles the help button: an info_no of 0 opens the help web view with a null argument, and any
 * other value opens the help description popup for that number.
 */
using UnityEngine;

public class cHelpManager : MonoBehaviour 
{
	public int info_no;

	void doHelpCall()
	{
        if( info_no == 0 )
        {
            Native.ShowHelpWebview(null);
            return;
        }

		GameObject popup_obj = LocalDefine.GetPopupPrefab("Popup_Help_Dsc");		
		GameObject instance_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_obj);
		cHelpDsc help_popup = instance_popup.GetComponent<cHelpDsc>();
		help_popup.SetData(info_no);
	}
}
