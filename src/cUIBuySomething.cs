/*
 * Purchase confirmation popup that shows a title, texts and a cost, with the icon chosen by
 * currency. Pressing buy only invokes BuySomethingCallback, so closing the popup is left to the
 * handler.
 */
using UnityEngine;

public class cUIBuySomething : PopupBase
{
	public PopupBase.ResultHandler BuySomethingCallback;

	public UILabel Title;
	public UILabel SubTitle;
	public UILabel Desc;
	public UISprite MoneyIcon;		// 아이콘
	public UISprite MoneyIcon2;		// 아이콘 2
	public UILabel Cost;
	public GameObject StarAnimation;

	public void SetData(MoneyCostType money_cost_type, int cost, string title, string sub_title, string desc)
	{
		BuildUI(money_cost_type, cost, title, sub_title, desc);
	}

	private void BuildUI(MoneyCostType money_cost_type, int cost, string title, string sub_title, string desc)
	{
		Title.text = title;
		SubTitle.text = sub_title;
		Desc.text = desc;
		Cost.text = cost.ToString();
		// The star animation starts hidden on every build and only the STAR case turns it back on,
		// so reusing the popup for another currency hides it again.
		StarAnimation.SetActive(false);

		switch (money_cost_type)
		{
			case MoneyCostType.AP:
			{
				// Both icons get the same sprite, but only the second is resized to its native
				// pixel size.
				MoneyIcon.spriteName = "icon_sword";
				MoneyIcon2.spriteName = "icon_sword";
				MoneyIcon2.MakePixelPerfect();
			}
			break;
			case MoneyCostType.STAR:
			{
				StarAnimation.SetActive(true);

				MoneyIcon.spriteName = "cs_hero_vs_request_jewel_icon";
				MoneyIcon2.spriteName = "cs_hero_vs_request_jewel_icon";
				MoneyIcon2.MakePixelPerfect();

			}
			break;
			case MoneyCostType.GOLD:
			{
				MoneyIcon.spriteName = "icon_money";
				MoneyIcon2.spriteName = "icon_money";
				MoneyIcon2.MakePixelPerfect();

			}
			break;
			// Unknown currency types clear both icons and skip the pixel-perfect resize.
			default:
			{
				MoneyIcon.spriteName = string.Empty;
				MoneyIcon2.spriteName = string.Empty;
			} break;
		}
	}

	private void OnBuySomething()
	{
		if (BuySomethingCallback != null)
		{
			BuySomethingCallback();
		}
	}
}
