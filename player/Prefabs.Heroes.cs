// The heroes area's screens (heroes, the lord's talents and commands, costumes), opened by path as in Prefabs.cs.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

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
			cFriendListItem friend = choice.mFriend.mScrollView.Template.GetComponent<cFriendListItem>();
			Target(friend.gameObject, null, friend, "selectHeroItem", friend.Tutorial);
			Row(choice.ChooseWeapon.mScrollView, typeof(cWeaponListItem));
			Target(choice.StartButtonCollider.gameObject, "TUTORIAL14", choice, "doBattleStart");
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
			cUIHeroManagementHeroListItem row = controller.HeroListUI.HeroListScrollView.Template.GetComponent<cUIHeroManagementHeroListItem>();
			Target(row.gameObject, null, row, "OnHeroClickButton", row.BoxBG);
			Target(team.HeroItems[1].gameObject, "TUTORIAL16", team.HeroItems[1], "OnItemClick");
		}, typeof(cUIHeroManagement));
		Popup("UI/Popup_ChangeLeader", typeof(cUIChangeLeaderPopup));
		// The combo sets of the heroes had: a row a set, its apply button (off while a hero of the set is missing).
		Popup("UI/Popup_HeroComboSet", go =>
		{
			Row(go.GetComponent<cPopupHeroComboSet>().mSetScrollView, typeof(cUIComboSetItem));
			go.GetComponent<cPopupHeroComboSet>().mSetScrollView.Template.GetComponent<cUIComboSetItem>().mApplyParent.AddComponent<BoxCollider>();
		}, typeof(cPopupHeroComboSet));
		Popup("UI/Popup_Buy_Slot", typeof(cUIBuySomething));
		Popup("UI/Popup_Multiple_Sales_Hero", typeof(cUIAutoSellHero));
		Popup("UI/Popup_HeroFire", typeof(cUIHeroFirePopup));

		// The hero detail (the lobby actor's long touch, the hero lists): its screens wired inside, its equipment part, status graph
		// and compare list as the equipment area wires them (HeroDetailEquipment); the hero's model is made at run time (makeActor).
		Popup("UI/Popup_HeroDetailRenewal_New", go =>
		{
			Deep(go, 2);
			HeroDetailEquipment(go);
			cHeroDetail detail = go.GetComponent<cHeroDetail>();
			UnityEngine.Object.DestroyImmediate(detail.mActor.gameObject);
			detail.mActor = null;
			SkillTab(detail.mHeroDetailInfo.mHeroDetailSkill);
			foreach (cUIHeroDetailHeroList list in new[] { detail.mHeroDetailHeroList, detail.mHeroDetailHeroListEvolution, detail.mHeroDetailHeroListLimitBreak, detail.mHeroDetailHeroListMerge })
				Row(list.mScrollView, typeof(cHeroChoiceBig));
			foreach (UIDraggablePanel2 list in new[] { detail.mHeroDetailHeroUpgrade_New.mBaseScrollView, detail.mHeroDetailHeroEvolution.mBaseScrollView, detail.mHeroDetailHeroMerge.mBaseScrollView })
				Row(list, typeof(cHeroUpgradeBaseList));
			Row(detail.mHeroDetailMaterialListUpgrade.mScrollView, typeof(cUIScrollItemHeroUpgrade));
			Row(detail.mHeroLevelUpMaterialList.mScrollView, typeof(cUIScrollHeroHeroLevelUp));
			MenuLock(detail.mProductEquipBtn, MakeEquipLock);
			// The lent hero's upgrade tutorial (10627) points at the upgrade.
			Target(detail.mHeroDetailInfo.StrengthenButton.gameObject, "TUTORIAL33", detail.mHeroDetailInfo, "doHeroUpgrade");
			// The lent hero's merge tutorial (10808) points at the merge (its collider the detail turns on and off).
			Target(detail.mHeroDetailInfo.MergeBoxCollider.gameObject, "TUTORIAL37", detail.mHeroDetailInfo, "doHeroMerge");
		}, typeof(cHeroDetail));
		Prefab("UI/Skill_LevelUpEffect");

		// The hero detail's growth screens (cHeroDetail): each with its list of material heroes or items and its rows.
		Popup("UI/Popup_HeroDetailHeroLevelUp", go =>
		{
			Deep(go, 2);
			Row(go.GetComponent<cPopupHeroDetailHeroLevelUp>().mHeroLevelUpMaterialList.mScrollView, typeof(cUIScrollHeroHeroLevelUp));
		}, typeof(cPopupHeroDetailHeroLevelUp));
		Popup("UI/Popup_HeroDetailHeroUpgrade_New", go =>
		{
			Deep(go, 2);
			cPopupHeroDetailHeroUpgrade_New popup = go.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
			cUIHeroDetailHeroUpgrade_New upgrade = popup.mHeroDetailHeroUpgrade;
			// One effect a material slot.
			upgrade.MaterialEffect = Children(upgrade.gameObject, "MaterialEffect", upgrade.mItemMaterials.Length);
			upgrade.mButtonBack.AddComponent<BoxCollider>();	// off while the stones are used up
			upgrade.mSuccessParent.AddComponent<Animation>();
			Row(upgrade.mBaseScrollView, typeof(cHeroUpgradeBaseList));
			Row(popup.mHeroDetailMaterialListUpgrade.mScrollView, typeof(cUIScrollItemHeroUpgrade));
			// The lent hero's upgrade tutorial (10628) points at two stones' rows (the row's BG, tagged by the step) and the upgrade.
			cUIScrollItemHeroUpgrade stone = popup.mHeroDetailMaterialListUpgrade.mScrollView.Template.GetComponent<cUIScrollItemHeroUpgrade>();
			Target(stone.gameObject, null, stone, "OnClickItem", stone.BG);
			Target(Child(upgrade.gameObject, "UpgradeButton"), "TUTORIAL36", upgrade, "doHeroUpgrade");
			// The hero detail it came from is set when the detail opens it (SetData); from the inventory there is none.
			UnityEngine.Object.DestroyImmediate(popup.mMain.gameObject);
			popup.mMain = null;
		}, typeof(cPopupHeroDetailHeroUpgrade_New));
		Popup("UI/Popup_HeroUpgrade_Warning", typeof(cUIAskHeroUpgradeWarning));
		// The level-up's choice of the material heroes it fills in by itself: a check a grade.
		Popup("UI/Popup_Multiple_Lv_Hero", go => go.GetComponent<cUIAutoRegisterLeveUpHero>().CheckGrade = Items<UIToggle>(go, "Grade", 6), typeof(cUIAutoRegisterLeveUpHero));
		// A hero's info (a reward, an enemy, a defender): its stats and a tooltip a skill (the leader's, two actives, two passives).
		Popup("UI/Popup_CommonHeroInfo", go =>
		{
			cUICommonHeroInfo info = go.GetComponent<cUICommonHeroInfo>();
			info.ToolTipParents = Children(go, "ToolTip", 5);
			info.ToolTipTitle = Items<UILabel>(go, "ToolTipTitle", 5);
			info.ToolTips = Items<UILabel>(go, "ToolTipText", 5);
		}, typeof(cUICommonHeroInfo));
		// A story's dialogue (a temporary hero made leader, a stage's event, a tutorial): a panel over the screens.
		Prefab("UI/Popup_StoryDialogBox", typeof(cStoryDialogBox), typeof(UIPanel));
		Popup("UI/Popup_HeroDetailEvolution", go =>
		{
			Deep(go, 2);
			cPopupHeroDetailEvolution popup = go.GetComponent<cPopupHeroDetailEvolution>();
			Row(popup.mHeroDetailHeroEvolution.mBaseScrollView, typeof(cHeroUpgradeBaseList));
			Row(popup.mHeroDetailHeroListEvolution.mScrollView, typeof(cHeroChoiceBig));
		}, typeof(cPopupHeroDetailEvolution));
		Popup("UI/Popup_HeroDetailHeroLimitBreak", go =>
		{
			Deep(go, 2);
			Row(go.GetComponent<cPopupHeroDetailHeroLimitBreak>().mHeroDetailHeroListLimitBreak.mScrollView, typeof(cHeroChoiceBig));
		}, typeof(cPopupHeroDetailHeroLimitBreak));
		Popup("UI/Popup_HeroDetailHeroMerge", go =>
		{
			Deep(go, 2);
			cPopupHeroDetailHeroMerge popup = go.GetComponent<cPopupHeroDetailHeroMerge>();
			Row(popup.mHeroDetailHeroMerge.mBaseScrollView, typeof(cHeroUpgradeBaseList));
			Row(popup.mHeroDetailHeroListMerge.mScrollView, typeof(cHeroChoiceBig));
			// The lent hero's merge tutorial (10809) points at the material's row (its BG, tagged by the step) and the merge.
			cHeroChoiceBig row = popup.mHeroDetailHeroListMerge.mScrollView.Template.GetComponent<cHeroChoiceBig>();
			Target(row.gameObject, null, row, "selectHeroItem", row.BG);
			Target(Child(popup.mHeroDetailHeroMerge.gameObject, "MergeButton"), "TUTORIAL39", popup.mHeroDetailHeroMerge, "doHeroMerge");
		}, typeof(cPopupHeroDetailHeroMerge));
		// Their plays: the evolved, merged and limit-broken hero shown; the merge asked first and offered again for stars.
		foreach (string play in new[] { "Popup_HeroDetailEvolutionPlay", "Popup_HeroDetailEvolutionPlay_B" })
			Popup("UI/" + play, typeof(cPopupHeroDetailEvolutionPlay), typeof(Animation));
		// The limit break's clips show its description (a grade 6 hero's) with the result, 3 s in (ieNextActorPlay's time).
		Popup("UI/Popup_HeroDetailtranscendencePlay", go =>
		{
			Clip(go, "transcendence", 3f, 3f, "OnActiveSuccessDesc");
			Clip(go, "transcendence_failure", 3f, 3f, "OnActiveFailDesc");
		}, typeof(cPopupHeroDetailLimitBreakPlay), typeof(Animation));
		// The merge asked (the lent hero's merge tutorial, 10810, points at its OK).
		Popup("UI/Popup_AskHeroMerge", go => Target(Child(go, "ConfirmButton"), "TUTORIAL40", go.GetComponent<cUIHeroMergePopup>(), "OnTouchConfirm"), typeof(cUIHeroMergePopup));
		Popup("UI/Popup_HeroDetailHeroMergePlay", typeof(cPopupHeroDetailHeroMergePlay), typeof(Animation));
		Popup("UI/Popup_Buy_Restart_Merge", typeof(cUIAgainMerge));
		// Fusion of grade 6 heroes: normal (the hero and one more) or high (the hero and three more), asked, played and offered again.
		Popup("UI/Popup_ChoiceFusion", typeof(cUIChoiceFusion));
		Popup("UI/Popup_HeroDetailHeroFusion", go => Row(go.GetComponent<cUIHeroDetailHeroFusion>().MaterialScrollView, typeof(cUIScrollHeroHeroFusion)), typeof(cUIHeroDetailHeroFusion));
		Popup("UI/Popup_HeroDetailHeroFusionHigh", go =>
		{
			cUIHeroDetailHeroFusionHigh high = go.GetComponent<cUIHeroDetailHeroFusionHigh>();
			high.HeroMat = Items<cUIFusionHighHeroMat>(go, "HeroMat", 3);
			Row(high.MaterialScrollView, typeof(cUIScrollHeroHeroFusion));
		}, typeof(cUIHeroDetailHeroFusionHigh));
		Popup("UI/Popup_AskHeroFusionHigh", go =>
		{
			cUIAskHeroFusionHigh ask = go.GetComponent<cUIAskHeroFusionHigh>();
			ask.Face = Items<UITexture>(go, "Face", 4);
			ask.Grade = Items<UISprite>(go, "Grade", 4);
			ask.BattleType = Items<UISprite>(go, "BattleType", 4);
			ask.Name = Items<UILabel>(go, "Name", 4);
			ask.Level = Items<UILabel>(go, "Level", 4);
		}, typeof(cUIAskHeroFusionHigh));
		Popup("UI/Popup_HeroDetailHeroFusionNormalPlay", typeof(cUIHeroDetailHeroFusionNormalPlay), typeof(Animation));
		Popup("UI/Popup_HeroDetailHeroFusionHighPlay", go => go.GetComponent<cUIHeroDetailHeroFusionHighPlay>().HeroMatPos = Children(go, "HeroMatPos", 3),
			typeof(cUIHeroDetailHeroFusionHighPlay), typeof(Animation));

		// The hero preview battle (HeroPreview below).
		Scenes.Scene(SceneLevel.HERO_PREVIEW, HeroPreview, typeof(cHeroPreviewController), typeof(cBattleView), typeof(cObjectPoolManager));
		// The maps the preview picks from (cHeroPreviewController.Start): art scenes as the battle maps.
		foreach (int map in new[] { 10, 15, 18, 20, 25, 30, 32 })
			SceneTable.Add("Stage" + map, root => root.tag = "BattleMap");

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
		// The enchant: its material list, the chosen piece's two sockets and whether each holds a jewel.
		Popup("UI/Popup_CostumeEnchant_New", go =>
		{
			cUICostumeEnchantNew enchant = go.GetComponent<cUICostumeEnchantNew>();
			enchant.SlotObject = Children(go, "Slot", cEquipInfo.INIT_SOCKET_ITEMS.Length);
			enchant.IsJewelObject = Children(go, "IsJewel", cEquipInfo.INIT_SOCKET_ITEMS.Length);
			Row(enchant.MaterialScrollView, typeof(cUICostumeEnchantMaterialListItem));
		}, typeof(cUICostumeEnchantNew));
		// Its stats: hp, str, def, dex, int.
		Popup("UI/Popup_Costume_Levelup", go =>
		{
			cUICostumeEnchantPlay play = go.GetComponent<cUICostumeEnchantPlay>();
			play.lbl_PreStatus = Items<UILabel>(go, "PreStatus", 5);
			play.lbl_CurrStatus = Items<UILabel>(go, "CurrStatus", 5);
		}, typeof(cUICostumeEnchantPlay));
	}

	// The hero preview (cUIHeroDetailLayout.doHeroPreview): the battle scene's view (Scenes.Battle) beside the preview's controller,
	// with no battle controller; the preview's UI is in the scene (the battle's mode parts off): a box for the normal and critical
	// attack and each of two active skills, a tooltip for each skill. The hero and its copy are made at run time (MakeHeros).
	static void HeroPreview(GameObject root)
	{
		Scenes.Battle(root);
		cHeroPreviewController preview = root.GetComponent<cHeroPreviewController>();
		UnityEngine.Object.DestroyImmediate(preview.View.BattleController.gameObject);
		preview.View.BattleController = null;
		UnityEngine.Object.DestroyImmediate(preview.UserActor.gameObject);
		preview.UserActor = null;
		// The UI's own Awake hides the battle UI's (which would register it with the view): the scene hands it to the view.
		cUIHeroPreviewUI ui = preview.UI;
		preview.View.BattleUI = ui;
		foreach (Component part in new Component[] { ui.ColosseumInfo, ui.UICommand, ui.EventPVPGaugeInfo, ui.FriendMatchGaugeInfo, ui.GuildBattleGaugeInfo,
			ui.GuildWarGaugeInfo, ui.MissionManager, ui.PlunderInfo, ui.RaidBossInfo, ui.HeroBoxManager, ui.FriendBox, ui.BattleInfo, ui.ComboSkill })
			part.gameObject.SetActive(false);
		ui.SkillInfoName = Items<cUISkillName>(ui.gameObject, "SkillInfoName", 2);
		ui.SkillBox = Items<cUIHeroPreviewSkillBox>(ui.SkillBoxGrid.gameObject, "SkillBox", 4);
		for (int i = 0; i < ui.SkillBox.Length; i++)
		{
			ui.SkillBox[i].Index = i;
			ui.SkillBox[i].gameObject.AddComponent<BoxCollider>();
		}
		ui.ToolTipParents = Children(ui.gameObject, "ToolTip", 2);
		ui.ToolTipTitle = Items<UILabel>(ui.gameObject, "ToolTipTitle", 2);
		ui.ToolTips = Items<UILabel>(ui.gameObject, "ToolTipText", 2);
	}

	// A hero's skill tab (the hero detail's, the monster book's): a button, a full level-up button, its effects and a reach label a
	// skill slot.
	static void SkillTab(cUIHeroDetailSkill skill)
	{
		GameObject skills = skill.gameObject;
		skill.FullLevelUpButton = Children(skills, "FullLevelUpButton", LocalDefine.HERO_SKILL_SLOT_MAX);
		skill.FullTouchEffect = Children(skills, "FullTouchEffect", LocalDefine.HERO_SKILL_SLOT_MAX);
		skill.LevelUpGageEffect = Children(skills, "LevelUpGageEffect", LocalDefine.HERO_SKILL_SLOT_MAX);
		skill.lbl_SkillDistance = Items<UILabel>(skills, "SkillDistance", LocalDefine.HERO_SKILL_SLOT_MAX);
	}

	// The lock of equipment making (lock_menu_info 10, as the inventory's material asks it).
	const int MakeEquipLock = 10;

	// A menu button that its screen asks cLockMenuManager.IsLock(button) of: the lock's number and its mark.
	static void MenuLock(GameObject button, int info_no)
	{
		cLockMenuComponent menu = button.AddComponent<cLockMenuComponent>();
		menu.info_no = info_no;
		menu.LockObject = Child(button, "Lock");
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
