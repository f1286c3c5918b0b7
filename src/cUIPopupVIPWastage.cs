// Popup asking to spend gems (VIP extra play): shows the cost and the reason; OK hands over to clickOk, cancel to clickCancel.
using UnityEngine;

public class cUIPopupVIPWastage : PopupBase
{
	public UILabel Cost;
	public UILabel Desc;

	public void SetData(int cost, string desc)
	{
		Cost.text = cost.ToString("#,##0");
		Desc.text = desc;
	}

	void OnOk()
	{
		ClosePopup();
		if (clickOk != null)
			clickOk();
	}

	void OnCancel()
	{
		ClosePopup();
		if (clickCancel != null)
			clickCancel();
	}
}
