// Value sets of the skill table columns (skill_info).
public static class cDataSkillTable
{
	// direction_info: 공격 스킬 시전 시 바라보는 방향
	public enum EDirection
	{
		Target = 0,			// 대상 쪽
		Caster = 1,			// 시전자 앞(상대 진영 쪽)
		BackOfCaster = 2,	// 시전자 뒤
	}
}
