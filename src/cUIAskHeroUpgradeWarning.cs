/*
 * Asks the player to confirm a hero level-up, hero upgrade or costume enchant, choosing the title
 * and warning text from the warning type. SetData only forwards its arguments to SetUIState.
 * DoUpgrade runs clickOk and then closes the popup.
 */
using UnityEngine;

public class cUIAskHeroUpgradeWarning : PopupBase 
{
	public GameObject HasOverThreeGradeWarning;
	public GameObject NormalWarning;

	public UILabel LabelTitle;
	public UILabel LabelAskTitle;
	public UILabel LabelMessage1;
	public UILabel LabelMessage2;
	
	public enum EWarningType
	{
		HeroUpgrade,
		HeroLevelUp,
		CostumeEnchant
	}

	void SetUIState(EWarningType warning_type, bool is_three_grade_over, bool is_element = false)
	{
		// Level-up shows the grade warning panel; upgrade and enchant show the normal panel.
		NormalWarning.SetActive(warning_type != EWarningType.HeroLevelUp);
		HasOverThreeGradeWarning.SetActive (warning_type == EWarningType.HeroLevelUp);
		switch(warning_type)
		{
		case EWarningType.HeroLevelUp:
			LabelTitle.text = DataString.Get("UI_TEXT_HERO_LEVELUP");
			LabelAskTitle.text = DataString.Get("UI_LABEL_HERO_DETAIL_LEVELUP_PROGRESS");

			// The message comes from the two flags. With both the grade and element flags set, the
			// combined text is used; with only one flag set, that flag's text is used; with
			// neither flag set, the line is left empty.
			if(is_three_grade_over && is_element)
				LabelMessage1.text = DataString.Get("UI_TEXT_MATERIAL_INCLUSION_ELEMENT_THREE");
			else if (!is_three_grade_over && is_element)
				LabelMessage1.text = DataString.Get("UI_TEXT_MATERIAL_INCLUSION_ELEMENT");
			else if(is_three_grade_over && !is_element)
				LabelMessage1.text = DataString.Get("UI_LABEL_OVER_GRADE_HERO");
			else
				LabelMessage1.text = string.Empty;

			LabelMessage2.text = DataString.Get ("UI_LABEL_HERO_DETAIL_LEVELUP_PROGRESS_1");
			break;
		case EWarningType.HeroUpgrade:
			LabelTitle.text = DataString.Get("UI_TEXT_HERO_UPGRADE");
			LabelAskTitle.text = DataString.Get ("UI_LABEL_HERO_DETAIL_UPGRADE_PROGRESS");
			// Upgrade and enchant use the same ask title and show no extra messages.
			LabelMessage2.text = LabelMessage1.text = string.Empty;
			break;
		case EWarningType.CostumeEnchant:
			LabelTitle.text = DataString.Get("UI_TEXT_COSTUME_ENCHANT");
			LabelAskTitle.text = DataString.Get ("UI_LABEL_HERO_DETAIL_UPGRADE_PROGRESS");
			LabelMessage2.text = LabelMessage1.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// The grade flag comes first here, while SetUIState takes the warning type first.
	/// </summary>
	public void SetData(bool is_three_grade_over, EWarningType warning_type, bool is_element = false)
	{
		SetUIState(warning_type, is_three_grade_over, is_element);
	}

	void DoUpgrade()
	{
		// clickOk may be unset, so it is checked first; the popup closes either way.
		if( clickOk != null )
		{
			clickOk();
		}

		ClosePopup();
	}
}
