/// <summary>
/// [46]自身が攻撃を受ける際、同じ列の他のキャラへの単体物理攻撃を自身がかばう(同時攻撃付きの単体物理攻撃もかばう)
/// </summary>
public class cAdditive46 : cAdditiveDefenceCalc
{
	protected override bool	run (cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		// The holder covers only when it can act, for an ally that has no cover yet (the first
		// hero to set DefencedHero keeps it), and never for itself.
		if (AdditiveReceiver.IsCanNotAction) {
			return false;
		}

		// 同じ陣営
		if (target.IsEnemy != AdditiveReceiver.IsEnemy || target.DefencedHero != null) {
			return false;
		}

		// 自身へのスキルは処理しない
		if (target == AdditiveReceiver) {
			return false;
		}

		// 物理のスキル
		if (skill.PHYSICS_RATE <= 0.0f) {
			return false;
		}

		// 単体攻撃
		if (skill.SkillRange != cBattleSkill.ESkillRange.Single) {
			return false;
		}

		// スキルデータ取得
		DataFormSkill	formSkill = skill.GetSkillData();
		// When skill data exists, buffs and debuffs are excluded. Each non-zero additive id on the
		// skill is also looked up, and ids without a record are skipped.
		if (formSkill != null) {

			if (formSkill.IsBuff() || formSkill.IsDebuff()) {
				return false;
			}

			for (int i = 0; i < formSkill.additive_info_no.Length; i++) {
				if (formSkill.additive_info_no[i] == 0) {
					continue;
				}
				// 付与する状態のパラメータ
				DataFormAdditiveInfo	addInfo = GameData.Instance.mAdditiveInfo.Get(formSkill.additive_info_no[i]);
				if (addInfo == null) {
					continue;
				}
				// 同時攻撃
				if (addInfo.additive_no == 219) {
					return false;
				}
			}
		}

		// The cover takes effect by redirecting the target's DefencedHero to the holder.
		target.DefencedHero = AdditiveReceiver;

		return true;
	}
}
