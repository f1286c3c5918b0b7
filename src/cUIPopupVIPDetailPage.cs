// VIP detail page: one VIP level per page (starting at the player's), paged with next/prev; the star shop and VIP shop buttons show where they may be used.
using UnityEngine;

public class cUIPopupVIPDetailPage : PopupBase
{
	const int MAX_VIP_LEVEL = 15;

	public UILabel		Level;
	public UILabel		Desc;
	public GameObject	PrevButton;
	public GameObject	NextButton;
	public GameObject	ChargeButton;		// 별 충전 상점
	public GameObject	VipShopButton;		// 별 상점으로 이동

	private int mPageLevel;

	public void SetData(int vip_level, bool is_show_charge, bool is_show_vip_shop)
	{
		if (ChargeButton != null)	ChargeButton.SetActive(is_show_charge);
		if (VipShopButton != null)	VipShopButton.SetActive(is_show_vip_shop);
		ShowPage(vip_level);
	}

	private void ShowPage(int level)
	{
		mPageLevel = Mathf.Clamp(level, 0, MAX_VIP_LEVEL);
		Level.text = LocalDefine.GetConcatString("VIP ", mPageLevel);
		Desc.text = DataString.Get(LocalDefine.GetConcatString("UI_TEXT_VIP_LEVEL_DESC_", mPageLevel));
		PrevButton.SetActive(mPageLevel > 0);
		NextButton.SetActive(mPageLevel < MAX_VIP_LEVEL);
	}

	void OnPrev()	{ ShowPage(mPageLevel - 1); }
	void OnNext()	{ ShowPage(mPageLevel + 1); }

	void OnCharge()
	{
		LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
	}

	void OnVipShop()
	{
		ClosePopup();
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Shop_Star);
	}
}
