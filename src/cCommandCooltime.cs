// A team's lord command cooltime: Set() starts it (Last = now + Cooltime); it runs while Last is later than the battle time.
public class cCommandCooltime : cSubjectParam
{
	public cTeamInfo Team;
	public float Cooltime;
	public float Last;

	public cCommandCooltime(cTeamInfo team, float cooltime)
	{
		Team = team;
		Cooltime = cooltime;
	}

	public void Set()
	{
		Last = cBattleTimer.ElapseTime + Cooltime;
	}
}
