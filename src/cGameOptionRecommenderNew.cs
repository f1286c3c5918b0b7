/*
 * Popup with no logic of its own beyond closing when OnCancel is called.
 */
using UnityEngine;

public class cGameOptionRecommenderNew : PopupBase
{
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}

	private void OnCancel()
	{
		this.ClosePopup();
	}
}
