// One skill a hero holds: skill table number, hero slot (1,2 active / 3,4 passive), level and exp, and its kind.
public class cHeroSkill
{
	public enum EType
	{
		Normal = 0,		// 일반 공격
		ActiveSkill = 1,	// skill 테이블 type 1
		PassiveSkill = 2,
		LeaderSkill = 3,
	}

	public int SkillNo;
	public int SlotNo;
	public int Level;
	public int Exp;
	public EType SkillType;

	public cHeroSkill(int skill_no, int slot_no, int level, int exp, EType type)
	{
		SkillNo = skill_no;
		SlotNo = slot_no;
		Level = level;
		Exp = exp;
		SkillType = type;
	}
}
