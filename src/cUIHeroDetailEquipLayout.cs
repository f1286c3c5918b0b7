/*
 * Fills a hero's header (name with strengthen level, grade and battle-type sprites, level) and the
 * weapon and armor buttons from a cHeroInfo. The weapon and armor handlers open the upgrade-item
 * popup for the item the hero is wearing.
 */
using UnityEngine;


public class cUIHeroDetailEquipLayout : MonoBehaviour 
{
	public cUIEquipBaseButton mEquipWeapon;
	public cUIEquipBaseButton mEquipArmor;

	public UILabel mLblHeroBaseName;
	public UISprite mSprHeroBattleType;
	public UISprite mHeroGrade;
	public UILabel mLblLevel;

	private cHeroInfo mHero;
	private cHeroDetail mMain;

	public void setData(cHeroDetail main, cHeroInfo hero_base)
	{
		mMain = main;
		mHero = hero_base;
		mEquipWeapon.setData(hero_base);
		mEquipArmor.setData(hero_base);

		mLblHeroBaseName.text = hero_base.hero_data.mRealName + " <01f97c>+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;
		mHeroGrade.spriteName = hero_base.getIconGradeforHeroEvo1();
		mHeroGrade.MakePixelPerfect();
		mSprHeroBattleType.spriteName = hero_base.getIconBattleType3();
		mSprHeroBattleType.MakePixelPerfect();
		mLblLevel.text = hero_base.LevelInfo.Level.ToString();		
	}

	/// <summary>
	/// Refreshes both equip buttons from the hero stored by setData, which must run first.
	/// </summary>
	public void SetEquipImgage()
	{
		mEquipWeapon.setData(mHero);
		mEquipArmor.setData(mHero);
	}

	void doBack()
	{
		mMain.mHeroDetailEquip.doBack();
	}

	/// <summary>
	/// Does nothing when the hero has no weapon; doArmorUpgrade does the same for armor.
	/// </summary>
	void doWeaponUpgrade()
	{
		cEquipInfo equip_item = mHero.getWeapon();
		if (equip_item == null)
			return;

		tryUpgradeEquipItem(0, equip_item, true);
	}

	void doArmorUpgrade()
	{
		cEquipInfo equip_item = mHero.getArmor();
		if (equip_item == null)
			return;

		tryUpgradeEquipItem(0, equip_item, true);
	}

	/// <summary>
	/// Creates the upgrade popup under the popup event handler; both OK and Cancel just close it.
	/// </summary>
	public void tryUpgradeEquipItem(int pos, cEquipInfo equip, bool bHasHero = false)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_UpgradeEquipItem");
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIUpgradeEquipItemPopup ui = go.GetComponent<cUIUpgradeEquipItemPopup>();
		ui.SetData(mMain, equip, bHasHero);
		ui.clickOk = () => { ui.ClosePopup(); };
		ui.clickCancel = () => { ui.ClosePopup(); };
	}

}
