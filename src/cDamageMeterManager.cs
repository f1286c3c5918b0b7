// Damage meter of the last battle: both teams' heroes by slot, the two players' names and levels, and who won.
using System.Collections.Generic;

public class cDamageMeterManager
{
	/// <summary>
	/// Name and level of one side's player, filled by Build.
	/// </summary>
	public class tUserInfo
	{
		public int level;
		public string nickname;

		public void Build(int user_level, string user_nickname)
		{
			level = user_level;
			nickname = user_nickname;
		}
	}

	private static cDamageMeterManager gInstance;

	/// <summary>
	/// Heroes keyed by slot index. Add overwrites a slot that is already filled, so each team
	/// should be cleared before a new battle, or slots from the last battle stay.
	/// </summary>
	private Dictionary<int, cHeroInfo> mAttackerTeam = new Dictionary<int, cHeroInfo>();
	private Dictionary<int, cHeroInfo> mDefenderTeam = new Dictionary<int, cHeroInfo>();
	/// <summary>
	/// False until SetAttackerTeamWin is called.
	/// </summary>
	private bool mIsAttackerTeamWin;

	public tUserInfo AttackerInfo = new tUserInfo();
	public tUserInfo DefenderInfo = new tUserInfo();

	public static cDamageMeterManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cDamageMeterManager();
			}
			return gInstance;
		}
	}

	public bool IsAttackerTeamWin { get { return mIsAttackerTeamWin; } }

	public void SetAttackerTeamWin(bool is_win)
	{
		mIsAttackerTeamWin = is_win;
	}

	public void ClearAttackerTeam() { mAttackerTeam.Clear(); }
	public void ClearDefenderTeam() { mDefenderTeam.Clear(); }

	public void AddAttackerTeamHero(int index, cHeroInfo hero) { mAttackerTeam[index] = hero; }
	public void AddDefenderTeamHero(int index, cHeroInfo hero) { mDefenderTeam[index] = hero; }

	public cHeroInfo GetAttackerTeamHero(int index) { return GetHero(mAttackerTeam, index); }
	public cHeroInfo GetDefenderTeamHero(int index) { return GetHero(mDefenderTeam, index); }

	public long GetAttackerTeamTotalDamage() { return GetTotalDamage(mAttackerTeam); }
	public long GetDefenderTeamTotalDamage() { return GetTotalDamage(mDefenderTeam); }

	private cHeroInfo GetHero(Dictionary<int, cHeroInfo> team, int index)
	{
		cHeroInfo hero;
		// An empty slot leaves hero at its default, so the result is null rather than an
		// exception.
		team.TryGetValue(index, out hero);
		return hero;
	}

	private long GetTotalDamage(Dictionary<int, cHeroInfo> team)
	{
		// Sums into a long over every filled slot. An empty team gives 0, and every stored hero
		// must be non-null with a DamageMeter.
		long total = 0;
		foreach (KeyValuePair<int, cHeroInfo> pair in team)
		{
			total += pair.Value.DamageMeter.TotalDamage;
		}
		return total;
	}
}
