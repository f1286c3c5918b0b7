/// <summary>
/// [49]行動開始時、自身の回復力のValueX％分回復する
/// </summary>
public class cAdditive49 : cAdditiveActionBefore
{
	protected override bool	run (cHeroInfo commander, cBattleSkill skill)
	{
		// 対象が自分じゃなかったら処理しない
		if (commander != AdditiveReceiver) {
			return false;
		}

		// The heal scales with HEAL_POWER, not MAX_HP. For example, HEAL_POWER 300 with Value 50
		// gives 150, and the result is truncated to an int.
		int	heal = (int)(AdditiveReceiver.status.HEAL_POWER * Value * 0.01f);
		AdditiveReceiver.status.ChangeHP(heal, true,false,true);
		return true;
	}
}
