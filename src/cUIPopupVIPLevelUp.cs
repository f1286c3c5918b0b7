// Popup that tells the player the VIP level went up (old level -> new level); can lead to the VIP detail page.
using UnityEngine;

public class cUIPopupVIPLevelUp : PopupBase
{
	public UILabel		PrevLevel;
	public UILabel		CurrentLevel;
	public GameObject	DetailButton;

	private int mCurrentLevel;

	public void SetData(int prev_level, int current_level, bool is_show_detail)
	{
		mCurrentLevel = current_level;
		PrevLevel.text = LocalDefine.GetConcatString("VIP ", prev_level);
		CurrentLevel.text = LocalDefine.GetConcatString("VIP ", current_level);
		if (DetailButton != null)
			DetailButton.SetActive(is_show_detail);
	}

	void OnDetail()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_VipDetailPage");
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		go.GetComponent<cUIPopupVIPDetailPage>().SetData(mCurrentLevel, !GameInfo.isBattleScene, !GameInfo.isBattleScene);
	}

	void OnOk()
	{
		ClosePopup();
	}
}
