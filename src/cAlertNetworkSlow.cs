/*
 * Spawns a short-lived alert popup. makePopup parents the prefab under a camera object and stacks
 * it above the topmost popup, then setData starts a two-second countdown that destroys it.
 */
using UnityEngine;
using System.Collections;

public class cAlertNetworkSlow : MonoBehaviour
{
	public UIPanel Panel;

	public static cAlertNetworkSlow makePopup()
	{
		GameObject parentObj = cFader.Instance.Camera.gameObject;

		if (parentObj == null)
			parentObj = UICamera.popupEventHandler.gameObject;

		if (parentObj == null)
			return null;

		GameObject popupPrefab = LocalDefine.GetPopupPrefab("AlertNetworkSlow");

		GameObject popupObj = NGUITools.AddChild(parentObj, popupPrefab);

		var popup = popupObj.GetComponent<cAlertNetworkSlow>();
		popup.setData();

		NGUITools.SetLayer(popupObj, parentObj.layer);

		PopupBase top = PopupBase.GetTopPopup();

		if (top != null)
		{
			// Ten above the top popup's sorting order draws this panel in front; with no open
			// popup the prefab's own order is kept.
			popup.Panel.sortingOrder = top.panel.sortingOrder + 10;
		}

		return popup;
	}

	void setData()
	{
		StartCoroutine(countdown());
	}

	IEnumerator countdown()
	{
		yield return new WaitForSeconds(2.0f);

		ClosePopup();
	}

	void ClosePopup()
	{
		Destroy(this.gameObject);
	}
}
