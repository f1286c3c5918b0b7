/// <summary>
/// Fills a hire-soldier confirmation from a hero: face, battle type icon, tribe text, strengthen,
/// level, grade and name, plus a gold cost by grade. SetData takes the cost from cNewLandManager
/// and SetDataByGuildStruggle takes it from cGuildStruggleManager; otherwise the two are the same.
/// The buy and cancel buttons only invoke clickOk or clickCancel, so the caller decides what
/// happens next and whether the popup closes.
/// </summary>
public class cUIPopupNewLandHireSoldierAsk : PopupBase
{
	public UITexture Icon;

	public UISprite Attribute;

	public UILabel BattleType;

	public UILabel Strengthen;

	public UILabel Level;

	public UISprite Grade;

	public UILabel Name;

	public UILabel cost;

	public void SetData(tNewLandRegisteredHireSoldierInfo hire_soldier_info)
	{
		cHeroInfo hero = hire_soldier_info.hero;
		Icon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.hero_data.battleType);
		BattleType.text = hero.GetDataStringTribeType();
		// The +N label shows only for a strengthen level above zero; for example level 3 shows +3.
		if (hero.UpgradeLevelInfo.mCurrStrengthenLevel <= 0)
		{
			Strengthen.gameObject.SetActive(false);
		}
		else
		{
			Strengthen.gameObject.SetActive(true);
			Strengthen.text = LocalDefine.GetConcatString("+", hero.UpgradeLevelInfo.mCurrStrengthenLevel);
		}
		Level.text = LocalDefine.GetConcatString("Lv ", hero.LevelInfo.Level);
		Grade.spriteName = cHeroInfo.GetIconGrade(hero.hero_data.grade);
		int hireSoldierCostByGold = cNewLandManager.Instance.DataInfo.GetHireSoldierCostByGold(hero.hero_data.grade);
		// Adds group separators, so 12500 becomes 12,500.
		cost.text = hireSoldierCostByGold.ToString("#,##0");
		// Runs after spriteName is set so that the sprite is sized for the new grade icon.
		Grade.MakePixelPerfect();
		Name.text = hero.hero_data.mRealName;
	}

	public void SetDataByGuildStruggle(tStruggleRegisteredHireSoldier.tSoldierInfo hire_soldier_info)
	{
		cHeroInfo hero = hire_soldier_info.hero;
		Icon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.hero_data.battleType);
		BattleType.text = hero.GetDataStringTribeType();
		if (hero.UpgradeLevelInfo.mCurrStrengthenLevel <= 0)
		{
			Strengthen.gameObject.SetActive(false);
		}
		else
		{
			Strengthen.gameObject.SetActive(true);
			Strengthen.text = LocalDefine.GetConcatString("+", hero.UpgradeLevelInfo.mCurrStrengthenLevel);
		}
		Level.text = LocalDefine.GetConcatString("Lv ", hero.LevelInfo.Level);
		Grade.spriteName = cHeroInfo.GetIconGrade(hero.hero_data.grade);
		int hireSoldierCostByGold = cGuildStruggleManager.Instance.MyInfo.GetHireSoldierCostByGold(hero.hero_data.grade);
		cost.text = hireSoldierCostByGold.ToString("#,##0");
		Grade.MakePixelPerfect();
		Name.text = hero.hero_data.mRealName;
	}

	private void OnBuyButton()
	{
		if (clickOk != null)
		{
			clickOk();
		}
	}

	private void OnCancelButton()
	{
		if (clickCancel != null)
		{
			clickCancel();
		}
	}
}
