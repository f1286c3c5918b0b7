// Popup of the multiple hero sale: the sell button hands over to HeroFireCallback (the caller sells and closes the popup).
using UnityEngine;

public class cUIAutoSellHero : PopupBase
{
	public ResultHandler HeroFireCallback;

	void OnHeroSell()
	{
		if (HeroFireCallback != null)
			HeroFireCallback();
	}
}
