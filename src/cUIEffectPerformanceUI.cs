// Battle UI of the effect-performance dev scene; its skill buttons are locked while a preview attack plays.
using UnityEngine;

public class cUIEffectPerformanceUI : cUIBattleMain
{
	public UIButton[] SkillButtons;

	public void SetActiveSkillButton(bool tf)
	{
		if (SkillButtons == null) return;
		for (int i = 0; i < SkillButtons.Length; i++)
		{
			if (SkillButtons[i] != null)
				SkillButtons[i].isEnabled = tf;
		}
	}
}
