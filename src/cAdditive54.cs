/// <summary>
/// [54]残りHPの少ない敵を優先して攻撃しやすくなる(通常攻撃等のヘイト妨害のないスキルでのみ発動)-ヘイトValue%を上げる
/// </summary>
public	class cAdditive54 : cAdditiveTargettingBefore
{
	protected override bool	run (cHeroInfo attacker, System.Collections.Generic.List<cHeroInfo> heroList, cBattleSkill skill)
	{
		// 対象が自分じゃなかったら処理しない
		if (AdditiveReceiver != attacker) {
			return false;
		}
		
		// The scan finds the living hero in heroList with the lowest current HP, truncated to an
		// int.
		int min_hp = int.MaxValue;
		cHeroInfo h = null;
		cHeroInfo target = null;
		
		for (int i = 0; i < heroList.Count; ++i) {
			h = heroList[i];
			if (h.IsDead) {
				continue;
			}
			
			int hp = (int)h.status.HP;
			// Because the comparison is strict, a tie goes to whichever hero comes first in the
			// list.
			if (hp < min_hp) {
				target = h;
				min_hp = hp;
			}
		}
		// If the list is empty or every hero is dead, no aggro changes, but the method still
		// reports success.
		if (target != null) {
			attacker.status.TempStatus.AGGRO[target.position.x, target.position.y] += Value;
		}
		
		return true;
	}
}
