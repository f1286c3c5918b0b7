// A hero's battle tally for the damage meter: damage dealt and how often each kind of action happened.
public class cHeroDamageMeter
{
	public long TotalDamage;
	public int NormalAttackCount;
	public int ActiveSkillCount;
	public int AutoSkillCount;
	public int EvasionCount;
	public int CounterAttackCount;
	public int DoubleAttackCount;

	public void InitDamageMeter()
	{
		TotalDamage = 0;
		NormalAttackCount = 0;
		ActiveSkillCount = 0;
		AutoSkillCount = 0;
		EvasionCount = 0;
		CounterAttackCount = 0;
		DoubleAttackCount = 0;
	}

	public void AddDamage(long damage, long extra_damage)
	{
		TotalDamage += damage + extra_damage;
	}

	public void AddNormalAttackCount()	{ NormalAttackCount++; }
	public void AddActiveSkillCount()	{ ActiveSkillCount++; }
	public void AddAutoSkillCount()		{ AutoSkillCount++; }
	public void AddEvasionCount()		{ EvasionCount++; }
	public void AddCounterAttackCount()	{ CounterAttackCount++; }
	public void AddDoubleAttackCount()	{ DoubleAttackCount++; }
}
