// The shop area's screens: the shops, their buy and top-up popups, the summon machine, the mileage shop, the monthly pass's
// board, the VIP popups, the name, password and coupon popups, the choice coupons' pickers.
using UnityEngine;

public static partial class Prefabs
{
	static partial void FillShops()
	{
		// The main shop: one list of cShopListItem rows a tab.
		Popup("UI/Popup_Shop", go => ShopRows(go.GetComponent<cShopBase>().mScrollViews), typeof(cShopBase));
		Popup("UI/Popup_Shop_Event", go => ShopRows(go.GetComponent<cEventShopBase>().mScrollView), typeof(cEventShopBase));
		// The special shop (cUIShopSelect): a list and a tab (its root, background, icon and name) for each cUISpecialShop.ETabType.
		Popup("UI/Popup_Shop_Special", go =>
		{
			cUISpecialShop shop = go.GetComponent<cUISpecialShop>();
			int tabs = (int)cUISpecialShop.ETabType.Count;
			shop.ScrollView = Items<UIDraggablePanel2>(go, "List", tabs);
			ShopRows(shop.ScrollView);
			shop.Tabs = new cUISpecialShop.Tab[tabs];
			for (int i = 0; i < tabs; i++)
			{
				GameObject tab = Child(go, "Tab" + i);
				shop.Tabs[i] = new cUISpecialShop.Tab { root = tab, bg = Child(tab, "bg").AddComponent<UISprite>(),
					icon = Child(tab, "icon").AddComponent<UISprite>(), name = Child(tab, "name").AddComponent<UILabel>() };
			}
		}, typeof(cUISpecialShop));
		Popup("UI/Popup_Buy_Shop_Item", go => go.GetComponent<cUIPopupShopItem>().mPackageThumnailAtals = Items<UIAtlas>(go, "Atlas", 2), typeof(cUIPopupShopItem));
		Popup("UI/Popup_Charge", typeof(cPopupCharge));
		// The mileage shop: its rows are list rows of their own, bought after a question.
		Popup("UI/Popup_Shop_Mileage_New", go => Row(go.GetComponent<cUIMileageShopNew>().MileageScrollView, typeof(cUIShopListItemBase)), typeof(cUIMileageShopNew));
		Popup("UI/Popup_ShopBuyAsk", go => go.GetComponent<cUIShopBuyAsk>().ShopIconAtlas = Items<UIAtlas>(go, "Atlas", 2), typeof(cUIShopBuyAsk));
		Popup("UI/Popup_Vip_Levelup", typeof(cUIPopupVIPLevelUp));
		Popup("UI/Popup_VipDetailPage", typeof(cUIPopupVIPDetailPage));
		Popup("UI/Popup_Growup_Lord", typeof(cUIPopupVIPLevelUp));
		// The monthly pass's board (the Lobby's monthly reward button): a day's slot, wired inside, that the board copies for each day.
		foreach (string board in new[] { "UI/Popup_Month_Attendance", "UI/Popup_Month_Attendance_Trial" })
			Popup(board, go =>
			{
				cMonthlyStar star = go.GetComponent<cMonthlyStar>();
				UnityEngine.Object.DestroyImmediate(star.mDayObject.gameObject);
				star.mDayObject = Template(go.transform, typeof(cMonthlyStarItem)).GetComponent<cMonthlyStarItem>();
			}, typeof(cMonthlyStar));
		Popup("UI/Popup_Change_Name", typeof(cUIPopupBuyChangeNickName));
		Popup("UI/popup_change_pw", typeof(PopupChangePw));
		// The options: the alarm tab's night alarm switches (on, off) click their handlers, which set both.
		Popup("UI/Popup_GameOption", go =>
		{
			cGameOption options = go.GetComponent<cGameOption>();
			string[] handlers = { "doCheckToggleNightAlarmOn", "doCheckToggleNightAlarmOff" };
			for (int i = 0; i < handlers.Length; i++)
			{
				options.mTogNightAlarm[i].name = handlers[i].Substring("doCheckToggle".Length);
				UIButtonMessage click = options.mTogNightAlarm[i].gameObject.AddComponent<UIButtonMessage>();
				click.target = go;
				click.functionName = handlers[i];
			}
			// Each kind's row: its switches (on, off), one group, call the row's handler, which reads the one changed (UIToggle.current).
			for (int row = 0; row < options.mEachAlarms.Length; row++)
				for (int i = 0; i < options.mEachAlarms[row].mToggle.Length; i++)
				{
					options.mEachAlarms[row].mToggle[i].name = "Alarm" + (row + 1) + (i == 0 ? "On" : "Off");
					options.mEachAlarms[row].mToggle[i].group = 11 + row;
					options.mEachAlarms[row].mToggle[i].onChange.Add(new EventDelegate(options.mEachAlarms[row], "doCheckToggleOn"));
				}
		}, typeof(cGameOption));
		Popup("UI/Popup_InputCoupon", typeof(cGameOptionCoupon));
		// A choice coupon of the mailbox: its heroes or pieces to pick from (a piece's ten lines of stats), then the pick confirmed.
		Popup("UI/Popup_Reward_Character_Select", go =>
		{
			cUIChoiceCouponCharacter coupon = go.GetComponent<cUIChoiceCouponCharacter>();
			Row(coupon.ScrollView, typeof(cUIChoiceCouponCharacterListItem));
			SkillTips(coupon.SetSkillInfo);
		}, typeof(cUIChoiceCouponCharacter));
		Popup("UI/Popup_Reward_Weapon_Select", go =>
		{
			cUIChoiceCouponEquip coupon = go.GetComponent<cUIChoiceCouponEquip>();
			coupon.Status = Items<UILabel>(go, "Status", 10);
			Row(coupon.ScrollView, typeof(cUIChoiceCouponEquipListItem));
		}, typeof(cUIChoiceCouponEquip));
		Popup("UI/Popup_AskCharacter_Select", typeof(cUIAskChoiceCouponHero));
		Popup("UI/Popup_AskWeapon_Select", typeof(cUIAskChoiceCouponEquip));

		// The summon machine: its lever pressed through the popup's camera, each effect in a gold and a silver kind; the ten-card
		// popups are made from their own prefabs when a ten-summon first needs them.
		Prefab("UI/Popup_Roullete1", go =>
		{
			cRoullete r = go.GetComponent<cRoullete>();
			r.mPopupCamera.gameObject.AddComponent<UICamera>();
			r.EffectBallHero = Children(go, "EffectBallHero", cRoullete.EFFECT_MAX);
			r.EffectBallEquip = Children(go, "EffectBallEquip", cRoullete.EFFECT_MAX);
			r.EffectLever = Children(go, "EffectLever", cRoullete.EFFECT_MAX);
			r.EffectIdle = Children(go, "EffectIdle", cRoullete.EFFECT_MAX);
			r.EffectActive = Children(go, "EffectActive", cRoullete.EFFECT_MAX);
			r.EffectTrigger = Children(go, "EffectTrigger", cRoullete.EFFECT_MAX);
			UnityEngine.Object.DestroyImmediate(r.mHeroCardTen.gameObject);
			UnityEngine.Object.DestroyImmediate(r.mEquipCardTen.gameObject);
			r.mHeroCardTen = null;
			r.mEquipCardTen = null;
			Target(r.mPlayObject, "TUTORIAL06", r, "doPlay");
		}, typeof(cRoullete), typeof(UIPanel));
		Popup("UI/Popup_Each_TopAdd", typeof(cEachTopAddInfo));
		// A new hero shown with its combo sets and its five stats before and after; a new piece with its ten lines of stats and
		// options and its two sockets.
		Popup("UI/Popup_RoulleteCharacter", go =>
		{
			cRoulleteCharacter hero = go.GetComponent<cRoulleteCharacter>();
			hero.mHeroComboSet = Items<cHeroComboSet>(go, "ComboSet", 2);
			hero.PreStatus = Items<UILabel>(go, "PreStatus", 5);
			hero.CurrStatus = Items<UILabel>(go, "CurrStatus", 5);
			hero.mHeroUpgradeAni.AddComponent<Animation>();	// the strengthen result's "upgrade"
		}, typeof(cRoulleteCharacter));
		// A piece summoned (the summon's play; a card of the ten opened again, with no effect).
		foreach (string name in new[] { "Popup_RoulleteEquip", "Popup_RoulleteEquip_NoneEffect" })
			Popup("UI/" + name, go =>
			{
				cRoulleteEquip equip = go.GetComponent<cRoulleteEquip>();
				equip.mStates = Items<UILabel>(go, "State", 10);
				equip.mSlots = Children(go, "Slot", 2);
			}, typeof(cRoulleteEquip));
		// Eleven cards: ten summons and one more.
		Popup("UI/Popup_HeroCardTen", go =>
		{
			cHeroCardTen cards = go.GetComponent<cHeroCardTen>();
			cards.mCardParent = Items<UISprite>(go, "Card", 11);
			cards.mHeroCard = Items<cHeroCard>(go, "HeroCard", 11);
		}, typeof(cHeroCardTen));
		Popup("UI/Popup_WeaponCardTen", go =>
		{
			cEquipCardTen cards = go.GetComponent<cEquipCardTen>();
			cards.mCardParent = Items<UISprite>(go, "Card", 11);
			cards.mEquipCard = Items<cEquipCard>(go, "EquipCard", 11);
		}, typeof(cEquipCardTen));

		// The top-up shop (cPopupCharge, the money bar): a list, a tab background, icon and name for each tab of cUINormalShop.ETabType;
		// the star, AP and gold tabs list shop rows, the trade shops their slots.
		Popup("UI/Popup_Shop_Normal", go =>
		{
			cUINormalShop shop = go.GetComponent<cUINormalShop>();
			int tabs = (int)cUINormalShop.ETabType.Count;
			shop.ScrollView = Items<UIDraggablePanel2>(go, "List", tabs);
			shop.TabBackGround = Items<UISprite>(go, "TabBackGround", tabs);
			shop.TabIcon = Items<UISprite>(go, "TabIcon", tabs);
			shop.TabName = Items<UILabel>(go, "TabName", tabs);
			for (int i = 0; i < tabs; i++)
				if (i <= (int)cUINormalShop.ETabType.Gold) ShopRows(shop.ScrollView[i]);
				else Row(shop.ScrollView[i], typeof(cTradeShopListItem));
		}, typeof(cUINormalShop));
		Popup("UI/Popup_TradeShopBuyAsk", typeof(cUITradeShopBuyAsk));
		Popup("UI/Popup_TradeShopRefreshAsk", typeof(cUITradeShopRefreshAsk));
	}

	// Shop rows: their thumbnails come from two atlases (icons named cs2_* from the second).
	static void ShopRows(params UIDraggablePanel2[] lists)
	{
		foreach (UIDraggablePanel2 list in lists)
		{
			Row(list, typeof(cShopListItem));
			list.Template.GetComponent<cShopListItem>().mPackageThumnailAtals = Items<UIAtlas>(list.Template, "Atlas", 2);
		}
	}
}
