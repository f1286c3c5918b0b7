// Notice of a team's overkill damage so far.
public class cOverKillDamageParam : cSubjectParam
{
	public cTeamInfo Team;
	public long Damage;

	public cOverKillDamageParam Set(cTeamInfo team, long damage)
	{
		Team = team;
		Damage = damage;
		return this;
	}
}
