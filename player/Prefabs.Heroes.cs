// The heroes area's screens (heroes, the lord's talents and commands, costumes), opened by path as in Prefabs.cs.
using System;
using UnityEngine;

public static partial class Prefabs
{
	static partial void FillHeroes()
	{
		// Lord talents: 33 items numbered by their place (setData), 11 under each of the offence, defence and utility parents.
		Popup("UI/Popup_LordTalent", go =>
		{
			cCallevoLordTalent talent = go.GetComponent<cCallevoLordTalent>();
			GameObject[] parents = { talent.OffenceParent, talent.DefenceParent, talent.UtilityParent };
			for (int i = 0; i < talent.mTalentItems.Length; i++)
				talent.mTalentItems[i].transform.parent = parents[i * parents.Length / talent.mTalentItems.Length].transform;
			talent.SectionToggle = Items<UIToggle>(go, "SectionToggle", 3);
			// Its rows: the level, the group's points and the three parent talents.
			talent.mLordTalentInfoImpossible.ConditionParents = Children(talent.mLordTalentInfoImpossible.gameObject, "Condition", 5);
		}, typeof(cCallevoLordTalent));
		Popup("UI/Popup_TalentUpgrade", typeof(cPopupTalentUpgrade));
		Popup("UI/Popup_TalentImpossible", go => go.GetComponent<cPopupTalentImpossible>().ConditionParents = Children(go, "Condition", 5), typeof(cPopupTalentImpossible));
		Popup("UI/Popup_TalentBuy", typeof(cPopupTalentBuy));
		Popup("UI/Popup_TalentInit", typeof(cPopupTalentInit));

		// The lord's battle commands before a battle (battles, tower and social open it): the set's three slots, the twelve
		// commands of a kind with their three level groups, the helper and weapon lists.
		Popup("UI/Popup_CommandFriendChoice", go =>
		{
			Deep(go, 2);
			cCommandFriendChoice choice = go.GetComponent<cCommandFriendChoice>();
			choice.mCommandUI.Name = Items<UILabel>(choice.mCommandUI.gameObject, "Name", (int)cUserInfo.COMMAND_TYPE.MAX);
			choice.mCommandSelect.gameObject.AddComponent<Animation>();
			Row(choice.mFriend.mScrollView, typeof(cFriendListItem));
			Row(choice.ChooseWeapon.mScrollView, typeof(cWeaponListItem));
		}, typeof(cCommandFriendChoice), typeof(Animation));
		Popup("UI/Popup_Command_Limlt_Lv", typeof(cPopupCommandLimitLevel));
		Popup("UI/Popup_Command_Limlt_Money", typeof(cPopupCommandLimitMoney), typeof(Animation));

		// Hero management (cLobby.doHero): the team (group buttons, five heroes) and the hero list with its row template.
		Popup("UI/Popup_HeroManagement", go =>
		{
			Deep(go, 2);
			cUIHeroManagementController controller = go.GetComponent<cUIHeroManagement>().HeroManagementController;
			cUIHeroManagementTeam team = controller.TeamUI;
			team.GroupButtons = Items<cUIHeroManagementGroupButton>(team.gameObject, "GroupButton", cPlacementGroupManager.MAX_GROUP);
			team.HeroItems = Items<cUIHeroManagementTeamHero>(team.gameObject, "Hero", 5);
			team.GroupTypeMenu.MenuPrefab = Template(team.GroupTypeMenu.transform, typeof(cUIGroupTypeMenuItem));
			team.TalentSectionMenu.SectionToggle = Items<UIToggle>(team.TalentSectionMenu.gameObject, "Section", 3);
			HeroRow(controller.HeroListUI.HeroListScrollView);
			controller.HeroListUI.gameObject.AddComponent<Animation>();	// its multi-sale mode's animations
		}, typeof(cUIHeroManagement));
		Popup("UI/Popup_Buy_Slot", typeof(cUIBuySomething));
		Popup("UI/Popup_Multiple_Sales_Hero", typeof(cUIAutoSellHero));
		Popup("UI/Popup_HeroFire", typeof(cUIHeroFirePopup));

		// Costumes (cLobby.OnCostume, Popup_Costume): a hero's costumes, their packages and the enchant; two money slots each.
		Popup("UI/Popup_CostumeHero", go =>
		{
			cUICostumeHero hero = go.GetComponent<cUICostumeHero>();
			hero.CostumeItem.MoneyType = Items<UISprite>(hero.CostumeItem.gameObject, "MoneyType", 2);
			hero.CostumeItem.Cost = Items<UILabel>(hero.CostumeItem.gameObject, "Cost", 2);
			Row(hero.WearHeroScrollView, typeof(cUIPossibleWearCostumeHeroListItem));
		}, typeof(cUICostumeHero), typeof(Animation));
		Popup("UI/Popup_CostumePackage", go =>
		{
			cUICostumePackage package = go.GetComponent<cUICostumePackage>();
			package.TotalMoneyType = Items<UISprite>(go, "TotalMoneyType", 2);
			package.TotalBuyCost = Items<UILabel>(go, "TotalBuyCost", 2);
			Row(package.HeroScrollView, typeof(cUICostumePackageHeroItem));
		}, typeof(cUICostumePackage));
		Popup("UI/Popup_Buy_Costume_Package", go =>
		{
			cUIBuyCostumePackage buy = go.GetComponent<cUIBuyCostumePackage>();
			buy.PackageCostIcon = Items<UISprite>(go, "PackageCostIcon", 2);
			buy.PackageCost = Items<UILabel>(go, "PackageCost", 2);
			buy.DeductCostIcon = Items<UISprite>(go, "DeductCostIcon", 2);
			buy.DeductCost = Items<UILabel>(go, "DeductCost", 2);
			buy.TotalBuyCostIcon = Items<UISprite>(go, "TotalBuyCostIcon", 2);
			buy.TotalBuyCost = Items<UILabel>(go, "TotalBuyCost", 2);
		}, typeof(cUIBuyCostumePackage));
		Popup("UI/Popup_CostumeEnchant_New", go => Row(go.GetComponent<cUICostumeEnchantNew>().MaterialScrollView, typeof(cUICostumeEnchantMaterialListItem)), typeof(cUICostumeEnchantNew));
		// Its stats: hp, str, def, dex, int.
		Popup("UI/Popup_Costume_Levelup", go =>
		{
			cUICostumeEnchantPlay play = go.GetComponent<cUICostumeEnchantPlay>();
			play.lbl_PreStatus = Items<UILabel>(go, "PreStatus", 5);
			play.lbl_CurrStatus = Items<UILabel>(go, "CurrStatus", 5);
		}, typeof(cUICostumeEnchantPlay));
	}

	// A hero list's row: one tie mark per group kind (GroupTieType), each with a mark per other kind it is also in.
	static void HeroRow(UIDraggablePanel2 list)
	{
		Row(list, typeof(cUIHeroManagementHeroListItem));
		cUIHeroManagementHeroListItem row = list.Template.GetComponent<cUIHeroManagementHeroListItem>();
		row.Ties = Items<cUITie>(row.TieParent, "Tie", (int)GroupTieType.COUNT);
		foreach (cUITie tie in row.Ties) tie.SubGroup = Items<UISprite>(tie.gameObject, "SubGroup", (int)GroupTieType.COUNT);
	}
}
