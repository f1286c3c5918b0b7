/*
 * Confirmation popup for hiring out one hero. SetData fills the face, attribute, tribe, strengthen
 * level, level, grade and name widgets, and the two buttons run whichever clickOk and clickCancel
 * the opener assigned.
 */
using UnityEngine;

public class cUIPopupNewLandRegisterHireSoldierAsk : PopupBase
{
	public UITexture Icon;
	public UISprite Attribute;
	public UILabel BattleType;
	public UILabel Strengthen;
	public UILabel Level;
	public UISprite Grade;
	public UILabel Name;

	public void SetData (cHeroInfo hero)
	{
		Icon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.hero_data.battleType);
		BattleType.text = hero.GetDataStringTribeType();
		Strengthen.text = "+" + hero.UpgradeLevelInfo.mCurrStrengthenLevel;
		Level.text = "Lv " + hero.LevelInfo.Level;
		Grade.spriteName = cHeroInfo.GetIconGrade(hero.hero_data.grade);
		Grade.MakePixelPerfect();
		Name.text = hero.hero_data.mRealName;
	}

    /// <summary>
    /// clickOk stays set after it runs, so each tap calls it again.
    /// </summary>
    private void OnRegisterButton ()
	{
		if (clickOk != null)
		{
			clickOk();
        }
	}

	private void OnCancelButton ()
	{
		if (clickCancel != null)
		{
			clickCancel();
		}
    }
}
