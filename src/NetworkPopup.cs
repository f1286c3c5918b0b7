/*
 * Builds a network-error popup from one of three prefabs chosen by button layout, places it under
 * the fader camera and fills in its texts. GetNetworkPopup instantiates the popup, fixes its panel
 * depth above already open popups and returns the script. SetData then writes the notice title,
 * the error code and the message, and can replace the default button captions. The popup is marked
 * to survive scene loads, so it stays up while the game changes scene.
 */
using UnityEngine;

public class NetworkPopup : Popup {

	public enum EType
	{
		YesNo,
		OK,
		RetryOrLobby,
	}

	public UILabel ErrorCode;

	/// <summary>
	/// Maps the layout type to a prefab path; a type with no case leaves the prefab null.
	/// </summary>
	static GameObject getPopupPrefab(EType type)
	{
		GameObject prefab = null;
		switch(type){
		case EType.YesNo:
			prefab = LocalDefine.ResourceLoad("UI/Popup_NetworkYesNo");
			break;
		case EType.OK:
			prefab = LocalDefine.ResourceLoad("UI/Popup_NetworkOK");
			break;
		case EType.RetryOrLobby:
			prefab = LocalDefine.ResourceLoad("UI/Popup_Network_RetryOrGotoLobby");
			break;
		}
		return prefab;
	}

	public static NetworkPopup GetNetworkPopup(EType type)
	{
		// The popup is parented to the fader's camera and moved onto that camera's layer, so that
		// camera renders it.
		GameObject parent_popup_camera = cFader.Instance.Camera.gameObject;
		GameObject netRetry = NGUITools.AddChild(parent_popup_camera, getPopupPrefab(type));
		NGUITools.SetLayer(netRetry, parent_popup_camera.layer);
		
		UIPanel mPanel = netRetry.GetComponent<UIPanel>();
		// Each open popup raises the base depth by 30; with two popups open the depth is 520 + 2 *
		// 30 = 580.
		mPanel.depth = 520 + PopupBase.PopupCount * 30;
		
		UIScrollView scrollView = netRetry.GetComponentInChildren<UIScrollView>();
		if(scrollView != null && scrollView.panel != null)
		{
			// A scroll view's clipped panel must sit one above the popup panel (581 in that case)
			// or the scrolled text would draw underneath.
			scrollView.panel.depth = mPanel.depth + 1;
		}

		NetworkPopup instScript = netRetry.GetComponent<NetworkPopup>();
		instScript.IgnoreBackKey = true;
		return instScript;
	}

	public void SetData(int cmd, int status, string error_msg, string ok_text = null, string no_text = null)
	{
		Title.text = DataString.Get("UI_TITLE_NOTICE");
		// Shows command and status joined by a dot, e.g. cmd 12 and status 500 give "12.500".
		ErrorCode.text = string.Format("{0}.{1}", cmd, status);

		Content.text = error_msg;

		UIScrollView scrollView = GetComponentInChildren<UIScrollView>();
		if( scrollView != null && scrollView.panel != null )
		{
			// finalClipRegion.w is the visible height of the scroll panel, so this is true only
			// when the message is taller than the view. In that case the view is reset to its
			// start, first without and then with scroll bar updates.
			if( Content.height > scrollView.panel.finalClipRegion.w )
			{
				scrollView.SetDragAmount( 0, 0, false );
				scrollView.SetDragAmount( 0, 0, true );
			}
		}
		
		DontDestroyOnLoad(gameObject);

		// Both caption overrides apply only when the text is non-empty and the popup layout has
		// that button label; otherwise the prefab's caption stays.
		if(!string.IsNullOrEmpty(ok_text) && OkorYes != null) {
			OkorYes.text = ok_text;
		}

		if(!string.IsNullOrEmpty(no_text) && CancelorNo != null) {
			CancelorNo.text = no_text;
		}
	}
}
